/*
 * Looks up the single setting row that ties a times-card code to a unit code within one shop.
 */
using XManager.Model;

namespace XManager.DAL
{
    /// <summary>
    /// 定制次卡数据访问
    /// </summary>
    public class CustomizationTimesCardDAL : DALBase
    {
        /// <summary>
        /// 本店某卡类型里某项目的设置行，没有则null
        /// </summary>
        public CustomizationTimesCardMatter LoadMatter(string timesCardCode, string unitCode, string shopCode)
        {
            // Ordering by Id makes the oldest row win when duplicates exist. Null means the card
            // has no row for that unit in the shop.
            return QueryFirst<CustomizationTimesCardMatter>("from CustomizationTimesCardMatter where TimesCardCode = :card and UnitCode = :unit and ShopCode = :shop order by Id",
                "card", timesCardCode, "unit", unitCode, "shop", shopCode);
        }
    }
}
