using System;

namespace XManager.Model
{
    /// <summary>
    /// 考勤：one row per employee and day; State 出勤 when there is an on-duty time, else 缺勤.
    /// </summary>
    public class Attendance : BasicInfo
    {
        public virtual DateTime AttendanceDate { get; set; }

        public virtual string EmployeeCode { get; set; }

        public virtual string EmployeeName { get; set; }

        public virtual string AttendanceCode { get; set; }

        public virtual string ShopCode { get; set; }

        public virtual DateTime? OnDutyTime { get; set; }

        public virtual DateTime? OffDutyTime { get; set; }

        public virtual string State { get; set; }
    }
}
