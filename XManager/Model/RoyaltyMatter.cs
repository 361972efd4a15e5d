namespace XManager.Model
{
    /// <summary>
    /// 提成区间：a money band (StartMoney..EndMoney) of a type (商品 …) and its ratio in percent.
    /// </summary>
    public class RoyaltyMatter : BasicInfo
    {
        public virtual string Type { get; set; }

        public virtual string ShopCode { get; set; }

        public virtual decimal EndMoney { get; set; }

        public virtual decimal RoyaltyRatio { get; set; }

        public virtual decimal StartMoney { get; set; }
    }
}
