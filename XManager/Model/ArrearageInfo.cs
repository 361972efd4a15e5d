using System;

namespace XManager.Model
{
    /// <summary>
    /// 欠款单：a sale's arrears (Ticket = the sale's code, or a "qk" ticket for arrears entered
    /// by hand) or a repayment (Kind 还欠款, an "HQK" ticket with its payments and detail lines).
    /// TheMoney is the amount owed or repaid.
    /// </summary>
    public class ArrearageInfo : BasicInfo
    {
        public virtual DateTime AddDate { get; set; }

        public virtual string Kind { get; set; }

        public virtual string MemberCode { get; set; }

        public virtual string MemberName { get; set; }

        public virtual string Memo { get; set; }

        public virtual string ShopCode { get; set; }

        public virtual decimal TheMoney { get; set; }

        public virtual string Ticket { get; set; }
    }
}
