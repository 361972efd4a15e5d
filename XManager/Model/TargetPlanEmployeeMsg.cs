/*
 * One employee's targets for one day at a shop: a sales amount and whole-number counts of
 * appointments, service visits and items.
 */
using System;

namespace XManager.Model
{
    /// <summary>
    /// 员工每日目标计划
    /// </summary>
    public class TargetPlanEmployeeMsg : BasicInfo
    {
        public virtual string EmployeeCode { get; set; }

        public virtual string EmployeeName { get; set; }

        public virtual string ShopCode { get; set; }

        /// <summary>
        /// Each row covers a single plan day, so targets for several days need one row each.
        /// </summary>
        public virtual DateTime PlanDate { get; set; }

        /// <summary>目标业绩</summary>
        public virtual decimal TargetSales { get; set; }

        /// <summary>目标预约客户数</summary>
        public virtual int TargetAppointNumber { get; set; }

        /// <summary>目标服务人次</summary>
        public virtual int TargetServiceTimes { get; set; }

        /// <summary>目标项目数</summary>
        public virtual int TargetItemNumber { get; set; }
    }
}
