/*
 * Seeds one shop with a member source, a gold card level, a care item and two members, records
 * today's and yesterday's tickets and times-card services, then checks MemberControl's member
 * reports against that data. Reports return either STRMember lists or IList rows of object[], and
 * Row and Column pull values out so checks don't depend on row order. LastVisit and one raw SQL
 * update change stored member data after Seed to drive the lost-member, debt and chain checks.
 * Every fact calls Seed first.
 */
using System;
using System.Collections;
using System.Linq;
using Xunit;
using XManager.Logic;
using XManager.Model;
using XManager.Tests.Members;
using static XManager.Tests.Tickets.TicketTests;

namespace XManager.Tests.MemberReports
{
    public class MemberReportTests : MemberTest
    {
        /// <summary>
        /// All dates hang off today's midnight, so tickets and birthdays fall inside report ranges
        /// of T to T.
        /// </summary>
        private static readonly DateTime T = DateTime.Today;

        /// <summary>
        /// Source 01 brings 张三 (00001, card E00001, born on this day, solar) and 李四 (00002).
        /// Today: ticket xf…001, 张三 opens gold card hyk1 (300, department D1) and has item U1 100
        /// (E1 sold the card), paid 300 cash and 100 deposit; walk-in ticket xf…003, U1 100.
        /// Yesterday: ticket xf…002, 李四 has U1 50. Today 张三 uses times card ck1 (U1 5 of 10
        /// left) on ticket ckxf1; 李四's ticket ckxf2 is reversed.
        /// </summary>
        private void Seed()
        {
            // The shop is opened before any shop-scoped row is saved.
            StartShop();
            new MemberSourceControl().Save(new MemberSource { Code = "01", Name = "朋友", ShopCode = "S001" });
            new MemberCardLevelControl().Save(new MemberCardLevelSetup { Code = "001", Name = "金卡", DepartmentForCardCode = "D1", ShopCode = "S001" });
            // The item's type code D1 is the same code the gold card level stores as its
            // department, so a D1 department filter matches both the card and the item.
            new UnitInfoControl().Save(new UnitInfo { Code = "U1", Name = "护理", UnitTypeCode = "D1", ShopCode = "S001", Price = 100 }, null);
            // 张三 is born on today's date 28 years back; 李四's birthday falls 40 days after today,
            // so a birthday range of today picks only 张三.
            Join("张三", T.AddYears(-28), true);
            Join("李四", T.AddYears(-20).AddDays(40), false);
            MemberCardControl cards = new MemberCardControl();
            MemberCardInfo card = new MemberCardInfo { Code = "hyk1", MemberCode = "00001", EntityCardCode = "E00001", MemberCardTypeCode = "001", MemberCardTypeName = "金卡", CardState = true, CardBalance = 300, SavingSum = 300, NullificationDate = T.AddYears(1), ShopCode = "S001" };
            cards.Save(card);
            cards.Save(new CustomizationTimesCardInfo { Code = "K1", UnitTypeCode = "D1", ShopCode = "S001" });
            cards.Save(new MemberTimesCard { Code = "ck1", MemberCode = "00001", EntityCardCode = "E00001", CardTypeCode = "K1", AllTimes = 10, ResidualTimes = 5, Sales = 500, Source = "前台", ShopCode = "S001", EndDate = T.AddDays(30) });
            cards.Save(new MemberTimesCardItem { TimesCardCode = "ck1", EntityCardCode = "E00001", MemberName = "张三", UnitTypeCode = "U1", UnitTypeName = "护理", AllTimes = 10, ResidualTimes = 5, ShopCode = "S001", EndDate = T.AddDays(30) });

            // All of today's tickets are stamped 10:00, inside a T to T range.
            DateTime now = T.AddHours(10);
            ConsumptionInformation open = At(Line("办会员卡", "hyk1", 300, "00001"), now), item = At(Line("项目", "U1", 100, "00001", "2"), now);
            // Card 300 plus item 100 make 400, the consumption sum the classification checks
            // expect; the two pays also total 400.
            Sell(Members.GetMemberData("00001", "S001"), card, new[] { open, item }, new[] { Tickets.TicketTests.Royalty(open, "E1", 30) }, Paid("010", 300, "现金", now), Paid("030", 100, "订金", now));
            Sell(Members.GetMemberData("00002", "S001"), null, new[] { At(Line("项目", "U1", 50, "00002"), now.AddDays(-1)) }, null, Paid("010", 50, "现金", now.AddDays(-1)));
            // A null member and an empty member code make this the walk-in ticket.
            Sell(null, null, new[] { At(Line("项目", "U1", 100, ""), now) }, null, Paid("010", 100, "现金", now));
            Cards.CardRows.Service("ck1", "00001", "U1", "ckxf1", now);
            // The next line repeats this service with a trailing "-" on the ticket, which is how
            // the reversal of ckxf2 is recorded.
            Cards.CardRows.Service("ck2", "00002", "U1", "ckxf2", now);
            Cards.CardRows.Service("ck2", "00002", "U1", "ckxf2-", now);
        }

