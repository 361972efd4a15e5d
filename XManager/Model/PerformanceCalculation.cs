namespace XManager.Model
{
    /// <summary>
    /// 销售业绩计算方案：per kind (商品, 项目, 套盒, 卡充值, 办次卡, 办会员卡) a switch and the
    /// "payTypeCode,percent;" rates that turn a sale into category performance, and the same for
    /// arrears repayments (Arrears…).
    /// </summary>
    public class PerformanceCalculation : BasicInfo
    {
        public virtual string Code { get; set; }
        public virtual string Name { get; set; }
        public virtual string ShopCode { get; set; }
        public virtual bool GoodsOnOff { get; set; }
        public virtual bool UnitOnOff { get; set; }
        public virtual bool BoxOnOff { get; set; }
        public virtual bool FillCardOnOff { get; set; }
        public virtual bool TimesCardOnOff { get; set; }
        public virtual bool MemberCardOnOff { get; set; }
        public virtual string Good { get; set; } = "";
        public virtual string Unit { get; set; } = "";
        public virtual string Box { get; set; } = "";
        public virtual string Fillmembercard { get; set; } = "";
        public virtual string Transacttimescard { get; set; } = "";
        public virtual string Transactmembercard { get; set; } = "";
        public virtual string ArrearsGood { get; set; } = "";
        public virtual string ArrearsUnit { get; set; } = "";
        public virtual string ArrearsBox { get; set; } = "";
        public virtual string ArrearsFillmembercard { get; set; } = "";
        public virtual string ArrearsTransacttimescard { get; set; } = "";
        public virtual string ArrearsTransactmembercard { get; set; } = "";
    }
}
