/*
 * Keeps one service worker by code and name within a shop; DeleteState flags the record as
 * deleted.
 */
namespace XManager.Model
{
    /// <summary>
    /// 服务员
    /// </summary>
    public class CosmetologistInfo : BasicInfo
    {
        public virtual string Code { get; set; }

        public virtual string Name { get; set; }

        public virtual string ShopCode { get; set; }

        public virtual bool DeleteState { get; set; }
    }
}
