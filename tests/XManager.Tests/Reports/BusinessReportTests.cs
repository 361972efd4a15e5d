/*
 * Runs the query methods of ConsumptionReportControl, ConsumptionReport_BusinessReportControl and
 * DayRunningWaterReportControl against the seeded shop. Tests that need bookings, points, refunds
 * or void goods write those rows directly before querying. Untyped result rows are read as object
 * arrays, so each expected array fixes both column order and value types, such as a long count
 * beside a decimal sum.
 */
using System;
using System.Collections;
using System.Linq;
using NHibernate;
using Xunit;
using XManager.DAL;
using XManager.Logic;
using XManager.Model;
using static XManager.Tests.Reports.ReportData;
using static XManager.Tests.Tickets.TicketTests;

namespace XManager.Tests.Reports
{
    public class BusinessReportTests : DatabaseTest
    {
        private readonly ConsumptionReportControl _consumption = new ConsumptionReportControl();

        /// <summary>
        /// Casts row i of an untyped list result to its column values; row i is the first row
        /// unless given.
        /// </summary>
        private static object[] Row(IList rows, int i = 0) => (object[])rows[i];

        /// <summary>
        /// xUnit constructs the class anew for every test, so StartShop and Seed run before each
        /// one.
        /// </summary>
        public BusinessReportTests()
        {
            StartShop();
            Seed();
        }

        [Fact]
        public void MatterReportsListTheLinesOfTheMemberTypeAndDepartment()
        {
            Assert.Equal(new[] { 50m, 80m }, _consumption.QConsumptionMatterReport(D1, D2, "", "项目", "S001", "T1").Select(c => c.Sales));
            Assert.Equal(3, _consumption.QueryConsumptionMatterReport(D1, D2, "M1", "").Count);
            Assert.Empty(_consumption.QConsumptionMatterReport(D1, D2, "", "项目", "T9"));
            // Third row of the grouped form: type, unit code and name, a count of 2 and 130 in
            // sales, which is the 50 and 80 lines above added together.
            Assert.Equal(new object[] { "项目", "U1", "U1名", 2m, 130m }, Row(_consumption.QConsumptionMatterReportNew(D1, D2, "", "S001", ""), 2));
            Assert.Single(_consumption.GetConsumptionMatterReport("2024-05-10", "2024-05-11", "M2", "S001"));
        }

        [Fact]
        public void BookingsAndVisitsAreCounted()
        {
            // R1 is written twice on D1 with state 1, and R2 once on D2 with state 0. The rows
            // therefore include a repeated booking number and a second state.
            Write(new Reservations { ReservationsNum = "R1", TheDate = D1.Date, ReservationState = "1", ShopCode = "S001" }, new Reservations { ReservationsNum = "R1", TheDate = D1.Date, ReservationState = "1", ShopCode = "S001" },
                new Reservations { ReservationsNum = "R2", TheDate = D2.Date, ReservationState = "0", ShopCode = "S001" });

            Assert.Equal(1, _consumption.GetAppointOrTurnCount(true, null, D1, D2, "S001"));
            Assert.Equal(2, _consumption.GetAppointOrTurnCount(false, "0001", D1, D2, "S001"));
            Assert.Equal(3, _consumption.GetShopAppointOrTurnCountOfAll(false, D1, D2, "S001"));
            // The New form gives 0 with the same arguments that give 1 in the first count.
            Assert.Equal(0, _consumption.GetAppointOrTurnCountNew(true, null, D1, D2, "S001"));
        }

        [Fact]
        public void MarketClassesAndEmployeeSalesAndServicesAreSummed()
        {
            // First row: type, a long count and a decimal sum for the one seeded 办会员卡 line of 300.
            Assert.Equal(new object[] { "办会员卡", 1L, 300m }, Row(_consumption.MarketClass("S001", D1, D2)));
            Assert.Equal(2, _consumption.MarketClass("S001", D1, D2, "0001").Count);
            Assert.Equal(new object[] { "0002", "0002名", "U1", 1L, 50m }, Row(_consumption.EmployeeService("S001", "2024-05-10", "2024-05-11", ""), 1));
            Assert.Equal(new object[] { "0002", "0002名", 1L, 300m }, Row(_consumption.EmployeeSaleAPP("S001", "2024-05-10", "2024-05-11", "0002")));
        }

