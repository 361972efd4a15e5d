/*
 * Holds one sale type as a code and a name, with a DeleteState flag.
 */
namespace XManager.Model
{
    /// <summary>
    /// 销售类型
    /// </summary>
    public class SaleType : BasicInfo
    {
        public virtual string Code { get; set; }

        public virtual string Name { get; set; }

        public virtual bool DeleteState { get; set; }
    }
}
