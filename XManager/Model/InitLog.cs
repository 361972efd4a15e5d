/*
 * Logs one initialization action on a member: the member code, the operation type, the shop and
 * the time it was added.
 */
using System;

namespace XManager.Model
{
    /// <summary>
    /// 初始化日志
    /// </summary>
    public class InitLog : BasicInfo
    {
        public virtual string MemberCode { get; set; }

        public virtual string OperationType { get; set; }

        public virtual string ShopCode { get; set; }

        public virtual DateTime AddDate { get; set; }
    }
}
