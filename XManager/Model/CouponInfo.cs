/*
 * Tracks one issued coupon: its CouponCode, CouponName and Price, a validity window, publication
 * date and state, the member who holds it and the member who uses it, and State with the time it
 * last changed. It also carries shop fields and the change-tracking trio.
 */
using System;

namespace XManager.Model
{
    /// <summary>
    /// 优惠券
    /// </summary>
    public class CouponInfo : BasicInfo
    {
        public virtual DateTime AddDate { get; set; }

        public virtual string CouponCode { get; set; }

        public virtual string CouponName { get; set; }

        public virtual string CouponTicket { get; set; }

        public virtual string CousumpTicket { get; set; }

        public virtual bool DeleteState { get; set; }

        /// <summary>
        /// Bounds the validity window together with EfficaciousStartTime; both are non-nullable
        /// DateTime, so an unset window reads as DateTime.MinValue.
        /// </summary>
        public virtual DateTime EfficaciousEndTime { get; set; }

        public virtual DateTime EfficaciousStartTime { get; set; }

        public virtual string Introduce { get; set; }

        public virtual string Message { get; set; }

        public virtual string OptionCode { get; set; }

        public virtual string OptionName { get; set; }

        /// <summary>
        /// Holder and user are separate fields, so the member who holds a coupon and the one who
        /// uses it can differ.
        /// </summary>
        public virtual string PossessMemberCode { get; set; }

        public virtual string PossessMemberName { get; set; }

        public virtual decimal Price { get; set; }

        public virtual DateTime PublishDate { get; set; }

        public virtual string PublishState { get; set; }

        public virtual string State { get; set; }

        public virtual DateTime StateChangedDate { get; set; }

        public virtual string UpdateState { get; set; }

        public virtual string UseMemberCode { get; set; }

        public virtual string UseMemberName { get; set; }

        public virtual long LastModifiedTicks { get; set; }

        public virtual string ShopCode { get; set; }

        public virtual string ShopName { get; set; }

        public virtual string CheckCode { get; set; }

        public virtual string LastModifiedShopName { get; set; }

        public virtual string LastModifiedShopCode { get; set; }
    }
}
