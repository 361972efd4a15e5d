/*
 * Checks cosmetologists, preferential activities and scan-coupon grants, which share the same save
 * and lookup methods. Lookups by code are scoped to a shop. LoadByShopCode includes rows marked
 * deleted, while LoadByShopCodeNoByDelete leaves them out.
 */
using System.Linq;
using Xunit;
using XManager.Logic;
using XManager.Model;

namespace XManager.Tests.ShopSettings
{
    public class ShopActivityTests : DatabaseTest
    {
        [Fact]
        public void CosmetologistsAreEnabledFoundAndDeletedOnesLeftOut()
        {
            CosmetolotyControl control = new CosmetolotyControl();
            CosmetologistInfo lily = new CosmetologistInfo { Code = "01", Name = "莉莉", ShopCode = "S001" };
            Assert.True(control.SaveActivity(lily));
            control.SaveActivity(new CosmetologistInfo { Code = "02", Name = "安娜", ShopCode = "S001" });
            lily.DeleteState = true;
            // Saving the same object again after setting DeleteState updates its row rather than
            // adding one, so the shop still has two rows.
            control.SaveActivity(lily);

            Assert.Equal("安娜", control.LoadByCode("02", "S001").Name);
            // The same code in another shop is not found; lookups match the shop code as well.
            Assert.Null(control.LoadByCode("02", "S002"));
            Assert.Equal(2, control.LoadByShopCode("S001").Count);
            // The deleted row is dropped only from this list, not from LoadByShopCode.
            Assert.Equal("02", control.LoadByShopCodeNoByDelete("S001").Single().Code);
        }

        [Fact]
        public void PreferentialActivitiesAreSavedFoundAndDeletedOnesLeftOut()
        {
            PreferentialActivityControl control = new PreferentialActivityControl();
            PreferentialActivity spring = new PreferentialActivity { Code = "A1", Name = "春季特惠", ShopCode = "S001" };
            Assert.True(control.SaveActivity(spring));
            control.SaveActivity(new PreferentialActivity { Code = "A2", Name = "会员日", ShopCode = "S001", DeleteState = true });

            Assert.Equal("春季特惠", control.LoadByCode("A1", "S001").Name);
            Assert.Equal(2, control.LoadByShopCode("S001").Count);
            Assert.Equal("A1", control.LoadByShopCodeNoByDelete("S001").Single().Code);
            Assert.Empty(control.LoadByShopCode("S002"));
        }

        [Fact]
        public void ScanCouponGrantsAreFoundByMemberCard()
        {
            AppUnitControl control = new AppUnitControl();
            Assert.True(control.SaveActivity(new AppUnitInfo { Code = "VIP001", CouponCode = "Q1", ShopCode = "S001" }));
            // Saved already marked deleted, this grant is left out of the non-deleted list but
            // still counted by LoadByShopCode.
            control.SaveActivity(new AppUnitInfo { Code = "VIP002", CouponCode = "Q1", ShopCode = "S001", DeleteState = true });

            Assert.Equal("Q1", control.LoadByCode("VIP001", "S001").CouponCode);
            Assert.Null(control.LoadByCode("VIP001", "S002"));
            Assert.Equal(2, control.LoadByShopCode("S001").Count);
            Assert.Single(control.LoadByShopCodeNoByDelete("S001"));
        }
    }
}
