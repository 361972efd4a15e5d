/*
 * Defines a coupon type per shop: code, name, face price, description and a validity window.
 * CouponInfo has its own EfficaciousStartTime and EfficaciousEndTime, so each coupon keeps its own
 * window.
 */
using System;

namespace XManager.Model
{
    /// <summary>
    /// 优惠券类型
    /// </summary>
    public class CouponTypeInfo : BasicInfo
    {
        public virtual DateTime AddDate { get; set; }

        public virtual string Code { get; set; }

        public virtual bool DeleteState { get; set; }

        public virtual DateTime EfficaciousEndTime { get; set; }

        public virtual DateTime EfficaciousStartTime { get; set; }

        public virtual string Introduce { get; set; }

        public virtual string Name { get; set; }

        public virtual decimal Price { get; set; }

        public virtual string ZJM { get; set; }

        public virtual string ShopCode { get; set; }
    }
}
