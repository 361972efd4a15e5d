/*
 * Logic-layer wrapper for EmployeeWorkingState rows. Each method forwards its arguments unchanged
 * to one EmployeeWorkingDAL and returns that call's result. Rows are selected either by suspend
 * ticket code alone or by employee, member, unit item and ticket together, and the same two keys
 * are used for both loading and deleting.
 */
using System;
using System.Collections.Generic;
using XManager.Model;
using XManager.DAL;
using XManager.Common;

namespace XManager.Logic
{
    /// <summary>
    /// 员工服务状态控制
    /// </summary>
    public class EmployeeWorkingControl : LogicBase
    {
        private EmployeeWorkingDAL _employeeWorkingDAL = new EmployeeWorkingDAL();

        public EmployeeWorkingControl()
        { }

        public EmployeeWorkingControl(ConnectionTargetType connectionTarget)
            : base(connectionTarget)
        { }

        public IList<EmployeeWorkingState> LoadList(string employeeCode, string memberCode, string unitItemCode, string suspendTicketCode)
        {
            return _employeeWorkingDAL.LoadList(employeeCode, memberCode, unitItemCode, suspendTicketCode);
        }

        public IList<EmployeeWorkingState> LoadList(string suspendTicketCode)
        {
            return _employeeWorkingDAL.LoadList(suspendTicketCode);
        }

        public bool Delete(string suspendTicketCode)
        {
            // Deletes by ticket code alone; the four-argument overload narrows it to one employee,
            // member and unit item.
            return _employeeWorkingDAL.Delete(suspendTicketCode);
        }

        public bool Delete(string employeeCode, string memberCode, string unitItemCode, string suspendTicketCode)
        {
            return _employeeWorkingDAL.Delete(employeeCode, memberCode, unitItemCode, suspendTicketCode);
        }

        protected override Type TargetType => typeof(EmployeeWorkingState);

        public IList<EmployeeWorkingState> LoadAll(string shopcode)
        {
            // Filters by shop code only.
            return _employeeWorkingDAL.LoadAll(shopcode);
        }
    }
}
