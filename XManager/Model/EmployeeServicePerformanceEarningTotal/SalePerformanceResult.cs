using System;

namespace XManager.Model.EmployeeServicePerformanceEarningTotal
{
    /// <summary>
    /// 销售业绩结果：one sale line's category performance credited to one employee; the stored working
    /// rows of a sale performance run, read back to compute commissions.
    /// </summary>
    public class SalePerformanceResult : BasicInfo
    {
        public virtual string 类别编号 { get; set; }
        public virtual string 类别名称 { get; set; }
        public virtual string 消费单号 { get; set; }
        public virtual string 支付方式编号 { get; set; }
        public virtual string 支付方式名称 { get; set; }
        public virtual string 销售类别业绩 { get; set; }
        public virtual string 商品编号 { get; set; }
        public virtual string 服务辨认值 { get; set; }
        public virtual string 销售员工编号 { get; set; }
        public virtual string 销售员工名称 { get; set; }
        public virtual string 职位编号 { get; set; }
        public virtual string 职位名称 { get; set; }
        public virtual string 职位业绩比率 { get; set; }
        public virtual string 职位业绩额 { get; set; }
        public virtual string 销售类型 { get; set; }
        public virtual DateTime 日期 { get; set; }
        public virtual string 数量 { get; set; }
        public virtual string 消费内容 { get; set; }
        public virtual decimal 成交价 { get; set; }
    }
}
