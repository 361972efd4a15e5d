/*
 * Lists one anniversary name a shop can pick, as code and name with a DeleteState flag.
 */
namespace XManager.Model
{
    /// <summary>
    /// 纪念日名称
    /// </summary>
    public class MemorialDayName : BasicInfo
    {
        public virtual string Code { get; set; }

        public virtual string Name { get; set; }

        public virtual string ShopCode { get; set; }

        public virtual bool DeleteState { get; set; }
    }
}
