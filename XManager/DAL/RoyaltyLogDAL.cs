/*
 * Writes commission logs through DataWriter and reads them back by day range with optional
 * filters; LoadRoyaltyList is Load with no flag filter.
 */
using System;
using System.Collections.Generic;
using XManager.Model;

namespace XManager.DAL
{
    /// <summary>
    /// 提成记录数据访问
    /// </summary>
    public class RoyaltyLogDAL : DALBase
    {
        public bool SaveRoyaltyLog(IList<RoyaltyLog> _RoyaltyLog)
        {
            // Returns whatever SaveAndCommit reports for this batch of inserts or updates.
            return new DataWriter().AddInsertOrUpdateObject(_RoyaltyLog).SaveAndCommit();
        }

        /// <summary>
        /// The logs of the days start..end; an empty ticket, shop code or flag filters nothing.
        /// </summary>
        public IList<RoyaltyLog> Load(DateTime start, DateTime end, string ticket, string shopcode, string logflag)
        {
            // Null filters are bound as empty so they match everything. The end day is widened to
            // the next midnight, so the end day itself is included.
            return Query<RoyaltyLog>("from RoyaltyLog x where x.AddDate >= :start and x.AddDate < :end"
                + " and (:ticket = '' or x.Ticket = :ticket) and (:shop = '' or x.ShopCode = :shop) and (:flag = '' or x.LogFlag = :flag) order by x.AddDate, x.Id",
                "start", start.Date, "end", end.Date.AddDays(1), "ticket", ticket ?? "", "shop", shopcode ?? "", "flag", logflag ?? "");
        }

        public IList<RoyaltyLog> LoadRoyaltyList(DateTime start, DateTime end, string ticket, string shopcode)
        {
            return Load(start, end, ticket, shopcode, null);
        }
    }
}
