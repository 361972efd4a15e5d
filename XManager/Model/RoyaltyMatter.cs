namespace XManager.Model
{
    public class RoyaltyMatter : BasicInfo
    {
        public virtual decimal EndMoney { get; set; }

        public virtual decimal RoyaltyRatio { get; set; }

        public virtual decimal StartMoney { get; set; }

        /// <summary>区间所属类型（商品、项目…）</summary>
        public virtual string Type { get; set; }

        /// <summary>分店编码</summary>
        public virtual string ShopCode { get; set; }
    }
}
