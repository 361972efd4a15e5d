/*
 * Reads members and clears employee working-state rows through DALBase queries with named
 * parameters. All four member lookups skip rows whose DeleteState is true. Each orders by Id, so
 * the row order, and which row comes first when several match, stays fixed.
 */
using System;
using System.Collections.Generic;
using XManager.Common;
using XManager.Model;

namespace XManager.DAL
{
    /// <summary>
    /// 会员资料数据访问
    /// </summary>
    public class MemberDAL : DALBase
    {
        /// <summary>
        /// 本店按会员编号找一个未删除的会员
        /// </summary>
        public MemberInfo GetByCode(string code, string shopCode)
        {
            // Both the member code and the shop must match; the same code in another shop is not
            // returned.
            return QueryFirst<MemberInfo>("from MemberInfo where MemberNum = :code and ShopCode = :shop and DeleteState = false order by Id",
                "code", code, "shop", shopCode);
        }

        /// <summary>
        /// 按姓名找第一个未删除的会员
        /// </summary>
        public MemberInfo GetByName(string name)
        {
            // There is no shop filter, so a same-named member from any shop can come back; the
            // two-argument overload narrows this to one shop.
            return QueryFirst<MemberInfo>("from MemberInfo where Name = :name and DeleteState = false order by Id", "name", name);
        }

        /// <summary>
        /// 本店同名的未删除会员
        /// </summary>
        public IList<MemberInfo> GetByName(string name, string shopCode)
        {
            return Query<MemberInfo>("from MemberInfo where Name = :name and ShopCode = :shop and DeleteState = false order by Id",
                "name", name, "shop", shopCode);
        }

        /// <summary>
        /// 本店未删除的会员
        /// </summary>
        public IList<MemberInfo> GetMemberListByShopcode(string shopCode)
        {
            return Query<MemberInfo>("from MemberInfo where ShopCode = :shop and DeleteState = false order by Id", "shop", shopCode);
        }

        /// <summary>
        /// 删除挂单的员工服务状态；返回删除的行数，失败返回-1
        /// </summary>
        public int deleteEmployeeWorkingState(string suspendTicketCode)
        {
            try
            {
                // No delete-state filter applies here: every row carrying this ticket code is
                // removed.
                return Execute("delete from EmployeeWorkingState where SuspendTicketCode = :ticket", "ticket", suspendTicketCode);
            }
            catch (Exception e)
            {
                // Returning -1 keeps a failure apart from a successful delete that removed 0 rows;
                // the exception is passed to XLog.WriteError and not rethrown.
                XLog.WriteError("删除员工服务状态失败", e);
                return -1;
            }
        }
    }
}
