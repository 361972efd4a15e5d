/*
 * A unit of measure kept per shop as a code and a name, with a DeleteState flag.
 */
namespace XManager.Model
{
    /// <summary>
    /// 计量单位
    /// </summary>
    public class UnitsInfo : BasicInfo
    {
        public virtual string Code { get; set; }

        public virtual string Name { get; set; }

        public virtual string ShopCode { get; set; }

        public virtual bool DeleteState { get; set; }
    }
}
