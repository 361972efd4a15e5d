/*
 * Links a bank card POS payment ticket to a shop ticket. It also holds the shop, a check code, and
 * which shop last changed the row and when.
 */
using System;

namespace XManager.Model
{
    /// <summary>
    /// POS关联单据
    /// </summary>
    public class POSRelationTicket : BasicInfo
    {
        public virtual DateTime AddDate { get; set; }

        public virtual string BankCardPayTicket { get; set; }

        public virtual string CheckCode { get; set; }

        public virtual string LastModifiedShopCode { get; set; }

        public virtual string LastModifiedShopName { get; set; }

        /// <summary>
        /// Kept as a long count rather than a DateTime.
        /// </summary>
        public virtual long LastModifiedTicks { get; set; }

        public virtual string ShopCode { get; set; }

        public virtual string ShopName { get; set; }

        public virtual string TicketCode { get; set; }
    }
}
