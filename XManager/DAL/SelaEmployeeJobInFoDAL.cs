/*
 * Reads, saves and deletes employee job assignment rows (SelaEmployeeJobInFo). Each row is keyed
 * by a Type of 销售, 服务, 实操 or 收银 and, for sale and service, a TypeCode. The class also reads the
 * enabled service job categories (EmployeeJobInFo). Sale and service deletions take a type code
 * and run locally through Execute. Practical operation and cash can also be replaced on both the
 * GSI server and the local target through ClearWithServer, which the performance setup DAL reuses
 * for its own entity. All assignment queries share one sort order, so callers get rows grouped by
 * type, code and job.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using NHibernate;
using XManager.Common;
using XManager.Model;

namespace XManager.DAL
{
    /// <summary>
    /// 工作分配数据访问：assignments of type 销售, 服务, 实操 or 收银; the lists without "ALL" hold the
    /// enabled ones only.
    /// </summary>
    public class SelaEmployeeJobInFoDAL : DALBase
    {
        /// <summary>
        /// These four strings are the stored values of the Type column, and the performance setup
        /// DAL uses them too, so changing one changes which rows both classes read and delete.
        /// </summary>
        public const string Sale = "销售";
        public const string Service = "服务";
        public const string PracticalOperation = "实操";
        public const string Cash = "收银";

        /// <summary>
        /// Appended to every assignment query. The trailing Id gives a stable order among rows
        /// whose codes are equal.
        /// </summary>
        private const string Order = " order by x.Type, x.TypeCode, x.JobCode, x.SmallJobCode, x.Id";

        public bool SaveList(SelaEmployeeJobInFo Emp)
        {
            return new DataWriter().AddInsertOrUpdateObject(Emp).SaveAndCommit();
        }

        /// <summary>
        /// Deletes the sale assignments of the type code in every shop, because no shop condition
        /// is applied. ServiceTruncateTabel does the same for service.
        /// </summary>
        public void TruncateTabel(string TypeCode)
        {
            Execute("delete from SelaEmployeeJobInFo where Type = :type and TypeCode = :code", "type", Sale, "code", TypeCode);
        }

        public void ServiceTruncateTabel(string TypeCode)
        {
            Execute("delete from SelaEmployeeJobInFo where Type = :type and TypeCode = :code", "type", Service, "code", TypeCode);
        }

        /// <summary>
        /// Removes every practical operation row, whatever its type code or shop, on the local
        /// database only. The WithServer variant below also clears the server and reinserts.
        /// </summary>
        public void PracticalOperationTruncateTabel()
        {
            Execute("delete from SelaEmployeeJobInFo where Type = :type", "type", PracticalOperation);
        }

        public bool PracticalOperationTruncateTabelWithServer(object target)
        {
            return ClearWithServer("SelaEmployeeJobInFo", PracticalOperation, target);
        }

        public void CashTruncateTabel()
        {
            Execute("delete from SelaEmployeeJobInFo where Type = :type", "type", Cash);
        }

        public bool CashTruncateTabelWithServer(object target)
        {
            return ClearWithServer("SelaEmployeeJobInFo", Cash, target);
        }

        /// <summary>
        /// Clears the entity's rows of the type on the server (GSI) and on the local target, and
        /// inserts target (an object or a list) on both, one transaction per target.
        /// </summary>
        internal static bool ClearWithServer(string entity, string type, object target)
        {
            // A single object is wrapped in a one-element array, so one object and a list take the
            // same loop.
            IEnumerable items = target is IEnumerable ? (IEnumerable)target : new[] { target };
            try
            {
                // Distinct drops the second pass when the local target is GSI itself, so one
                // database is not cleared and filled twice. GSI goes first and each target commits
                // on its own. If the local pass throws, the server's commit already stands and the
                // method still returns false.
                foreach (ConnectionTargetType connectionTarget in new[] { ConnectionTargetType.GSI, LocalConnectionTarget }.Distinct())
                {
                    using (ISession session = OpenSession(connectionTarget))
                    using (ITransaction transaction = session.BeginTransaction())
                    {
                        // The entity name is spliced into the HQL, so it must be a mapped entity
                        // name; only the type is bound. Rows of that type in every shop and type
                        // code are removed before the inserts.
                        session.CreateQuery("delete from " + entity + " where Type = :type").SetString("type", type).ExecuteUpdate();
                        foreach (object item in items)
                        {
                            // Null entries in a list are skipped rather than saved.
                            if (item != null)
                            {
                                session.Save(item);
                            }
                        }
                        transaction.Commit();
                    }
                }
                return true;
            }
            catch (Exception e)
            {
                // A failure on either target is logged with the type and reported as false instead
                // of thrown. The using blocks dispose the uncommitted transaction, which rolls it
                // back.
                XLog.WriteError("清除" + type + "数据失败", e);
                return false;
            }
        }

        /// <summary>
        /// 启用的服务职位类别
        /// </summary>
        public IList<EmployeeJobInFo> LoadServiceJob()
        {
            // Reads the job categories themselves rather than assignments, enabled ones only,
            // ordered by job code.
            return Query<EmployeeJobInFo>("from EmployeeJobInFo j where j.Type = :type and j.Enabled = true order by j.JobCode, j.Id", "type", Service);
        }

        public IList<SelaEmployeeJobInFo> LoadServiceALL()
        {
            return ByType(Service, false);
        }

        public IList<SelaEmployeeJobInFo> LoadSaleJobByTypeCode(string Type, string TypeCode, string ShopCode)
        {
            // Unlike most loaders here, this one filters by shop, takes the type as an argument
            // and also returns disabled rows.
            return Query<SelaEmployeeJobInFo>("from SelaEmployeeJobInFo x where x.Type = :type and x.TypeCode = :code and x.ShopCode = :shop" + Order,
                "type", Type, "code", TypeCode, "shop", ShopCode);
        }

        public IList<SelaEmployeeJobInFo> LoadPracticalOperationSaleJob()
        {
            return ByType(PracticalOperation, true);
        }

        public IList<SelaEmployeeJobInFo> LoadPracticalOperationSaleJobALL()
        {
            return ByType(PracticalOperation, false);
        }

        public IList<SelaEmployeeJobInFo> LoadCashSaleJob()
        {
            return ByType(Cash, true);
        }

        public IList<SelaEmployeeJobInFo> LoadCashSaleJobAll()
        {
            return ByType(Cash, false);
        }

        /// <summary>
        /// The enabled posts of the job (SmallJobCode) for the type and performance code in the shop.
        /// </summary>
        public IList<SelaEmployeeJobInFo> LoadSaleJob(string SmallJobCode, string type, string SalePerformanceCode, string ShopCode)
        {
            // All four values must match exactly. A null argument matches no row, because an SQL
            // equality with NULL is never true.
            return Query<SelaEmployeeJobInFo>("from SelaEmployeeJobInFo x where x.SmallJobCode = :job and x.Type = :type and x.TypeCode = :code and x.ShopCode = :shop and x.Enabled = true" + Order,
                "job", SmallJobCode, "type", type, "code", SalePerformanceCode, "shop", ShopCode);
        }

        public IList<SelaEmployeeJobInFo> LoadSaleALL()
        {
            return ByType(Sale, false);
        }

        public bool SaveOrUpdate(IList<EmployeeJobInFo> list)
        {
            return new DataWriter().AddInsertOrUpdateObject(list).SaveAndCommit();
        }

        /// <summary>
        /// The shop's assignments other than practical operation.
        /// </summary>
        public IList<SelaEmployeeJobInFo> GetEmployeeAllJobTypeList(string shopcode)
        {
            // Rows whose Type is 实操 are excluded, and GetPOEmployeeAllJobTypeList returns exactly
            // those. Between them the two cover every row of the shop that has a Type.
            return Query<SelaEmployeeJobInFo>("from SelaEmployeeJobInFo x where x.ShopCode = :shop and x.Type <> :type" + Order, "shop", shopcode, "type", PracticalOperation);
        }

        public IList<SelaEmployeeJobInFo> GetPOEmployeeAllJobTypeList(string shopcode)
        {
            return Query<SelaEmployeeJobInFo>("from SelaEmployeeJobInFo x where x.ShopCode = :shop and x.Type = :type" + Order, "shop", shopcode, "type", PracticalOperation);
        }

        private IList<SelaEmployeeJobInFo> ByType(string type, bool enabledOnly)
        {
            // The :all flag is the inverse of enabledOnly. With enabledOnly true, :all is false
            // and only Enabled rows pass; with enabledOnly false, :all is true and the Enabled
            // test is bypassed, so disabled rows come back too.
            return Query<SelaEmployeeJobInFo>("from SelaEmployeeJobInFo x where x.Type = :type and (:all = true or x.Enabled = true)" + Order, "type", type, "all", !enabledOnly);
        }
    }
}
