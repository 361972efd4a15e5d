/*
 * Checks the business report's top-up, card sale, gift, refund and expense totals. On top of Seed,
 * four one-line tickets are sold on D2, the member card ticket is then cancelled, and an expense
 * is saved. After that, one ConsumptionReport_BusinessReportControl spanning D1 and D2 answers
 * every query, so the expected values mix seeded amounts with these additions.
 */
using System;
using System.Linq;
using Xunit;
using XManager.Logic;
using XManager.Model;
using static XManager.Tests.Reports.ReportData;
using static XManager.Tests.Tickets.TicketTests;

namespace XManager.Tests.Reports
{
    public class BusinessCardAndRefundTotalsTests : DatabaseTest
    {
        /// <summary>
        /// Sells a one-line ticket for member M2 dated D2 with the given cost price, paid in full
        /// by one payment of payType. A null employee gets no royalty lines. Returns the ticket
        /// number, which the cancellation below feeds back into the lookups.
        /// </summary>
        private static string Sale(string type, string goods, decimal sales, string employee, string payType, decimal cost = 0)
        {
            ConsumptionInformation line = Line(type, goods, sales, "M2");
            line.ConsumptionDate = D2;
            line.CostPrice = cost;
            return Sell(null, null, new[] { line }, employee == null ? null : new[] { Tickets.TicketTests.Royalty(line, employee, 1) }, Pay(payType, sales));
        }

        /// <summary>
        /// The seeded two days, plus on D2: a top-up of K2 (0001) by bank card, a return of G1 (-20)
        /// in cash, G1 60 (cost 25, 0002) given free, and a member card K8 100 sold and cancelled.
        /// </summary>
        [Fact]
        public void CardTopUpGiftAndRefundTotalsCountTheirOwnTickets()
        {
            StartShop();
            Seed();
            Sale("充值", "K2", 200, "0001", "040");
            Sale("商品", "G1", -20, null, "010");
            Sale("商品", "G1", 60, "0002", "050", 25);
            string sold = Sale("办会员卡", "K8", 100, null, "010");
            ConsumptionInfoControl info = new ConsumptionInfoControl();
            // BillCancellation is handed the cancelled ticket's own lines and payments. Afterwards
            // the 100 of card K8 shows in GetCancellationRepaymentTotal.
            Assert.True(info.BillCancellation(null, null, info.GetConsumptionInformationList(sold), null, info.GetConsumptionCurrentPayMatter(sold, "S001"), null, null, null, null, null, null, null, null, null, null, null, null));
            new ManagerReportControl().Save(new BusinessOutBalanceAndPay { Nature = "支出", Money = 20, ShopCode = "S001", HappenDate = D2 });
            // EndDate is one second before the midnight after D2, so both seeded days are covered
            // in full.
            ConsumptionReport_BusinessReportControl report = new ConsumptionReport_BusinessReportControl { StartDate = D1.Date, EndDate = D2.Date.AddDays(1).AddSeconds(-1) };

            // The top-up was paid with 040. Its 200 shows under the default form of
            // GetResubscriptionBankCardTotal but gives 0 when 010 is asked for.
            Assert.Equal(new[] { 200m, 200m, 0m, 500m, 100m }, new[] { report.GetResubscriptionTotal("S001"), report.GetResubscriptionBankCardTotal("S001"), report.GetResubscriptionBankCardTotal("S001", "010"),
                report.GetRepaymentTotal("S001"), report.GetCancellationRepaymentTotal("S001") });
            Assert.Equal(new[] { 200m, 300m, 200m, 1m }, new[] { report.GetTransactCardAndFillCardMoney("S001", "充值"), report.GetTransactCardAndFillCardMoney("S001", "办会员卡", "0002"),
                report.GetTransactCardAndFillCardMoneyByJobCode("S001", "充值", "01"), report.GetTransactCardAndFillCardCountByJobCode("S001", "办会员卡", "02") });
            Assert.Equal(new[] { 3m, 1m, 25m, 25m }, new[] { report.GetConsumptionTotalByConsumptionTypeCount("商品", "S001"), report.GetConsumptionTotalByConsumptionTypeCountByEmployeeCode("商品", "S001", "0002"),
                report.GetConsumptionTotalCostPriceByConsumptionTypeByEmployeeCode("商品", "S001", "0002"), report.GetConsumptionTotalCostPriceByConsumptionTypeByJobcode("商品", "S001", "02") });
            // The G1 return appears as 20 in the refund total but as -20 under pay type 010. The
            // 60 given free appears as the largess total.
            Assert.Equal(new[] { 60m, 20m, -20m, 20m, 200m }, new[] { report.GetLargessTotal("S001"), report.GetRefundmentForSellGoodsAndUnit(), report.GetConsumptionTotalByPayType_Refundment("010", "S001"),
                report.GetMoneyForBusinessOut("支出", "S001"), report.GetConsumptionTotalByPayType1("040") });
            Assert.Equal(-20m, report.GetConsumptionTotalByPayType_RefundmentModelList("010", "S001").Single().Money);
            Assert.Equal(300m, report.GetConsumptionTotalByPayType_SubscriptionModelList("010", "S001").Single().Money);
            // Three 010 rows, in the order 150, 300 and -20. The last is the cash return of G1,
            // which is also the only row the refund form lists.
            Assert.Equal(new[] { 150m, 300m, -20m }, report.GetConsumptionTotalByPayTypeModelList("010", "S001").Select(p => p.Money));
        }
    }
}
