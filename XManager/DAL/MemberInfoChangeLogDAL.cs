/*
 * Lists member-info change logs for one shop over a span of whole days, with optional member and
 * operator filters.
 */
using System;
using System.Collections.Generic;
using XManager.Model;

namespace XManager.DAL
{
    /// <summary>
    /// 会员信息变更日志数据访问
    /// </summary>
    public class MemberInfoChangeLogDAL : DALBase
    {
        /// <summary>
        /// 本店一段时间（含两端日期）的变更日志；会员编号、操作员工为空时不限
        /// </summary>
        public IList<MemberInfoChangeLogs> Load(DateTime start, DateTime end, string membercode, string operationEmployeCode, string shopcode)
        {
            // The upper bound is the midnight after end, compared with <, so any time on the end
            // day counts: start day D and end day D+2 cover D 00:00 up to, but not including, D+3
            // 00:00. Null codes become '', so the ":x = ''" test switches that filter off rather
            // than comparing with null.
            return Query<MemberInfoChangeLogs>("from MemberInfoChangeLogs where ShopCode = :shop and AddDate >= :start and AddDate < :end"
                + " and (:member = '' or MemberCode = :member) and (:employee = '' or OperationEmployeeCode = :employee) order by AddDate, Id",
                "shop", shopcode, "start", start.Date, "end", end.Date.AddDays(1), "member", membercode ?? "", "employee", operationEmployeCode ?? "");
        }
    }
}
