/*
 * Keeps the working state of employees tied to suspended tickets. The rows are read by a four-part
 * key, by ticket or by shop. They are removed with HQL bulk deletes, either by ticket or by the
 * same four-part key.
 */
using System.Collections.Generic;
using XManager.Model;

namespace XManager.DAL
{
    /// <summary>
    /// 员工服务状态数据访问
    /// </summary>
    public class EmployeeWorkingDAL : DALBase
    {
        /// <summary>
        /// The shared clause starts with a space because it is appended straight after the alias w.
        /// Both LoadList and Delete use it, so reading and removing always match the same four
        /// fields. Every caller must supply the emp, member, unit and ticket parameters.
        /// </summary>
        private const string Match = " where w.EmployeeCode = :emp and w.MemberCode = :member and w.UnitItemCode = :unit and w.SuspendTicketCode = :ticket";

        public IList<EmployeeWorkingState> LoadList(string employeeCode, string memberCode, string unitItemCode, string suspendTicketCode)
        {
            return Query<EmployeeWorkingState>("from EmployeeWorkingState w" + Match + " order by w.Id",
                "emp", employeeCode, "member", memberCode, "unit", unitItemCode, "ticket", suspendTicketCode);
        }

        /// <summary>
        /// Returns every state row of the ticket, whichever employee, member or item it belongs to.
        /// </summary>
        public IList<EmployeeWorkingState> LoadList(string suspendTicketCode)
        {
            return Query<EmployeeWorkingState>("from EmployeeWorkingState w where w.SuspendTicketCode = :ticket order by w.Id", "ticket", suspendTicketCode);
        }

        public IList<EmployeeWorkingState> LoadAll(string shopcode)
        {
            return Query<EmployeeWorkingState>("from EmployeeWorkingState w where w.ShopCode = :shop order by w.Id", "shop", shopcode);
        }

        /// <summary>
        /// 删除挂单的服务状态：true when rows were deleted.
        /// </summary>
        public bool Delete(string suspendTicketCode)
        {
            return Execute("delete from EmployeeWorkingState w where w.SuspendTicketCode = :ticket", "ticket", suspendTicketCode) > 0;
        }

        public bool Delete(string employeeCode, string memberCode, string unitItemCode, string suspendTicketCode)
        {
            // All four keys must match. Removing one employee's state for one item therefore
            // leaves the other rows of that ticket in place. A call that matches nothing returns
            // false.
            return Execute("delete from EmployeeWorkingState w" + Match,
                "emp", employeeCode, "member", memberCode, "unit", unitItemCode, "ticket", suspendTicketCode) > 0;
        }
    }
}
