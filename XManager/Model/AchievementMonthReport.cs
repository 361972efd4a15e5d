using System;

namespace XManager.Model
{
    /// <summary>
    /// 员工月业绩报表：the stored report of an employee for a month.
    /// </summary>
    public class AchievementMonthReport : BasicInfo
    {
        public virtual DateTime ReportDate { get; set; }

        public virtual string EmployeeCode { get; set; }

        public virtual string ShopCode { get; set; }

        /// <summary>
        /// 报表数据
        /// </summary>
        public virtual string NewData { get; set; }
    }
}
