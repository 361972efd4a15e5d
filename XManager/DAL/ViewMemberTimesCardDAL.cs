/*
 * Reads the member times-card view for one shop. It finds a single card by its times-card code,
 * taking the lowest Id when several match, or lists every card tied to an entity card code in Id
 * order.
 */
using System.Collections.Generic;
using XManager.Model;

namespace XManager.DAL
{
    /// <summary>
    /// 会员计次卡视图数据访问 (v_MemberTimesCard: cards not deleted, with their member)
    /// </summary>
    public class ViewMemberTimesCardDAL : DALBase
    {
        public ViewMemberTimesCard LoadByTimesCardCode(string timesCardCode, string shopCode)
        {
            return QueryFirst<ViewMemberTimesCard>("from ViewMemberTimesCard v where v.TimesCardCode = :code and v.ShopCode = :shop order by v.Id", "code", timesCardCode, "shop", shopCode);
        }

        public IList<ViewMemberTimesCard> LoadListByEntityCardCode(string entityCardCode, string shopCode)
        {
            return Query<ViewMemberTimesCard>("from ViewMemberTimesCard v where v.EntityCardCode = :entity and v.ShopCode = :shop order by v.Id", "entity", entityCardCode, "shop", shopCode);
        }
    }
}
