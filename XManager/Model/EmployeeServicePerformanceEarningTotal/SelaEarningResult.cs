/*
 * Shares with SalePerformanceResult the category, ticket, goods, employee, job, sale type, date,
 * quantity, content and 成交价 fields, drops its payment fields, 服务辨认值 and ratio, and adds 业绩, 提成方式
 * and 提成额.
 */
using System;

namespace XManager.Model.EmployeeServicePerformanceEarningTotal
{
    /// <summary>
    /// 销售提成结果：the commission (提成额, by 提成方式) on one stored sale performance row.
    /// </summary>
    public class SelaEarningResult : BasicInfo
    {
        public virtual string 类别编号 { get; set; }
        public virtual string 类别名称 { get; set; }
        public virtual string 消费单号 { get; set; }
        public virtual string 商品编号 { get; set; }
        public virtual string 销售员工编号 { get; set; }
        public virtual string 销售员工名称 { get; set; }
        public virtual string 职位编号 { get; set; }
        public virtual string 职位名称 { get; set; }
        public virtual string 销售类型 { get; set; }
        /// <summary>
        /// The only decimal amount here; 业绩, 提成额 and 数量 are strings and must be parsed before
        /// arithmetic.
        /// </summary>
        public virtual decimal 成交价 { get; set; }
        public virtual DateTime 日期 { get; set; }
        public virtual string 数量 { get; set; }
        public virtual string 消费内容 { get; set; }
        public virtual string 业绩 { get; set; }
        public virtual string 提成方式 { get; set; }
        public virtual string 提成额 { get; set; }
    }
}
