/*
 * Tests four logic controls against the database prepared by DatabaseTest. They cover check
 * records filtered by type and day, per-card goods discounts, hand-board orders, and goods that
 * items use. Each test creates its own control, saves rows through it and checks what later loads
 * and reports return. The usage test also writes stock-change notes through
 * StoreroomControlTests.Receive, because one of its reports sums those notes rather than the
 * consumption rows.
 */
using System;
using System.Collections;
using System.Linq;
using Xunit;
using XManager.Logic;
using XManager.Model;

namespace XManager.Tests.Goods
{
    public class GoodsRecordTests : DatabaseTest
    {
        [Fact]
        public void CheckRecordsAreLoadedByTypeOverWholeDays()
        {
            CheckRecordControl control = new CheckRecordControl();
            control.Save(new CheckRecord { Type = "库存", Code = "1", AddDate = new DateTime(2024, 3, 2, 18, 0, 0) });
            control.Save(new CheckRecord { Type = "库存", Code = "2", AddDate = new DateTime(2024, 3, 3) });
            control.Save(new CheckRecord { Type = "会员", Code = "3", AddDate = new DateTime(2024, 3, 2) });

            // The end date is midnight of 2 March, yet record "1" at 18:00 that day is expected,
            // so the range must cover the whole end day. Record "2" on 3 March falls outside the
            // range, and record "3" has another type.
            Assert.Equal("1", control.LoadRecord("库存", new DateTime(2024, 3, 1), new DateTime(2024, 3, 2)).Single().Code);
        }

        [Fact]
        public void GoodsDiscountsFollowTheirCardsAndGoods()
        {
            GoodsDiscountMemberCardsControl control = new GoodsDiscountMemberCardsControl();
            Assert.True(control.SaveGoodsDiscount(new[] { new GoodsDiscountMemberCards { GoodsCode = "0001", CardCode = "K1", Discount = 0.9m }, new GoodsDiscountMemberCards { GoodsCode = "0001", CardCode = "K2" } }));
            // Goods 0001 is saved a second time with only K2. The single K2 row expected next
            // shows that a save for a goods code replaces that goods' earlier cards, which drops
            // K1.
            Assert.True(control.SaveGoodsDiscount(new[] { new GoodsDiscountMemberCards { GoodsCode = "0001", CardCode = "K2", Discount = 0.8m }, new GoodsDiscountMemberCards { GoodsCode = "U1", IsUnit = true, CardCode = "K1" } }));
            Assert.Equal("K2", control.GoodsDiscountMemberCardsByCode("0001").Single().CardCode);

            control.UpdateGoods("0001", "新名");
            control.UpdateMemberCard("K2", "金卡");
            control.EnOrDisableUnit("U1", true);
            control.DelCard("K1");
            // The U1/K1 row is gone because U1 was disabled or K1 was deleted, so only 0001/K2
            // stays valid. Its names must come from the renames made just above.
            GoodsDiscountMemberCards left = control.LoadValidAll().Single();
            Assert.Equal(new object[] { "新名", "金卡", 0.8m }, new object[] { left.GoodsName, left.CardName, left.Discount });
            control.DelGoods("0001");
            // Deleting the goods also removes its remaining discount row.
            Assert.Empty(control.LoadValidAll());
        }

        [Fact]
        public void HandBoardOrdersAreListedAndDeleted()
        {
            OrdersControl control = new OrdersControl();
            OrderInfo order = new OrderInfo { HandBoardCode = "08", GoodsCode = "0001", AddDate = DateTime.Now };
            control.Save(order);
            control.Save(new OrderInfo { HandBoardCode = "08", GoodsCode = "0002", AddDate = DateTime.Now });
            control.Save(new OrderInfo { HandBoardCode = "03", GoodsCode = "0001", AddDate = DateTime.Today.AddDays(-1) });

            // Two orders share board "08" but it is listed once, so the list holds distinct board
            // codes in ascending order.
            Assert.Equal(new[] { "03", "08" }, control.LoadByHandBoardCode().Cast<string>());
            Assert.Equal("0002", control.LoadOrderInfo("08", "0002").GoodsCode);
            // Only the order dated yesterday is removed here, as the later Load finds just the
            // first order.
            Assert.True(control.DeleteBefore());
            Assert.True(control.Delete("08", "0002"));
            // The same delete again matches nothing and returns false instead of throwing.
            Assert.False(control.Delete("08", "0002"));
            Assert.Equal(order.Id, control.Load().Single().Id);
            Assert.True(control.Delete(order.Id));
            Assert.Null(control.LoadOrderInfoById(order.Id));
        }

        [Fact]
        public void ItemsUseGoodsAndTheUsageIsReported()
        {
            UnitUsedGoodsControl control = new UnitUsedGoodsControl();
            // Each U1 item uses 0.5 of goods 0001, and each U2 item uses 1.
            UnitUsedGoods use = new UnitUsedGoods { UnitCode = "U1", GoodsCode = "0001", Num = 0.5m, ShopCode = "S001" };
            Assert.True(control.bSave(use));
            Assert.True(control.bSave(new UnitUsedGoods { UnitCode = "U2", GoodsCode = "0001", Num = 1m, ShopCode = "S001" }));
            // Ticket "x3-" with -1 cancels "x3" for U2, so U2 nets 1 and U1 nets 1 + 2 = 3.
            foreach (var c in new[] { ("x1", "U1", 1m), ("x2", "U1", 2m), ("x2", "U2", 1m), ("x3", "U2", 1m), ("x3-", "U2", -1m) })
            {
                control.Save(new ConsumptionInformation { ConsumptionCode = c.Item1, ConsumptionType = "项目", ConsumeGoodsCode = c.Item2, Number = c.Item3, ShopCode = "S001", AddDate = DateTime.Now });
            }
            StoreroomControlTests.Receive("0001", "H1", -2, "耗用");
            StoreroomControlTests.Receive("0001", "H1", -1, "耗用");

            object[] row = (object[])control.GetUnitUsedGoodsInfo("U1", "", DateTime.Today, DateTime.Today, "S001")[0];
            // Columns 4 and 5 are the item count and the goods used: U1 gives 3 and 3 × 0.5 = 1.5.
            Assert.Equal(new[] { 3m, 1.5m }, new[] { Convert.ToDecimal(row[4]), Convert.ToDecimal(row[5]) });
            row = (object[])control.GetUnitUsedGoodsInfo("", "0001", DateTime.Today, DateTime.Today, "S001")[1];
            // Filtering by goods returns one row per item in item order, so index 1 is U2 with 1
            // item × 1 = 1.
            Assert.Equal(new object[] { "U2", 1m, 1m }, new[] { row[0], Convert.ToDecimal(row[4]), Convert.ToDecimal(row[5]) });
            object[] used = (object[])control.GetShopUnitUsedGoodsReport(DateTime.Today, DateTime.Today, "S001", "0001")[0];
            // This report sums the two notes written above: 2 + 1 = 3 units, and Receive's total
            // of 10 per unit gives 20 + 10 = 30.
            Assert.Equal(new[] { 3m, 30m }, new[] { Convert.ToDecimal(used[2]), Convert.ToDecimal(used[3]) });
            Assert.Equal(2, control.GetUseGoodsList("0001", "S001").Count);
            Assert.True(control.DelUnitUsedGoods(use));
            // An Id with no row returns false.
            Assert.False(control.DelUnitUsedGoods(new UnitUsedGoods { Id = 99 }));
            Assert.Empty(control.Load("U1"));
        }
    }
}
