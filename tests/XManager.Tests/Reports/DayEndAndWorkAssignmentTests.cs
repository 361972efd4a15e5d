/*
 * Tests the day-end summary of 日结BLL and the work lists of 工作分配BLL. These read today's data, so
 * dates here come from DateTime.Today and DateTime.Now rather than the seeded days. Members are
 * saved through Members.Save, and tickets are sold with royalties equal to their line amounts.
 * Attendance, card uses, times cards, member cards and settings are written before each summary is
 * read. The second test reads the debtor list before and after saving settings, to show the
 * thresholds taking effect.
 */
using System;
using System.Linq;
using Xunit;
using XManager.Logic;
using XManager.Model;
using XManager.Tests.Employees;
using XManager.Tests.Members;
using static XManager.Tests.Tickets.TicketTests;

namespace XManager.Tests.Reports
{
    public class DayEndAndWorkAssignmentTests : MemberTest
    {
        /// <summary>
        /// Both values are set once, when the class loads. Yesterday puts one ticket and one
        /// absence outside today's figures.
        /// </summary>
        private static readonly DateTime Today = DateTime.Today, Yesterday = DateTime.Today.AddDays(-1);

        /// <summary>
        /// Builds a royalty dated like its line, with CalculateMoney equal to the line's sales. As
        /// a result, each employee total below equals its line amount, e.g. 60 for the goods line.
        /// </summary>
        private static ConsumptionRoyalty Paid(ConsumptionInformation line, string employee)
        {
            ConsumptionRoyalty royalty = Tickets.TicketTests.Royalty(line, employee, 1);
            royalty.AddDate = line.ConsumptionDate;
            royalty.CalculateMoney = line.Sales;
            return royalty;
        }

        /// <summary>
        /// Dates the line, then sells it as a one-line ticket with its royalty and a single payment
        /// of the full amount. The pay type defaults to 010. Returns the ticket number.
        /// </summary>
        private static string Sale(MemberData member, ConsumptionInformation line, string employee, DateTime date, string payType = "010")
        {
            line.ConsumptionDate = date;
            return Sell(member, null, new[] { line }, new[] { Paid(line, employee) }, Pay(payType, line.Sales));
        }

        /// <summary>
        /// Saves a member with empty placeholder fields and a mobile of 139 plus the name, then
        /// reads its MemberData back by the MemberNum the save fills in. comeOn keeps DateTime's
        /// default unless given.
        /// </summary>
        private static MemberData Member(string name, DateTime comeOn = default)
        {
            MemberInfo member = new MemberInfo { Name = name, Mobile = "139" + name, Phone = "", ShopCode = "S001", PhotoPath = "", AddDate = DateTime.Now, MemberState = "正常", ServiceEmployeeName = "", ParentMemberCode = "" };
            Members.Save(member, new MemberData { Name = name, EntityCardCode = "", ShopCode = "S001", AddDate = DateTime.Now, ComeOnDate = comeOn, ArchivesBookCode = "" }, null, null);
            return Members.GetMemberData(member.MemberNum, "S001");
        }

        [Fact]
        public void DayEndCountsTodaysValidTicketsTimesCardUseMissingPunchesAndEachEmployeesPerformance()
        {
            StartShop();
            EmployeeControlTests.Hire("甲");
            EmployeeControlTests.Hire("乙");
            AttendanceControl attendance = new AttendanceControl();
            // 0001 punches in and out today, while 0002 punches in only. 0001's absence is dated
            // yesterday, so 乙 is the single missing-punch row.
            attendance.Save(new Attendance { AttendanceDate = Today, EmployeeCode = "0001", ShopCode = "S001", OnDutyTime = Today.AddHours(9), OffDutyTime = Today.AddHours(18), State = "出勤" });
            attendance.Save(new Attendance { AttendanceDate = Today, EmployeeCode = "0002", ShopCode = "S001", OnDutyTime = Today.AddHours(9), State = "出勤" });
            attendance.Save(new Attendance { AttendanceDate = Yesterday, EmployeeCode = "0001", ShopCode = "S001", State = "缺勤" });
            MemberData m = Member("张三");
            // Yesterday's ticket: 100 to 0001, which none of today's figures below include.
            Sale(m, Line("项目", "U1", 100, m.MemberCode), "0001", Yesterday.AddHours(10));
            ConsumptionInformation goods = Line("商品", "G1", 60, m.MemberCode), item = Line("项目", "U1", 40, m.MemberCode, "2");
            // One ticket with one payment of 100 and two lines credited to different employees:
            // goods 60 to 0001 and item 40 to 0002.
            Sell(m, null, new[] { goods, item }, new[] { Paid(goods, "0001"), Paid(item, "0002") }, Pay("010", 100));
            // Sold now, then cancelled at once through BillCancellation with its own lines,
            // royalties and payments.
            string voided = Sale(m, Line("项目", "U1", 50, m.MemberCode), "0001", DateTime.Now);
            ConsumptionInfoControl info = new ConsumptionInfoControl();
            Assert.True(info.BillCancellation(null, null, info.GetConsumptionInformationList(voided), info.GetConsumptionRoyaltyModelList(voided), info.GetConsumptionCurrentPayMatter(voided, "S001"),
                null, null, null, null, null, null, null, null, null, null, null, null));
            // A times-card use as MemberControl.ConsumptionTimesCard writes it (card 300 over 10 uses).
            ConsumptionRoyalty use = Paid(Line("次卡服务", "U1", 30), "0001");
            // The ticket number is ckxf, then today's date, then 001. It is shared by the royalty
            // and the card-use row written next.
            use.ConsumptionCode = "ckxf" + Today.ToString("yyyyMMdd") + "001";
            Write(new MemberTimesCardServiceMatter { TicketNum = use.ConsumptionCode, TimesCardCode = "T1", UnitCode = "U1", EmployeeNum = "0001", MemberNum = m.MemberCode,
                ShopCode = "S001", MemberShopCode = "S001", UnitSales = 30, ServiceTime = DateTime.Now, AddDate = DateTime.Now }, use);
            日结BLL bll = new 日结BLL();

            var missing = bll.Get今日员工考勤List().Single();
            Assert.Equal(new object[] { "乙", "139乙", Today.AddHours(9).ToString("yyyy-MM-dd HH:mm:ss"), "出勤" }, new[] { missing["员工姓名"], missing["手机号"], missing["上班时间"], missing["签到状态"] });
            // 0002 has no OffDutyTime, yet a 下班时间 text is still returned; only its prefix is
            // checked.
            Assert.StartsWith("1753", (string)missing["下班时间"]);
            Assert.Equal(2, bll.Get今日到店客数List());
            // The single card use of 30 is today's whole times-card figure.
            Assert.Equal(30d, bll.Get今日次卡耗卡List());
            // 0001's totals by type are goods 60 and times-card service 30. Neither yesterday's
            // 100 nor the cancelled 50 appears.
            Assert.Equal(new[] { "商品:60:139甲", "次卡服务:30:139甲" }, bll.Get员工个人业绩汇总List("0001").Select(r => r["消费类型"] + ":" + r["业绩汇总"] + ":" + r["手机号"]));
            Assert.Equal(40m, bll.Get员工个人业绩汇总List("0002").Single()["业绩汇总"]);
        }

