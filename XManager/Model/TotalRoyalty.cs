namespace XManager.Model
{
    public class TotalRoyalty : BasicInfo
    {
        public virtual string EmployeeCode { get; set; }

        public virtual string EmployeeName { get; set; }

        public virtual int MultiRoaylty { get; set; }

        public virtual int SavingRoyalty { get; set; }

        public virtual string SavingRoyaltyCode { get; set; }

        public virtual string SavingRoyaltyName { get; set; }

        public virtual int SavingTotal { get; set; }

        public virtual int SellGoodsRoyalty { get; set; }

        public virtual string SellGoodsRoyaltyCode { get; set; }

        public virtual string SellGoodsRoyaltyName { get; set; }

        public virtual int SellGoodsTotal { get; set; }

        public virtual int SellTimesCardRoyalty { get; set; }

        public virtual int SellTimesCardTotal { get; set; }

        public virtual string SellTimesRoyaltyCode { get; set; }

        public virtual string SellTimesRoyaltyName { get; set; }

        public virtual string TheMonth { get; set; }

        public virtual string TheYear { get; set; }

        public virtual int UnitRoyalty { get; set; }

        public virtual string UnitRoyaltyCode { get; set; }

        public virtual string UnitRoyaltyName { get; set; }

        public virtual int UnitTotal { get; set; }
    }
}
