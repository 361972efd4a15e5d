/*
 * Builds HQL filters over coupons (alias c) and coupon types (alias t) and runs them through the
 * DALBase query helpers. Each public method starts a condition with Coupons, Issued or ValidTypes,
 * narrows it with InShop and further And calls, and hands it to List or Types, which add a fixed
 * ordering and run it. Day windows run from midnight of the start day to the midnight after the
 * end day. The "valid today" checks compare against DateTime.Today and the next midnight.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using XManager.Model;

namespace XManager.DAL
{
    /// <summary>
    /// 优惠券数据访问. A coupon (CouponInfo) is of a type (CouponCode = CouponTypeInfo.Code), held by
    /// PossessMemberCode; State is an enumState name (未使用, 已使用, 撤销) and a revoked coupon is
    /// also deleted. Coupons and types issued without a shop belong to every shop, so a shop filter
    /// keeps them. Lists are oldest first.
    /// </summary>
    public class CouPonControlDAL : DALBase
    {
        /// <summary>
        /// Coupon queries start here so the entity alias is always c, which List's order clause and
        /// every added condition refer to.
        /// </summary>
        private static HqlFilter Coupons(string condition, params object[] args)
        {
            return new HqlFilter("from CouponInfo c where " + condition, args);
        }

        private static HqlFilter InShop(HqlFilter filter, string alias, string shopCode)
        {
            // The parentheses keep the three-way or from mixing with the conditions already in the
            // filter. A shop's own rows match, and so do rows whose ShopCode is null or empty.
            return filter.And("(" + alias + ".ShopCode = :shop or " + alias + ".ShopCode is null or " + alias + ".ShopCode = '')", "shop", shopCode);
        }

        private IList<CouponInfo> List(HqlFilter filter)
        {
            // Id breaks ties between coupons published at the same moment. This keeps the order
            // fixed, and with it the row that FirstOrDefault picks.
            return Query<CouponInfo>(filter.Text("order by c.PublishDate, c.Id"), filter.Args);
        }

        private IList<CouponTypeInfo> Types(HqlFilter filter)
        {
            // The filter must alias CouponTypeInfo as t, as ValidTypes and GetCouponTypeByCode do,
            // or the order clause fails to match.
            return Query<CouponTypeInfo>(filter.Text("order by t.Code, t.Id"), filter.Args);
        }

        private static HqlFilter ValidTypes(string shopCode)
        {
            return InShop(new HqlFilter("from CouponTypeInfo t where t.DeleteState = false"), "t", shopCode);
        }

        /// <summary>
        /// 已使用的优惠券，按状态改变的日期；each filter applies when given.
        /// </summary>
        public IList<CouponInfo> GetUseCouponInfoList(DateTime startTime, DateTime endTime, string possessMemberCode, string useMemberCode, string couponCode, string shopCode, string updateState)
        {
            // The state is compared as the enum member's name in text. The window is half-open: a
            // coupon whose state changed late on the end day still counts, and one changed at the
            // next midnight does not.
            HqlFilter filter = Coupons("c.State = :used and c.StateChangedDate >= :start and c.StateChangedDate < :end", "used", enumState.已使用.ToString(), "start", startTime.Date, "end", endTime.Date.AddDays(1))
                .And("c.PossessMemberCode = :possess", "possess", possessMemberCode).And("c.UseMemberCode = :use", "use", useMemberCode).And("c.CouponCode = :code", "code", couponCode)
                .And("c.UpdateState = :update", "update", updateState);
            return List(InShop(filter, "c", shopCode));
        }

        /// <summary>
        /// 期间内发布的（未撤销的）优惠券，名称包含 couponName
        /// </summary>
        public IList<CouponInfo> GetCouponInfoList(DateTime startTime, DateTime endTime, string shopCode, string couponName)
        {
            // Starts from Issued, so revoked (deleted) coupons never appear, whatever the name
            // filter.
            return List(InShop(Issued(startTime, endTime), "c", shopCode).AndLike("c.CouponName like :name", "name", couponName));
        }

        public IList<CouponInfo> GetCouponInfoListOrByMemberCode(DateTime startTime, DateTime endTime, string shopCode, string couponCode, string memberCode)
        {
            return GetCouponInfoListOrByMemberCode(startTime, endTime, shopCode, couponCode, memberCode, null);
        }

        public IList<CouponInfo> GetCouponInfoListOrByMemberCode(DateTime startTime, DateTime endTime, string shopCode, string couponCode, string memberCode, string publishState)
        {
            return List(InShop(Issued(startTime, endTime), "c", shopCode).And("c.CouponCode = :code", "code", couponCode).And("c.PossessMemberCode = :member", "member", memberCode)
                .And("c.PublishState = :publish", "publish", publishState));
        }

        private static HqlFilter Issued(DateTime startTime, DateTime endTime)
        {
            // DeleteState = false leaves out revoked coupons. The publish window uses the same
            // half-open day bounds as GetUseCouponInfoList.
            return Coupons("c.DeleteState = false and c.PublishDate >= :start and c.PublishDate < :end", "start", startTime.Date, "end", endTime.Date.AddDays(1));
        }

        /// <summary>
        /// 会员可用的优惠券：not used, not revoked, valid today.
        /// </summary>
        public IList<CouponInfo> GetCouponInfoList(string shopCode, string memberCode)
        {
            // A start before tomorrow's midnight admits a coupon that begins at any time today. An
            // end at or after today's midnight keeps one that ends today, even at 00:00. One that
            // ended at 23:59 yesterday is dropped.
            return List(InShop(Coupons("c.DeleteState = false and c.State = :unused and c.PossessMemberCode = :member and c.EfficaciousStartTime < :tomorrow and c.EfficaciousEndTime >= :today",
                "unused", enumState.未使用.ToString(), "member", memberCode, "tomorrow", DateTime.Today.AddDays(1), "today", DateTime.Today), "c", shopCode));
        }

        public CouponInfo GetCouponInfoByTicket(string couponTicket, string shopCode)
        {
            // There is no state or delete condition, so a used or revoked coupon is still found by
            // its ticket. When several match, the earliest published is returned.
            return List(InShop(Coupons("c.CouponTicket = :ticket", "ticket", couponTicket), "c", shopCode)).FirstOrDefault();
        }

        public CouponTypeInfo GetCouponTypeByCode(string shopCode, string code)
        {
            // When the shop has its own type and a shopless type with the same code, the one with
            // the lower Id is returned.
            return Types(InShop(new HqlFilter("from CouponTypeInfo t where t.DeleteState = false and t.Code = :code", "code", code), "t", shopCode)).FirstOrDefault();
        }

        public IList<CouponTypeInfo> GetCouponTypeInfoList()
        {
            return Types(ValidTypes(null));
        }

        public IList<CouponTypeInfo> GetCouponTypeInfoList(string shopCode)
        {
            return Types(ValidTypes(shopCode));
        }

        /// <summary>
        /// 优惠券分类 as rows (code, name, price)
        /// </summary>
        public IList NewGetCouponTypeInfoList(string shopCode)
        {
            // Each row is an object array of code, name and price, in GetCouponTypeInfoList's
            // order.
            return GetCouponTypeInfoList(shopCode).Select(t => new object[] { t.Code, t.Name, t.Price }).ToList();
        }

        /// <summary>
        /// 今天有效的优惠券分类
        /// </summary>
        public IList<CouponTypeInfo> GetCouponTypeInfoListByTime(string shopCode)
        {
            // Uses the same today window as the member's usable coupons: the start is before
            // tomorrow's midnight and the end is at or after today's midnight.
            return Types(ValidTypes(shopCode).And("t.EfficaciousStartTime < :tomorrow", "tomorrow", DateTime.Today.AddDays(1)).And("t.EfficaciousEndTime >= :today", "today", DateTime.Today));
        }
    }
}
