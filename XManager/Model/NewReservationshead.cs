using System;

namespace XManager.Model
{
    /// <summary>
    /// 预约表头：the employees shown as columns of a day's booking board, in Sort order.
    /// </summary>
    public class NewReservationshead : BasicInfo
    {
        public virtual DateTime TheDate { get; set; }

        public virtual string EmployeeCode { get; set; }

        public virtual string EmployeeName { get; set; }

        public virtual int Sort { get; set; }

        public virtual string ShopCode { get; set; }
    }
}
