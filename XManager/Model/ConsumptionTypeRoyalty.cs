namespace XManager.Model
{
    public class ConsumptionTypeRoyalty : BasicInfo
    {
        public virtual int RoyaltyAppoint { get; set; }

        public virtual int RoyaltyTurn { get; set; }

        public virtual string RoyaltyType { get; set; }

        public virtual int RoyaltyVale { get; set; }
    }
}
