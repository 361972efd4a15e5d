/*
 * Shares with PerformanceResult its category, ticket, item, employee, 点排轮排 and job fields, but not
 * its payment fields or ratio, and adds 提成方式 and 提成额.
 */
namespace XManager.Model.EmployeeServicePerformanceEarningTotal
{
    /// <summary>
    /// 服务提成结果：the commission (提成额, by 提成方式) on one stored service performance row.
    /// </summary>
    public class EarningResult : BasicInfo
    {
        public virtual string 类别编号 { get; set; }
        public virtual string 类别名称 { get; set; }
        public virtual string 消费单号 { get; set; }
        public virtual string 项目编号 { get; set; }
        public virtual string 服务员工编号 { get; set; }
        public virtual string 服务员工名称 { get; set; }
        public virtual string 点排轮排 { get; set; }
        public virtual string 职位编号 { get; set; }
        public virtual string 职位名称 { get; set; }
        public virtual string 服务辨认值 { get; set; }
        /// <summary>
        /// Amounts are strings, so 业绩额 and 提成额 must be parsed as decimals before they are summed.
        /// </summary>
        public virtual string 业绩额 { get; set; }
        public virtual string 提成方式 { get; set; }
        public virtual string 提成额 { get; set; }
    }
}
