/*
 * Checks the month achievement reports over the seeded shop. Each report is built for one employee
 * and shop over the month from May to June, and its day lists are compared two days at a time
 * through Days. The old AchievementMonthReport and AchievementMonthReport_New run on the same
 * seed, so their differing figures can be set side by side. The old control's Save is checked to
 * overwrite a stored row. Each report test calls StartShop and then Seed before building anything.
 */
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
using static XManager.Tests.Reports.MonthReportCaller;

namespace XManager.Tests.Reports
{
    public class AchievementMonthReportTests : DatabaseTest
    {
        /// <summary>
        /// Window start. Each report runs from here to May.AddMonths(1), which is why its day lists
        /// hold 31 entries.
        /// </summary>
        private static readonly DateTime May = new DateTime(2024, 5, 1);

        [Fact]
        public void TheOldReportPlacesEachEmployeesRawFiguresOnTheirDays()
        {
            StartShop();
            Seed();
            // The two reports differ only by employee, so the same seeded days show whose figures
            // are whose. 0001 has 100 cash on the first day, while 0002 has 50 and then 300.
            IAchievementMonthReport first = new AchievementMonthReport(May, May.AddMonths(1), "0001", "S001", null, null), second = new AchievementMonthReport(May, May.AddMonths(1), "0002", "S001", null, null);

            Assert.Equal(31, first.GetCash().Count);
            Assert.Equal(new[] { 2024, 5 }, new[] { first.Year, first.Month });
            Assert.Equal(new[] { 100m, 0m }, Days(first.GetCash()));
            Assert.Equal(new[] { 50m, 300m }, Days(second.GetCash()));
            Assert.Equal(new[] { 0m, 80m }, Days(first.GetServiceAchievement()));
            // The series X1 figure matches the service figure, 80 on the second day, in this
            // report.
            Assert.Equal(new[] { 0m, 80m }, Days(first.UnitSeriesAchievement1("X1")));
            // This report keeps no gift-card figure.
            Assert.All(new[] { first.GetSendCardAchievement(), first.GetSendServiceAchievement(), first.GetGoodsSendCardAchievement(), first.GetBoxSendCardAchievement(), first.UnitSeriesAchievement2("X1") }, d => Assert.Equal(new decimal[31], d));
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
            // Unlike the old report, this one is given a Manager and a Computer. On the same seed
            // it expects 110 of service on the second day, where the old report gives 80.
            IAchievementMonthReport report = new AchievementMonthReport_New(May, May.AddMonths(1), "0001", "S001", new Manager(), new Computer());

            Assert.Equal(31, report.GetCash().Count);
            Assert.Equal(new[] { 100m, 0m }, Days(report.GetCash()));
            Assert.Equal(new[] { 0m, 110m }, Days(report.GetCardAchievement()));
            Assert.Equal(new[] { 0m, 110m }, Days(report.GetServiceAchievement()));
            Assert.Equal(new[] { 1m, 0m }, Days(report.GetMemberOfMan()));
            // One woman customer on the second day here, against 2 from the old report's
            // GetMemberOfWoman.
            Assert.Equal(new[] { 0m, 1m }, Days(report.GetMemberOfWoman()));
            Assert.Equal(new[] { 100m, 0m }, Days(report.GoodsAchievementManOrWoman("现金", true)));
            Assert.Equal(new[] { 0m, 0m }, Days(report.GoodsAchievementManOrWoman("现金", false)));
        }

        [Fact]
        public void AStoredMonthReportIsUpdatedInPlace()
        {
            // Two saves with the same ReportDate, EmployeeCode and ShopCode must leave one row,
            // holding the later NewData "b".
            AchievementMonthReportControl_Old control = new AchievementMonthReportControl_Old();
            control.Save(new XManager.Model.AchievementMonthReport { ReportDate = May, EmployeeCode = "0001", ShopCode = "S001", NewData = "a" });
            control.Save(new XManager.Model.AchievementMonthReport { ReportDate = May, EmployeeCode = "0001", ShopCode = "S001", NewData = "b" });

            Assert.Equal("b", control.LoadList(2024, 5, "0001", "S001").Single().NewData);
            // The shop-less form of LoadList finds nothing for June.
            Assert.Empty(control.LoadList(2024, 6, "0001"));
        }
    }
}
