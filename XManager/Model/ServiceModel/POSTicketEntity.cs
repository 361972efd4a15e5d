namespace XManager.Model.ServiceModel
{
    /// <summary>
    /// 银行POS机交易单据（不是表）
    /// </summary>
    public class POSTicketEntity
    {
        /// <summary>
        /// POS机订单号
        /// </summary>
        public virtual string bankCardPayTicket { get; set; }
    }
}
