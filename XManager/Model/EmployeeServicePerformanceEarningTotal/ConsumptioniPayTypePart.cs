namespace XManager.Model.EmployeeServicePerformanceEarningTotal
{
    /// <summary>
    /// 付款方式 (a row, not a table): one payment of a ticket.
    /// </summary>
    public class ConsumptioniPayTypePart
    {
        public virtual string PayTypeCode { get; set; }
        public virtual string PayTypeName { get; set; }
        public virtual decimal Money { get; set; }
    }
}
