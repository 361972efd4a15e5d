/*
 * Saves categories, their child series, a sale type and units of measure through the two type
 * controls, then reads them back to check which lookups see rows from another shop, deleted rows
 * and child rows. It also checks that deleted rows come back into view after their update calls.
 */
using System.Linq;
using Xunit;
using XManager.Logic;
using XManager.Model;

namespace XManager.Tests.Items
{
    public class UnitTypeControlTests : DatabaseTest
    {
        /// <summary>
        /// Builds a category row in S001 that is not deleted unless told otherwise; giving a parent
        /// code and level 2 makes it a series under that category.
        /// </summary>
        private static UnitType Type(string code, string name, int level, string parent = null, string shop = "S001", bool deleted = false)
        {
            return new UnitType { Code = code, Name = name, Level = level, ParentCode = parent, ShopCode = shop, DeleteState = deleted };
        }

        [Fact]
        public void CategoriesSeriesAndSaleTypesAreSavedAndFound()
        {
            UnitTypeControl control = new UnitTypeControl();
            control.Save(Type("01", "面部", 1));
            control.Save(Type("02", "身体", 1, shop: "S002"));
            control.Save(Type("03", "旧类", 1, deleted: true));
            control.Save(Type("0101", "补水", 2, "01"));
            control.Save(new SaleType { Code = "1", Name = "零售" });

            // Of the four rows only 01 is level 1, not deleted and in S001: 02 belongs to S002, 03
            // is deleted and 0101 is a series.
            Assert.Equal(new[] { "01" }, control.LoadUnitTypeList("S001").Select(t => t.Code));
            // Only counts are checked for this list and the next, so which of the four rows each
            // one keeps is not pinned down here.
            Assert.Equal(2, control.GetUnitTypeList().Count);
            Assert.Equal(3, control.LoadAllUnitTypeList().Count);
            // The deleted 03 is still found when loading from the full set.
            Assert.Equal("旧类", control.LoadUnitTypeFromAll("03", "S001").Name);
            Assert.Equal("0101", control.GetSeriesTypeList("01", "S001").Single().Code);
            Assert.Empty(control.GetSeriesTypeList("02"));
            Assert.Equal("0101", control.GetSeriesTypeByName("补水").Code);
            // A series name is found by the series lookup but not by the category lookup.
            Assert.Null(control.GetUnitTypeByName("补水"));
            // The sale type gets its Id on save, and that Id loads it again.
            Assert.Equal("零售", control.LoadSaleType(control.LoadSaleTypeList().Single().Id).Name);
        }

        [Fact]
        public void UnitsOfMeasureAndTypesAreDeletedAndRestored()
        {
            UnitsTypeControl control = new UnitsTypeControl();
            control.Save(new UnitsInfo { Code = "1", Name = "次", ShopCode = "S001" });
            control.Save(new UnitsInfo { Code = "2", Name = "盒", ShopCode = "S001", DeleteState = true });
            // A deleted series, so the series list below starts empty.
            new UnitTypeControl().Save(Type("0101", "补水", 2, "01", deleted: true));

            Assert.Equal("次", control.LoadUnitsInfoCode("1").Single().Name);
            Assert.Null(control.LoadUnitsInfoName("盒"));
            Assert.Empty(control.LoadUnits2());
            // The one row from each of dLoadUnitsInfo and dLoadUnits2 is passed by Id to the
            // matching update call; after that the checks expect the series 0101 listed again.
            control.UpdateLoadUnitsInfo(control.dLoadUnitsInfo().Single().Id);
            control.UpdateLoadUnits(control.dLoadUnits2().Single().Id);

            Assert.Equal(2, control.LoadAll("S001").Count);
            Assert.Equal("0101", control.LoadUnits2().Single().Code);
            Assert.Empty(control.dLoadUnits());
        }
    }
}
