using System;

namespace XManager.Model
{
    /// <summary>
    /// 欠款单明细：one line of an arrears or repayment ticket.
    /// </summary>
    public class ArrearageInfoDetail : BasicInfo
    {
        /// <summary>the repayment (HQK) or arrears ticket the line belongs to</summary>
        public virtual string Ticket { get; set; }

        /// <summary>the ticket whose arrears the line repays</summary>
        public virtual string ConsumptionCode { get; set; }

        public virtual string MemberCode { get; set; }

        public virtual string MemberName { get; set; }

        public virtual string MemberCardCode { get; set; }

        public virtual decimal Money { get; set; }

        public virtual string ShopCode { get; set; }

        public virtual DateTime AddDate { get; set; }
    }
}
