/*
 * Checks how custom pay types are coded, listed, enabled and reordered for a shop. SaveNew derives
 * the code from the new row's Id. The loaders differ in their ordering and in whether disabled
 * types are included. SetOrderValue and UpdateNew change what those loaders return.
 */
using System.Linq;
using Xunit;
using XManager.Logic;
using XManager.Model;

namespace XManager.Tests.ShopSettings
{
    public class CustomPayTypeControlTests : DatabaseTest
    {
        [Fact]
        public void SaveNewCodesTheTypeFromItsId()
        {
            CustomPayTypeControl control = new CustomPayTypeControl();
            CustomPayType alipay = new CustomPayType { Name = "支付宝", ShopCode = "S001", IsUse = true };
            // SaveNew formats the assigned Id with "C_000", so Id 1 becomes "C_001".
            control.SaveNew(alipay);

            Assert.Equal(alipay.Id.ToString("C_000"), control.LoadCustomPayTypeInfoAll("S001").Single().Code);
            // GetMaximum returns the highest Id in the shop, and 0 for a shop with no pay types.
            Assert.Equal(alipay.Id, control.GetMaximum("S001"));
            Assert.Equal(0, control.GetMaximum("S002"));
        }

        [Fact]
        public void PayTypesAreListedByCodeOrderCashFlagAndEnabledState()
        {
            CustomPayTypeControl control = new CustomPayTypeControl();
            control.Save(new CustomPayType { Code = "C_002", Name = "微信", ShopCode = "S001", IsUse = true, IsCash = true, OrderVale = 1 });
            CustomPayType alipay = new CustomPayType { Code = "C_001", Name = "支付宝", ShopCode = "S001", IsUse = true, IsCash = true, OrderVale = 2 };
            control.SaveOrUpdate(alipay);
            control.Save(new CustomPayType { Code = "C_007", Name = "美团", ShopCode = "S001" });
            control.Save(new CustomPayType { Code = "C_003", Name = "储值", ShopCode = "S002", IsUse = true, IsCash = true });

            // This list is sorted by Code and includes the disabled type C_007.
            Assert.Equal(new[] { "C_001", "C_002", "C_007" }, control.LoadCustomPayTypeInfoAll("S001").Select(p => p.Code));
            // This list is sorted by OrderVale and leaves out the disabled type, so 微信 (1) comes
            // before 支付宝 (2).
            Assert.Equal(new[] { "微信", "支付宝" }, control.LoadCustomPayTypeList("S001").Select(p => p.Name));
            Assert.Equal(new[] { "微信", "支付宝" }, control.LoadCustomPayTypeInfoCash("S001").Select(p => p.Name));
            // Each name is quoted and preceded by a comma. A shop with no pay types gives "".
            Assert.Equal(",'微信','支付宝'", control.LoadCustomPayTypeByConsumptionName("S001"));
            Assert.Equal("", control.LoadCustomPayTypeByConsumptionName("S003"));
            // The next code follows the shop's highest code, so C_007 gives C_008. An empty shop
            // starts at C_001.
            Assert.Equal("C_008", control.LoadCustomPayTypeByConsumptionCode("S001"));
            Assert.Equal("C_001", control.LoadCustomPayTypeByConsumptionCode("S003"));
            Assert.Equal("支付宝", control.IsEnabled("C_001", "S001").Name);
            Assert.Null(control.IsEnabled("C_007", "S001"));

            // Moving 支付宝 to order 0 puts it ahead of 微信 (1) in the ordered list.
            Assert.True(control.SetOrderValue((int)alipay.Id, 0));
            Assert.Equal("支付宝", control.LoadCustomPayTypeList("S001").First().Name);
            alipay.IsUse = false;
            // UpdateNew stores the cleared IsUse flag, after which IsEnabled no longer finds the
            // type.
            control.UpdateNew(alipay);
            Assert.Null(control.IsEnabled("C_001", "S001"));
        }

        [Fact]
        public void SetOrderValueOfAnUnknownIdChangesNothing()
        {
            CustomPayTypeControl control = new CustomPayTypeControl();
            control.Save(new CustomPayType { Code = "C_001", Name = "微信", ShopCode = "S001", OrderVale = 3 });

            // An Id that matches no row returns false and leaves every OrderVale as it was.
            Assert.False(control.SetOrderValue(999, 1));
            Assert.Equal(3, control.LoadCustomPayTypeInfoAll("S001").Single().OrderVale);
        }
    }
}
