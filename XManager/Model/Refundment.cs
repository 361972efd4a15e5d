/*
 * Records one refund for a shop: the ticket, card and member it concerns, the operator, the
 * amount, the refund type and when it was added.
 */
using System;

namespace XManager.Model
{
    public class Refundment : BasicInfo
    {
        /// <summary>分店编码</summary>
        public virtual string ShopCode { get; set; }

        /// <summary>退卡时间</summary>
        public virtual string TicketCode { get; set; }

        public virtual string CardCode { get; set; }

        public virtual string MemberCode { get; set; }

        /// <summary>操作员</summary>
        public virtual string OperatorCode { get; set; }

        /// <summary>
        /// Decimal keeps the refunded amount exact.
        /// </summary>
        public virtual decimal RefundmentMoney { get; set; }

        public virtual DateTime AddDate { get; set; }

        /// <summary>退款类型</summary>
        public virtual string Type { get; set; }
    }
}
