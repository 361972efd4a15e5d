/*
 * Logs one push message to one mobile number: its type, title and content, the shop, employee and
 * member it concerns, and its delivery state. IsSend and RetryTimes keep that state, Batch groups
 * messages, and the LastModified fields record which shop last changed the row and when.
 */
using System;

namespace XManager.Model
{
    /// <summary>
    /// 推送日志：one push to one number, and whether it was sent.
    /// </summary>
    public class MessageInfo : BasicInfo
    {
        public virtual string TicketCode { get; set; }

        public virtual string ShopCode { get; set; }

        public virtual string ShopName { get; set; }

        public virtual string MessageType { get; set; }

        public virtual string MessageTitle { get; set; }

        public virtual string MessageContent { get; set; }

        public virtual string Mobile { get; set; }

        public virtual string SendPoint { get; set; }

        public virtual string MobilePoint { get; set; }

        public virtual string EmployeeCode { get; set; }

        public virtual string EmployeeName { get; set; }

        public virtual string MemberCode { get; set; }

        public virtual string MemberName { get; set; }

        public virtual bool IsSend { get; set; }

        /// <summary>
        /// An int counter beside IsSend; a newly created object starts it at 0.
        /// </summary>
        public virtual int RetryTimes { get; set; }

        public virtual DateTime AddDate { get; set; }

        public virtual string CheckCode { get; set; }

        public virtual string Code { get; set; }

        public virtual string Batch { get; set; }

        public virtual bool DeleteState { get; set; }

        public virtual string LastModifiedShopCode { get; set; }

        public virtual string LastModifiedShopName { get; set; }

        /// <summary>
        /// Kept as a long count rather than a DateTime, so it compares as a plain number.
        /// </summary>
        public virtual long LastModifiedTicks { get; set; }
    }
}
