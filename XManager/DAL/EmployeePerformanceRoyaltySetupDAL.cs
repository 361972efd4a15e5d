/*
 * Four public loaders all call the private ByType, fixing the Type and passing either a
 * CombinationTypeCode or null to mean every code. The two save methods hand objects to a new
 * DataWriter and return what SaveAndCommit reports.
 */
using System.Collections.Generic;
using XManager.Model;

namespace XManager.DAL
{
    /// <summary>
    /// 提成模式数据访问：the valid (not deleted) rules of type 服务 or 销售; Code is the
    /// CombinationTypeCode.
    /// </summary>
    public class EmployeePerformanceRoyaltySetupDAL : DALBase
    {
        public IList<EmployeeJobPerformanceSetup> LoadServiceALL()
        {
            return ByType("服务", null);
        }

        public IList<EmployeeJobPerformanceSetup> LoadServiceCode(string Code)
        {
            return ByType("服务", Code);
        }

        public IList<EmployeeJobPerformanceSetup> LoadSaleALL()
        {
            return ByType("销售", null);
        }

        public IList<EmployeeJobPerformanceSetup> LoadSaleCode(string Code)
        {
            return ByType("销售", Code);
        }

        /// <summary>
        /// The new modifier hides DALBase.SaveOrUpdate. A caller holding this object typed as
        /// DALBase reaches the base method, not this DataWriter path.
        /// </summary>
        public new bool SaveOrUpdate(object target)
        {
            return new DataWriter().AddInsertOrUpdateObject(target).SaveAndCommit();
        }

        public bool SaveList(IList<EmployeeJobPerformanceSetup> Emp)
        {
            return new DataWriter().AddInsertOrUpdateObject(Emp).SaveAndCommit();
        }

        private IList<EmployeeJobPerformanceSetup> ByType(string type, string code)
        {
            // The check ":code is null or" switches the code filter off. For example, ByType("服务",
            // null) returns every valid 服务 rule, while ByType("服务", "A1") returns only those whose
            // CombinationTypeCode is A1. The ordering keeps the rows of one combination type
            // together.
            return Query<EmployeeJobPerformanceSetup>("from EmployeeJobPerformanceSetup x where x.Type = :type and x.DeleteState = false"
                + " and (:code is null or x.CombinationTypeCode = :code) order by x.CombinationTypeCode, x.Combination, x.Id", "type", type, "code", code);
        }
    }
}
