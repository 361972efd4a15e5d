/*
 * Checks coupon types per shop and the failed-send state. A type saved with a null shop is listed
 * for S001 along with S001's own types, and codes run on across shops. Soft deleting a type
 * through UpdateCouponType takes it out of the shop list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;
using XManager.Logic;
using XManager.Model;

namespace XManager.Tests.Coupons
{
    public class CouponTypeAndSendStateTests : DatabaseTest
    {
        [Fact]
        public void TypesAreChangedAndListedPerShopAndAFailedSendIsMarked()
        {
            StartShop();
            RunTimeData.Instance.CurrentOperator = new EmployeeInfo { EmployeeNum = "E01", Name = "小王" };
            CouponControl control = new CouponControl();
            CouponTypeInfo Type(string name, decimal price, string shop)
            {
                CouponTypeInfo type = control.setCouponTypeInfo(name, price, "", DateTime.Today, DateTime.Today.AddDays(30), "");
                type.ShopCode = shop;
                Assert.True(control.SaveCouponType(type));
                return type;
            }
            CouponTypeInfo mine = Type("满100减20", 20, "S001"), theirs = Type("生日券", 50, "S002"), common = Type("通用券", 10, null);

            // Codes are given in save order whatever the shop, so S002's type took 0002 and the
            // shared type took 0003.
            Assert.Equal(new[] { "0001", "0003" }, control.GetCouponTypeInfoList("S001").Select(t => t.Code));
            Assert.Equal(3, control.GetCouponTypeInfoList().Count);
            // This list returns object[] rows of code, name and price.
            Assert.Equal(new object[] { "0001", "满100减20", 20m }, (object[])control.NewGetCouponTypeInfoList("S001")[0]);
            mine.Name = "满100减30";
            common.DeleteState = true;
            Assert.True(control.UpdateCouponType(mine) && control.UpdateCouponType(common));
            Assert.Equal("满100减30", control.GetCouponTypeInfoList("S001").Single().Name);

            IList<CouponInfo> coupons;
            Assert.True(control.SaveCouponInfoList("hi", new[] { mine }, new[] { new MemberInfo { MemberNum = "M1", Name = "张三" } }, "E01", "小王", out coupons));
            // Marking the batch as failed makes M1's coupon show under the 发送失败 filter.
            Assert.True(control.UpdateSendFaildCouponInfo(coupons));
            Assert.Equal("M1", control.GetCouponInfoListOrByMemberCode(DateTime.Today, DateTime.Today, "S001", "", "", "发送失败").Single().PossessMemberCode);
        }
    }
}
