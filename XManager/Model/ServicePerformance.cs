namespace XManager.Model
{
    /// <summary>
    /// 服务业绩类别："code,percent;" rates per pay type for direct-pay services (Unitpay) and
    /// arrears repayments (ArrearsUnitPay), and ZS/FZS rates for times-card (Timescardservice) and
    /// box (Boxservice) services.
    /// </summary>
    public class ServicePerformance : BasicInfo
    {
        public virtual string Code { get; set; }
        public virtual string Name { get; set; }
        public virtual string ShopCode { get; set; }
        public virtual string Unitpay { get; set; } = "";
        public virtual string ArrearsUnitPay { get; set; } = "";
        public virtual string Timescardservice { get; set; } = "";
        public virtual string Boxservice { get; set; } = "";
    }
}
