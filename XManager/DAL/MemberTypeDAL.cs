/*
 * Reads and restores member-type rows in the same shape as member sources. Lists are sorted by
 * Code then Id, some are filtered by shop or DeleteState, and a restore clears the flag by Id.
 */
using System.Collections.Generic;
using XManager.Model;

namespace XManager.DAL
{
    /// <summary>
    /// 客户类型数据访问
    /// </summary>
    public class MemberTypeDAL : DALBase
    {
        public IList<MemberType> LoadMemberTypeList()
        {
            // Covers all shops, deleted rows included.
            return Query<MemberType>("from MemberType order by Code, Id");
        }

        public IList<MemberType> LoadMemberTypeList(string shopCode)
        {
            // Deleted rows stay in; only the shop filters.
            return Query<MemberType>("from MemberType where ShopCode = :shopCode order by Code, Id", "shopCode", shopCode);
        }

        public MemberType LoadMemberTypeByCode(string code, string shopCode)
        {
            // Code and shop must both match; a deleted type can be returned.
            return QueryFirst<MemberType>("from MemberType where Code = :code and ShopCode = :shopCode order by Id", "code", code, "shopCode", shopCode);
        }

        /// <summary>
        /// 还原已删除的客户类型
        /// </summary>
        public void UpdateLoadMemberType(long id)
        {
            // Runs even when the row is not deleted; an unknown Id updates no row.
            Execute("update MemberType set DeleteState = false where Id = :id", "id", id);
        }

        /// <summary>
        /// 未删除的客户类型
        /// </summary>
        public IList<MemberType> LoadMemberSource()
        {
            // Returns MemberType rows of every shop whose DeleteState is false.
            return Query<MemberType>("from MemberType where DeleteState = false order by Code, Id");
        }

        /// <summary>
        /// 已删除的客户类型
        /// </summary>
        public IList<MemberType> dLoadMemberSource()
        {
            return Query<MemberType>("from MemberType where DeleteState = true order by Code, Id");
        }

        public IList<MemberType> LoadMemberTypeCode(string code)
        {
            // Matches the code across all shops and delete states.
            return Query<MemberType>("from MemberType where Code = :code order by Id", "code", code);
        }

        public IList<MemberType> GetListByName(string name)
        {
            // Exact name match in any shop, with deleted rows included.
            return Query<MemberType>("from MemberType where Name = :name order by Id", "name", name);
        }
    }
}
