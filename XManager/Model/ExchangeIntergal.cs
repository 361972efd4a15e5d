/*
 * Records one exchange of a member's points for Content, with the ticket it was made on, a memo,
 * the shop and the time it was added.
 */
using System;

namespace XManager.Model
{
    /// <summary>
    /// 积分兑换：Integral points of the member redeemed for Content.
    /// </summary>
    public class ExchangeIntergal : BasicInfo
    {
        public virtual string Ticket { get; set; }

        public virtual string MemberCode { get; set; }

        public virtual string MemberName { get; set; }

        /// <summary>
        /// The points spent on the exchange, as a whole number.
        /// </summary>
        public virtual int Integral { get; set; }

        public virtual string Content { get; set; }

        public virtual string Memo { get; set; }

        public virtual string ShopCode { get; set; }

        public virtual DateTime AddDate { get; set; }
    }
}
