using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Xunit;
using XManager.Common;
using XManager.Common.Interface;
using XManager.Logic;
using XManager.Logic.AchievementMonthReport;
using static XManager.Tests.Reports.ReportData;

namespace XManager.Tests.Reports
{
    public class AchievementMonthReportTests : DatabaseTest
    {
        private static readonly DateTime May = new DateTime(2024, 5, 1);

        private record Matter(string EmployeeCode, decimal Performance, string PayType) : IMemberCardPerformanceResult_EmployeeMatter;

        private record Result(IList<IMemberCardPerformanceResult_EmployeeMatter> EmployeeList) : IMemberCardPerformanceResult;

        /// <summary>
        /// A caller's manager: each commission row's Price on lines of the type, times the part of
        /// the ticket paid by the pay type.
        /// </summary>
        private class Manager : IMemberCardPerformanceManager
        {
            private static readonly Dictionary<ConsumptionType, string> _types = new Dictionary<ConsumptionType, string> { { ConsumptionType.商品, "商品" }, { ConsumptionType.服务, "项目" }, { ConsumptionType.贵宾卡, "办会员卡" } };

            public IMemberCardPerformanceResult GetPerformance_ConsumptionCode_ShopCode(string code, string shop, ConsumptionType type, string pay)
            {
                ConsumptionInfoControl info = new ConsumptionInfoControl();
                var payments = info.GetConsumptionCurrentPayMatter(code, shop);
                decimal part = payments.Where(p => p.PayTypeName == pay).Sum(p => p.Money) / payments.Sum(p => p.Money);
                return new Result(info.GetConsumptionRoyaltyModelList(code).Where(r => type == 0 || r.ConsumptionType == _types[type])
                    .Select(r => (IMemberCardPerformanceResult_EmployeeMatter)new Matter(r.EmployeeCode, r.Price * part, pay)).ToList());
            }

            public IMemberCardPerformanceResult GetPerformance_ConsumptionCode_ShopCode(string code, string shop, string pay) => GetPerformance_ConsumptionCode_ShopCode(code, shop, 0, pay);
            public IMemberCardPerformanceResult GetPerformance_ConsumptionCode_ShopCode(string code, string shop, ConsumptionType type) => throw new NotSupportedException();
            public IMemberCardPerformanceResult GetPerformance_Arrearage_ShopCode(string ticket, string shop, ConsumptionType type, string pay) => throw new NotSupportedException();
            public IMemberCardPerformanceResult GetPerformance_PremiumDeduction_ShopCode(string code, string shop, ConsumptionType type, string pay) => throw new NotSupportedException();
            public IMemberCardPerformanceResult GetPerformance_UnitSeriesCode_ShopCode(string code, string shop, string series) => throw new NotSupportedException();
        }

        /// <summary>
        /// A caller's computer: an employee's performance is what their services of the ticket sold for.
        /// </summary>
        private class Computer : IPerformanceComputer
        {
            private IList<IMemberTimesCardServiceMatter> _last;
            public void Compute(IList<IMemberTimesCardServiceMatter> matters, string shopCode) => _last = matters;
            public decimal GetEmployeePerformance(string employee) => _last.Where(m => m.EmployeeNum == employee).Sum(m => m.UnitSales);
            public decimal GetEmployeeUnitSeriesPerformance(string employee, string series, Hashtable units) => _last.Where(m => m.EmployeeNum == employee && (string)units[m.UnitCode] == series).Sum(m => m.UnitSales);
        }

        [Fact]
        public void TheOldReportPlacesEachEmployeesRawFiguresOnTheirDays()
        {
            StartShop();
            Seed();
            IAchievementMonthReport first = new AchievementMonthReport(May, May.AddMonths(1), "0001", "S001", null, null), second = new AchievementMonthReport(May, May.AddMonths(1), "0002", "S001", null, null);

            Assert.Equal(31, first.GetCash().Count);
            Assert.Equal(new[] { 100m, 0m }, Days(first.GetCash()));
            Assert.Equal(new[] { 50m, 300m }, Days(second.GetCash()));
            Assert.Equal(new[] { 0m, 80m }, Days(first.GetServiceAchievement()));
            Assert.Equal(new[] { 0m, 80m }, Days(first.UnitSeriesAchievement1("X1")));
            Assert.Equal(new[] { 0m, 1m }, Days(first.GetSendCardAchievement()));
            Assert.Equal(new[] { 1m, 0m }, Days(first.GoodsCount()));
            Assert.Equal(new[] { 0m, 2m }, Days(first.GetMemberOfWoman()));
            Assert.Equal(new[] { 0m, 300m }, Days(second.MemberAchievement()));
            // Only the employee's own tickets, and their times-card service, count as days at work.
            Assert.Equal(new[] { 1m, 2m }, Days(first.GetAllServiceEmployeeCount()));
        }

        [Fact]
        public void TheNewReportSumsTheEmployeesShareOfEachTicketPerDay()
        {
            StartShop();
            Seed();
            IAchievementMonthReport report = new AchievementMonthReport_New(May, May.AddMonths(1), "0001", "S001", new Manager(), new Computer());

            Assert.Equal(31, report.GetCash().Count);
            Assert.Equal(new[] { 100m, 0m }, Days(report.GetCash()));
            Assert.Equal(new[] { 0m, 110m }, Days(report.GetCardAchievement()));
            Assert.Equal(new[] { 0m, 110m }, Days(report.GetServiceAchievement()));
            Assert.Equal(new[] { 1m, 0m }, Days(report.GetMemberOfMan()));
            Assert.Equal(new[] { 0m, 1m }, Days(report.GetMemberOfWoman()));
            Assert.Equal(new[] { 100m, 0m }, Days(report.GoodsAchievementManOrWoman("现金", true)));
            Assert.Equal(new[] { 0m, 0m }, Days(report.GoodsAchievementManOrWoman("现金", false)));
        }

        [Fact]
        public void AStoredMonthReportIsUpdatedInPlace()
        {
            AchievementMonthReportControl_Old control = new AchievementMonthReportControl_Old();
            control.Save(new XManager.Model.AchievementMonthReport { ReportDate = May, EmployeeCode = "0001", ShopCode = "S001", NewData = "a" });
            control.Save(new XManager.Model.AchievementMonthReport { ReportDate = May, EmployeeCode = "0001", ShopCode = "S001", NewData = "b" });

            Assert.Equal("b", control.LoadList(2024, 5, "0001", "S001").Single().NewData);
            Assert.Empty(control.LoadList(2024, 6, "0001"));
        }
    }
}
