/*
 * Reads, saves and deletes performance setup rows (SelaEmployeeJobPerformanceSetup). It uses the
 * Type values declared by SelaEmployeeJobInFoDAL, so assignments and setups are keyed alike. Sale
 * and service deletes take a type code and run locally. Practical operation and cash setups can be
 * replaced on the server and locally through SelaEmployeeJobInFoDAL.ClearWithServer. The
 * service-category lists and the list save for EmployeeJobPerformanceSetup are passed on to
 * EmployeePerformanceRoyaltySetupDAL. The remaining queries share one order by type, code and
 * combination.
 */
using System.Collections.Generic;
using XManager.Model;

namespace XManager.DAL
{
    /// <summary>
    /// 业绩设定数据访问：setups of type 销售, 服务, 实操 or 收银.
    /// </summary>
    public class SelaEmployeeJobPerformanceSetupDAL : DALBase
    {
        /// <summary>
        /// Sorting by combination type before combination keeps the rows of one combination
        /// together ahead of the next within a type code. Id breaks ties.
        /// </summary>
        private const string Order = " order by x.Type, x.TypeCode, x.CombinationType, x.Combination, x.Id";

        public void TruncateTabel(string TypeCode)
        {
            // Deletes the sale setups of the type code in all shops, because no shop condition is
            // applied.
            Execute("delete from SelaEmployeeJobPerformanceSetup where Type = :type and TypeCode = :code", "type", SelaEmployeeJobInFoDAL.Sale, "code", TypeCode);
        }

        public void ServiceTruncateTabel(string TypeCode)
        {
            Execute("delete from SelaEmployeeJobPerformanceSetup where Type = :type and TypeCode = :code", "type", SelaEmployeeJobInFoDAL.Service, "code", TypeCode);
        }

        public bool PracticalOperationTruncateTabelWithServer(object target)
        {
            // Replaces the practical operation setups on the server and on the local target.
            // ClearWithServer accepts one object or a list and returns false on failure.
            return SelaEmployeeJobInFoDAL.ClearWithServer("SelaEmployeeJobPerformanceSetup", SelaEmployeeJobInFoDAL.PracticalOperation, target);
        }

        public void PracticalOperationTruncateTabel()
        {
            // Local only, and every type code and shop of 实操 is removed.
            Execute("delete from SelaEmployeeJobPerformanceSetup where Type = :type", "type", SelaEmployeeJobInFoDAL.PracticalOperation);
        }

        public void CashTruncateTabel()
        {
            Execute("delete from SelaEmployeeJobPerformanceSetup where Type = :type", "type", SelaEmployeeJobInFoDAL.Cash);
        }

        public bool CashTruncateTabelWithServer(object target)
        {
            return SelaEmployeeJobInFoDAL.ClearWithServer("SelaEmployeeJobPerformanceSetup", SelaEmployeeJobInFoDAL.Cash, target);
        }

        public bool SaveList(SelaEmployeeJobPerformanceSetup Emp)
        {
            return new DataWriter().AddInsertOrUpdateObject(Emp).SaveAndCommit();
        }

        public IList<EmployeeJobPerformanceSetup> LoadServiceALL()
        {
            // Service category setups come from a separate DAL, a new instance per call, and are
            // of a different entity type than the rest of this class.
            return new EmployeePerformanceRoyaltySetupDAL().LoadServiceALL();
        }

        public IList<EmployeeJobPerformanceSetup> LoadServiceCode(string Code)
        {
            return new EmployeePerformanceRoyaltySetupDAL().LoadServiceCode(Code);
        }

        public IList<SelaEmployeeJobPerformanceSetup> LoadSaleALL(string Type, string TypeCode, string ShopCode)
        {
            // Despite its name, this returns rows of whatever Type is passed, for one code and one
            // shop.
            return Query<SelaEmployeeJobPerformanceSetup>("from SelaEmployeeJobPerformanceSetup x where x.Type = :type and x.TypeCode = :code and x.ShopCode = :shop" + Order,
                "type", Type, "code", TypeCode, "shop", ShopCode);
        }

