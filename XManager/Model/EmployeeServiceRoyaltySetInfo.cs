namespace XManager.Model
{
    public class EmployeeServiceRoyaltySetInfo : BasicInfo
    {
        public virtual bool PointRatioOrNum { get; set; }

        public virtual string PointRoyaltyRatio1 { get; set; }

        public virtual string PointRoyaltyRatio2 { get; set; }

        public virtual string PointRoyaltyRatio3 { get; set; }

        public virtual string PointRoyaltyRatioValue1 { get; set; }

        public virtual string PointRoyaltyRatioValue2 { get; set; }

        public virtual string PointRoyaltyRatioValue3 { get; set; }

        public virtual string RoyaltyRatio { get; set; }

        public virtual string RoyaltyTypeName { get; set; }

        public virtual string SpecialBox { get; set; }

        public virtual string SpecialFillCard { get; set; }

        public virtual string SpecialGoods { get; set; }

        public virtual string SpecialMemberCard { get; set; }

        public virtual string SpecialTimesCard { get; set; }

        public virtual string SpecialUnit { get; set; }
    }
}
