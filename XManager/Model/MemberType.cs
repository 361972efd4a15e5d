/*
 * Holds one member type of a shop as a code and a name, with a DeleteState flag.
 */
namespace XManager.Model
{
    /// <summary>
    /// 客户类型
    /// </summary>
    public class MemberType : BasicInfo
    {
        public virtual string Code { get; set; }

        public virtual string Name { get; set; }

        public virtual string ShopCode { get; set; }

        public virtual bool DeleteState { get; set; }
    }
}
