using System;

namespace XManager.Model
{
    /// <summary>
    /// 提成记录：a commission change on a ticket; LogFlag tells its kind.
    /// </summary>
    public class RoyaltyLog : BasicInfo
    {
        public virtual string Ticket { get; set; }

        public virtual string EmployeeCode { get; set; }

        public virtual string EmployeeName { get; set; }

        public virtual decimal Money { get; set; }

        public virtual string Memo { get; set; }

        public virtual string LogFlag { get; set; }

        public virtual DateTime AddDate { get; set; }

        public virtual string ShopCode { get; set; }
    }
}
