/*
 * Holds one payment of a consumption: the Money paid by one pay type at a shop, with that type's
 * code and its name both stored on the row, plus ReckonMoney and WeiXinTicketCode.
 */
using System;

namespace XManager.Model
{
    public class ConsumptionForPayMatter : BasicInfo, IChain
    {
        public virtual string ConsumptionCode { get; set; }

        public virtual decimal Money { get; set; }

        public virtual string PayTypeCode { get; set; }

        public virtual string PayTypeName { get; set; }

        public virtual decimal ReckonMoney { get; set; }

        public virtual string ShopCode { get; set; }

        public virtual string WeiXinTicketCode { get; set; }

        /// <summary>录入时间</summary>
        public virtual DateTime AddDate { get; set; }
    }
}