        [Fact]
        public void WorkAssignmentListsDebtorsLowTimesCardsCardsAboutToExpireAndLostMembers()
        {
            StartShop();
            // 丙's ComeOnDate is a week ago, and 丙 is the one member MemberLost returns.
            MemberData a = Member("甲"), b = Member("乙"), lost = Member("丙", DateTime.Now.AddDays(-7));
            // Two unpaid 070 tickets, 30 for 甲 and 5 for 乙, which make up the debtor amounts.
            Sale(a, Line("项目", "U1", 30, a.MemberCode), "0001", DateTime.Now, "070");
            Sale(b, Line("项目", "U1", 5, b.MemberCode), "0001", DateTime.Now, "070");
            TimesCardControl times = new TimesCardControl();
            // T1 and T2 carry their own totals. T3 has none and gets its 8:3 from its items: 4 + 4
            // in total and 1 + 2 remaining.
            times.Save(new MemberTimesCard { Code = "T1", MemberCode = a.MemberCode, ShopCode = "S001", AllTimes = 10, ResidualTimes = 2 });
            times.Save(new MemberTimesCard { Code = "T2", MemberCode = b.MemberCode, ShopCode = "S001", AllTimes = 10, ResidualTimes = 5 });
            times.Save(new MemberTimesCard { Code = "T3", MemberCode = b.MemberCode, ShopCode = "S001" });
            times.Save(new MemberTimesCardItem { TimesCardCode = "T3", UnitTypeCode = "U1", AllTimes = 4, ResidualTimes = 1, ShopCode = "S001" });
            times.Save(new MemberTimesCardItem { TimesCardCode = "T3", UnitTypeCode = "U2", AllTimes = 4, ResidualTimes = 2, ShopCode = "S001" });
            // Member cards that end in 5 days, in 20 days, and one that already ended yesterday.
            foreach (var (code, member, days) in new[] { ("K1", a, 5), ("K2", b, 20), ("K3", b, -1) })
            {
                new MemberCardControl().Save(new MemberCardInfo { Code = code, MemberCode = member.MemberCode, ShopCode = "S001", CardState = true, NullificationDate = Today.AddDays(days) });
            }
            工作分配BLL bll = new 工作分配BLL();
            // With no settings saved yet, both debtors are listed.
            Assert.Equal(new object[] { 30m, 5m }, bll.Get欠款顾客List().Select(r => r["欠款金额"]));

            SystemConfigurationWriter_ToDB settings = new SystemConfigurationWriter_ToDB();
            // With these thresholds, debt 10 keeps 甲's 30 and drops 乙's 5. Three remaining times
            // keeps T1 (2) and T3 (3) and drops T2 (5). Ten days to expiry keeps K1 (5) and drops
            // both K2 (20) and the expired K3.
            settings.Save(new SystemConfig { KeyName = "欠款", ShopCode = "S001", Value1 = "10" });
            settings.Save(new SystemConfig { KeyName = "次卡剩余次数", ShopCode = "S001", Value1 = "3" });
            settings.Save(new SystemConfig { KeyName = "卡到期", ShopCode = "S001", Value1 = "10" });
            Assert.Equal("甲:139甲", bll.Get欠款顾客List().Select(r => r["姓名"] + ":" + r["手机号"]).Single());
            Assert.Equal(new[] { "T1:10:2", "T3:8:3" }, bll.Get次卡剩余次数List().Select(r => r["次卡编号"] + ":" + r["总次数"] + ":" + r["剩余次数"]));
            Assert.Equal("K1", bll.Get会员卡将到期List().Single()["卡号"]);
            Assert.Equal(lost.MemberCode, bll.MemberLost().Single().MemberCode);
        }
    }
}
