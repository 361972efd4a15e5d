namespace XManager.Model
{
    /// <summary>
    /// 提成方式
    /// </summary>
    public class RoyaltyKind : BasicInfo
    {
        /// <summary>分店编码</summary>
        public virtual string ShopCode { get; set; }
    }
}
