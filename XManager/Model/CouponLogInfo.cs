/*
 * Logs one coupon operation: who did it, by code and name, what was done as free text in
 * OperatorContent, and when.
 */
using System;

namespace XManager.Model
{
    /// <summary>
    /// 优惠券操作日志
    /// </summary>
    public class CouponLogInfo : BasicInfo
    {
        public virtual DateTime AddDate { get; set; }

        public virtual bool DeleteState { get; set; }

        public virtual string OperatorCode { get; set; }

        public virtual string OperatorContent { get; set; }

        public virtual string OperatorName { get; set; }
    }
}
