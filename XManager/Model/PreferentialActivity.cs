/*
 * Holds one promotional activity of a shop as a code and a name, with a DeleteState flag.
 */
namespace XManager.Model
{
    /// <summary>
    /// 优惠活动
    /// </summary>
    public class PreferentialActivity : BasicInfo
    {
        public virtual string Code { get; set; }

        public virtual string Name { get; set; }

        public virtual string ShopCode { get; set; }

        public virtual bool DeleteState { get; set; }
    }
}
