/*
 * Covers MemberCardControl reports on times cards and member cards: services, change records, card
 * types, levels, daily new cards and remaining times. It also covers the checks that decide
 * whether a card bill or member card has already been used. Rows are seeded through the CardRows
 * helpers, and each report is asserted against those rows.
 */
using System;
using System.Linq;
using Xunit;
using XManager.Logic;
using XManager.Model;
using static XManager.Tests.Cards.CardRows;

namespace XManager.Tests.Cards
{
    public class CardHistoryReportAndCheckTests : DatabaseTest
    {
        /// <summary>
        /// Makes two card types, K01 in department D1 and K02 in D2.
        /// </summary>
        private static void CardTypes()
        {
            Store(new CustomizationTimesCardInfo { Code = "K01", Name = "面部卡", UnitTypeCode = "D1", ShopCode = "S001" });
            Store(new CustomizationTimesCardInfo { Code = "K02", Name = "身体卡", UnitTypeCode = "D2", ShopCode = "S001" });
        }

        [Fact]
        public void ServicesAndChangesOfATimesCardAreListedByMemberDayAndDepartment()
        {
            CardTypes();
            TimesCard("ck1", "M1", 10, 8);
            TimesCard("ck2", "M2", 10, 9, type: "K02");
            Service("ck1", "M1", "U1", "T1", DateTime.Now.AddHours(-1));
            Service("ck2", "M2", "U1", "T2", DateTime.Now);
            Store(new TimesCardChangeInfo { TimesCardCode = "ck1", ShopCode = "S001", Memo = "换卡", AddDate = DateTime.Now });
            Store(new TimesCardChangeInfo { TimesCardCode = "ck2", ShopCode = "S001", Memo = "延期", AddDate = DateTime.Now });
            MemberCardControl control = new MemberCardControl();
            DateTime today = DateTime.Today;

            Assert.Equal("T1", control.LoadTimesCardServiceListNew("M1", "ck1", "S001").Single().TicketNum);
            Assert.Equal("T2", control.GetMemberTimesCardServiceMatter("ck2").Single().TicketNum);
            // With member M1, only the change on ck1 is found. An empty member code, on the next
            // line, returns both changes.
            Assert.Equal("换卡", control.SearchTimesCardChangeInfo("M1", today, today, "S001").Cast<TimesCardChangeInfo>().Single().Memo);
            Assert.Equal(2, control.SearchTimesCardChangeInfo("", today, today, "S001").Count);
            // The departments are passed as a comma-separated list. Only ck2, of type K02 in D2,
            // matches.
            Assert.Equal("延期", control.NewSearchTimesCardChangeInfo("", today, today, "S001", "D2,D3").Cast<TimesCardChangeInfo>().Single().Memo);
            Assert.Equal("换卡", control.CheckTimesCardChange("ck1", "S001", today.ToString("yyyy-MM-dd")).Memo);
            // The date is passed as "yyyy-MM-dd". Yesterday has no change record, so the result is
            // null.
            Assert.Null(control.CheckTimesCardChange("ck1", "S001", today.AddDays(-1).ToString("yyyy-MM-dd")));
        }

