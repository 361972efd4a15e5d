/*
 * Holds one booking on the day board: the day, the start and end times, the employee, the member
 * and phone, the service item, the room, a memo and the state code.
 */
using System;

namespace XManager.Model
{
    /// <summary>
    /// 预约（新）：one booking of the day board, from StartTime to EndTime.
    /// </summary>
    public class NewReservations : BasicInfo
    {
        /// <summary>
        /// TheDate, StartTime and EndTime are separate DateTime values, and nothing here ties the
        /// times to that day, so callers must keep them consistent.
        /// </summary>
        public virtual DateTime TheDate { get; set; }

        public virtual DateTime StartTime { get; set; }

        public virtual DateTime EndTime { get; set; }

        public virtual string EmployeeCode { get; set; }

        public virtual string EmployeeName { get; set; }

        public virtual string MemberCode { get; set; }

        public virtual string MemberName { get; set; }

        public virtual string Tel { get; set; }

        public virtual string UnitCode { get; set; }

        public virtual string UnitName { get; set; }

        public virtual string Room { get; set; }

        public virtual string Memo { get; set; }

        /// <summary>0 取消，1 未到，2 已到</summary>
        public virtual string ReservationState { get; set; }

        public virtual string ShopCode { get; set; }
    }
}
