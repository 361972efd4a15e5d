/*
 * A shop's code, name and group; RunTimeData.LocalShop holds the one the program runs as.
 */
namespace XManager.Model
{
    /// <summary>
    /// 门店信息
    /// </summary>
    public class ShopInfo : BasicInfo
    {
        public virtual string ShopCode { get; set; }

        public virtual string ShopName { get; set; }

        public virtual string GroupName { get; set; }
    }
}
