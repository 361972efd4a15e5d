using System;

namespace XManager.Model
{
    /// <summary>
    /// 预约：one row per booked time slot; the rows of one booking share ReservationsNum. TheDate
    /// is the day, ReservationDate the slot's time.
    /// </summary>
    public class Reservations : BasicInfo
    {
        public virtual string EmployeeCode { get; set; }

        public virtual string EmployeeName { get; set; }

        public virtual string Equipment { get; set; }

        public virtual string MemberCode { get; set; }

        public virtual string MemberName { get; set; }

        public virtual string Memo { get; set; }

        public virtual DateTime ReservationDate { get; set; }

        /// <summary>0 取消，1 未到，2 已到</summary>
        public virtual string ReservationState { get; set; }

        public virtual string ReservationsNum { get; set; }

        public virtual string Room { get; set; }

        public virtual string ShopCode { get; set; }

        public virtual DateTime TheDate { get; set; }

        public virtual string TimePeriodArea { get; set; }

        public virtual int TimePeriodId { get; set; }

        public virtual string UnitCode { get; set; }

        public virtual string UnitName { get; set; }
    }
}
