/*
 * Tests storerooms and StoreroomControl's stock movements: receiving, issuing, returning,
 * transferring, failing and searching. It also holds two helpers that other test classes use to
 * create stock. Change works the way the UI does: it loads or starts the stock row, changes its
 * count in memory and builds a note carrying the count after the change. Receive then passes that
 * note and row to Warehourse. The tests then check stock counts, note sequences, ticket numbers
 * and search results.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;
using XManager.Logic;
using XManager.Model;

namespace XManager.Tests.Goods
{
    public class StoreroomControlTests : DatabaseTest
    {
        /// <summary>
        /// xUnit creates a new class instance for each test, so each test gets its own control.
        /// </summary>
        private readonly StoreroomControl _control = new StoreroomControl();

        /// <summary>
        /// What the UI does for one line of a movement: reads the stock row (or starts one), changes
        /// it and writes the note with the stock after it.
        /// </summary>
        internal static GoodsChangeNoteRegister Change(string type, string goods, string house, int change, out GoodsStorageInfo stock, string ticket = "T1", DateTime? date = null)
        {
            // A missing row starts at count 0 with a made-up name in shop S001, so the first
            // change sets the count directly.
            stock = new StoreroomControl().LoadStoreage(goods, house) ?? new GoodsStorageInfo { GoodsCode = goods, GoodsName = "商品" + goods, HouseCode = house, ShopCode = "S001" };
            stock.StorageNum += change;
            // Total is 10 per unit of change whatever the sign, so -3 gives 30. Reports that sum
            // Total depend on this.
            return new GoodsChangeNoteRegister { OperateType = type, Ticket = ticket, GoodsCode = goods, GoodsName = stock.GoodsName, HouseCode = house, ChangeNum = change, StorageNum = stock.StorageNum, Total = Math.Abs(change) * 10m, ShopCode = "S001", EmployeeCode = "E1", AddDate = date ?? DateTime.Now };
        }

        /// <summary>
        /// Receive passes no goods list to Warehourse, so no goods prices are updated. It returns
        /// Warehourse's result.
        /// </summary>
        internal static bool Receive(string goods, string house, int num, string type = "入库", DateTime? date = null)
        {
            GoodsStorageInfo stock;
            GoodsChangeNoteRegister note = Change(type, goods, house, num, out stock, date: date);
            return new StoreroomControl().Warehourse(new[] { note }, new[] { stock }, null);
        }

        [Fact]
        public void EachShopHasOneDefaultStoreroomListedFirst()
        {
            StoreroomInfo first = new StoreroomInfo { Code = "H1", ShopCode = "S001" }, second = new StoreroomInfo { Code = "H2", ShopCode = "S001" };
            _control.Save(first);
            _control.Save(second);
            // Setting H2 as default after H1 is expected to clear H1's flag, since only one
            // default remains.
            _control.SetDefaultStore(first.Id);
            _control.SetDefaultStore(second.Id);

            // The default storeroom is listed before the others of its shop.
            Assert.Equal(new[] { "H2", "H1" }, _control.LoadAll("S001").Cast<StoreroomInfo>().Select(s => s.Code));
            Assert.Equal("H2", _control.LoadDefaultOutStorage().Code);
            Assert.Single(_control.LoadAll().Cast<StoreroomInfo>(), s => s.IsDefault);
        }

        [Fact]
        public void ReceivingIssuingAndReturningChangeTheOneStockRowAndLeaveNotes()
        {
            GoodsControl goods = new GoodsControl();
            GoodsInfo item = GoodsControlTests.Goods("0001");
            goods.Save(item);
            StoreroomInfo house = new StoreroomInfo { Code = "H1", ShopCode = "S001", IsDefault = true };
            _control.Save(house);
            Assert.Null(_control.LoadStoreage("0001", "H1"));

            GoodsStorageInfo stock;
            // The ticket is requested before anything is saved and, as the assertion below shows,
            // is "rk" plus the day plus 0001.
            string ticket = _control.GetStoreTicketNum("rk");
            GoodsChangeNoteRegister note = Change("入库", "0001", "H1", 10, out stock, ticket);
            // The price is changed before Warehourse so the third argument writes it back to the
            // goods.
            item.PurchasePrice = 12m;
            Assert.True(_control.Warehourse(new[] { note }, new[] { stock }, new[] { item }));
            Assert.Equal("rk" + DateTime.Now.ToString("yyyyMMdd") + "0001", ticket);
            // Once that ticket is saved, the next number for the prefix ends 0002.
            Assert.EndsWith("0002", _control.GetStoreTicketNum("rk"));
            Assert.Equal(10, new GoodsStorageControl().GetGoodsStorageInfo("0001", "S001", "H1").StorageNum);
            Assert.Equal(12m, goods.Load("0001", "S001").PurchasePrice);

            Assert.True(_control.Unhourse(new[] { Change("出库", "0001", "H1", -3, out stock) }, new[] { stock }));
            Assert.True(_control.SupplierReturns(new[] { Change("退货", "0001", "H1", -2, out stock) }, new[] { stock }, null));
            // Passing stock without notes writes the count as given: 5 becomes 4, and no fourth
            // note appears.
            Assert.True(_control.Unhourse(new GoodsChangeNoteRegister[0], new[] { new GoodsStorageInfo { GoodsCode = "0001", HouseCode = "H1", ShopCode = "S001", StorageNum = 4 } }));

            Assert.Equal(4, _control.Load("0001").StorageNum);
            Assert.Single(_control.GetGoodsStorageList("H1"));
            // The notes keep the count after each step: 10, 10 - 3 = 7, 7 - 2 = 5.
            Assert.Equal(new[] { 10, 7, 5 }, _control.GoodsChangeSearch("", DateTime.Today, DateTime.Today, "H1", "0001", "", "").Select(n => n.StorageNum));
            Assert.Equal(10, _control.LoadStoreageChangeByTicket(ticket).Single().ChangeNum);
        }

        [Fact]
        public void TransferMovesStockBetweenStorerooms()
        {
            Receive("0001", "H1", 10);
            GoodsStorageInfo from, to;
            GoodsChangeNoteRegister note = Change("调拨", "0001", "H1", -4, out from, "DB1");
            // Only the H2 stock row is kept; this second note is discarded.
            Change("调拨", "0001", "H2", 4, out to);
            // The note built on the H1 side carries -4. Transfer notes store a positive amount
            // plus the destination storeroom.
            note.ChangeNum = 4;
            note.InHouseCode = "H2";

            Assert.True(_control.InventoryTransfer(new[] { note }, new[] { from, to }));
            Assert.Equal(6, _control.LoadStoreage("0001", "H1").StorageNum);
            Assert.Equal(4, _control.LoadStoreage("0001", "H2").StorageNum);
            Assert.Equal("DB1", _control.SearchGoodsTransfersList("", DateTime.Today, DateTime.Today, "E1", "H1", "H2", "S001").Single().Ticket);
            // H2 is never a source, so searching with it as the from-storeroom finds nothing.
            Assert.Empty(_control.SearchGoodsTransfersList("", DateTime.Today, DateTime.Today, "", "H2", "", "S001"));
        }

        [Fact]
        public void AFailedMovementWritesNeitherNoteNorStock()
        {
            GoodsStorageInfo stock;
            GoodsChangeNoteRegister note = Change("入库", "0001", "H1", 10, out stock);

            // Goods Id 99 was never saved, and the whole call is expected to fail.
            Assert.False(_control.Warehourse(new[] { note }, new[] { stock }, new[] { new GoodsInfo { Id = 99, Code = "0001" } }));
            Assert.Null(_control.LoadStoreage("0001", "H1"));
            // Neither the stock row nor the note from the failed call remains.
            Assert.Empty(_control.LoadStoreageChangeByTicket("T1"));
        }

        [Fact]
        public void StockSearchesJoinTheGoodsAndSumTheChanges()
        {
            GoodsControl goods = new GoodsControl();
            GoodsInfo card = GoodsControlTests.Goods("C1");
            card.IsMemberCard = true;
            goods.Save(card);
            GoodsInfo kept = GoodsControlTests.Goods("0001");
            kept.IsStorage = true;
            goods.Save(kept);
            goods.Save(GoodsControlTests.Goods("0002"));
            Receive("0001", "H1", 10);
            Receive("0001", "H1", 5);
            Receive("0002", "H1", 0);
            Receive("C1", "H1", 3);
            // Dated three days back, so today's ranges below leave this 1 out even though it
            // counts in stock.
            Receive("0001", "H1", 1, date: DateTime.Today.AddDays(-3));

            Assert.Equal(new[] { "0001", "C1" }, _control.SearchStorage1("", "", "", "H1", false, "S001").Select(r => r.GoodsCode));
            Assert.Equal(3, _control.SearchStorage1("", "B1", "", "H1", true).Count);
            Assert.Equal("SP0001", _control.SearchStorage2("", "", "", "", true, "S001").Single().InputCode);
            Assert.Equal(3, _control.SearchMemberStorage1("", "", "", "", false, "S001").Single().StorageNum);
            Assert.Equal(2, _control.SearchStorage("T1", "B1", "000", "H1", "S001").Count);
            object[] sum = (object[])_control.GoodsPushSearch("", DateTime.Today, DateTime.Today, "H1", "0001", "", "入库", "S001")[0];
            // Today's receipts for 0001 sum to 10 + 5 = 15 units, and 15 × 10 = 150.
            Assert.Equal(new object[] { "0001", 15L, 150m }, new[] { sum[0], Convert.ToInt64(sum[3]), Convert.ToDecimal(sum[4]) });
            Assert.Equal(2, _control.GoodsPushSearch("", DateTime.Today, DateTime.Today, "", "", "", "").Count);
            Assert.Equal(3, _control.MemberStorageGoodsPushSearch("", DateTime.Today, DateTime.Today, "E1", "入库", "", "S001").Cast<GoodsChangeNoteRegister>().Single().ChangeNum);
            // Today brought four receive notes into H1: 10, 5, 0 and 3.
            Assert.Equal(4, _control.GetWarehourceList(DateTime.Today, "S001", "H1").Count);
        }
    }
}
