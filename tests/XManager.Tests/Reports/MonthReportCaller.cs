/*
 * Test doubles for a member-card performance manager and a performance computer that the month
 * report is given in place of its own. The manager reads a ticket's payments for shop S001 and its
 * commission rows through ConsumptionInfoControl. It splits each commission row's price over the
 * payments in proportion to each payment's money. The computer only keeps the list handed to
 * Compute and later sums UnitSales from it per employee. Compute must therefore run before either
 * getter.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using XManager.Common;
using XManager.Common.Interface;
using XManager.Logic;

namespace XManager.Tests.Reports
{
    /// <summary>
    /// What the UI hands the new month report: a performance manager and computer of its own.
    /// </summary>
    internal static class MonthReportCaller
    {
        /// <summary>
        /// One employee's share of a ticket, tagged with the pay type it was apportioned from.
        /// </summary>
        internal record Matter(string EmployeeCode, decimal Performance, string PayType) : IMemberCardPerformanceResult_EmployeeMatter;

        internal record Result(IList<IMemberCardPerformanceResult_EmployeeMatter> EmployeeList) : IMemberCardPerformanceResult;

        /// <summary>
        /// A caller's manager: each commission row of the kind (all for 0) split over the payments
        /// of the pay type (all if none).
        /// </summary>
        internal class Manager : IMemberCardPerformanceManager
        {
            /// <summary>
            /// Maps a ConsumptionType to the text stored in a commission row's ConsumptionType. 商品
            /// and 套盒 share one text, so asking for either matches goods and box rows alike. Only
            /// these six types can be asked for by value; type 0 skips the lookup.
            /// </summary>
            private static readonly Dictionary<ConsumptionType, string> _kinds = new Dictionary<ConsumptionType, string> { { ConsumptionType.商品, "商品" }, { ConsumptionType.套盒, "商品" }, { ConsumptionType.服务, "项目" }, { ConsumptionType.贵宾卡, "办会员卡" }, { ConsumptionType.计次卡, "办次卡" }, { ConsumptionType.添加会员卡, "充值" } };

            /// <summary>
            /// Type 0 takes every commission row and a null pay takes every payment. Example: with
            /// payments of 100 cash and 50 card (sum 150), a row priced 30 gives cash 30*100/150 =
            /// 20 and card 30*50/150 = 10. With pay "现金" only the 20 comes back, because the
            /// divisor stays the sum of all payments. A ticket whose payments sum to zero makes the
            /// decimal division throw.
            /// </summary>
            private static IMemberCardPerformanceResult Get(string code, ConsumptionType type, string pay)
            {
                ConsumptionInfoControl info = new ConsumptionInfoControl();
                // Payments are always read for shop S001; the shop argument of the public methods
                // is not passed on.
                var payments = info.GetConsumptionCurrentPayMatter(code, "S001");
                // Commission rows are read again for every kept payment, so each row appears once
                // per payment.
                return new Result(payments.Where(p => pay == null || p.PayTypeName == pay).SelectMany(p => info.GetConsumptionRoyaltyModelList(code).Where(r => type == 0 || r.ConsumptionType == _kinds[type])
                    .Select(r => (IMemberCardPerformanceResult_EmployeeMatter)new Matter(r.EmployeeCode, r.Price * p.Money / payments.Sum(x => x.Money), p.PayTypeName))).ToList());
            }

            public IMemberCardPerformanceResult GetPerformance_ConsumptionCode_ShopCode(string code, string shop, ConsumptionType type, string pay) => Get(code, type, pay);
            /// <summary>
            /// A missing consumption type becomes 0, meaning every kind.
            /// </summary>
            public IMemberCardPerformanceResult GetPerformance_ConsumptionCode_ShopCode(string code, string shop, string pay) => Get(code, 0, pay);
            /// <summary>
            /// A missing pay type becomes null, meaning every payment.
            /// </summary>
            public IMemberCardPerformanceResult GetPerformance_ConsumptionCode_ShopCode(string code, string shop, ConsumptionType type) => Get(code, type, null);
            /// <summary>
            /// The ticket and type are ignored here: payments are read for an empty code with every
            /// kind.
            /// </summary>
            public IMemberCardPerformanceResult GetPerformance_Arrearage_ShopCode(string ticket, string shop, ConsumptionType type, string pay) => Get("", 0, pay);
            public IMemberCardPerformanceResult GetPerformance_PremiumDeduction_ShopCode(string code, string shop, ConsumptionType type, string pay) => Get("", 0, pay);
            /// <summary>
            /// The series is ignored; every service row of the ticket is returned across all pay
            /// types.
            /// </summary>
            public IMemberCardPerformanceResult GetPerformance_UnitSeriesCode_ShopCode(string code, string shop, string series) => Get(code, ConsumptionType.服务, null);
        }

        /// <summary>
        /// A caller's computer: an employee's performance is what their services of the ticket sold for.
        /// </summary>
        internal class Computer : IPerformanceComputer
        {
            /// <summary>
            /// Holds the list from the last Compute call; the shop code is not kept.
            /// </summary>
            private IList<IMemberTimesCardServiceMatter> _last;
            public void Compute(IList<IMemberTimesCardServiceMatter> matters, string shopCode) => _last = matters;
            /// <summary>
            /// Gives 0 for an employee with no entries.
            /// </summary>
            public decimal GetEmployeePerformance(string employee) => _last.Where(m => m.EmployeeNum == employee).Sum(m => m.UnitSales);
            /// <summary>
            /// A unit code missing from units gives null and matches no series, so that entry is
            /// left out.
            /// </summary>
            public decimal GetEmployeeUnitSeriesPerformance(string employee, string series, Hashtable units) => _last.Where(m => m.EmployeeNum == employee && (string)units[m.UnitCode] == series).Sum(m => m.UnitSales);
        }
    }
}
