namespace XManager.Model.EmployeeServicePerformanceEarningTotal
{
    /// <summary>
    /// 服务项目 (a row, not a table): one times-card or box service of a ticket; IsAppoint 点排 or 轮排.
    /// </summary>
    public class ServiceMatterPart
    {
        public virtual string TicketNum { get; set; }
        public virtual string ServiceStamp { get; set; }
        public virtual string TimeCardCode { get; set; }
        public virtual string EmployeeCode { get; set; }
        public virtual string UnitCode { get; set; }
        public virtual string IsAppoint { get; set; }
    }
}
