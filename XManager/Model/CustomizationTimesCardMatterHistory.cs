/*
 * Keeps a unit's price within a times card as it stood at one change; Nid ties it to the
 * CustomizationTimesCardInfoHistory row of that change.
 */
namespace XManager.Model
{
    /// <summary>
    /// 定制次卡项目调整历史
    /// </summary>
    public class CustomizationTimesCardMatterHistory : BasicInfo
    {
        public virtual string Nid { get; set; }

        public virtual string TimesCardCode { get; set; }

        public virtual string UnitCode { get; set; }

        public virtual decimal Price { get; set; }

        public virtual string ShopCode { get; set; }
    }
}
