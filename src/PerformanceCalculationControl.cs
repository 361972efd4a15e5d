/*
 * Sums an employee's sale performance within a type from the rows PerformanceCalculationDAL
 * returns, and hands the sale commission results to that DAL for saving. Each total method parses
 * the 职位业绩额 text of every row and adds it up. Each count method asks the DAL for the same rows
 * again and returns how many there are, so a total and its count come from two separate queries.
 * The four special-item methods pass the eight kind lists through unchanged and differ only in the
 * flag they give GetSpecialRows (false or true).
 */
using System;
using System.Collections.Generic;
using System.Linq;
using XManager.Common;
using XManager.DAL;
using XManager.Model;
using XManager.Model.EmployeeServicePerformanceEarningTotal;

namespace XManager.Logic
{
    /// <summary>
    /// 销售业绩计算：the sale performance totals that pick a commission band (SalePerformanceComputer)
    /// and the saving of the sale commissions. The special-item lists are quoted SQL lists per kind
    /// ("'G1','G2'" or "''").
    /// </summary>
    public class PerformanceCalculationControl : LogicBase
    {
        private PerformanceCalculationDAL _dal = new PerformanceCalculationDAL();

        public PerformanceCalculationControl()
        {
        }

        public PerformanceCalculationControl(ConnectionTargetType connectionTarget)
            : base(connectionTarget)
        {
        }

        protected override Type TargetType
        {
            get { return typeof(PerformanceCalculation); }
        }

        private static decimal Sum(IEnumerable<SalePerformanceResult> rows)
        {
            decimal sum = 0, value;
            foreach (SalePerformanceResult row in rows)
            {
                // A value that does not parse adds 0, so rows "12.5", "" and "3" give 15.5.
                // decimal.TryParse here uses the current culture, so "12,5" parses only under a
                // culture with a comma decimal mark.
                sum += decimal.TryParse(row.职位业绩额, out value) ? value : 0;
            }
            return sum;
        }

        /// <summary>
        /// 员工在类别中某销售类型的业绩合计
        /// </summary>
        public decimal GetSalePerformance(string employeeCode, string typeCode, string saleType)
        {
            return Sum(_dal.GetSalePerformanceRows(employeeCode, typeCode, saleType));
        }

        /// <summary>
        /// Runs the same DAL query as GetSalePerformance once more and counts every row, including
        /// those whose amount does not parse and so adds 0 to the total.
        /// </summary>
        public int GetSelaPerformanceCount(string employeeCode, string typeCode, string saleType)
        {
            return _dal.GetSalePerformanceRows(employeeCode, typeCode, saleType).Count;
        }

        /// <summary>
        /// 员工在类别中的业绩合计，特殊项目除外（多数分段少数单个）
        /// </summary>
        public decimal GetSalePerformanceMoney(string employeeCode, string typeCode, string goods, string unit, string memberCard, string timesCard, string fillCard, string box)
        {
            // The false flag is all that sets these rows apart from those of
            // GetSingleSalePerformanceMoneyDuo, which passes true with the same arguments.
            return Sum(_dal.GetSpecialRows(employeeCode, typeCode, false, goods, unit, memberCard, timesCard, fillCard, box));
        }

        public int GetSalePerformanceMoneyNum(string employeeCode, string typeCode, string goods, string unit, string memberCard, string timesCard, string fillCard, string box)
        {
            return _dal.GetSpecialRows(employeeCode, typeCode, false, goods, unit, memberCard, timesCard, fillCard, box).Count;
        }

        /// <summary>
        /// 员工在类别中特殊项目的业绩合计（多数单个少数分段）
        /// </summary>
        public decimal GetSingleSalePerformanceMoneyDuo(string employeeCode, string typeCode, string goods, string unit, string memberCard, string timesCard, string fillCard, string box)
        {
            return Sum(_dal.GetSpecialRows(employeeCode, typeCode, true, goods, unit, memberCard, timesCard, fillCard, box));
        }

        public int GetSingleSalePerformanceMoneyNum(string employeeCode, string typeCode, string goods, string unit, string memberCard, string timesCard, string fillCard, string box)
        {
            return _dal.GetSpecialRows(employeeCode, typeCode, true, goods, unit, memberCard, timesCard, fillCard, box).Count;
        }

        public void SaveEarningResult(IList<SelaEarningResult> target)
        {
            _dal.SaveEarningResult(target);
        }
    }
}
