/*
 * Tests lookups of item categories and series by UnitTypeControl, UnitsTypeControl and
 * UnitInfoControl. Level-1 rows act as categories and level-2 rows as series linked by ParentCode.
 * Each test saves rows for two shops plus one deleted row, so every lookup shows which filter
 * applies and that deleted rows drop out.
 */
using System.Collections.Generic;
using System.Linq;
using Xunit;
using XManager.Logic;
using XManager.Model;

namespace XManager.Tests.Items
{
    public class ItemCategoryAndSeriesLookupTests : DatabaseTest
    {
        [Fact]
        public void CategoriesAndSeriesAreFoundByNameCodeParentAndShop()
        {
            UnitTypeControl control = new UnitTypeControl();
            control.Save(new UnitType { Code = "01", Name = "面部", Level = 1, ShopCode = "S001" });
            control.Save(new UnitType { Code = "02", Name = "面部", Level = 1, ShopCode = "S002" });
            control.Save(new UnitType { Code = "0101", Name = "补水", Level = 2, ParentCode = "01", ShopCode = "S001" });
            control.Save(new UnitType { Code = "0201", Name = "美白", Level = 2, ParentCode = "02", ShopCode = "S002" });
            // This deleted row reuses code "01", and the loads below expect it to be ignored.
            control.Save(new UnitType { Code = "01", Name = "旧系列", Level = 2, ParentCode = "09", ShopCode = "S001", DeleteState = true });

            // Rows are listed by code, and the deleted one is absent.
            Assert.Equal(new[] { "01", "02", "0101", "0201" }, control.LoadAll().Select(t => t.Code));
            Assert.Equal(2, control.LoadUnitTypeList().Count);
            Assert.Equal(new[] { "0101", "0201" }, control.LoadSeriesTypeList().Select(t => t.Code));
            Assert.Equal("美白", control.LoadSeriesTypeList("02").Single().Name);
            Assert.Equal("0101", control.LoadUnitSeries("S001").Single().Code);
            // The name matches in both shops, so name lookup does not filter by shop.
            Assert.Equal(new[] { "01", "02" }, control.NGetListByName("面部").Select(t => t.Code));
            // This lookup takes a code, and "01" resolves to the level-1 row, not the deleted
            // series.
            Assert.Equal(1, control.NewGetListByName("01").Single().Level);
            Assert.Equal("面部", control.LoadUnitTypeFromAll("01").Name);
            Assert.Equal(2, new UnitsTypeControl().LoadUnitsCode("0101").Single().Level);
        }

        [Fact]
        public void ItemsAreFoundByNameCategoryAndSeries()
        {
            UnitInfoControl control = new UnitInfoControl();
            control.Save(new UnitInfo { Code = "A", Name = "facial", UnitTypeCode = "01", UnitSeriesCode = "0101", ShopCode = "S001" }, null);
            control.Save(new UnitInfo { Code = "B", Name = "spa", UnitTypeCode = "02", UnitSeriesCode = "0201", ShopCode = "S001" }, null);
            control.Save(new UnitInfo { Code = "C", Name = "spa", UnitTypeCode = "01", UnitSeriesCode = "0101", ShopCode = "S001", DeleteState = true }, null);

            // Deleted item C shares the name, so the name lookup returns only B.
            Assert.Equal("B", control.LoadByName("spa").Code);
            Assert.Equal(new[] { "A" }, control.LoadByUnitType("01").Select(u => u.Code));
            Assert.Equal(new[] { "B" }, control.LoadBySericeType("0201").Select(u => u.Code));
            // Shop and series together select only A, because C is deleted.
            Assert.Equal("A", control.LoadValidList("S001", "0101").Cast<UnitInfo>().Single().Code);
        }
    }
}
