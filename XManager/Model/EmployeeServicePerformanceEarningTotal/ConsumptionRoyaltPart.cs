namespace XManager.Model.EmployeeServicePerformanceEarningTotal
{
    /// <summary>
    /// 提成人员 (a row, not a table): an employee credited on a ticket line; IsAppoint 点排 or 轮排.
    /// </summary>
    public class ConsumptionRoyaltPart
    {
        public virtual string ConsumeGoodsCode { get; set; }
        public virtual string ConsumptionOrder { get; set; }
        public virtual string EmployeeCode { get; set; }
        public virtual string IsAppoint { get; set; }
    }
}