        [Fact]
        public void DayReportsListCardTypesLevelsNewCardsAndRemainingTimes()
        {
            CardTypes();
            MemberCardLevelControl levels = new MemberCardLevelControl();
            // The gold level covers D1 and D2, and the silver level covers D3, both given as
            // comma-separated department codes.
            levels.Save(new MemberCardLevelSetup { Name = "金卡", ShopCode = "S001", DepartmentForCardCode = "D1,D2" });
            levels.Save(new MemberCardLevelSetup { Name = "银卡", ShopCode = "S001", DepartmentForCardCode = "D3" });
            Card("hyk1", "M1", "001");
            Card("hyk2", "M2", "002");
            MemberTimesCard card = TimesCard("ck1", "M1", 10, 8);
            card.BalanceValue = 400m;
            new MemberCardControl().Update(card);
            TimesCard("ck2", "M2", 10, 9, type: "K02");
            TimesCard("ck3", "M2", 10, 9, daysLeft: -1);
            DateTime day = DateTime.Today;
            Service("ck1", "M1", "U1", "T1", day.AddHours(1));
            Service("ck1", "M1", "U1", "T2", day.AddHours(2));
            Service("ck2", "M2", "U1", "T3", day.AddHours(3), 80m);
            Service("ck1", "M1", "U1", "T2-", day.AddHours(4));
            MemberCardControl control = new MemberCardControl();

            Assert.Equal(new[] { "K01", "K02" }, control.GetCustomization("S001").Cast<CustomizationTimesCardInfo>().Select(k => k.Code));
            Assert.Equal("K02", control.GetSpecialTimesCard("S001", "D2").Single().Code);
            // The levels were saved without a Code but come back as "001" and "002", in save
            // order.
            Assert.Equal(new[] { "001", "002" }, control.LoadAllMemberCard("S001").Cast<MemberCardLevelSetup>().Select(l => l.Code));
            Assert.Equal(2, control.GetMemberCardByDate(day, "S001").Count);
            // Only hyk1 is linked to a level covering D2. Asking level "002" with D1 gives
            // nothing.
            Assert.Equal("hyk1", control.NewGetMemberCardByDate(day, "S001", "", "D2").Single().Code);
            Assert.Empty(control.NewGetMemberCardByDate(day, "S001", "002", "D1"));
            object[] type = (object[])control.GetTimesCardInfo(day, "S001", "D2").Cast<object>().Single();
            // For D2 the one row is ck2, with a count of 1 as a long and an amount of 80.
            Assert.Equal(new object[] { "ck2", 1L, 80m }, new[] { type[0], type[2], type[3] });
            // ck1 is read with 8 times left and a balance of 400 after the Update. It has three
            // service rows today, one with ticket "T2-", yet the count is 2.
            Assert.Equal(new object[] { "ck1", "卡K01", 8, 400m, 2L }, (object[])control.GetTimesCardResidualTimes(day, "S001")[0]);
        }

        [Fact]
        public void CancelChecksSeeServicesOnTheTicketsCardsAndLaterBillsOnTheCard()
        {
            foreach (string code in new[] { "ck1", "ck2" })
            {
                MemberTimesCard card = TimesCard(code, "M1", 10, 10);
                // Each card records the bill it was bought on. The first check below finds a
                // service on the card of bill Xck1.
                card.ConsumptionCode = "X" + code;
                new MemberCardControl().Update(card);
            }
            Service("ck1", "M1", "U1", "T1", DateTime.Now);
            Store(new ConsumptionInformation { ConsumptionCode = "Xck1", ConsumeGoodsCode = "ck1", ShopCode = "S001", AddDate = DateTime.Now.AddDays(-2) });
            Store(new ConsumptionInformation { ConsumptionCode = "X5", ConsumeGoodsCode = "ck1", ShopCode = "S001", AddDate = DateTime.Now.AddDays(-1) });
            Store(new ConsumptionInformation { ConsumptionCode = "X6", MemberCardCode = "hyk1", MemberCode = "M1", ConsumptionType = "办会员卡", ShopCode = "S001", AddDate = DateTime.Now });
            MemberCardControl control = new MemberCardControl();

            Assert.True(control.GetBoxServiceMatter("Xck1", "S001"));
            Assert.False(control.GetBoxServiceMatter("Xck2", "S001"));
            // X5 is dated after the bill Xck1 on card ck1, so it is returned. Xck1 itself is not
            // returned, and nothing is later than X5.
            Assert.Equal("X5", control.GetConsumptionAfterFillCard("Xck1", "ck1", "S001").Cast<ConsumptionInformation>().Single().ConsumptionCode);
            Assert.Empty(control.GetConsumptionAfterFillCard("X5", "ck1", "S001"));
            Assert.False(control.CheckMemberCardUsedNew("hyk1", "M1"));
            Store(new ConsumptionInformation { ConsumptionCode = "X7", MemberCardCode = "hyk1", MemberCode = "M1", ConsumptionType = "充值", ShopCode = "S001", AddDate = DateTime.Now });
            // A "充值" record makes the card count as used, while the earlier "办会员卡" record did not.
            // The older CheckMemberCardUsed still returns false.
            Assert.True(control.CheckMemberCardUsedNew("hyk1", "M1"));
            Assert.False(control.CheckMemberCardUsed("hyk1"));
        }
    }
}
