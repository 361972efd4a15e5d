namespace XManager.Model.EmployeeServicePerformanceEarningTotal
{
    /// <summary>
    /// 服务业绩结果：one service's category performance credited to one employee (点排轮排 点排 when
    /// appointed); the stored working rows of a service performance run.
    /// </summary>
    public class PerformanceResult : BasicInfo
    {
        public virtual string 类别编号 { get; set; }
        public virtual string 类别名称 { get; set; }
        public virtual string 消费单号 { get; set; }
        public virtual string 支付方式编号 { get; set; }
        public virtual string 支付方式名称 { get; set; }
        public virtual string 服务类别业绩 { get; set; }
        public virtual string 项目编号 { get; set; }
        public virtual string 服务辨认值 { get; set; }
        public virtual string 服务员工编号 { get; set; }
        public virtual string 服务员工名称 { get; set; }
        public virtual string 点排轮排 { get; set; }
        public virtual string 职位编号 { get; set; }
        public virtual string 职位名称 { get; set; }
        public virtual string 职位业绩比率 { get; set; }
        public virtual string 职位业绩额 { get; set; }
    }
}
