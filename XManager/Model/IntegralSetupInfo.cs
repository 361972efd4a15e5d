namespace XManager.Model
{
    /// <summary>
    /// 积分设置：points per 100 of goods, items, times cards and top-ups, and the multiplier rules
    /// (BasicSet1 "start,end,times"; BasicSet2, 2_2, 2_3 "discount,times" for member, times and
    /// stored-value cards; BasicSet3 "money,times"; BasicSet4 the birthday times; BasicSet5
    /// "beginDay,endDay,beginHour,endHour,times") tried in the priority JustPrecede gives each rule.
    /// A new setup has no rules.
    /// </summary>
    public class IntegralSetupInfo : BasicInfo
    {
        public IntegralSetupInfo()
        {
            JustPrecede = BasicSet1 = BasicSet2 = BasicSet2_2 = BasicSet2_3 = BasicSet3 = BasicSet4 = BasicSet5 = "";
        }

        public virtual string JustPrecede { get; set; }

        public virtual string BasicSet1 { get; set; }

        public virtual string BasicSet2 { get; set; }

        public virtual string BasicSet2_2 { get; set; }

        public virtual string BasicSet2_3 { get; set; }

        public virtual string BasicSet3 { get; set; }

        public virtual string BasicSet4 { get; set; }

        public virtual string BasicSet5 { get; set; }

        public virtual decimal BuyGoodsIntegral { get; set; }

        public virtual decimal BuyUnitIntegral { get; set; }

        public virtual decimal BuyTimesIntegral { get; set; }

        public virtual decimal SavingIntegral { get; set; }
    }
}