        private static void Join(string name, DateTime birthday, bool solar)
        {
            MemberInfo m = new MemberInfo { Name = name, Mobile = "139", Phone = "", Address = "", Memo = "", Zjm = "", Sex = "True", ShopCode = "S001", PhotoPath = "", AddDate = DateTime.Now, Birthday = birthday, Solar = solar, MemberState = "正常", MemberSourceCode = "01", MemberType = "", ServiceEmployeeName = "", ParentMemberName = "" };
            // The entity card code comes from the solar flag: true gives E00001 and false gives
            // E00002, the codes Seed gives 张三 and 李四.
            Members.Save(m, new MemberData { Name = name, EntityCardCode = "E0000" + (solar ? 1 : 2), ShopCode = "S001", ArchivesBookCode = "" }, null, null);
        }

        private static ConsumptionInformation At(ConsumptionInformation line, DateTime date)
        {
            // Both dates are set so that queries by consumption date and by add date see the
            // ticket on the same day.
            line.ConsumptionDate = line.AddDate = date;
            return line;
        }

        private static ConsumptionForPayMatter Paid(string code, decimal money, string name, DateTime date)
        {
            ConsumptionForPayMatter pay = Pay(code, money, name);
            pay.AddDate = date;
            // The reckoned money equals the paid money.
            pay.ReckonMoney = money;
            return pay;
        }

        /// <summary>
        /// Casts row i (the first by default) of a report list to its object array.
        /// </summary>
        private static object[] Row(IList list, int i = 0) => (object[])list[i];

        /// <summary>
        /// Distinct values of one column in ordinal order. For example "ckxf1" sorts before
        /// "xf…001" because 'c' comes before 'x', and several rows of one ticket collapse to one
        /// value.
        /// </summary>
        private static string[] Column(IList list, int column) => list.Cast<object[]>().Select(r => r[column].ToString()).Distinct().OrderBy(s => s, StringComparer.Ordinal).ToArray();

        private void LastVisit(string member, int daysAgo, decimal arrearage = 0)
        {
            // Rewrites the stored member so that the last visit and the debt date both sit daysAgo
            // before today, with the given debt.
            MemberData data = Members.GetMemberData(member, "S001");
            data.ComeOnDate = data.ArrearageTime = T.AddDays(-daysAgo);
            data.Arrearage = arrearage;
            Members.Update(data);
        }

        [Fact]
        public void LostMembersAreListedByDaysSinceTheirLastVisit()
        {
            Seed();
            // 张三 last came 10 days ago and 李四 40 days ago, so the day ranges 5–20 and 5–50 tell
            // them apart.
            LastVisit("00001", 10);
            LastVisit("00002", 40);
            MemberControl.STRMember zhang = Members.GetMemberListForLost(5, 20, T, T, T, false, "", "", "", "", T, "", "", "S001", "").Single();
            // Sex stored as "True" comes out as "男", and the visit date comes out as yyyy-MM-dd
            // text.
            Assert.Equal(new[] { "张三", "男", T.AddDays(-10).ToString("yyyy-MM-dd"), "00001" }, new[] { zhang.Name, zhang.Sex, zhang.ComeOnDate, zhang.MemberCode });
            Assert.Equal(2, Members.GetMemberListForLost(5, 50, T, T, T, false, "", "", "", "", T, "", "", "S001", "正常").Count);
            // Both members were joined with mobile 139, yet with the flag set only 张三 comes back.
            Assert.Equal("张三", Members.GetMemberListForLost(5, 50, T, T, T, true, "", "139", "", "", T, "", "", "S001", "").Single().Name);
            Assert.Equal("张三", Members.NewGetMemberListForLost(10, 15, 20, false, "", "", "", "", T, "", "", "S001").Single().Name);
            // With a cut-off 20 days back and the name filter 李, only 李四, whose last visit is 40
            // days back, is left.
            Assert.Equal("李四", Members.GetMemberListForLost(T.AddDays(-20), false, "李", "", "", "", T, "", "").Single().Name);
            // The bounds are passed as yyyy-MM-dd strings, and both members fall between 10 and 40
            // days back.
            Assert.Equal(new[] { "张三", "李四" }, Column(Members.GetLostMember(T.AddDays(-10).ToString("yyyy-MM-dd"), T.AddDays(-40).ToString("yyyy-MM-dd")), 0));
        }

