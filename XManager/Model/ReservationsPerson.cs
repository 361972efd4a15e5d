namespace XManager.Model
{
    /// <summary>
    /// 预约对象：a contact who books, with the employee who looks after them.
    /// </summary>
    public class ReservationsPerson : BasicInfo
    {
        public virtual string Name { get; set; }

        public virtual string Tel { get; set; }

        public virtual string MemberCode { get; set; }

        public virtual string EmployeeCode { get; set; }

        public virtual string EmployeeName { get; set; }

        public virtual string ShopCode { get; set; }
    }
}
