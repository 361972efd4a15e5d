/*
 * Checks GetUnitSalesAndCost, which writes a unit's per-use sales and cost into two ref arguments.
 * Rows are stored directly, then each kind of card is read in turn: a custom card with its own
 * performance table, a box of goods and a card of several units. Figures seeds both values with
 * -1, so a card or unit the method does not cover shows as (-1, -1).
 */
using System;
using Xunit;
using XManager.Logic;
using XManager.Model;
using XManager.Tests.Goods;
using XManager.Tests.Members;
using static XManager.Tests.Cards.CardRows;

namespace XManager.Tests.MemberTransactions
{
    /// <summary>
    /// The per-use revenue and cost a times-card service is booked with, for the cards whose
    /// total uses are not on the card: custom cards, boxes of goods, and cards of several items.
    /// </summary>
    public class UnitSalesAndCostTests : MemberTest
    {
        private static void Card(string code, decimal sales, int restrict = 0, string type = "K1") =>
            Store(new MemberTimesCard { Code = code, CardTypeCode = type, Sales = sales, RestrictCode = restrict, ShopCode = "S001" });

        private static void Line(string card, string unit, int times, string source = "前台") =>
            Store(new MemberTimesCardItem { TimesCardCode = card, UnitTypeCode = unit, AllTimes = times, ResidualTimes = times, Source = source, ShopCode = "S001" });

        private static (decimal, decimal) Figures(string card, string unit)
        {
            // The assertions of (-1, -1) rely on the method leaving both values untouched when
            // nothing matches.
            decimal sales = -1, cost = -1;
            Members.GetUnitSalesAndCost(card, "S001", unit, ref sales, ref cost);
            return (sales, cost);
        }

        [Fact]
        public void EachKindOfCardSharesOutItsSalesAndCost()
        {
            StartShop();
            UnitInfoControl units = new UnitInfoControl();
            units.Save(new UnitInfo { Code = "U1", ShopCode = "S001", Price = 100m, CostType = "%", CostNum = 20m }, null);
            units.Save(new UnitInfo { Code = "U2", ShopCode = "S001", Price = 50m, CostType = "元", CostNum = 8m }, null);
            GoodsInfo goods = GoodsControlTests.Goods("G1");
            goods.PurchasePrice = 60m;
            goods.Results = 90m;
            new GoodsControl().Save(goods);

            // The card's RestrictCode 30 and type T30 tie it to the custom performance row stored
            // next.
            Card("C30", 0m, 30, "T30");
            Store(new CustomizationTimesCardMatter { TimesCardCode = "T30", UnitCode = "U1", Performance = 70m, ShopCode = "S001" });
            // Sales 70 comes from the custom row's Performance. Cost 20 is U1's 20% of its price
            // 100. U2 has no custom row and the card NONE does not exist, so both keep -1.
            Assert.Equal((70m, 20m), Figures("C30", "U1"));
            Assert.Equal((-1m, -1m), Figures("C30", "U2"));
            Assert.Equal((-1m, -1m), Figures("NONE", "U1"));

            Card("BOX", 300m);
            Line("BOX", "G1", 6, "前台购买套盒商品");
            // Sales 300 over 6 uses gives 50 per use, and the purchase price 60 over 6 uses gives
            // a cost of 10.
            Assert.Equal((50m, 10m), Figures("BOX", "G1"));
            Card("ALL", 0m);
            Line("ALL", "G1", 100000, "前台购买套盒商品");
            // With sales 0, the goods' Results of 90 is used as the sales figure. The cost is 60 /
            // 100000 = 0.0006.
            Assert.Equal((90m, 0.0006m), Figures("ALL", "G1"));

            Card("MIX", 300m);
            Line("MIX", "U1", 2);
            Line("MIX", "U2", 4);
            // The card's 300 is split by list value: U1 is 100 × 2 = 200 and U2 is 50 × 4 = 200.
            // U2's half, 150, over 4 uses gives 37.5. The cost 8 is U2's fixed 元 amount.
            Assert.Equal((37.5m, 8m), Figures("MIX", "U2"));
        }
    }
}
