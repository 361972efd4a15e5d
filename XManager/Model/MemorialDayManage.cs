/*
 * Records one anniversary of a member: the date, how many days ahead to remind, a memo, the owning
 * shop, a DeleteState flag and the date it was added.
 */
using System;

namespace XManager.Model
{
    /// <summary>
    /// 会员纪念日
    /// </summary>
    public class MemorialDayManage : BasicInfo
    {
        /// <summary>
        /// MemberName sits next to MemberCode, so showing a row needs no member lookup.
        /// </summary>
        public virtual string MemberCode { get; set; }

        public virtual string MemberName { get; set; }

        /// <summary>
        /// 纪念日名称（MemorialDayName.Name，"生日"为生日）
        /// </summary>
        public virtual string MemorialDayName { get; set; }

        public virtual DateTime MemorialDate { get; set; }

        /// <summary>
        /// 提前几天提醒
        /// </summary>
        public virtual int RemindDays { get; set; }

        public virtual string Memo { get; set; }

        public virtual string ShopCode { get; set; }

        public virtual bool DeleteState { get; set; }

        public virtual DateTime AddDate { get; set; }
    }
}
