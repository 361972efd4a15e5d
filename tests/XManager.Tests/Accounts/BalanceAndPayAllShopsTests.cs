/*
 * Checks that the unfiltered BalanceAndPayControl lists return names and entries from every shop
 * and from any date.
 */
using System;
using System.Linq;
using Xunit;
using XManager.Logic;
using XManager.Model;

namespace XManager.Tests.Accounts
{
    public class BalanceAndPayAllShopsTests : DatabaseTest
    {
        [Fact]
        public void EveryShopsNamesAndEntriesAreListedTogether()
        {
            BalanceAndPayControl control = new BalanceAndPayControl();
            control.SaveName(new BusinessOutBalanceAndPayName { Code = "1", Name = "房租", ShopCode = "S002" });
            control.SaveName(new BusinessOutBalanceAndPayName { Code = "1", Name = "水电", ShopCode = "S001" });
            Assert.True(control.AddBusinessOutBalanceAndPay(new BusinessOutBalanceAndPay { BusinessName = "房租", Money = 3000, ShopCode = "S002", HappenDate = DateTime.Today, AddDate = DateTime.Now }));
            // This entry is 40 days back, so a month-based listing would not include it.
            Assert.True(control.AddBusinessOutBalanceAndPay(new BusinessOutBalanceAndPay { BusinessName = "水电", Money = 200, ShopCode = "S001", HappenDate = DateTime.Today.AddDays(-40), AddDate = DateTime.Now }));

            // S001's item is expected first, though it was saved after S002's.
            Assert.Equal(new[] { "水电", "房租" }, control.GetName().Select(n => n.Name));
            Assert.Equal(new[] { "水电", "房租" }, control.GetAllBalanceAndPay().Select(b => b.BusinessName));
        }
    }
}
