using System;

namespace XManager.Model
{
    /// <summary>
    /// 微信支付记录，found by its TicketCode; ConsumptionCode is set when the sale is saved.
    /// </summary>
    public class WeiXinPay : BasicInfo
    {
        public virtual string ConsumptionCode { get; set; }

        /// <summary>the WeChat trade number a payment line carries (WeiXinTicketCode)</summary>
        public virtual string TicketCode { get; set; }

        public virtual decimal Money { get; set; }

        public virtual string ShopCode { get; set; }

        public virtual DateTime AddDate { get; set; }
    }
}