        [Fact]
        public void BusinessTotalsFollowTheWindowAndFilters()
        {
            // The refund belongs to operator 0002. Once OperatorCode is set to 0001 below,
            // GetRefundmentForMemberCard falls from 40 to 0.
            Write(new XManager.Model.MemberIntegralDetailInfo { Integral = 10, ShopCode = "S001", AddDate = D1 }, new Refundment { CardCode = "K1", RefundmentMoney = 40, ShopCode = "S001", OperatorCode = "0002", AddDate = D2 },
                new VoidGoodsInformation { Money = 15, ShopCode = "S001", AddDate = D1 });
            // EndDate is one second before the midnight after D2, so the window covers both seeded
            // days whole.
            ConsumptionReport_BusinessReportControl report = new ConsumptionReport_BusinessReportControl { StartDate = D1.Date, EndDate = D2.Date.AddDays(1).AddSeconds(-1) };

            Assert.Equal(130m, report.GetConsumptionTotalByConsumptionType("项目"));
            Assert.Equal(80m, report.GetConsumptionTotalByConsumptionTypeByEmployeeCode("项目", "S001", "0001"));
            Assert.Equal(1m, report.GetConsumptionTotalByConsumptionTypeCountByJobCode("项目", "S001", "01"));
            Assert.Equal(new[] { 100m, 0m }, new[] { report.GetConsumptionTotalByConsumptionTypeIsBox("商品", "S001", false), report.GetConsumptionTotalByConsumptionTypeIsBox("商品", "S001", true) });
            // Pay type 010 comes to 450 in all, of which the subscription form reports 300. Pay
            // type 020, asked without a shop, comes to 80.
            Assert.Equal(new[] { 450m, 300m, 80m }, new[] { report.GetConsumptionTotalByPayType("010", "S001"), report.GetConsumptionTotalByPayType_Subscription("010", "S001"), report.GetConsumptionTotalByPayType("020") });
            Assert.Equal(300m, report.GetSubscriptionTotal("S001"));
            Assert.Equal(1, report.GetTransactCardAndFillCardCount("S001", "办会员卡", "0002"));
            Assert.Equal(new[] { 10m, 40m, 0m, 15m }, new[] { report.GetIntergal("S001"), report.GetRefundmentForMemberCard("S001"), report.GetRefundmentForTimesCard(), report.GetVoidGoodsInformation() });
            // These properties narrow every later query on this instance, not just the next one.
            report.OperatorCode = "0001";
            report.UnitTypeCode = "T1";
            Assert.Equal(new[] { 0m, 0m }, new[] { report.GetConsumptionTotalByPayType("010", "S001"), report.GetRefundmentForMemberCard("S001") });
        }

        [Fact]
        public void TheViewTextAndTheCallersSqlRun()
        {
            // No StartDate or EndDate is set here; only the view texts and a caller-supplied SQL
            // string are used.
            ConsumptionReport_BusinessReportControl report = new ConsumptionReport_BusinessReportControl();
            using (ISession session = DALBase.OpenSession(DALBase.LocalConnectionTarget))
            {
                // Each view text is wrapped as a derived table and summed in a session opened
                // through DALBase. The result is 530 over all rows of view 2 and 180 over view 3's
                // rows with JobCode 01.
                Assert.Equal(530m, session.CreateSQLQuery("select sum(Money) from (" + report.GetConsumptionView2("S001") + ") t").UniqueResult<decimal>());
                Assert.Equal(180m, session.CreateSQLQuery("select sum(Money) from (" + report.GetConsumptionView3("S001") + ") t where JobCode = '01'").UniqueResult<decimal>());
            }
            // The caller's SQL is run as given and mapped to rows; pay type 020 yields one row of
            // 80.
            Assert.Equal(80m, report.GetValueForConsumptionTotalByPayTypeModelList("select * from tbConsumptionForPayMatter where PayTypeCode = '020'").Single().Money);
        }

        [Fact]
        public void TheDaysTakingsAreListedAndSummedPerPayType()
        {
            DayRunningWaterReportControl water = new DayRunningWaterReportControl();

            // Second row: 现金 with a count of 2 and a total of 450, the same 450 that
            // GetConsumptionTotalByPayType gives for 010.
            Assert.Equal(new object[] { "现金", 2L, 450m }, Row(water.GetBaseInFieldCollectInfo(D1, D2, "S001", ""), 1));
            // Detail row for M1's 办会员卡 paid by 现金: ticket C, dated one hour after D2, for 300.
            Assert.Equal(new object[] { C, D2.AddHours(1), "M1", "现金", 300m }, Row(water.GetBaseInFieldDetailInfo(D1, D2, "S001", "M1", "办会员卡", "现金")));
            Assert.Equal(new object[] { "项目", "U1名", 1m, 80m }, Row(water.GetConsumptionTypeInfo(D1, D2, "S001", "", "项目", "会员卡")));
        }
    }
}
