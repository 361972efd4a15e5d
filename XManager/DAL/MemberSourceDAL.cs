/*
 * Reads and restores member-source rows. Lists come sorted by Code then Id; some keep soft-deleted
 * rows, others select one DeleteState, and a restore clears the flag by Id.
 */
using System.Collections.Generic;
using XManager.Model;

namespace XManager.DAL
{
    /// <summary>
    /// 客户来自数据访问
    /// </summary>
    public class MemberSourceDAL : DALBase
    {
        public IList<MemberSource> LoadMemberSourceList()
        {
            // Returns every row of every shop, deleted or not.
            return Query<MemberSource>("from MemberSource order by Code, Id");
        }

        public IList<MemberSource> LoadMemberSourceList(string shopcode)
        {
            // Deleted rows are included; only the shop narrows the list.
            return Query<MemberSource>("from MemberSource where ShopCode = :shopCode order by Code, Id", "shopCode", shopcode);
        }

        /// <summary>
        /// 未删除的客户来自
        /// </summary>
        public IList<MemberSource> LoadMemberSource()
        {
            return Query<MemberSource>("from MemberSource where DeleteState = false order by Code, Id");
        }

        /// <summary>
        /// 已删除的客户来自
        /// </summary>
        public IList<MemberSource> dLoadMemberSource()
        {
            return Query<MemberSource>("from MemberSource where DeleteState = true order by Code, Id");
        }

        /// <summary>
        /// 还原已删除的客户来自
        /// </summary>
        public void UpdateLoadMemberSource(long id)
        {
            // Sets the flag whatever its current value; an Id with no row changes nothing, and no
            // count is returned.
            Execute("update MemberSource set DeleteState = false where Id = :id", "id", id);
        }

        public IList<MemberSource> LoadMemberSourceCode(string code)
        {
            // Matches the code across all shops and both delete states; a non-empty list means the
            // code exists somewhere.
            return Query<MemberSource>("from MemberSource where Code = :code order by Id", "code", code);
        }

        public MemberSource GetMemberSoource(string code, string shopCode)
        {
            // Deleted rows can be returned; code and shop must both match.
            return QueryFirst<MemberSource>("from MemberSource where Code = :code and ShopCode = :shopCode order by Id", "code", code, "shopCode", shopCode);
        }

        public IList<MemberSource> GetListByName(string name)
        {
            // Exact name match in any shop, with deleted rows included.
            return Query<MemberSource>("from MemberSource where Name = :name order by Id", "name", name);
        }
    }
}
