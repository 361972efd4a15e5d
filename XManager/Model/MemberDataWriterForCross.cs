using NHibernate;
using XManager.DAL;

namespace XManager.Model
{
    /// <summary>
    /// 跨店会员数据写入：prepares the local database for a customer package received from another shop.
    /// </summary>
    public class MemberDataWriterForCross
    {
        /// <summary>
        /// Clears the cross-shop consumption and times-card service rows kept for the member of
        /// shopCode, before the package's own rows are written.
        /// </summary>
        public void ClearMemberConsumptionInfo1(string memberCode, string shopCode)
        {
            using (ISession session = DALBase.OpenSession(DALBase.LocalConnectionTarget))
            using (ITransaction transaction = session.BeginTransaction())
            {
                session.CreateQuery("delete from CrossShopConsumptionInfo where MemberCode = :member and MemberShopCode = :shop")
                    .SetParameter("member", memberCode).SetParameter("shop", shopCode).ExecuteUpdate();
                session.CreateQuery("delete from CrossMemberTimesCardServiceMatter where MemberNum = :member and MemberShopCode = :shop")
                    .SetParameter("member", memberCode).SetParameter("shop", shopCode).ExecuteUpdate();
                transaction.Commit();
            }
        }
    }
}
