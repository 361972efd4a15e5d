using System;

namespace XManager.Model
{
    /// <summary>
    /// 挂单：an order put on hold under TicketCode.
    /// </summary>
    public class OperationSuspend : BasicInfo
    {
        public virtual string TicketCode { get; set; }

        /// <summary>操作类型</summary>
        public virtual string OperationType { get; set; }

        public virtual string MemberCode { get; set; }

        public virtual string MemberName { get; set; }

        /// <summary>the held order as the caller keeps it</summary>
        public virtual string Content { get; set; }

        /// <summary>0 held, 1 archived</summary>
        public virtual int State { get; set; }

        public virtual string ShopCode { get; set; }

        public virtual DateTime AddDate { get; set; }
    }
}
