using System;

namespace XManager.Model
{
    /// <summary>
    /// 员工信息：valid = not deleted; a departed (离职) employee stays valid but is left out of the
    /// working lists. EmployeeNum "A" / "B" mark the built-in server accounts.
    /// </summary>
    public class EmployeeInfo : BasicInfo
    {
        public virtual string EmployeeNum { get; set; }

        public virtual string JobCode { get; set; }

        public virtual string JobName { get; set; }

        public virtual string Name { get; set; }

        public virtual string ShopCode { get; set; }

        public virtual string ShopName { get; set; }

        /// <summary>工号</summary>
        public virtual string Number { get; set; }

        public virtual string Phone { get; set; }

        public virtual string Password { get; set; }

        /// <summary>允许登录</summary>
        public virtual bool CanLogin { get; set; }

        public virtual bool DeleteState { get; set; }

        /// <summary>离职</summary>
        public virtual bool IsSeparation { get; set; }

        public virtual DateTime SeparationDate { get; set; }

        /// <summary>再次入职时，前一条员工信息的编号</summary>
        public virtual string PreEmployeeNum { get; set; }

        public virtual string DepartmentCode { get; set; }

        /// <summary>直属负责人编号</summary>
        public virtual string dutyCode { get; set; }

        /// <summary>考勤（标识）卡号</summary>
        public virtual string AttendanceNum { get; set; }

        /// <summary>工资</summary>
        public virtual decimal Wage { get; set; }
    }
}
