/*
 * Tests the wider goods listings and the storeroom stock lookups. Goods are filtered by code
 * start, type, sale and box state, and stock counts are carried on goods rows. Change notes are
 * found by consumption code and by day. A stock take counts only storerooms and goods that are not
 * deleted, and leaves boxes out.
 */
using System;
using System.Linq;
using Xunit;
using XManager.Logic;
using XManager.Model;

namespace XManager.Tests.Goods
{
    public class GoodsListAndStockLookupTests : DatabaseTest
    {
        [Fact]
        public void GoodsListsFilterByCodeStartTypeAndSaleAndCarryTheStock()
        {
            GoodsControl control = new GoodsControl();
            GoodsInfo sold = GoodsControlTests.Goods("0001"), off = GoodsControlTests.Goods("0002");
            off.IsSell = false;
            off.TypeCode = "T2";
            control.Save(sold);
            control.Save(off);
            control.Save(GoodsControlTests.Goods("1001", isBox: true));
            // Puts 7 units of 0001 into storeroom H1 for the stock-carrying lookups below.
            StoreroomControlTests.Receive("0001", "H1", 7);

            // Each row is an object array with the code first, and box 1001 is not among them.
            Assert.Equal(new object[] { "0001", "0002" }, control.LoadGoodsNameCode().Cast<object[]>().Select(r => r[0]));
            Assert.Equal("0001", control.NewLoadGoodsInfo(sold.Id, "S001").Code);
            Assert.Null(control.NewLoadGoodsInfo(sold.Id, "S002"));
            Assert.Equal(2, control.LoadGoodsList("000", "S001").Count);
            // Box 1001 starts with 1, but the list still leaves it out.
            Assert.Empty(control.LoadGoodsList("1", "S001"));
            Assert.Equal("0002", control.LoadSellGoods(false).Single().Code);
            Assert.Equal("0002", control.LoadGoodsInfoAll("T2").Single().Code);
            Assert.Equal("1001", control.LoadValidBoxGoodsList("S001", "T1").Cast<GoodsInfo>().Single().Code);
            GoodsInfoHaveStorageNum row = control.NLoadByBrand("B1", true, "H1").Cast<GoodsInfoHaveStorageNum>().Single();
            // With the flag set, only 0001 is listed, carrying its 7 units from H1.
            Assert.Equal(new object[] { "0001", 7 }, new object[] { row.Code, row.StorageNum });
            Assert.Equal(2, control.NLoadByBrand("B1", "H1").Count);
            // Reports true for a 入库 entry that matches the 7 units of 0001 received into H1.
            Assert.True(control.ishvaedata("入库", "E1", "H1", "0001", 7, 0m));
        }

        [Fact]
        public void StockRowsAndNotesAreFoundByGoodsTicketDayAndActiveDate()
        {
            StoreroomControl control = new StoreroomControl();
            control.Save(new StoreroomInfo { Code = "H1", ShopCode = "S001" });
            control.Save(new StoreroomInfo { Code = "H9", ShopCode = "S001", DeleteState = true });
            StoreroomControlTests.Receive("0001", "H1", 10);
            GoodsStorageInfo stock;
            // Issues 3 units of 0001 from H1 under ticket CK1, so the stock left is 10 minus 3,
            // which is 7.
            GoodsChangeNoteRegister issue = StoreroomControlTests.Change("出库", "0001", "H1", -3, out stock, "CK1");
            issue.ConsumptionCode = "X1";
            // The consumption code is set before Unhourse writes the note and the adjusted stock
            // row, so the note can be found by that code later.
            control.Unhourse(new[] { issue }, new[] { stock });
            GoodsInfo expired = GoodsControlTests.Goods("0002");
            expired.ActiveDate = DateTime.Today.AddDays(-1);
            new GoodsControl().Save(expired);
            new GoodsControl().Save(GoodsControlTests.Goods("0003"));

            Assert.Equal(2, control.NLoadAll("S001").Count);
            Assert.Equal(-3, control.LoadStoreageChangeByConsumptionCode("X1").Single().ChangeNum);
            Assert.Equal(7, control.selectOneByGoodCode("0001").StorageNum);
            control.updateStoreageByModifyGoodsName(new GoodsStorageInfo { GoodsCode = "0001", GoodsName = "新名" });
            Assert.Equal("新名", control.LoadStoreage("0001", "H1").GoodsName);
            // Only 0002 has an ActiveDate before today; 0003 has none and is not listed.
            Assert.Equal("0002", control.GetGoodsOutActiveDateInfo("S001").Cast<GoodsInfo>().Single().Code);
            Assert.Equal("CK1", control.GetUnhourceList(DateTime.Today, "S001", "H1").Cast<GoodsChangeNoteRegister>().Single().Ticket);
            // The note was made today, so the list for yesterday is empty.
            Assert.Empty(control.GetUnhourceList(DateTime.Today.AddDays(-1), "S001", "H1"));
        }

        [Fact]
        public void AStockTakeCountsValidStoreroomsAndGoodsWithoutBoxes()
        {
            StoreroomControl rooms = new StoreroomControl();
            rooms.Save(new StoreroomInfo { Code = "H2", ShopCode = "S001" });
            rooms.Save(new StoreroomInfo { Code = "H1", ShopCode = "S001", IsDefault = true });
            rooms.Save(new StoreroomInfo { Code = "H0", ShopCode = "S001", DeleteState = true });
            GoodsControl goods = new GoodsControl();
            GoodsInfo deleted = GoodsControlTests.Goods("0003");
            deleted.DeleteState = true;
            goods.Save(GoodsControlTests.Goods("0001"));
            goods.Save(GoodsControlTests.Goods("0002", isBox: true));
            goods.Save(deleted);
            CheckInfoControl control = new CheckInfoControl();

            // The deleted H0 is left out, and the default H1 comes before H2 even though H2 was
            // saved first.
            Assert.Equal(new[] { "H1", "H2" }, control.GetStoreRoom().Select(s => s.Code));
            // Box 0002 and deleted 0003 are both left out of the stock-take goods.
            Assert.Equal(new[] { "0001" }, control.GetGoodsInfoList().Select(g => g.Code));
            // A lookup by code still finds the box but not the deleted row, and NewLoadByGoods
            // also gives null for the deleted row.
            Assert.Single(control.GetGoodsInfoListCode("0002"));
            Assert.Empty(control.GetGoodsInfoListCode("0003"));
            Assert.Null(goods.NewLoadByGoods("0003", "S001"));
        }
    }
}
