/*
 * Checks the coupon control end to end on a fresh database. A coupon type is saved, coupons are
 * issued singly or in a batch, their send and use states are changed, and the lists that filter on
 * those states are read back. Each test calls StartType first, because it starts shop S001, sets
 * the current operator that the coupons record, and saves the type that gets code 0001.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;
using XManager.Logic;
using XManager.Model;

namespace XManager.Tests.Coupons
{
    public class CouponControlTests : DatabaseTest
    {
        private readonly CouponControl _control = new CouponControl();
        private readonly MemberInfo _member = new MemberInfo { MemberNum = "M1", Name = "张三" };

        private CouponTypeInfo StartType()
        {
            StartShop();
            RunTimeData.Instance.CurrentOperator = new EmployeeInfo { EmployeeNum = "E01", Name = "小王" };
            CouponTypeInfo type = _control.setCouponTypeInfo("满100减20", 20, "说明", DateTime.Today.AddDays(-1), DateTime.Today.AddDays(30), "MJ");
            Assert.True(_control.SaveCouponType(type));
            return type;
        }

        [Fact]
        public void ACouponIsIssuedUsedAndThenNoLongerUsable()
        {
            CouponTypeInfo type = StartType();
            Assert.Equal("0001", type.Code);
            Assert.Equal("满100减20", _control.GetCouponTypeByCode("S001", "0001").Name);
            Assert.Single(_control.GetCouponTypeInfoListByTime("S001"));

            Assert.True(_control.SaveCouponInfo("送你", type, _member));

            CouponInfo coupon = _control.GetCouponInfoList("S001", "M1").Single();
            // The ticket is today's date as yyyyMMdd followed by the coupon's Id.
            Assert.Equal(DateTime.Today.ToString("yyyyMMdd") + coupon.Id, coupon.CouponTicket);
            Assert.Equal(new[] { "E01", "小王", "未使用" }, new[] { coupon.OptionCode, coupon.OptionName, coupon.State });
            coupon.State = enumState.已使用.ToString();
            coupon.UseMemberCode = "M1";
            coupon.StateChangedDate = DateTime.Now;
            coupon.CousumpTicket = "xf1";
            Assert.True(_control.UpdateCancelCouponInfo(new[] { coupon }));

            // Once marked 已使用, the coupon drops out of the member's list, which holds only unused
            // coupons here. It is still found in the used list and by its ticket.
            Assert.Empty(_control.GetCouponInfoList("S001", "M1"));
            Assert.Equal("xf1", _control.GetUseCouponInfoList(DateTime.Today, DateTime.Today, "M1", "", "0001", "S001", "").Single().CousumpTicket);
            Assert.Equal(coupon.Id, _control.GetCouponInfoByTicket(coupon.CouponTicket, "S001").Id);
        }

        [Fact]
        public void AFactoryCouponRecordsTheOperatorAsIssuingDoes()
        {
            StartType();

            // The operator comes out as E01 and 小王, from the current operator, rather than from
            // the name? and code? arguments.
            CouponInfo coupon = _control.setCouponInfo("券", "", DateTime.Today, DateTime.Today, "name?", "code?", enumState.未使用, "", DateTime.Now, DateTime.Now, "", "", "0001", false);

            Assert.Equal(new[] { "E01", "小王" }, new[] { coupon.OptionCode, coupon.OptionName });
        }

        [Fact]
        public void BatchIssuedCouponsAreRevokedAndFailedRevocationsFoundAgain()
        {
            CouponTypeInfo type = StartType();
            IList<CouponInfo> coupons;

            Assert.True(_control.SaveCouponInfoList("hi", new[] { type }, new[] { _member, new MemberInfo { MemberNum = "M2", Name = "李四" } }, "E02", "小李", out coupons));
            Assert.True(_control.UpdateSendSuccessCouponInfo(coupons.Take(1).ToList()));
            Assert.Equal("发送成功", _control.GetCouponInfoListOrByMemberCode(DateTime.Today, DateTime.Today, "S001", "0001", "M1").Single().PublishState);
            Assert.Equal("M2", _control.GetCouponInfoListOrByMemberCode(DateTime.Today, DateTime.Today, "S001", "", "", "未发送").Single().PossessMemberCode);

            // The first coupon is given a failed update state and then cancelled; the checks below
            // show it is revoked while M2's coupon stays.
            Assert.True(_control.UpdateCouponInfo(coupons.Take(1).ToList()));
            coupons[0].UpdateState = "更新失败";
            Assert.True(_control.UpdateCancelCouponInfo(coupons.Take(1).ToList()));

            Assert.Equal("M2", _control.GetCouponInfoList(DateTime.Today, DateTime.Today, "S001", "满100").Single().PossessMemberCode);
            Assert.Empty(_control.GetCouponInfoList("S001", "M1"));
            CouponInfo failed = _control.GetCancleFailCouponInfo().Single();
            // A revoked coupon is found again as a failed revocation, with state 撤销 and
            // DeleteState set.
            Assert.Equal(new object[] { coupons[0].CouponTicket, "撤销", true }, new object[] { failed.CouponTicket, failed.State, failed.DeleteState });
        }
    }
}
