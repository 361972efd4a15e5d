/*
 * Holds one row of the day's reminder table: the person to remind and their phone, when, the
 * reminder type as an id and a name, the last and current serving employees, and six content
 * fields.
 */
using System;

namespace XManager.Model
{
    /// <summary>
    /// 提醒：one row of the day's reminder table.
    /// </summary>
    public class Remind : BasicInfo
    {
        public virtual DateTime AddDate { get; set; }

        public virtual string LastServiceEmployeeCode { get; set; }

        public virtual string LastServiceEmployeeName { get; set; }

        /// <summary>
        /// RemindContent1 to RemindContent6 are six fixed text slots rather than a list, so a
        /// seventh line would need a new property.
        /// </summary>
        public virtual string RemindContent1 { get; set; }

        public virtual string RemindContent2 { get; set; }

        public virtual string RemindContent3 { get; set; }

        public virtual string RemindContent4 { get; set; }

        public virtual string RemindContent5 { get; set; }

        public virtual string RemindContent6 { get; set; }

        public virtual string RemindPerson { get; set; }

        public virtual string RemindTel { get; set; }

        public virtual DateTime RemindTime { get; set; }

        public virtual string ServiceEmployeeCode { get; set; }

        public virtual string ServiceEmployeeName { get; set; }

        /// <summary>
        /// SpcialRemindId is kept as a long.
        /// </summary>
        public virtual long SpcialRemindId { get; set; }

        public virtual int TypeId { get; set; }

        public virtual string TypeName { get; set; }
    }
}
