/*
 * Tests ManagerReportControl's lists over a window and shop, and the day lists of
 * ManagerReport_EmployeeAchievements for one employee and month. The first test saves its own card
 * logs, income, expenses and deductions through the control. The others call StartShop and Seed,
 * then compare rows of untyped results as object arrays.
 */
using System.Collections;
using System.Linq;
using Xunit;
using XManager.Logic;
using XManager.Model;
using static XManager.Tests.Reports.ReportData;

namespace XManager.Tests.Reports
{
    public class ManagerReportTests : DatabaseTest
    {
        private readonly ManagerReportControl _report = new ManagerReportControl();

        /// <summary>
        /// Casts row i of an untyped result to its columns; row i is the first row unless given.
        /// </summary>
        private static object[] Row(IList rows, int i = 0) => (object[])rows[i];

        [Fact]
        public void LogsIncomeAndDeductionsAreListedForTheWindowAndShop()
        {
            // Logs in two shops: the shop form finds only S001's 挂失 entry, while the shop-less
            // form finds both.
            _report.Save(new CardModifiedLog { MemberCode = "M1", Opertaion = "挂失", ShopCode = "S001", AddDate = D1 });
            _report.Save(new CardModifiedLog { MemberCode = "M2", ShopCode = "S002", AddDate = D1 });
            _report.Save(new BusinessOutBalanceAndPay { BusinessName = "水电", Nature = "支出", Money = 20, ShopCode = "S001", HappenDate = D2 });
            _report.Save(new BusinessOutBalanceAndPay { BusinessName = "水电", Nature = "收入", Money = 5, ShopCode = "S001", HappenDate = D2 });
            _report.Save(new PremiumRoyaltyDeduction { TypeName = "业绩补扣", Money = 7, ShopCode = "S001", HappenDate = D1 });
            // Same day, five hours apart. Grouped by date they make one row for D1's day holding 7
            // + 3 = 10.
            _report.Save(new PremiumRoyaltyDeduction { TypeName = "业绩补扣", Money = 3, ShopCode = "S001", HappenDate = D1.AddHours(5) });

            Assert.Equal("挂失", _report.GetCardChangeInfomation("S001", D1, D2).Single().Opertaion);
            Assert.Equal(2, _report.GetCardChangeInfomation(D1, D2).Count);
            Assert.Equal(20m, _report.GetBusinessOutBalanceAndPayInfo(D1, D2, "水电", "支出", "S001").Single().Money);
            // The D1-to-D1 window misses the expense and income dated D2, even with empty filters.
            Assert.Empty(_report.GetBusinessOutBalanceAndPayInfo(D1, D1, "", "", "S001"));
            Assert.Equal(2, _report.GetPermiumRoyaltyInfo(D1, D2, "业绩补扣", "S001").Count);
            Assert.Equal(new object[] { "2024-05-10", "业绩补扣", 10m }, Row(_report.GetPermiumRoyaltyInfoGroupByDate(D1, D2, "S001")));
        }

        [Fact]
        public void TimesCardServicesAndMemberCardLinesAreDetailed()
        {
            StartShop();
            Seed();

            Assert.Equal("ck1", _report.LoadTimesCardService("S001", D1, D2, "T1").Single().TicketNum);
            Assert.Empty(_report.LoadTimesCardService(D1, D1, ""));
            // Both seeded employees are named on ticket A, in code order.
            Assert.Equal(new[] { "0001", "0002" }, _report.GetEmployeeName(A, "S001").Select(r => r.EmployeeCode));
            Assert.Equal(B, _report.LoadMemberCardConsumptionInfo(D1, "S001", D2, "T1").Single().ConsumptionCode);
        }

        [Fact]
        public void BestSellersAndMemberCountsComeFromValidTickets()
        {
            StartShop();
            Seed();

            // Best unit U1: 2 lines and 130, the same total the consumption matter report gives.
            Assert.Equal(new object[] { "U1", "U1名", 2m, 130m }, Row(_report.GetBestUnit(D1, D2, "S001")));
            Assert.Equal(new object[] { "K9名", "K9名", 1m, 300m }, Row(_report.GetBestMemberCard(D1, D2)));
            Assert.Empty(_report.NewGetBestGoods(D1, D2, "S001", "T9"));
            Assert.Equal(2, _report.GetMemberNums("S001"));
            Assert.Equal(new object[] { "办会员卡", 1L, 300m }, Row(_report.GetUnitNums("S001", D1, D2)));
            Assert.Equal(new object[] { "M1", "M1名", 2L }, Row(_report.GetMemberTimes(D1, D2, "S001")));
        }

        [Fact]
        public void TopSpendersAndAnEmployeesServicesAreRanked()
        {
            StartShop();
            Seed();

            // M1's two tickets come to 450. The New1 form with false gives 150 for M1 and 80 for
            // M2 in its fourth column instead.
            Assert.Equal(new object[] { "M1", "M1名", 2L, 450m }, Row(_report.GetMaxConsumptionMember(D1, D2, "S001", true)));
            IList consumed = _report.GetMaxConsumptionMemberNew1(D1, D2, "S001", false);
            Assert.Equal(new object[] { "M1", 150m, "M2", 80m }, new[] { Row(consumed)[0], Row(consumed)[3], Row(consumed, 1)[0], Row(consumed, 1)[3] });
            Assert.Equal(450m, Row(_report.GetMaxConsumptionMemberNew(D1, D2, "S001", true))[3]);
            // Moved five days later, the window holds no tickets.
            Assert.Empty(_report.GetMaxConsumptionMember(D1.AddDays(5), D2.AddDays(5), "S001", true));
            Assert.Equal(new object[] { "U1", "U1名", 1L, 80m }, Row(_report.GetEmployeeServiceUnit(D1, D2, "0001", "S001")));
        }

        [Fact]
        public void AnEmployeesMonthIsReportedPerDay()
        {
            StartShop();
            Seed();
            // One employee's month, given as year, month and employee code.
            ManagerReport_EmployeeAchievements first = new ManagerReport_EmployeeAchievements(2024, 5, "0001");

            // Day of month, series and value: X1 with 50 on the 10th and 80 on the 11th.
            Assert.Equal(new[] { "10 X1 50", "11 X1 80" }, first.Get当日业绩List().Select(r => r.StatisticDate.Day + " " + r.Code + " " + r.Value));
            Assert.Equal(new[] { 1m, 2m }, first.Get当日客数List().Select(r => r.Value));
            Assert.Equal(10m, first.Get销售商品Value());
            Assert.Equal(11, new ManagerReport_EmployeeAchievements(2024, 5, "0002").Get当日会员卡List().Single().StatisticDate.Day);
            Assert.Empty(new ManagerReport_EmployeeAchievements(2024, 6, "0001").Get当日业绩List());
            // Written after first was built, yet the next call sees day 12. The lists are
            // therefore read at call time, not at construction.
            Tickets.TicketTests.Write(new MemberTimesCardServiceMatter { TicketNum = "ck2", TimesCardCode = "T1", UnitCode = "U1", EmployeeNum = "0001", UnitSales = 30, Price = 30, MemberNum = "M2", ShopCode = "S001", ServiceTime = D2.AddDays(1), AddDate = D2.AddDays(1) });
            Assert.Equal(new[] { "10 X1 1", "11 X1 2", "12 X1 1" }, first.Get当日客数List().Select(r => r.StatisticDate.Day + " " + r.Code + " " + r.Value));
        }
    }
}
