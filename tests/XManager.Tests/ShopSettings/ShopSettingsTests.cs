/*
 * Checks report layouts and their items, shop-management types and entries, item boxes, SMS
 * settings and store-activity records. Each test saves through one control and asserts the
 * loaders. Saving a layout again replaces its items, and a null item list makes the save fail. The
 * store-activity test needs StartShop so that the record takes the local shop's code and name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;
using XManager.Logic;
using XManager.Model;

namespace XManager.Tests.ShopSettings
{
    public class ShopSettingsTests : DatabaseTest
    {
        [Fact]
        public void ReportLayoutIsSavedWithItemsThatReplaceTheFormerOnes()
        {
            SetReportControl control = new SetReportControl();
            SetReport layout = new SetReport { FormInfo = "frmDay", Location = "A", Title = "日报", DgvName = "dgv", ExpressionName = "合计", IsMacro = true };
            // The layout is saved together with its item list.
            Assert.True(control.SetRrportSave(new List<SetReportItem> { new SetReportItem { Text = "金额", OrderNum = 2 }, new SetReportItem { Text = "日期", OrderNum = 1 } }, layout));
            // Saving the same layout again replaces its items, so only 现金 remains.
            Assert.True(control.SetRrportSave(new List<SetReportItem> { new SetReportItem { Text = "现金", OrderNum = 1 } }, layout));
            // A second layout of the same form at location B, with no items, gives frmDay two
            // layouts.
            control.SetRrportSave(new List<SetReportItem>(), new SetReport { FormInfo = "frmDay", Location = "B", Title = "月报" });

            Assert.Equal("现金", control.LoadItemByCode(control.Load("frmDay", "A").Code).Single().Text);
            Assert.Equal(2, control.LoadByFormInfo("frmDay").Count);
            // The lookup matches form, grid name and expression name. An unknown expression gives
            // null.
            Assert.True(control.GetByExpressionName("frmDay", "dgv", "合计").IsMacro);
            Assert.Null(control.GetByExpressionName("frmDay", "dgv", "平均"));
            // The title check matches the location as well as the title: 日报 exists only at A.
            Assert.True(control.TiteleExist("日报", "A"));
            Assert.False(control.TiteleExist("日报", "B"));
            // The layout's own Id is passed, and its own title 日报 gives false, while 月报, held by
            // the layout at B, gives true. The check only counts titles on layouts other than the
            // one given.
            Assert.False(control.TextExist("日报", layout.Id));
            Assert.True(control.TextExist("月报", layout.Id));

            // A null item list makes the save return false, and the layout is not stored.
            Assert.False(control.SetRrportSave(null, new SetReport { FormInfo = "frmWeek", Location = "A" }));
            Assert.Null(control.Load("frmWeek", "A"));
        }

        [Fact]
        public void ShopManagementEntriesAreListedByTypeTitleAndUse()
        {
            ShopManagementTypeControl types = new ShopManagementTypeControl();
            Assert.True(types.Save(new ShopManagementType { Code = "02", Name = "卫生" }));
            types.SaveOrUpdate(new ShopManagementType { Code = "01", Name = "考勤" });
            Assert.Equal("卫生", types.LoadByTypeCode("02").Name);
            // Types are listed by Code ascending, so 01 comes first although it was saved second.
            Assert.Equal(new[] { "01", "02" }, types.GetShopManagementTypeList().Select(t => t.Code));
            Assert.Equal(2, types.LoadAllTypes().Count);

            ShopManagementControl control = new ShopManagementControl();
            control.Save(new ShopManagement { Title = "迟到", ShopManagementTypeCode = "01", ShopCode = "S001", Isuse = true });
            control.SaveOrUpdate(new ShopManagement { Title = "打扫", ShopManagementTypeCode = "02", ShopCode = "S001" });

            Assert.Equal("02", control.LoadByTitle("打扫", "S001").ShopManagementTypeCode);
            Assert.Null(control.LoadByTitle("打扫", "S002"));
            Assert.Equal("迟到", ((ShopManagement)control.LoadByManaTypeCode("01")[0]).Title);
            Assert.Equal("打扫", control.GetShopManangementListByCode("02").Single().Title);
            Assert.Equal(2, control.GetShopManagementList().Count);
            Assert.Equal(2, control.GetCount());
            // Only entries with Isuse set are listed here; GetCount counts both.
            Assert.Equal("迟到", control.GetShopManangementUseList().Single().Title);
        }

        [Fact]
        public void BigItemBoxesAreSavedNumberedAndDeleted()
        {
            BigItemOrBoxControl control = new BigItemOrBoxControl();
            // On an empty table this returns 1, meaning the next box id is the highest stored
            // BoxId plus one. After BoxId 1 is saved it returns 2.
            Assert.Equal(1, control.GetBigItemOrBoxMaxId());
            BigItemOrBox face = new BigItemOrBox { BoxId = 1, BoxName = "护理套盒", UnitCode = "U01" };
            Assert.True(control.SaveList(new List<BigItemOrBox> { face, new BigItemOrBox { BoxId = 1, BoxName = "护理套盒", UnitCode = "U02" } }));
            Assert.Equal(2, control.GetBigItemOrBoxMaxId());

            // Only the given row is deleted. The other row with the same BoxId stays.
            control.SaveDeleteList(new List<BigItemOrBox> { face });
            Assert.Equal("U02", control.LoadAllItem().Cast<BigItemOrBox>().Single().UnitCode);
        }

        [Fact]
        public void SmsSettingsAreFoundByNameTypeAndIdAndCleared()
        {
            SMSManagerControl control = new SMSManagerControl();
            SMSManager consume = new SMSManager { Name = "消费提醒", Type = 2 };
            control.Save(consume);
            control.Save(new SMSManager { Name = "充值提醒", Type = 1 });
            control.Save(new SMSManager { Name = "生日提醒", Type = 2, DeleteState = true });

            Assert.Equal(2, control.load("消费提醒").Type);
            // Loading by name skips rows marked deleted.
            Assert.Null(control.load("生日提醒"));
            Assert.Equal(2, control.LoadValidList().Count);
            Assert.Equal("消费提醒", control.LoadValidListByType(2).Cast<SMSManager>().Single().Name);
            // The Id lookup uses the Id assigned when the setting was saved.
            Assert.Single(control.LoadValidListByID((int)consume.Id));

            // DeleteAll empties the table, deleted rows included.
            control.DeleteAll();
            Assert.Empty(control.LoadAll());
        }

        [Fact]
        public void StoreActivityIsRecordedForTheLocalShopWithTodaysDate()
        {
            StartShop("S001", "总店");
            // Each call writes its own row. Two calls give two rows with different SIDs, stamped
            // with today's date and the local shop's code and name.
            new StoreActiveControl().StoreActiveRecord("登录");
            new StoreActiveControl().StoreActiveRecord("登录");

            T_StoreActive[] rows = new StoreActiveControl().LoadAll().Cast<T_StoreActive>().ToArray();
            Assert.Equal(2, rows.Length);
            Assert.Equal(DateTime.Today, rows[0].DATE);
            Assert.Equal(new[] { "S001", "总店", "登录" }, new[] { rows[0].ShopCode, rows[0].ShopName, rows[0].ActiveType });
            Assert.NotEqual(rows[0].SID, rows[1].SID);
        }
    }
}
