using System;

namespace XManager.Model
{
    /// <summary>
    /// 订金（储值）记录：money taken as a deposit under Ticket, added to the member's Subscription.
    /// </summary>
    public class SubscriptionInfo : BasicInfo
    {
        public virtual string Ticket { get; set; }

        public virtual string MemberCode { get; set; }

        public virtual string MemberName { get; set; }

        public virtual string Kind { get; set; }

        public virtual decimal Money { get; set; }

        public virtual string Memo { get; set; }

        public virtual string ShopCode { get; set; }

        public virtual bool DeleteState { get; set; }

        public virtual DateTime AddDate { get; set; }
    }
}
