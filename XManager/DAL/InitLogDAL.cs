/*
 * Reads initialization log rows, either by period with optional filters or by member and shop.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using NHibernate;
using XManager.Model;

namespace XManager.DAL
{
    /// <summary>
    /// 初始化日志数据访问
    /// </summary>
    public class InitLogDAL : DALBase
    {
        /// <summary>
        /// The logs added in [start, end]; a blank member code, operation type or shop code does
        /// not filter.
        /// </summary>
        public IList Load(DateTime start, DateTime end, string membercode, string operationtype, string shopcode)
        {
            using (ISession session = OpenSession())
            {
                // Each optional filter is compared with '' inside the query, so a null or empty
                // argument, turned into '' below, makes its clause true. Both ends of the date
                // range are included. The list is read before the session is disposed.
                return session.CreateQuery("from InitLog where AddDate between :start and :end"
                        + " and (:memberCode = '' or MemberCode = :memberCode)"
                        + " and (:operationType = '' or OperationType = :operationType)"
                        + " and (:shopCode = '' or ShopCode = :shopCode) order by AddDate")
                    .SetDateTime("start", start).SetDateTime("end", end)
                    .SetString("memberCode", membercode ?? "").SetString("operationType", operationtype ?? "")
                    .SetString("shopCode", shopcode ?? "").List();
            }
        }

        public IList<InitLog> LoadMemberCard(string membercode, string shopcode)
        {
            // Both codes must match exactly, and rows come oldest first.
            return Query<InitLog>("from InitLog where MemberCode = :memberCode and ShopCode = :shopCode order by AddDate",
                "memberCode", membercode, "shopCode", shopcode);
        }
    }
}
