/*
 * Reads, counts and restores anniversary names. Lists come sorted by Code then Id, and none of
 * these queries filter by shop.
 */
using System.Collections.Generic;
using XManager.Model;

namespace XManager.DAL
{
    /// <summary>
    /// 纪念日名称数据访问
    /// </summary>
    public class MemorialDayNameDAL : DALBase
    {
        public MemorialDayName LoadDayByName(string MemorialDayName)
        {
            // Matches the name in any shop and in either delete state.
            return QueryFirst<MemorialDayName>("from MemorialDayName where Name = :name order by Id", "name", MemorialDayName);
        }

        /// <summary>
        /// 全部纪念日名称
        /// </summary>
        public IList<MemorialDayName> LoadMemorialDayNameList()
        {
            // Soft-deleted rows are included.
            return Query<MemorialDayName>("from MemorialDayName order by Code, Id");
        }

        /// <summary>
        /// 未删除的纪念日名称
        /// </summary>
        public IList<MemorialDayName> LoadMemorialDayNames()
        {
            return Query<MemorialDayName>("from MemorialDayName where DeleteState = false order by Code, Id");
        }

        /// <summary>
        /// 已删除的纪念日名称
        /// </summary>
        public IList<MemorialDayName> dLoadMemorialDNames()
        {
            return Query<MemorialDayName>("from MemorialDayName where DeleteState = true order by Code, Id");
        }

        public IList<MemorialDayName> LoadMemorialDayNameCode(string code)
        {
            // Matches the code over all shops and delete states.
            return Query<MemorialDayName>("from MemorialDayName where Code = :code order by Id", "code", code);
        }

        /// <summary>
        /// 还原已删除的纪念日名称
        /// </summary>
        public void UpdateLoadNames(long id)
        {
            // Clears the flag whatever it was; an unknown Id touches no row.
            Execute("update MemorialDayName set DeleteState = false where Id = :id", "id", id);
        }

        /// <summary>
        /// 纪念日名称总条数
        /// </summary>
        public int GetMemorialDayNameDataCount()
        {
            // Counts deleted rows too, across every shop, and narrows the long count to int.
            return (int)Query<long>("select count(*) from MemorialDayName")[0];
        }
    }
}
