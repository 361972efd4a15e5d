namespace XManager.Model
{
    public class RoyaltyMatter : BasicInfo
    {
        public virtual decimal EndMoney { get; set; }

        public virtual decimal RoyaltyRatio { get; set; }

        public virtual decimal StartMoney { get; set; }
    }
}
