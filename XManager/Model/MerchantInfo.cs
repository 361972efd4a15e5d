/*
 * Holds merchant information, which here is only the owning shop's code.
 */
namespace XManager.Model
{
    /// <summary>
    /// 商户信息
    /// </summary>
    public class MerchantInfo : BasicInfo
    {
        public virtual string ShopCode { get; set; }
    }
}
