using System;

namespace XManager.Model
{
    public class Reservations : BasicInfo
    {
        public virtual string EmployeeCode { get; set; }

        public virtual string EmployeeName { get; set; }

        public virtual string Equipment { get; set; }

        public virtual string MemberCode { get; set; }

        public virtual string MemberName { get; set; }

        public virtual string Memo { get; set; }

        public virtual DateTime ReservationDate { get; set; }

        public virtual string ReservationState { get; set; }

        public virtual string ReservationsNum { get; set; }

        public virtual string Room { get; set; }

        public virtual string ShopCode { get; set; }

        public virtual DateTime TheDate { get; set; }

        public virtual string TimePeriodArea { get; set; }

        public virtual string UnitName { get; set; }
    }
}
