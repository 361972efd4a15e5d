/*
 * Tests for TimesCardControl's lookups of card types, member cards and served cards, each run
 * against a fresh database from DatabaseTest. Rows are seeded through the control's own Save and
 * Update calls and the CardRows helpers, and the queries are then checked. Column turns a result
 * list into a sorted array, so the assertions do not depend on the order in which rows come back.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Xunit;
using XManager.Logic;
using XManager.Model;
using static XManager.Tests.Cards.CardRows;

namespace XManager.Tests.Cards
{
    public class TimesCardLookupAndServiceTests : DatabaseTest
    {
        /// <summary>
        /// With the default index of -1 each row is taken whole, which suits single-column results;
        /// otherwise the given element of each object[] row is taken. The values are sorted before
        /// comparing.
        /// </summary>
        private static object[] Column(IList rows, int index = -1)
        {
            return rows.Cast<object>().Select(r => index < 0 ? r : ((object[])r)[index]).OrderBy(c => c).ToArray();
        }

        [Fact]
        public void CardTypeHistoryAndItemsAreFoundByNidUnitAndId()
        {
            // The local shop S001 "总店" set here is the shop name the price row in the next test
            // expects.
            StartShop();
            // The same unit code is saved with 95 in S002 and 80 in S001; the matter-price check
            // below expects 80, so the lookup has to use the card's own shop.
            new UnitInfoControl().Save(new UnitInfo { Code = "U1", Name = "facial", ShopCode = "S002", Price = 95m }, null);
            new UnitInfoControl().Save(new UnitInfo { Code = "U1", Name = "facial", ShopCode = "S001", Price = 80m }, null);
            TimesCardControl control = new TimesCardControl();
            CustomizationTimesCardMatter matter = new CustomizationTimesCardMatter { UnitCode = "U1", ShopCode = "S001" };
            // The card is saved with an empty Code, and every check below expects "001", so the
            // save gives it a code.
            control.Save(new CustomizationTimesCardInfoHistory { Nid = "n1", CardType = "be", ShopCode = "S001" },
                new CustomizationTimesCardInfo { Code = "", Name = "十次卡", ShopCode = "S001", UnitTypeCode = "D1", RestrictCode = 30 },
                new List<CustomizationTimesCardMatter> { matter },
                new List<CustomizationTimesCardMatterHistory> { new CustomizationTimesCardMatterHistory { Nid = "n1", UnitCode = "U1", ShopCode = "S001" } });
            // A deleted card of the same unit type and shop; the single-result checks below expect
            // it to be left out.
            control.Save((object)new CustomizationTimesCardInfo { Code = "K9", Name = "旧卡", ShopCode = "S001", UnitTypeCode = "D1", DeleteState = true });

            Assert.Equal("十次卡", control.LoadValidListByUnitCode("D1", "S001").Cast<CustomizationTimesCardInfo>().Single().Name);
            Assert.Equal("001", control.LoadTimesCardList().Single().Code);
            Assert.Equal("001", control.LoadByNid("n1").Code);
            Assert.True(control.checkCustomizationTimesCardInfoMaxNid("n1"));
            Assert.Equal("001", control.GetCustomizationTimesCardMatterHistoryList("n1").Single().TimesCardCode);
            Assert.Equal(80m, control.GetTimesCardMatter(matter.Id).Price);
            Assert.Equal("001", control.LoadCustomizationTimesCardMatterByUnit("U1").Single().TimesCardCode);
            // For the same code "001", the "ForC" check is expected to be true and the other check
            // false.
            Assert.True(control.getCustomTimeCardByCardTypeCodeForC("001"));
            Assert.False(control.getCustomTimeCardByCardTypeCode("001"));
        }

        [Fact]
        public void MemberTimesCardsAreFoundByNidTicketAdjustmentAndShop()
        {
            StartShop();
            MemberTimesCard card = TimesCard("ck1", "M1", 10, 6);
            card.Nid = "t1";
            card.ConsumptionCode = "X1";
            card.Sales = 600m;
            // This Source value marks the card as coming from an adjustment, which the test name
            // lists as one of the ways a card is found.
            card.Source = "调整次卡项目";
            TimesCardControl control = new TimesCardControl();
            control.Update(card);
            MemberTimesCardItem item = Item("ck1", "U1", 10, 6);
            item.ConsumptionCode = "X1";
            control.Update(item);
            // This links the relation row r1 to card nid t1, and the two relation lookups below go
            // through that link in both directions.
            Store(new r_MemberTimesCard { Nid = "r1", MemberTimesCardNid = "t1", TimesCardCode = "ck1", ShopCode = "S001" });

            Assert.True(control.checkMemberTimesCardMaxNid("t1"));
            Assert.Equal("r1", control.GetR_MemberTimesCardByMemberTimesCardNid("t1").Nid);
            Assert.Equal("ck1", control.GetR_MemberTimesCardByNid("r1").TimesCardCode);
            Assert.Equal("ck1", control.LoadTimeCard("M1", "卡K01", "ck1").Single().Code);
            Assert.Equal(card.Id, control.GetTimesCardByCardCode("ck1", "S001").Id);
            Assert.Equal("ck1", control.GetTimesCardByConsumptionCode("X1").Code);
            Assert.Equal("U1", control.GetTimesCardItemByConsumptionCode("X1").UnitTypeCode);
            // The price row is expected to hold the card's Sales, the local shop's name and the
            // card code, in that order.
            Assert.Equal(new object[] { 600m, "总店", "ck1" }, (object[])control.GetTimesCardItemPrice("S001", "ck1")[0]);
            Assert.Single(control.LoadMemberTimesCardItem("S001"));
        }

        [Fact]
        public void ServedCardCodesLeaveOutCancelledAndOpeningTicketsAndServicesGiveAchievements()
        {
            Store(new CustomizationTimesCardInfo { Code = "K02", UnitTypeCode = "D2", ShopCode = "S001" });
            TimesCard("ck1", "M1", 10, 8);
            TimesCard("ck2", "M2", 10, 8, type: "K02");
            Item("ck1", "U1", 10, 8);
            DateTime day = DateTime.Today;
            // Only this service gets an explicit amount, 30; the other services use the helper's
            // default.
            Service("ck1", "M1", "U1", "T1", day.AddHours(1), 30m);
            Service("ck2", "M2", "U1", "T2", day.AddHours(2));
            Service("ck3", "M2", "U1", "T3", day.AddHours(3));
            Service("ck3", "M2", "U1", "T3-", day.AddHours(4));
            Service("ck4", "M1", "U1", "kdckxf01", day.AddHours(5));
            TimesCardControl control = new TimesCardControl();

            // GetTimesCardCode returns every served code for the day, while NewGetTimesCardCode is
            // expected to drop ck3 (tickets T3 and T3-) and ck4 (ticket kdckxf01).
            Assert.Equal(new object[] { "ck1", "ck2", "ck3", "ck4" }, Column(control.GetTimesCardCode("", day, day, "S001")));
            Assert.Equal(new object[] { "ck1", "ck4" }, Column(control.GetTimesCardCode("M1", day, day, "S001")));
            Assert.Equal(new object[] { "ck1", "ck2" }, Column(control.NewGetTimesCardCode("", day, day, "S001"), 0));
            Assert.Equal(new object[] { "ck1" }, Column(control.NewGetTimesCardCode("M1", day, day, "S001"), 0));
            // ck2's card type K02 has unit type D2, so the list "D2,D3" matches it and "D1" does
            // not.
            Assert.Equal("ck2", control.GetTimeCardInfoList("M2", day, day, "S001", "D2,D3").Single().Code);
            Assert.Empty(control.GetTimeCardInfoList("M2", day, day, "S001", "D1"));
            Assert.Single(control.GetMemberTimesCardServiceMatterByTicketCode("T3"));
            Assert.Empty(control.GetMemberTimesCardServiceMatterByTicketCode("T3", "S002"));
            Assert.Equal(45m, control.GetCurrentItemAverageAchievement(day.ToString("yyyyMM"), "S001"));
            Assert.Equal(8, control.LoadTimesCardSingleAchievement("", "T1", "1", "01", "U1", "S001").ResidualTimes);
            // Passing the unknown type code K09 gives null instead of a row.
            Assert.Null(control.LoadTimesCardSingleAchievement("K09", "T1", "1", "01", "U1", "S001"));
        }

        [Fact]
        public void FewTimesLeftListsCarryMemberStateAndNarrowToOneMember()
        {
            Member("M1", "张三");
            Member("M2", "李四");
            TimesCard("ck1", "M1", 10, 2);
            TimesCard("ck2", "M2", 10, 1);
            TimesCard("ck3", "M1", 0, 0);
            Item("ck3", "U1", 4, 1);
            TimesCardControl control = new TimesCardControl();

            IList rows = control.NewTimesCardLess("S001", 2);
            // The threshold is 2. ck1 (2 left) and ck2 (1 left) are listed, and so is ck3, whose
            // card shows 0 but whose item shows 1.
            Assert.Equal(new object[] { "ck1", "ck2", "ck3" }, Column(rows, 0));
            // Column 8 of each row carries the member's state.
            Assert.All(rows.Cast<object[]>(), r => Assert.Equal("正常", r[8]));
            // The push variant narrows the list to member M1's cards.
            Assert.Equal(new object[] { "ck1", "ck3" }, Column(control.PushNewTimesCardLess("S001", 2, "M1"), 0));
        }
    }
}
