/*
 * Holds one record of an employee serving a member's item on a suspended ticket, naming each party
 * by both code and name, with the shop and the time the record was added.
 */
using System;

namespace XManager.Model
{
    /// <summary>
    /// 员工服务状态：an employee serving a member's item on a suspended ticket.
    /// </summary>
    public class EmployeeWorkingState : BasicInfo
    {
        public virtual string EmployeeCode { get; set; }

        public virtual string EmployeeName { get; set; }

        public virtual string MemberCode { get; set; }

        public virtual string MemberName { get; set; }

        public virtual string UnitItemCode { get; set; }

        public virtual string UnitItemName { get; set; }

        /// <summary>
        /// The suspended ticket that the service belongs to.
        /// </summary>
        public virtual string SuspendTicketCode { get; set; }

        public virtual string ShopCode { get; set; }

        public virtual DateTime AddDate { get; set; }
    }
}
