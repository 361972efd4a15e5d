using System.Collections.Generic;

namespace XManager.Common.Interface
{
    /// <summary>
    /// 会员卡业务量管理器：the employees' performance on one ticket of a shop, as the month report
    /// asks for it. The caller hands an implementation to the report.
    /// </summary>
    public interface IMemberCardPerformanceManager
    {
        /// <summary>
        /// 消费单：the part of a sale ticket paid by the pay type (by name).
        /// </summary>
        IMemberCardPerformanceResult GetPerformance_ConsumptionCode_ShopCode(string consumptionCode, string shopCode, string payTypeName);

        /// <summary>
        /// 消费单：the part of a sale ticket of the consumption type.
        /// </summary>
        IMemberCardPerformanceResult GetPerformance_ConsumptionCode_ShopCode(string consumptionCode, string shopCode, ConsumptionType consumptionType);

        /// <summary>
        /// 消费单：the part of a sale ticket of the consumption type paid by the pay type.
        /// </summary>
        IMemberCardPerformanceResult GetPerformance_ConsumptionCode_ShopCode(string consumptionCode, string shopCode, ConsumptionType consumptionType, string payTypeName);

        /// <summary>
        /// 挂账单：the part of an arrears repayment of the consumption type paid by the pay type.
        /// </summary>
        IMemberCardPerformanceResult GetPerformance_Arrearage_ShopCode(string ticket, string shopCode, ConsumptionType consumptionType, string payTypeName);

        /// <summary>
        /// 补价单：the part of a premium deduction of the consumption type paid by the pay type.
        /// </summary>
        IMemberCardPerformanceResult GetPerformance_PremiumDeduction_ShopCode(string code, string shopCode, ConsumptionType consumptionType, string payTypeName);

        /// <summary>
        /// 单品系列：the part of a sale ticket in the unit series, one entry per employee and pay type.
        /// </summary>
        IMemberCardPerformanceResult GetPerformance_UnitSeriesCode_ShopCode(string consumptionCode, string shopCode, string unitSeriesCode);
    }

    /// <summary>
    /// 业务量结果：the employees' shares of one ticket.
    /// </summary>
    public interface IMemberCardPerformanceResult
    {
        IList<IMemberCardPerformanceResult_EmployeeMatter> EmployeeList { get; }
    }

    /// <summary>
    /// 员工业务量：one employee's share, with the pay type it was paid by.
    /// </summary>
    public interface IMemberCardPerformanceResult_EmployeeMatter
    {
        string EmployeeCode { get; }
        decimal Performance { get; }
        string PayType { get; }
    }
}