        [Fact]
        public void MembersAreClassifiedByCardsSpendingAndBirthday()
        {
            Seed();
            // 张三 spent 400 today, so a floor of 400 keeps him and a floor of 401 on the next line
            // drops him: the floor is inclusive.
            MemberControl.STRMember spender = Members.GetMemberListForMemberClass(T, T.AddDays(1), false, true, 400, "", false, 0, false, 0, false, 0, false, 0, false, 0, "S001", "").Single();
            Assert.Equal(new[] { "00001", "400" }, new[] { spender.MemberCode, spender.ConsumptionSum });
            Assert.Empty(Members.GetMemberListForMemberClass(T, T.AddDays(1), false, true, 401, "", false, 0, false, 0, false, 0, false, 0, false, 0, "S001", ""));
            MemberControl.STRMember holder = Members.NewGetMemberListForMemberClass("", false, 0, false, 0, false, 0, false, 0, false, 0, "S001", "").Single();
            // MemberCode carries the entity card code here, and the balance is the gold card's
            // 300.
            Assert.Equal(new[] { "E00001", "张三", "300" }, new[] { holder.MemberCode, holder.Name, holder.Cardblance });
            // For level 001, the last flag and amount pair set to 200 keeps the 300 card, while
            // the pair before it set to 300 on the next line drops it.
            Assert.Single(Members.NewGetMemberListForMemberClass("001", false, 0, false, 0, false, 0, false, 0, true, 200, "S001", ""));
            Assert.Empty(Members.NewGetMemberListForMemberClass("001", false, 0, false, 0, false, 0, true, 300, false, 0, "S001", ""));
            // With the first flag set, only 张三 is listed, the member whose birthday is today.
            Assert.Equal("张三", Members.NewGetMemberListForMemberClass(T, T, true, false, 0, "S001").Single().Name);
            Assert.Equal("400", Members.NewGetMemberListForMemberClass(T, T, false, true, 400, "S001").Single().ConsumptionSum);
        }

        [Fact]
        public void NewAndReturningMembersAreToldApartByTheirTickets()
        {
            Seed();
            // Tickets are xf plus the date plus a three-digit sequence: 001 is 张三's, 002 is
            // yesterday's and 003 is the walk-in's.
            string xf = "xf" + T.ToString("yyyyMMdd");
            Assert.Equal(new[] { "00001", "00002" }, Column(Members.GetNewMember(T, T), 1));
            Assert.Equal(new[] { "00001", "00002" }, Column(Members.GetNewMember(T, T, "S001"), 1));
            // Picks columns 0 and 4 of the first row: the ticket and the department.
            Assert.Equal(new[] { xf + "001", "D1" }, Row(Members.NewGetNewMemberPartOne(T, T, "S001", "D1")).Where((v, i) => i == 0 || i == 4));
            Assert.Equal(new[] { xf + "001" }, Column(Members.NewGetNewMemberPartTwo(T, T, "", ""), 0));
            Assert.Equal(new[] { xf + "001" }, Column(Members.NewGetNewMember(T, T, "S001", "D1"), 0));
            // The count comes back as text.
            Assert.Equal("1", Row(Members.NewGetNewMember2(T, T, "S001", "D1"))[0]);
            // Only the walk-in ticket counts as a new customer without a card.
            Assert.Equal(new[] { xf + "003" }, Column(Members.GetNoCardNewMember(T, T, "S001", ""), 0));
            Assert.Equal(new[] { xf + "001" }, Column(Members.NewGetOldMemberPartOne(T, T, "", ""), 0));
            // The times-card service ckxf1 joins xf…001, while ckxf2 and its reversal ckxf2- are
            // absent.
            Assert.Equal(new[] { "ckxf1", xf + "001" }, Column(Members.NewGetOldMemberPartTwo(T, T, "S001", ""), 0));
            // Department D2 drops ckxf1 but keeps xf…001.
            Assert.Equal(new[] { xf + "001" }, Column(Members.NewGetOldMemberPartTwo(T, T, "S001", "D2"), 0));
            Assert.Equal(new[] { "ckxf1", xf + "001" }, Column(Members.NewGetOldMember(T, T, "", ""), 0));
        }

