/*
 * An area a shop can belong to, kept as a code and its display name.
 */
namespace XManager.Model
{
    /// <summary>
    /// 门店地区
    /// </summary>
    public class ShopArea : BasicInfo
    {
        public virtual string AreaCode { get; set; }

        public virtual string AreaName { get; set; }
    }
}
