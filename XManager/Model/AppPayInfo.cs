using System;

namespace XManager.Model
{
    /// <summary>
    /// 支付数据：the transaction number of an app payment or refund.
    /// </summary>
    public class AppPayInfo : BasicInfo
    {
        public virtual string ConsumptionCode { get; set; }

        /// <summary>交易单号</summary>
        public virtual string TradeNo { get; set; }

        /// <summary>支付 or 退款</summary>
        public virtual string PayType { get; set; }

        public virtual decimal Money { get; set; }

        public virtual string ShopCode { get; set; }

        public virtual DateTime AddDate { get; set; }
    }
}
