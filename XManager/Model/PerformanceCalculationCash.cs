using System;

namespace XManager.Model
{
    /// <summary>
    /// 按现金计算提成：which pay types count as cash for the commission on consumptions (消费) or
    /// arrears (欠款), for sales or for practical operation (实操).
    /// </summary>
    public class PerformanceCalculationCash : BasicInfo
    {
        /// <summary>消费 / 欠款</summary>
        public virtual string Type { get; set; }

        public virtual bool IsPracticalOperation { get; set; }

        /// <summary>计入的支付方式编码，逗号分隔</summary>
        public virtual string PayTypeCode { get; set; }

        public virtual string PayTypeName { get; set; }

        public virtual DateTime AddDate { get; set; }

        public virtual string ShopCode { get; set; }

        public virtual string ShopName { get; set; }
    }
}
