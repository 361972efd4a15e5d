/*
 * Logs one change to a member's profile. It records whose profile changed, what changed as free
 * text, the employee who made the change, the shop and the time.
 */
using System;

namespace XManager.Model
{
    /// <summary>
    /// 会员信息变更日志
    /// </summary>
    public class MemberInfoChangeLogs : BasicInfo
    {
        public virtual string MemberCode { get; set; }

        public virtual string MemberName { get; set; }

        /// <summary>
        /// 变更内容
        /// </summary>
        public virtual string Content { get; set; }

        public virtual string OperationEmployeeCode { get; set; }

        public virtual string OperationEmployeeName { get; set; }

        public virtual DateTime AddDate { get; set; }

        public virtual string ShopCode { get; set; }
    }
}
