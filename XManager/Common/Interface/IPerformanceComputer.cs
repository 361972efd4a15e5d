using System.Collections;
using System.Collections.Generic;

namespace XManager.Common.Interface
{
    /// <summary>
    /// 业绩计算器：computes the employees' performance on one times-card ticket; the reads return
    /// the result of the latest Compute.
    /// </summary>
    public interface IPerformanceComputer
    {
        void Compute(IList<IMemberTimesCardServiceMatter> serviceMatters, string shopCode);

        decimal GetEmployeePerformance(string employeeCode);

        /// <summary>
        /// The employee's performance on the items of the series; unitSeries maps item code to series code.
        /// </summary>
        decimal GetEmployeeUnitSeriesPerformance(string employeeCode, string unitSeriesCode, Hashtable unitSeries);
    }

    /// <summary>
    /// 次卡服务记录：one line of a times-card ticket.
    /// </summary>
    public interface IMemberTimesCardServiceMatter
    {
        string TicketNum { get; }
        string EmployeeNum { get; }
        string UnitCode { get; }
        decimal UnitSales { get; }
    }
}
