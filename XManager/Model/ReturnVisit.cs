using System;

namespace XManager.Model
{
    /// <summary>
    /// 回访：one follow-up of a member, due at VisitTime; deleted ones keep their row with DeleteState set.
    /// </summary>
    public class ReturnVisit : BasicInfo
    {
        public virtual string ShopCode { get; set; }

        /// <summary>回访编码</summary>
        public virtual string ReturnVisitCode { get; set; }

        /// <summary>回访消息编码</summary>
        public virtual string MessageCode { get; set; }

        public virtual string MemberCode { get; set; }

        public virtual string MemberName { get; set; }

        public virtual string Tel { get; set; }

        public virtual string EmployeeCode { get; set; }

        public virtual string EmployeeName { get; set; }

        public virtual DateTime VisitTime { get; set; }

        /// <summary>已回访</summary>
        public virtual bool IsReturnVisit { get; set; }

        public virtual string Content { get; set; }

        public virtual string Result { get; set; }

        public virtual bool DeleteState { get; set; }

        /// <summary>最后修改时间戳 (DateTime.Ticks)</summary>
        public virtual long LastModifiedTicket { get; set; }
    }
}
