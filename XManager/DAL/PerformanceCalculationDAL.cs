using System.Collections.Generic;
using System.Linq;
using XManager.Model.EmployeeServicePerformanceEarningTotal;

namespace XManager.DAL
{
    /// <summary>
    /// 销售业绩合计：an employee's stored sale performance (职位业绩额) in a category, in all or
    /// without or only with the special items of the commission rule (quoted lists per kind:
    /// goods, items, member cards, times cards, top-ups, boxes); and the sale commission rows.
    /// </summary>
    public class PerformanceCalculationDAL : DALBase
    {
        private IList<SalePerformanceResult> Rows(string employeeCode, string typeCode)
        {
            return Query<SalePerformanceResult>("from SalePerformanceResult p where p.销售员工编号 = :employee and p.类别编号 = :type order by p.Id", "employee", employeeCode, "type", typeCode);
        }

        public IList<SalePerformanceResult> GetSalePerformanceRows(string employeeCode, string typeCode, string saleType)
        {
            return Rows(employeeCode, typeCode).Where(p => p.销售类型 == saleType).ToList();
        }

        /// <summary>
        /// The employee's rows of the category whose item is (listed) or is not (!listed) among the
        /// special ones of its kind.
        /// </summary>
        public IList<SalePerformanceResult> GetSpecialRows(string employeeCode, string typeCode, bool listed, string goods, string unit, string memberCard, string timesCard, string fillCard, string box)
        {
            Dictionary<string, List<string>> special = new Dictionary<string, List<string>>
            {
                { "商品", ServicePerformanceDAL.Unquote(goods) }, { "项目", ServicePerformanceDAL.Unquote(unit) }, { "办会员卡", ServicePerformanceDAL.Unquote(memberCard) },
                { "办次卡", ServicePerformanceDAL.Unquote(timesCard) }, { "卡充值", ServicePerformanceDAL.Unquote(fillCard) }, { "套盒", ServicePerformanceDAL.Unquote(box) },
            };
            return Rows(employeeCode, typeCode).Where(p => (special.ContainsKey(p.销售类型 ?? "") && special[p.销售类型].Contains(p.商品编号)) == listed).ToList();
        }

        public void SaveEarningResult(IList<SelaEarningResult> target)
        {
            new XManager.Model.XControl_Writer().AddInsertObject(target).SaveAndCommit();
        }
    }
}
