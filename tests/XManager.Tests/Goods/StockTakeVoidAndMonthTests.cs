/*
 * Tests stock taking, voiding sold goods back into stock, and closing a month. Each test first
 * creates stock with StoreroomControlTests.Receive. It then gives the control stock rows whose
 * counts the caller has already changed, together with the matching notes, the way the UI would.
 * The checks then read the stored counts, notes, listings and month settings back through the same
 * controls and through StoreroomControl.
 */
using System;
using System.Collections;
using System.Linq;
using Xunit;
using XManager.Logic;
using XManager.Model;

namespace XManager.Tests.Goods
{
    public class StockTakeVoidAndMonthTests : DatabaseTest
    {
        [Fact]
        public void AStockTakeSetsTheCountedStockAndIsListedPerTake()
        {
            StoreroomControlTests.Receive("0001", "H1", 10);
            CheckInfoControl control = new CheckInfoControl();
            GoodsStorageInfo stock = control.GetStorageInfo("0001", "H1").Single();
            CheckInfo line = new CheckInfo { Code = "PD1", GoodsCode = "0001", HouseCode = "H1", StorageNum = 10, CheckNum = 8, DiffNum = -2, OperatorCode = "E1", ShopCode = "S001", AddDate = DateTime.Now };
            // The caller sets the counted figure on the stock row itself; ResetAll stores the row
            // as given.
            stock.StorageNum = 8;
            GoodsChangeNoteRegister loss = new GoodsChangeNoteRegister { OperateType = "盘点", Ticket = "PD1", GoodsCode = "0001", HouseCode = "H1", ChangeNum = -2, StorageNum = 8, ShopCode = "S001", AddDate = DateTime.Now };

            // Before any check line exists the last Id is 0.
            Assert.Equal(0L, control.GetLastId()[0]);
            // The fourth array is empty, so this take writes only the loss note.
            Assert.True(control.ResetAll(new[] { line }, new[] { stock }, new[] { loss }, new GoodsChangeNoteRegister[0]));
            Assert.Equal(8, control.GetGoodsStorage("H1").Single().StorageNum);
            Assert.Equal(-2, new StoreroomControl().LoadStoreageChangeByTicket("PD1").Single().ChangeNum);
            object[] take = (object[])control.GetCheckInfoList("E1", "H1", DateTime.Today, DateTime.Today, "S001").Cast<object>().Single();
            // Per take the list gives its code, the number of lines (1) in column 6 and the summed
            // difference (-2) in column 7.
            Assert.Equal(new object[] { "PD1", 1L, -2L }, new[] { take[0], Convert.ToInt64(take[6]), Convert.ToInt64(take[7]) });
            // This call leaves out the shop argument. Operator E2 has no takes, so nothing is
            // listed.
            Assert.Empty(control.GetCheckInfoList("E2", "", DateTime.Today, DateTime.Today));
            Assert.Equal(8, control.GetCheckInfoByCode("PD1", "S001").Single().CheckNum);
            // After the save, the line's Id is the last Id the control reports.
            Assert.Equal(line.Id, control.GetLastId()[0]);
        }

