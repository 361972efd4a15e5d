/*
 * Checks two report sources over one shop's data. The first is the type list a report filter
 * offers, which mixes member-card levels, boxed goods and times-card types with two fixed
 * gift-card entries. The second is the per-member balance rows, one object[] for each member card,
 * box or times-card item. The Item and Times helpers build times cards for member M'1, so each
 * row's names can be predicted from the codes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Xunit;
using XManager.Logic;
using XManager.Logic.ManageReport;
using XManager.Model;
using XManager.Model.Extent.Temp;

namespace XManager.Tests.ConfiguredReports
{
    public class CardTypeAndBalanceTests : DatabaseTest
    {
        [Fact]
        public void AllTypesListsTheShopsValidTypesOfTheKindsAskedForAndTheTwoGiftCards()
        {
            StartShop();
            TimesCardControl times = new TimesCardControl();
            times.Save(new CustomizationTimesCardInfo { Code = "001", Name = "十次卡", InputCode = "SCK", ShopCode = "S001" });
            // 002 is soft-deleted and 003 belongs to S002, so only 001 may appear in the list.
            times.Save(new CustomizationTimesCardInfo { Code = "002", Name = "停用卡", ShopCode = "S001", DeleteState = true });
            times.Save(new CustomizationTimesCardInfo { Code = "003", Name = "别店卡", ShopCode = "S002" });
            new MemberCardLevelControl().Save(new MemberCardLevelSetup { Name = "金卡", ShopCode = "S001" });
            new GoodsControl().Save(new GoodsInfo { Code = "H1", Name = "礼盒", InputCode = "LH", IsBox = true, ShopCode = "S001" });
            new GoodsControl().Save(new GoodsInfo { Code = "G1", Name = "面膜", IsBox = false, ShopCode = "S001" });
            ExtentControl control = new ExtentControl();

            // Joins code, name, input code and type name with '/', so an empty input code shows as
            // '//', as in the 金卡 row.
            Func<IList<AllType>, string[]> text = list => list.Select(t => string.Join("/", t.Code, t.Name, t.Zjm, t.TypeName)).ToArray();
            Assert.Equal(new[] { "001/金卡//会员卡", "H1/礼盒/LH/套盒", "001/十次卡/SCK/次卡", "997/赠送卡（只能买商品）/zsspk/会员卡", "998/赠送卡（只能买项目）/zsxmk/会员卡" },
                text(control.GetAllType(true, true, true, "S001")));
            // With only the first flag set, just the times-card type is left. The Where drops
            // codes starting with 99, so the check holds whether or not the gift-card entries come
            // too.
            Assert.Equal(new[] { "001/十次卡/SCK/次卡" }, text(control.GetAllType(true, false, false, "S001")).Where(t => !t.StartsWith("99")));
        }

        [Fact]
        public void CustomerBalancesListTheMembersCardsItemsAndBoxesOfTheTypeAskedFor()
        {
            StartShop();
            new GoodsControl().Save(new GoodsInfo { Code = "H1", Name = "礼盒", IsBox = true, ShopCode = "S001" });
            MemberCardControl cards = new MemberCardControl();
            DateTime end = DateTime.Today.AddYears(1);
            // The apostrophe in M'1 means every query below must match a member code that holds a
            // quote.
            cards.Save(new MemberCardInfo { Code = "hyk1", MemberCode = "M'1", MemberCardTypeCode = "001", MemberCardTypeName = "金卡", CardBalance = 300m, NullificationDate = end, ShopCode = "S001" });
            cards.Save(new MemberCardInfo { Code = "hyk2", MemberCode = "M2", MemberCardTypeCode = "001", CardBalance = 50m, ShopCode = "S001" });
            // CreatTimesCard numbers cards in the order they are made, so these three become
            // ck00001, ck00002 and ck00003; hyk2 is M2's and never appears.
            Times(cards, "K01", 10, 0, end, Item("U1", 10, 6, 240m), Item("U2", 5, 5, 100m));
            Times(cards, "", 0, 0, end, Item("H1", 3, 2, 80m));
            Times(cards, "K50", 50, 8, end);
            frmMemberCardBalance control = new frmMemberCardBalance();

            IList all = control.GetList("S001", "M'1", null);
            Assert.Equal(new[] { "会员卡 hyk1", "套盒 ck00002", "次卡 ck00001", "次卡 ck00001", "次卡 ck00003" }, all.Cast<object[]>().Select(r => r[0] + " " + r[1]));
            Assert.Equal(new object[] { "会员卡", "hyk1", "金卡", "", "", 0, 0, 300m, end }, (object[])all[0]);
            Assert.Equal(new object[] { "次卡", "ck00001", "卡K01", "U1", "项目U1", 10, 6, 240m, end }, (object[])all[2]);
            // ck00003 has no items, so its row takes the card's own AllTimes and ResidualTimes,
            // both 8 as Times sets them.
            Assert.Equal(new object[] { 8, 8 }, ((object[])all[4]).Skip(5).Take(2));
            Assert.Equal(new[] { "U1", "U2" }, control.GetList("S001", "M'1", new AllType("K01", "", "", "次卡")).Cast<object[]>().Select(r => r[3]));
            Assert.Equal("ck00002", ((object[])control.GetList("S001", "M'1", new AllType("H1", "", "", "套盒")).Cast<object>().Single())[1]);
            Assert.Equal("hyk1", ((object[])control.GetList("S001", "M'1", new AllType("001", "", "", "会员卡")).Cast<object>().Single())[1]);
        }

        private static MemberTimesCardItem Item(string unit, int all, int left, decimal value)
        {
            return new MemberTimesCardItem { UnitTypeCode = unit, UnitTypeName = "项目" + unit, AllTimes = all, ResidualTimes = left, BalanceValue = value, ShopCode = "S001", CardTypeCode = "" };
        }

        /// <summary>
        /// Builds a card for M'1 named '卡' plus its type code, which is where the 卡K01 in the rows
        /// comes from.
        /// </summary>
        private static void Times(MemberCardControl cards, string type, int restrict, int times, DateTime end, params MemberTimesCardItem[] items)
        {
            MemberTimesCard card = new MemberTimesCard { MemberCode = "M'1", CardTypeCode = type, CardTypeName = "卡" + type, RestrictCode = restrict, AllTimes = times, ResidualTimes = times, EndDate = end, ShopCode = "S001" };
            cards.CreatTimesCard(card, null, null, null, items, null, 0);
        }
    }
}
