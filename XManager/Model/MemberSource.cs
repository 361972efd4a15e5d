/*
 * Lists one source a customer can come from, by code and name within a shop, with a deletion flag.
 */
namespace XManager.Model
{
    /// <summary>
    /// 客户来自
    /// </summary>
    public class MemberSource : BasicInfo
    {
        public virtual string Code { get; set; }

        public virtual string Name { get; set; }

        public virtual string ShopCode { get; set; }

        public virtual bool DeleteState { get; set; }
    }
}
