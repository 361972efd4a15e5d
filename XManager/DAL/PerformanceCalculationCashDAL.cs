/*
 * Reads cash-based commission settings, split by kind (消费 or 欠款) and by whether they apply to
 * practical operation. The eight public getters map onto two private queries: List covers all
 * shops and PayType covers one shop. Each getter only fixes the kind and the flag.
 */
using System.Collections.Generic;
using XManager.Model;

namespace XManager.DAL
{
    /// <summary>
    /// 按现金计算提成设置数据访问：lists by kind (消费/欠款, sale or practical operation); a shop's
    /// setting of a kind is its newest one.
    /// </summary>
    public class PerformanceCalculationCashDAL : DALBase
    {
        /// <summary>
        /// Stored Type values. They must match the text saved in PerformanceCalculationCash.Type
        /// exactly, or the queries find nothing.
        /// </summary>
        private const string Consume = "消费";
        private const string Arrears = "欠款";

        public IList<PerformanceCalculationCash> GetPracticalOperationConsumePerformanceCalculation()
        {
            return List(Consume, true);
        }

        public IList<PerformanceCalculationCash> GetConsumePerformanceCalculation()
        {
            return List(Consume, false);
        }

        public IList<PerformanceCalculationCash> GetPracticalOperationArrearsPerformanceCalculation()
        {
            return List(Arrears, true);
        }

        public IList<PerformanceCalculationCash> GetArrearsPerformanceCalculation()
        {
            return List(Arrears, false);
        }

        public PerformanceCalculationCash GetPOConsumePayType(string shopcode)
        {
            return PayType(Consume, true, shopcode);
        }

        public PerformanceCalculationCash GetPOArrearagePayType(string shopcode)
        {
            return PayType(Arrears, true, shopcode);
        }

        public PerformanceCalculationCash GetConsumePayType(string shopcode)
        {
            return PayType(Consume, false, shopcode);
        }

        public PerformanceCalculationCash GetArrearagePayType(string shopcode)
        {
            return PayType(Arrears, false, shopcode);
        }

        /// <summary>
        /// All shops' settings of the kind and flag, grouped by ShopCode and then in Id order.
        /// </summary>
        private IList<PerformanceCalculationCash> List(string type, bool practicalOperation)
        {
            return Query<PerformanceCalculationCash>("from PerformanceCalculationCash x where x.Type = :type and x.IsPracticalOperation = :po order by x.ShopCode, x.Id",
                "type", type, "po", practicalOperation);
        }

        /// <summary>
        /// Ordered by Id descending, so the first row is the shop's highest-Id setting, the one
        /// taken as newest. For example, rows with Id 3 and 7 for one shop yield Id 7.
        /// </summary>
        private PerformanceCalculationCash PayType(string type, bool practicalOperation, string shopcode)
        {
            return QueryFirst<PerformanceCalculationCash>("from PerformanceCalculationCash x where x.Type = :type and x.IsPracticalOperation = :po and x.ShopCode = :shop order by x.Id desc",
                "type", type, "po", practicalOperation, "shop", shopcode);
        }
    }
}
