/*
 * Checks that the named SQL template takes the last value set for a parameter and turns a
 * whitespace-only value into an empty string, and that ExecuteSingle returns the single value
 * '001'.
 */
using Xunit;
using XManager.Logic;
using XManager.Model;

namespace XManager.Tests.ConfiguredReports
{
    public class SQLConfigHelperTests : DatabaseTest
    {
        [Fact]
        public void TheLastValueSetFillsTheTemplateBlankTextIsLeftOutAndASingleValueIsRead()
        {
            StartShop();
            new TimesCardControl().Save(new CustomizationTimesCardInfo { Code = "001", Name = "十次卡", ShopCode = "S001" });
            SQLConfigHelper helper = new SQLConfigHelper("GetAllType").SetPars("ShopCode", "S002").SetPars("ShopCode", "S001");

            Assert.Contains("ShopCode = 'S001'", helper.LoadSQL());
            Assert.Equal("001", helper.ExecuteSingle());
            Assert.Contains("ShopCode = ''", new SQLConfigHelper("GetAllType").SetPars("ShopCode", "  ").LoadSQL());
        }
    }
}