        public IList<SelaEmployeeJobPerformanceSetup> LoadPracticalOperationSaleALL()
        {
            return ByType(SelaEmployeeJobInFoDAL.PracticalOperation);
        }

        public IList<SelaEmployeeJobPerformanceSetup> LoadCashSaleALL()
        {
            return ByType(SelaEmployeeJobInFoDAL.Cash);
        }

        public IList<SelaEmployeeJobPerformanceSetup> ServiceLoadSaleALL()
        {
            return ByType(SelaEmployeeJobInFoDAL.Service);
        }

        /// <summary>
        /// The setups of the post (Combination = Code) for the type and performance code in the shop.
        /// </summary>
        public IList<SelaEmployeeJobPerformanceSetup> LoadSaleCode(string Code, string type, string SalePerformanceCode, string ShopCode)
        {
            return Query<SelaEmployeeJobPerformanceSetup>("from SelaEmployeeJobPerformanceSetup x where x.Combination = :post and x.Type = :type and x.TypeCode = :code and x.ShopCode = :shop" + Order,
                "post", Code, "type", type, "code", SalePerformanceCode, "shop", ShopCode);
        }

        /// <summary>
        /// The rows of the combination (type: 组合1…组合4) for the type (lei: 销售/服务 …) and
        /// performance code in the shop, one per post.
        /// </summary>
        public IList<SelaEmployeeJobPerformanceSetup> LoadSaleType(string type, string lei, string SalePerformanceCode, string ShopCode)
        {
            // The parameter named type binds CombinationType and lei binds Type, so callers pass
            // the combination first and the 销售/服务 kind second.
            return Query<SelaEmployeeJobPerformanceSetup>("from SelaEmployeeJobPerformanceSetup x where x.CombinationType = :combination and x.Type = :type and x.TypeCode = :code and x.ShopCode = :shop" + Order,
                "combination", type, "type", lei, "code", SalePerformanceCode, "shop", ShopCode);
        }

        public new bool SaveOrUpdate(object target)
        {
            return new DataWriter().AddInsertOrUpdateObject(target).SaveAndCommit();
        }

        public bool SaveList(IList<EmployeeJobPerformanceSetup> Emp)
        {
            // Saves the EmployeeJobPerformanceSetup list through the other DAL rather than this
            // class's writer.
            return new EmployeePerformanceRoyaltySetupDAL().SaveList(Emp);
        }

        /// <summary>
        /// The shop's setups other than practical operation.
        /// </summary>
        public IList<SelaEmployeeJobPerformanceSetup> GetGroupList(string shopcode)
        {
            // Excludes 实操 rows, and GetPOGroupList returns just those. Together they split the
            // shop's setups that have a Type.
            return Query<SelaEmployeeJobPerformanceSetup>("from SelaEmployeeJobPerformanceSetup x where x.ShopCode = :shop and x.Type <> :type" + Order, "shop", shopcode, "type", SelaEmployeeJobInFoDAL.PracticalOperation);
        }

        public IList<SelaEmployeeJobPerformanceSetup> GetPOGroupList(string shopcode)
        {
            return Query<SelaEmployeeJobPerformanceSetup>("from SelaEmployeeJobPerformanceSetup x where x.ShopCode = :shop and x.Type = :type" + Order, "shop", shopcode, "type", SelaEmployeeJobInFoDAL.PracticalOperation);
        }

        private IList<SelaEmployeeJobPerformanceSetup> ByType(string type)
        {
            // There is no Enabled condition here, unlike the assignment DAL's ByType, so every
            // setup of the type in every shop is returned.
            return Query<SelaEmployeeJobPerformanceSetup>("from SelaEmployeeJobPerformanceSetup x where x.Type = :type" + Order, "type", type);
        }
    }
}