        [Fact]
        public void VoidedGoodsGoBackInStockWithANote()
        {
            VoidGoodsControl control = new VoidGoodsControl();
            foreach (string ticket in new[] { "X1", "X2", "X3", "X3-" })
            {
                control.Save(new ConsumptionInformation { ConsumptionCode = ticket, ConsumptionType = "商品", ConsumeGoodsCode = "0001", ShopCode = "S001", AddDate = DateTime.Now });
            }
            control.Save(new ConsumptionInformation { ConsumptionCode = "X4", ConsumptionType = "项目", ShopCode = "S001", AddDate = DateTime.Now });
            StoreroomControlTests.Receive("0001", "H1", 5);
            // X1 and X2 are offered for voiding. X3 is left out, which fits it being reversed by
            // "X3-", and X4 has another consumption type.
            Assert.Equal(new[] { "X1", "X2" }, control.SearchConsumptionForVoidGoods("", DateTime.Today, DateTime.Today, "S001").Select(c => c.ConsumptionCode));

            string code = control.GetVoidGoodsCode();
            GoodsStorageInfo stock = new StoreroomControl().LoadStoreage("0001", "H1");
            // The caller adds the voided amount to stock itself: 5 + 2 = 7.
            stock.StorageNum += 2;
            Assert.True(control.VoidGoods(new[] { new VoidGoodsInformation { Code = code, ConsumptionCode = "X1", GoodsCode = "0001", HouseCode = "H1", Num = 2, ShopCode = "S001", AddDate = DateTime.Now } }, new[] { stock }));

            Assert.Equal(7, new StoreroomControl().LoadStoreage("0001", "H1").StorageNum);
            GoodsChangeNoteRegister note = new StoreroomControl().LoadStoreageChangeByTicket(code).Single();
            Assert.Equal(new object[] { "作废", 2, 7, "X1" }, new object[] { note.OperateType, note.ChangeNum, note.StorageNum, note.ConsumptionCode });
            Assert.Equal(code, control.SearchVoidGoods("X1", "S001").Single().Code);
            Assert.Single(control.SearchVoidGoods("", DateTime.Today, DateTime.Today, "S001"));
            // Void codes are "ZF", the day and a four-digit sequence, so after one saved void the
            // next ends 0002.
            Assert.Equal("ZF" + DateTime.Now.ToString("yyyyMMdd") + "0002", control.GetVoidGoodsCode());
        }

        [Fact]
        public void AMonthIsClosedFromItsStockChanges()
        {
            // The first day of the current month, so the three movements below fall inside it and
            // the 7 falls in the previous month.
            DateTime month = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1);
            StoreroomControlTests.Receive("0001", "H1", 10, date: month);
            StoreroomControlTests.Receive("0001", "H1", -4, "出库", month.AddDays(1));
            StoreroomControlTests.Receive("0001", "H1", 3, "调拨", month.AddDays(1));
            StoreroomControlTests.Receive("0001", "H1", 7, date: month.AddMonths(-1));
            XManager.Logic.MonthlyStorgeGoodsInfo control = new XManager.Logic.MonthlyStorgeGoodsInfo();

            object[] moved = (object[])control.MonthlyStorgeInfolist(month.AddDays(5), "S001")[0];
            // Columns 2 and 3 give 10 in and 4 out. Neither the transfer of 3 nor the previous
            // month's 7 is counted, and any date inside the month selects it.
            Assert.Equal(new[] { 10L, 4L }, new[] { Convert.ToInt64(moved[2]), Convert.ToInt64(moved[3]) });
            // No month row has been saved yet for this shop.
            Assert.False(control.IsCheckMonthly(month, "S001"));
            XManager.Model.MonthlyStorgeGoodsInfo row = new XManager.Model.MonthlyStorgeGoodsInfo { MonthlyDate = month, GoodsCode = "0001", ShopCode = "S001", InNum = 10, OutNum = 4, EndNum = 6 };
            // The closing rows are saved together with a setting row whose value names the closed
            // month as year and month.
            Assert.True(control.SaveDataInfo(new[] { row }, new SystemConfig { KeyName = "月结", Value1 = month.ToString("yyyy-MM") }));

            // Once closed, any date in that month counts as checked, but only for the shop that
            // was closed.
            Assert.True(control.IsCheckMonthly(month.AddDays(20), "S001"));
            Assert.False(control.IsCheckMonthly(month, "S002"));
            Assert.Equal(month, control.GetInventoryDate("S001").Cast<DateTime>().Single());
            row.EndNum = 5;
            Assert.True(control.UpdateDataInfo(new[] { row }));
            Assert.Equal(5, control.GetMonthlyStorgeGoodsInfo("0001", month, "S001").EndNum);
            Assert.Single(control.LoadInfo(month, "S001"));
            // Closing wrote exactly one setting row under this key.
            Assert.Single(new SystemConfigurationReader_FromDB().GetConfigByKey("月结"));
        }
    }
}
