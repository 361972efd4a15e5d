/*
 * Builds HQL text for return-visit records from three shared fragments: Valid (one shop, not
 * deleted), InRange (a half-open VisitTime window) and Order. The public lists pass their extra
 * filter and parameters to List, MemberRows or Page, which add the shop and the widened day
 * bounds. The single-record and per-day lookups call Query or QueryFirst directly. Save and
 * SetStateDelete both write a fresh LastModifiedTicket, which GetReturnListByLastModifiedTicket
 * reads back.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using XManager.Common;
using XManager.Model;

namespace XManager.DAL
{
    /// <summary>
    /// 回访数据访问：valid = not deleted; every save and delete stamps LastModifiedTicket, so an
    /// incremental read sees it. Date ranges hold whole days of VisitTime.
    /// </summary>
    public class ReturnVistDAL : DALBase
    {
        /// <summary>
        /// Every query built on this must bind the shop parameter and use the alias r.
        /// </summary>
        private const string Valid = "from ReturnVisit r where r.DeleteState = false and r.ShopCode = :shop";
        /// <summary>
        /// The window is half-open: callers bind start.Date and end.Date.AddDays(1). A start and
        /// end on the same day therefore cover that whole day, up to but not including the next
        /// midnight.
        /// </summary>
        private const string InRange = " and r.VisitTime >= :start and r.VisitTime < :end";
        /// <summary>
        /// Id breaks ties between equal visit times, which keeps the order, and so the pages,
        /// stable.
        /// </summary>
        private const string Order = " order by r.VisitTime, r.Id";

        #region 回访列表

        /// <summary>
        /// 回访记录（按员工姓名）；an empty name matches every employee.
        /// </summary>
        public IList LoadReturnVistList(DateTime start, DateTime end, string employeeName, bool isReturnVisit, string shopCode)
        {
            // A null name is bound as empty, so null and empty both make the first test true; the
            // visit flag is always applied.
            return List(start, end, shopCode, " and (:emp = '' or r.EmployeeName = :emp) and r.IsReturnVisit = :visit", "emp", employeeName ?? "", "visit", isReturnVisit);
        }

        /// <summary>
        /// 回访记录（按员工编号）；an empty number matches every employee.
        /// </summary>
        public IList LoadReturnVistListPC(DateTime start, DateTime end, string employeeNum, bool isReturnVisit, string shopCode)
        {
            return List(start, end, shopCode, " and (:emp = '' or r.EmployeeCode = :emp) and r.IsReturnVisit = :visit", "emp", employeeNum ?? "", "visit", isReturnVisit);
        }

        public IList LoadReturnVistListPC(DateTime start, DateTime end, string shopCode)
        {
            // There is no employee or visited filter here, so every valid record of the shop in
            // those days is returned.
            return List(start, end, shopCode, "");
        }

        /// <summary>
        /// 回访会员：rows of MemberCode, MemberName, follow-ups, follow-ups done.
        /// </summary>
        public IList LoadReturnVistMemberList(DateTime start, DateTime end, string shopCode)
        {
            return MemberRows(start, end, shopCode, "r.MemberCode, r.MemberName");
        }

        /// <summary>
        /// 回访会员（按员工）：rows of MemberCode, MemberName, EmployeeCode, EmployeeName, follow-ups,
        /// follow-ups done.
        /// </summary>
        public IList LoadReturnVistMemberListPC(DateTime start, DateTime end, string shopCode)
        {
            return MemberRows(start, end, shopCode, "r.MemberCode, r.MemberName, r.EmployeeCode, r.EmployeeName");
        }

        /// <summary>
        /// 一页回访记录 (pageNum from 1); empty member or employee codes and a null isVisit match all.
        /// </summary>
        public IList GetReturnVisitListByPages(string shopCode, DateTime startDate, DateTime endDate, string memberCode, string employeeCode, bool? isVisit, int pageNum, int pageSize)
        {
            return Page(shopCode, startDate, endDate, memberCode, employeeCode, isVisit, pageNum, pageSize, Order);
        }

        /// <summary>
        /// As GetReturnVisitListByPages, newest first.
        /// </summary>
        public IList NewGetReturnVisitListByPages(string shopCode, DateTime startDate, DateTime endDate, string memberCode, string employeeCode, bool? isVisit, int pageNum, int pageSize)
        {
            return Page(shopCode, startDate, endDate, memberCode, employeeCode, isVisit, pageNum, pageSize, " order by r.VisitTime desc, r.Id desc");
        }

        #endregion

        #region 回访记录

        public IList<ReturnVisit> LoadReturnVistMemberList(string shopCode, string returnVisitCode, string memberCode)
        {
            return Query<ReturnVisit>(Valid + " and r.ReturnVisitCode = :code and r.MemberCode = :member" + Order, "shop", shopCode, "code", returnVisitCode, "member", memberCode);
        }

        public IList<ReturnVisit> LoadReturnVistMemberListByMemberCode(string shopCode, string memberCode)
        {
            return Query<ReturnVisit>(Valid + " and r.MemberCode = :member" + Order, "shop", shopCode, "member", memberCode);
        }

        public IList<ReturnVisit> LoadReturnVistMemberList(string shopCode, string returnVisitCode)
        {
            return Query<ReturnVisit>(Valid + " and r.ReturnVisitCode = :code" + Order, "shop", shopCode, "code", returnVisitCode);
        }

        public ReturnVisit LoadReturnVistMember(string shopCode, string returnVisitCode)
        {
            return QueryFirst<ReturnVisit>(Valid + " and r.ReturnVisitCode = :code" + Order, "shop", shopCode, "code", returnVisitCode);
        }

        /// <summary>
        /// 当天的回访，按员工
        /// </summary>
        public IList<ReturnVisit> LoadReturnVistByEmployee(string shopCode, DateTime visitTime)
        {
            // The window is the calendar day of visitTime, whatever its time of day.
            return Query<ReturnVisit>(Valid + InRange + " order by r.EmployeeCode, r.VisitTime, r.Id", "shop", shopCode, "start", visitTime.Date, "end", visitTime.Date.AddDays(1));
        }

        /// <summary>
        /// 到当天为止未回访的，按员工 (overdue ones included)
        /// </summary>
        public IList<ReturnVisit> NewLoadReturnVistByEmployee(string shopCode, DateTime visitTime)
        {
            return Query<ReturnVisit>(Valid + " and r.IsReturnVisit = false and r.VisitTime < :end order by r.EmployeeCode, r.VisitTime, r.Id", "shop", shopCode, "end", visitTime.Date.AddDays(1));
        }

        public ReturnVisit GetReturnVisitByMessageCode(string shopCode, string MessageCode)
        {
            return QueryFirst<ReturnVisit>(Valid + " and r.MessageCode = :code" + Order, "shop", shopCode, "code", MessageCode);
        }

        /// <summary>
        /// 最后修改时间戳之后改过的回访记录，deleted ones included, in the order they changed.
        /// </summary>
        public IList<ReturnVisit> GetReturnListByLastModifiedTicket(string shopCode, long lastModifiedTicket)
        {
            // This query leaves out the Valid fragment, so soft-deleted rows come back. The strict
            // > means that passing the last ticket already seen returns only later changes.
            // Sorting by ticket lets the caller take the final row's ticket as the next starting
            // point.
            return Query<ReturnVisit>("from ReturnVisit r where r.ShopCode = :shop and r.LastModifiedTicket > :ticket order by r.LastModifiedTicket, r.Id", "shop", shopCode, "ticket", lastModifiedTicket);
        }

        public bool Save(ReturnVisit returnVisit)
        {
            try
            {
                // The stamp is set before saving so that ticket reads pick up the change;
                // DateTime.Now.Ticks counts 100-nanosecond units of local time. The stamp stays on
                // the object even when the save throws.
                returnVisit.LastModifiedTicket = DateTime.Now.Ticks;
                SaveOrUpdate(returnVisit);
                return true;
            }
            catch (Exception e)
            {
                // Any exception is logged and turned into false instead of being rethrown.
                XLog.WriteError("回访保存失败", e);
                return false;
            }
        }

        /// <summary>
        /// 删除回访：marks it deleted; false when there is no such record.
        /// </summary>
        public bool SetStateDelete(int id)
        {
            // This is a soft delete: the row stays, and its new ticket makes incremental readers
            // see it. The count of updated rows is above zero only when an Id matched; id is
            // widened to long before binding.
            return Execute("update ReturnVisit set DeleteState = true, LastModifiedTicket = :ticket where Id = :id", "ticket", DateTime.Now.Ticks, "id", (long)id) > 0;
        }

        #endregion

        private IList List(DateTime start, DateTime end, string shopCode, string filter, params object[] more)
        {
            // The shop, start and end parameters come first and the filter's name-value pairs are
            // appended after them, so a filter must not reuse those names.
            return (IList)Query<ReturnVisit>(Valid + InRange + filter + Order, new object[] { "shop", shopCode, "start", start.Date, "end", end.Date.AddDays(1) }.Concat(more).ToArray());
        }

        private IList MemberRows(DateTime start, DateTime end, string shopCode, string columns)
        {
            // The columns text is used in select, group by and order by alike, so grouping and
            // sorting follow exactly the selected fields. Only groups with at least one record
            // appear.
            return (IList)Query<object[]>("select " + columns + ", count(r.Id), sum(case when r.IsReturnVisit = true then 1 else 0 end) " + Valid + InRange + " group by " + columns + " order by " + columns,
                "shop", shopCode, "start", start.Date, "end", end.Date.AddDays(1));
        }

        /// <summary>
        /// All matching rows are loaded and the page is cut in memory. For example, pageNum 3 with
        /// pageSize 20 skips 40 rows and takes rows 41 to 60, while a pageNum of 1 or below skips
        /// nothing.
        /// </summary>
        private IList Page(string shopCode, DateTime startDate, DateTime endDate, string memberCode, string employeeCode, bool? isVisit, int pageNum, int pageSize, string order)
        {
            // When isVisit is null, any is true and the visited test is skipped. Visit is still
            // bound, as false, because the query names it.
            return Query<ReturnVisit>(Valid + InRange + " and (:member = '' or r.MemberCode = :member) and (:emp = '' or r.EmployeeCode = :emp) and (:any = true or r.IsReturnVisit = :visit)" + order,
                "shop", shopCode, "start", startDate.Date, "end", endDate.Date.AddDays(1), "member", memberCode ?? "", "emp", employeeCode ?? "", "any", !isVisit.HasValue, "visit", isVisit ?? false)
                .Skip((pageNum - 1) * pageSize).Take(pageSize).ToList();
        }
    }
}
