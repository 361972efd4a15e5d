/*
 * Tests TimesCardControl on custom times card types and on members' times cards. It covers saving
 * and updating a type with its items and history, updating remaining times, and telling gift cards
 * of service items from goods box cards. It also covers service history without cancelled tickets,
 * and cards that are running low on times. Rows come from UnitInfoControl, GoodsControl or
 * CardRows.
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
    public class TimesCardControlTests : DatabaseTest
    {
        [Fact]
        public void CustomCardTypeIsSavedWithItemsAndHistoryAndItsItemsChanged()
        {
            StartShop();
            UnitInfoControl units = new UnitInfoControl();
            // The prices 80 and 120 set here are what GetTimesCardMatterListForLocal is expected
            // to return for the card type's items.
            units.Save(new UnitInfo { Code = "U1", Name = "facial", ShopCode = "S001", Price = 80m, UnitTypeCode = "D1", UnitTypeName = "美容" }, null);
            units.Save(new UnitInfo { Code = "U2", Name = "spa", ShopCode = "S001", Price = 120m, UnitTypeCode = "D1", UnitTypeName = "美容" }, null);
            // Code starts empty. Save is expected to give the type code 001 and to copy that code
            // into the matter history for nid n1.
            CustomizationTimesCardInfo card = new CustomizationTimesCardInfo { Code = "", Name = "十次卡", InputCode = "SCK", ShopCode = "S001", UnitTypeCode = "D1", RestrictCode = 50 };
            List<CustomizationTimesCardMatter> matters = new List<CustomizationTimesCardMatter>
            {
                new CustomizationTimesCardMatter { UnitCode = "U1", ShopCode = "S001" },
                new CustomizationTimesCardMatter { UnitCode = "U2", ShopCode = "S001" }
            };
            TimesCardControl control = new TimesCardControl();

            control.Save(new CustomizationTimesCardInfoHistory { Nid = "n1", CardType = "be", ShopCode = "S001" }, card, matters, new List<CustomizationTimesCardMatterHistory> { new CustomizationTimesCardMatterHistory { Nid = "n1", UnitCode = "U1" } });

            Assert.Equal("001", control.LoadByCode("001").Code);
            Assert.Equal(new[] { 80m, 120m }, control.GetTimesCardMatterListForLocal("001").Select(m => m.Price));
            Assert.Equal("001", control.GetTimescardHistoryByCardCodeAndCardType("001", "be", "S001").Code);
            Assert.Equal("001", control.LoadCustomizationTimesCardMatterHistoryByNid("n1").Single().TimesCardCode);
            Assert.True(control.getCustomTimeCardByCardTypeCode("001", "S001"));
            Assert.True(control.TimesCardCodeExist("SCK"));
            // The lookup by the department list D1,D2 finds the type through its UnitTypeCode D1.
            Assert.Equal("十次卡", control.LoadTimesCardListByDepartment("D1,D2", "S001").Single().Name);
            // No member times card of type 001 exists, so the type is reported unused.
            Assert.False(control.isUseCustomizationTimesCardInfo("001"));

            // Updating with only U1 leaves a single item, and the second history row makes the
            // largest history Id 2.
            control.Update(new CustomizationTimesCardInfoHistory { Nid = "n2", CardType = "be", ShopCode = "S001" }, card, matters.Take(1).ToList(), new List<CustomizationTimesCardMatterHistory>());

            Assert.Equal("U1", control.GetCustomizationTimesCardMatterList("001", "S001").Single().UnitCode);
            Assert.Equal(2, control.GetCustomizationTimesCardInfoHistoryMaxId());
        }

        [Fact]
        public void MemberTimesCardCountsAreUpdatedInPlace()
        {
            MemberTimesCard card = TimesCard("ck1", "M1", 10, 10);
            Item("ck1", "U1", 10, 10);
            TimesCardControl control = new TimesCardControl();
            MemberTimesCard loaded = control.LoadByCode1("ck1", "S001");
            loaded.ResidualTimes = 9;

            // Only the card-level count changes; the U1 item checked below keeps its 10 remaining
            // times.
            control.updateMemberTimeCardResidualTimes(loaded);

            Assert.Equal(9, control.GetTimesCardInfo((int)card.Id).ResidualTimes);
            // ck1 is the only member times card stored, so its Id is the largest.
            Assert.Equal((int)card.Id, control.GetMemberTimesCardMaxId());
            Assert.Equal("ck1", control.GetMemberTimesCard("M1", "S001").Single().Code);
            Assert.Equal(10, control.GetMemberTimesCardItem("ck1", "U1", "S001").ResidualTimes);
        }

        [Fact]
        public void GiftCardOfAServiceItemIsALargeUnitCardAndOfGoodsABoxCard()
        {
            StartShop();
            new UnitInfoControl().Save(new UnitInfo { Code = "U1", Name = "facial", ShopCode = "S001" }, null);
            new GoodsControl().Save(new GoodsInfo { Code = "G1", Name = "box", ShopCode = "S001" });
            // The two sources mark ck1 as a gift of a service item and ck2 as a gift of goods; the
            // card type code is empty on both.
            MemberTimesCard unitCard = Store(new MemberTimesCard { Code = "ck1", ShopCode = "S001", CardTypeCode = "", Source = "赠送项目" });
            MemberTimesCard goodsCard = Store(new MemberTimesCard { Code = "ck2", ShopCode = "S001", CardTypeCode = "", Source = "赠送商品" });
            Item("ck1", "U1", 5, 5);
            Item("ck2", "G1", 5, 5);
            TimesCardControl control = new TimesCardControl();
            UnitInfo unit;
            GoodsInfo goods;

            // The out parameter carries the UnitInfo behind the card's item, here facial. For the
            // goods card the same check returns false.
            Assert.True(control.CheckTimesCardIsLargeUnit(unitCard, out unit));
            Assert.Equal("facial", unit.Name);
            Assert.False(control.CheckTimesCardIsLargeUnit(goodsCard, out unit));
            Assert.True(control.CheckTimesCardIsGoodsBoxCard(goodsCard, out goods));
            Assert.Equal("box", goods.Name);
        }

        [Fact]
        public void ServiceHistoryLeavesOutCancelledTickets()
        {
            // Type K01 matches the default card type that TimesCard uses below.
            Store(new CustomizationTimesCardInfo { Code = "K01", ShopCode = "S001" });
            TimesCard("ck1", "M1", 10, 7);
            DateTime day = DateTime.Today.AddDays(-2);
            Service("ck1", "M1", "U1", "T1", day.AddHours(10));
            Service("ck1", "M1", "U2", "T2", day.AddHours(11));
            // T2- cancels T2, and both are left out of the detail lists, leaving T1.
            // GetServiceMatterByDate still counts all three rows.
            Service("ck1", "M1", "U2", "T2-", day.AddHours(12));
            TimesCardControl control = new TimesCardControl();

            Assert.Equal(new[] { "T1" }, control.GetTimescardServiceDetailsList("ck1", day, day, "S001").Select(m => m.TicketNum));
            Assert.Equal(new[] { "T1" }, control.GetTimescardServiceDetailsList("M1", "S001").Select(m => m.TicketNum));
            Assert.Equal("ck1", control.GetTimeCardInfoList("M1", day, day, "S001", "").Single().Code);
            // A range with no services gives null rather than an empty list.
            Assert.Null(control.GetTimeCardInfoList("M1", day.AddDays(1), day.AddDays(1), "S001", ""));
            Assert.Equal(3, control.GetServiceMatterByDate(day, day, "S001").Count);
            // The month key has the form yyyyMM. The two U2 rows, T2 and T2- at 50 each, are
            // expected to total 50.
            Assert.Equal(50m, control.GetCurrentItemAchievement(day.ToString("yyyyMM"), "U2", "S001"));
        }

        [Fact]
        public void CardsWithFewTimesLeftAreListedFromTheCardOrItsItems()
        {
            Member("M1", "张三");
            // ck1 has 2 times left and ck2 has 5. ck3 keeps its counts in items that have 1 and 2
            // left.
            TimesCard("ck1", "M1", 10, 2);
            TimesCard("ck2", "M1", 10, 5);
            TimesCard("ck3", "M1", 0, 0);
            Item("ck3", "U1", 4, 1);
            Item("ck3", "U2", 4, 2);
            TimesCardControl control = new TimesCardControl();

            // With limit 3, the expected cards are ck1 and ck3, the latter through its items; ck2
            // with 5 stays out.
            Assert.Equal(new[] { "ck1", "ck3" }, control.TimesCardLess("S001", 3).Cast<object[]>().Select(r => r[0]).OrderBy(c => c));
            // With limit 2, only ck1 is expected, although ck3 has an item with 1 left. The
            // checked columns hold the code, the member name, the 2 remaining times, "01" (the
            // service employee code stored by Member), the member number and a true flag.
            object[] row = control.PushNewTimesCardLess("S001", 2).Cast<object[]>().Single();
            Assert.Equal(new object[] { "ck1", "会员M1", 2, "01", "M1", true }, new[] { row[0], row[1], row[3], row[9], row[13], row[12] });
        }
    }
}
