/*
 * Lists one unit included in a custom times card, matched by TimesCardCode and ShopCode, with its
 * own Price and Performance amounts.
 */
namespace XManager.Model
{
    /// <summary>
    /// 自定义次卡类型的项目
    /// </summary>
    public class CustomizationTimesCardMatter : BasicInfo
    {
        public virtual decimal Performance { get; set; }

        public virtual decimal Price { get; set; }

        public virtual string TimesCardCode { get; set; }

        public virtual string UnitTypeCode { get; set; }

        public virtual string UnitTypeName { get; set; }

        public virtual string UnitCode { get; set; }

        public virtual string ShopCode { get; set; }
    }
}
