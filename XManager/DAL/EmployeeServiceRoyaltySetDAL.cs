/*
 * Looks up employee commission settings keyed by shop, performance code and type, and optionally
 * job code. Lists are saved through a DataWriter.
 */
using System.Collections.Generic;
using XManager.Model;

namespace XManager.DAL
{
    /// <summary>
    /// 员工提成设置数据访问
    /// </summary>
    public class EmployeeServiceRoyaltySetDAL : DALBase
    {
        /// <summary>
        /// All three keys must match exactly. The rows come back grouped by JobCode, so each job's
        /// settings sit next to each other.
        /// </summary>
        public IList<EmployeeServiceRoyaltySetInfo> GetEmployeeServiceRoyaltySetByPerformanceCode(string shopCode, string performanceCode, string type)
        {
            return Query<EmployeeServiceRoyaltySetInfo>("from EmployeeServiceRoyaltySetInfo x where x.ShopCode = :shop and x.PerformanceCode = :code and x.Type = :type order by x.JobCode, x.Id",
                "shop", shopCode, "code", performanceCode, "type", type);
        }

        /// <summary>
        /// Ordering by Id makes the returned row repeatable if more than one row shares these four
        /// keys.
        /// </summary>
        public EmployeeServiceRoyaltySetInfo GetEmployeeServiceRoyaltySetJobCode(string shopCode, string performanceCode, string jobCode, string type)
        {
            return QueryFirst<EmployeeServiceRoyaltySetInfo>("from EmployeeServiceRoyaltySetInfo x where x.ShopCode = :shop and x.PerformanceCode = :code and x.JobCode = :job and x.Type = :type order by x.Id",
                "shop", shopCode, "code", performanceCode, "job", jobCode, "type", type);
        }

        /// <summary>
        /// The whole list goes to one DataWriter and is committed by a single SaveAndCommit call,
        /// whose result is returned.
        /// </summary>
        public bool Save(IList<EmployeeServiceRoyaltySetInfo> royaltySetList)
        {
            return new DataWriter().AddInsertOrUpdateObject(royaltySetList).SaveAndCommit();
        }
    }
}
