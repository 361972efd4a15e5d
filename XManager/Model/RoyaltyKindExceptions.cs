namespace XManager.Model
{
    /// <summary>
    /// 提成例外：a goods (商品), item (项目) or times card (次卡) code left out of the commission.
    /// </summary>
    public class RoyaltyKindExceptions : BasicInfo
    {
        public virtual string Type { get; set; }

        public virtual string Code { get; set; }

        public virtual string Name { get; set; }

        public virtual string ShopCode { get; set; }
    }
}