        [Fact]
        public void SourcesCountVisitorsBuyersAndTheirMoney()
        {
            Seed();
            // The row holds the day of the month, the source code and the member count 2.
            Assert.Equal(new object[] { T.Day, "01", 2 }, Row(Members.GetMemberSourceInfo(T.ToString("yyyy-MM"), "S001")));
            // This variant gives 300 and the next one gives 400 for the same source and day, with
            // the same counts 2 and 1.
            Assert.Equal(new object[] { "01", "朋友", 300m, 2, 1 }, Row(Members.GetNewCustomerSourceInfo(T, T, "S001", 30)));
            Assert.Equal(new object[] { "01", "朋友", 400m, 2, 1 }, Row(Members.GetNewCustomerSourceInfoNew(T, T, "S001", 30)));
            // Here the two counts come in the other order, 1 then 2.
            Assert.Equal(new object[] { "01", "朋友", 300m, 1, 2 }, Row(Members.NewGetMemberSourceInfo(T, T, "S001")));
            Assert.Equal(400m, Row(Members.NewGetMemberSourceInfoNew(T, T, "S001"))[2]);
            Assert.Equal(new object[] { "E1名", 1 }, Row(Members.NewGetMemberSourceEmployeeInfo(T, T, "S001", "01")));
            IList month = Members.GetMonthNewMember(T.Year, T.Month, "S001");
            Assert.Equal(new[] { "00001", "00002" }, Column(month, 0));
            // Column 8 summed over 00001's rows gives 400, and column 9 holds the source name.
            Assert.Equal(400m, month.Cast<object[]>().Where(r => "00001".Equals(r[0])).Sum(r => (decimal)r[8]));
            Assert.All(month.Cast<object[]>(), r => Assert.Equal("朋友", r[9]));

            // A further 50 ticket for 李四 at 11:00 today, coded with the four-digit sequence 0010.
            ConsumptionInformation next = At(Line("项目", "U1", 50, "00002"), T.AddHours(11));
            next.ConsumptionCode = "xf" + T.ToString("yyyyMMdd") + "0010";
            Write(next);
            // Both source rows are unchanged after that ticket.
            Assert.Equal(new object[] { "01", "朋友", 300m, 1, 2 }, Row(Members.NewGetMemberSourceInfo(T, T, "S001")));
            Assert.Equal(new object[] { "E1名", 1 }, Row(Members.NewGetMemberSourceEmployeeInfo(T, T, "S001", "01")));
        }

        [Fact]
        public void VisitsBalancesDebtsAndChainPages()
        {
            Seed();
            // 李四 last came yesterday and owes 50.
            LastVisit("00002", 1, 50);
            // Today counts one member and one visit; widening the range to yesterday gives two and
            // two.
            Assert.Equal(new object[] { 1, 1 }, Row(Members.GetConsumMemNumMemberTimes(T, T, "S001")));
            Assert.Equal(new object[] { 2, 2 }, Row(Members.GetConsumMemNumMemberTimes(T.AddDays(-1), T, "S001")));
            IList balance = Members.GetMemberCardBalance("S001", "", "", "");
            // The filter drops columns 2, 5 and 6 and leaves seven values, so the gold card row
            // has ten columns.
            Assert.Equal(new object[] { "E00001", "张三", "金卡", 300m, 300m, "会员卡", "D1" }, Row(balance).Where((v, i) => i != 2 && i != 5 && i != 6));
            // The filter keeps columns 0, 3 to 7 and 9, seven values of the ten-column times-card
            // row: item, sales 500, "10", "1", remaining 5 and department.
            Assert.Equal(new object[] { "E00001", "护理", 500m, "10", "1", 5m, "D1" }, Row(balance, 1).Where((v, i) => i == 0 || i > 2 && i != 8));
            // Entity card E00001 with department D1 keeps both rows, D2 keeps none, and a name in
            // the last argument returns nothing here.
            Assert.Equal(2, Members.GetMemberCardBalance("S001", "E00001", "D1", "").Count);
            Assert.Empty(Members.GetMemberCardBalance("S001", "E00001", "D2", ""));
            Assert.Empty(Members.GetMemberCardBalance("S001", "", "", "张三"));
            // Column 3 holds the debt of 50; passing 1 finds 李四 and passing 2 finds nobody.
            Assert.Equal(new object[] { "李四", 50m }, Row(Members.GetArrearageMember("S001", 1)).Where((v, i) => i == 0 || i == 3));
            Assert.Empty(Members.GetArrearageMember("S001", 2));
            Assert.Equal("张三", Members.GetMemberInfoForChain("张", "S001", 0).Single().Name);
            // "全部" stands in for the shop, and page 1 of that listing holds one member.
            Assert.Single(Members.GetMemberInfoForChain("", "全部", 1));
            // "E000" matches both entity card codes.
            Assert.Equal(2, Members.GetMemberInfoForChainCount("E000", "全部"));
            // Clears 李四's birthday directly in the table; the search below still finds him.
            Members.ExecuteSQLForSingle("update tbMemberInfo set Birthday = null where MemberNum = '00002'");
            Assert.Equal("李四", Members.GetMemberInfoForChain("李", "S001", 0).Single().Name);
        }
    }
}
