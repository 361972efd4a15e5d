/*
 * Reads extended member rows, either one for a member and shop, or the full table sorted by shop
 * and then member code.
 */
using System.Collections.Generic;
using XManager.Model;

namespace XManager.DAL
{
    /// <summary>
    /// 扩展会员信息数据访问
    /// </summary>
    public class MemberInfoExDAL : DALBase
    {
        public MemberInfoExt Getmember(string memberCode, string shopCode)
        {
            // Deleted state is not checked; when one member and shop have several rows, order by
            // Id decides which comes first.
            return QueryFirst<MemberInfoExt>("from MemberInfoExt where MemberCode = :code and ShopCode = :shop order by Id",
                "code", memberCode, "shop", shopCode);
        }

        public IList<MemberInfoExt> GetMemberExInfoList()
        {
            return Query<MemberInfoExt>("from MemberInfoExt order by ShopCode, MemberCode, Id");
        }
    }
}
