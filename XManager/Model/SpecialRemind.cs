/*
 * A reminder for a person at RemindTime, optionally tied to a member and a shop, with the time the
 * row was added kept apart in AddDate.
 */
using System;

namespace XManager.Model
{
    /// <summary>
    /// 特殊提醒：a reminder set for a time, shown RemindBefore RemindBeforeType ahead.
    /// </summary>
    public class SpecialRemind : BasicInfo
    {
        public virtual string TypeName { get; set; }

        public virtual DateTime RemindTime { get; set; }

        public virtual string RemindPerson { get; set; }

        public virtual string RemindContent { get; set; }

        /// <summary>
        /// A plain count, not a duration; it is read together with RemindBeforeType, which names
        /// its unit as text.
        /// </summary>
        public virtual int RemindBefore { get; set; }

        public virtual string RemindBeforeType { get; set; }

        public virtual string MemberCode { get; set; }

        public virtual string ShopCode { get; set; }

        public virtual DateTime AddDate { get; set; }
    }
}
