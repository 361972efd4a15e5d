/*
 * Tests UnitInfoControl: saving items, listing them, restoring deleted ones, and the default
 * royalty rows added for jobs flagged IsRoyalty. The Unit helper builds an item with fixed
 * defaults and no code. So SaveList must assign codes, and the other tests set codes by hand.
 * RoyaltyRows counts every royalty row to show that UpdateUnitInfoRoyalty adds only missing rows.
 */
using System.Collections.Generic;
using System.Linq;
using Xunit;
using XManager.Logic;
using XManager.Model;

namespace XManager.Tests.Items
{
    public class UnitInfoControlTests : DatabaseTest
    {
        private static UnitInfo Unit(string name, string type = "T1", string series = "S1", string shop = "S001")
        {
            // InputCode is the upper-cased name, so "b" is looked up as "B".
            return new UnitInfo { Name = name, InputCode = name.ToUpper(), UnitTypeCode = type, UnitSeriesCode = series, ShopCode = shop, Price = 100m };
        }

        [Fact]
        public void SaveListCodesItemsByIdAndAddsDefaultRoyaltyPerRoyaltyJob()
        {
            JobInfoControl jobs = new JobInfoControl();
            jobs.Save(new JobInfo { Code = "01", Name = "美容师", IsRoyalty = true });
            jobs.Save(new JobInfo { Code = "02", Name = "前台" });
            UnitInfoControl control = new UnitInfoControl();

            // SaveList gives the items three-digit codes in list order, "001" and "002".
            Assert.True(control.SaveList(new List<UnitInfo> { Unit("facial"), Unit("spa") }));

            Assert.Equal("facial", control.LoadByCode("001", "S001").Name);
            Assert.Equal("spa", control.Load("002", "无"));
            // Load returns the item name, or the second argument when the code is unknown.
            Assert.Equal("无", control.Load("009", "无"));
            UnitRoyalty royalty = control.LoadUnitRoyalty("002", "01");
            // The default royalty for a royalty job uses type "01" for cash and "02" for largess.
            Assert.Equal(new[] { "spa", "01", "02" }, new[] { royalty.UnitName, royalty.CashRoyaltyTypeCode, royalty.LargessRoyaltyTypeCode });
            // Job 02 is not flagged IsRoyalty, so it gets no row.
            Assert.Null(control.LoadUnitRoyalty("002", "02"));
            Assert.True(control.UnitCodeExist("001"));
        }

        [Fact]
        public void ItemsAreListedByShopTypeAndSeriesAndDeletedOnesRestored()
        {
            UnitInfoControl control = new UnitInfoControl();
            UnitInfo a = Unit("a"), b = Unit("b", "T2", "S2"), c = Unit("c", shop: "S002");
            a.Code = "A"; b.Code = "B"; c.Code = "C";
            control.Save(a, new List<UnitRoyalty> { new UnitRoyalty { UnitCode = "A", JobCode = "01" } });
            control.Save(b, null);
            control.Save(c, null);
            b.DeleteState = true;
            // Deletion goes through Update with DeleteState set and an empty royalty list.
            control.Update(b, new List<UnitRoyalty>());

            Assert.Equal(new[] { "A" }, control.LoadByShopCode("S001").Select(u => u.Code));
            // This count of 2 includes deleted B.
            Assert.Equal(2, control.LoadAllUnitInfo("S001").Count);
            // A null series is accepted and does not filter.
            Assert.Equal(new[] { "A" }, control.LoadSelectedUnitList("", "T1", null, "S001").Select(u => u.Code));
            Assert.Empty(control.LoadSelectedUnitList("A", "T2", "", "S001"));
            Assert.Equal("C", control.LoadUnitListByTypeAndSerice("T1", "S1", "S002").Single().Code);
            Assert.Equal("B", control.LoadUnitInfoAll("B").Single().Code);
            // Lookup by input code skips deleted items until they are restored.
            Assert.Null(control.LoadUnitByInputCode("B"));

            control.UpdateLoadUnitInfo(b.Id);

            Assert.Equal(2, control.LoadValidList("S001").Count);
            Assert.Equal("B", control.LoadUnitByInputCode("B").Code);
            // A royalty row loads by its Id as well as by item and job.
            Assert.Equal("01", control.LoadUnitRoyalty(control.LoadUnitRoyalty("A", "01").Id).JobCode);
        }

        [Fact]
        public void UpdateUnitInfoRoyaltyAddsOnlyMissingRows()
        {
            new JobInfoControl().Save(new JobInfo { Code = "01", Name = "美容师", IsRoyalty = true });
            UnitInfoControl control = new UnitInfoControl();
            UnitInfo a = Unit("a"), b = Unit("b");
            a.Code = "A"; b.Code = "B";
            control.Save(a, new List<UnitRoyalty> { new UnitRoyalty { UnitCode = "A", JobCode = "01", CashRoyaltyAppoint = 5m } });
            control.Save(b, null);

            control.UpdateUnitInfoRoyalty();
            // Running it twice checks that it adds nothing the second time.
            control.UpdateUnitInfoRoyalty();

            // A's existing row keeps its value of 5, while B gets the default row.
            Assert.Equal(5m, control.LoadUnitRoyalty("A", "01").CashRoyaltyAppoint);
            Assert.Equal("01", control.LoadUnitRoyalty("B", "01").CashRoyaltyTypeCode);
            Assert.Equal(2, new RoyaltyRows().Count());
        }

        /// <summary>
        /// Setting TargetType to UnitRoyalty makes the base LoadAll count every royalty row,
        /// whatever the item.
        /// </summary>
        private class RoyaltyRows : LogicBase
        {
            protected override System.Type TargetType { get { return typeof(UnitRoyalty); } }

            public int Count() { return LoadAll().Count; }
        }
    }
}
