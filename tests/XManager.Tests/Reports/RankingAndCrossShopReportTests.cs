/*
 * Checks the best-seller and cross-shop reports against the seeded two days plus two extra sales
 * on D2. The constructor builds the data once per test: shop start, seed, a times card sale, and a
 * cross-shop visit saved through one writer and committed. The assertions compare a report's first
 * row after Row turns its numbers into decimals.
 */
using System;
using System.Collections;
using System.Linq;
using Xunit;
using XManager.Logic;
using XManager.Model;
using static XManager.Tests.Reports.ReportData;
using static XManager.Tests.Tickets.TicketTests;

namespace XManager.Tests.Reports
{
    public class RankingAndCrossShopReportTests : DatabaseTest
    {
        /// <summary>
        /// Report rows come back as object arrays. long and double cells become decimal so they
        /// equal literals like 1m or 200m, and other cells pass through unchanged.
        /// </summary>
        private static object[] Row(IList rows, int i = 0) => ((object[])rows[i]).Select(v => v is long || v is double ? Convert.ToDecimal(v) : v).ToArray();

        /// <summary>
        /// The seeded two days, plus on D2 the times card TC1 (type CT1, of department T1) sold to M1
        /// for 200, and a member of shop S002 served U1 for 60 here, saved as a cross-shop sale.
        /// </summary>
        public RankingAndCrossShopReportTests()
        {
            StartShop();
            Seed();
            // Card type CT1 is linked to unit type T1, which is what places TC1 under department
            // T1 in the best times card report.
            Write(new MemberTimesCard { Code = "TC1", CardTypeCode = "CT1", ShopCode = "S001" }, new CustomizationTimesCardInfo { Code = "CT1", UnitTypeCode = "T1", ShopCode = "S001" });
            ConsumptionInformation card = Line("办次卡", "TC1", 200), visit = Line("项目", "U1", 60, "V1");
            // Both lines are dated D2 so they fall inside the D1 to D2 ranges queried below.
            card.ConsumptionDate = visit.ConsumptionDate = D2;
            Sell(null, null, new[] { card }, null);
            // Marking the visitor's member shop as S002 and giving the visit its own ticket R1
            // makes it a cross-shop line.
            visit.MemberShopCode = "S002";
            visit.ConsumptionCode = "R1";
            XControl_Writer writer = new XControl_Writer();
            // The visit line and its cross-shop record share one writer, so they are saved
            // together by the single commit checked next.
            new ConsumptionControl(writer).Add(visit).Add(new CrossShopConsumptionInfo { ConsumeGoodsCode = "U1", Sales = 60, ShopCode = "S001", MemberShopCode = "S002", ConsumptionDate = D2, AddDate = D2 }).SaveCross();
            Assert.True(writer.SaveAndCommit());
        }

        [Fact]
        public void BestSellersFollowTheDepartmentOfItemsAndTimesCardTypes()
        {
            ManagerReportControl report = new ManagerReportControl();

            // Expects TC1 sold once for 200 under department T1, and nothing under the unknown
            // department T9.
            Assert.Equal(new object[] { "TC1名", "TC1名", 1m, 200m }, Row(report.NewGetBestTimesCard(D1, D2, "S001", "T1")));
            Assert.Empty(report.NewGetBestTimesCard(D1, D2, "S001", "T9"));
            // U1 is counted three times for 190 = 50 (ticket A) + 80 (ticket B) + 60 (the
            // cross-shop visit). The seeded times card service of 30 is not part of this sum.
            Assert.Equal(new object[] { "U1", "U1名", 3m, 190m }, Row(report.NewGetBestUnit(D1, D2, "S001", "T1", "U1")));
            Assert.Empty(report.NewGetBestUnit(D1, D2, "S001", "", "U9"));
            // G1 was sold once, on ticket A, for 100.
            Assert.Equal(new object[] { "G1", "G1名", 1m, 100m }, Row(report.GetBestGoods(D1, D2, "S001")));
        }

        [Fact]
        public void CrossShopLinesAndEmployeeSalesAreReported()
        {
            ConsumptionReportControl report = new ConsumptionReportControl();

            // The server variant yields the cross-shop record and the local variant yields the
            // consumption line of visitor V1.
            Assert.Equal(60m, report.GetCrossConsumptionMatterReportForServer("2024-05-10", "2024-05-11", "", "S001", "S002").Cast<CrossShopConsumptionInfo>().Single().Sales);
            Assert.Equal("V1", report.GetCrossConsumptionMatterReport("2024-05-10", "2024-05-11", "", "S001", "S002").Cast<ConsumptionInformation>().Single().MemberCode);
            // A range that ends on D1's date leaves out the D2 visit.
            Assert.Empty(report.GetCrossConsumptionMatterReport("2024-05-10", "2024-05-10", "", "S001", "S002"));
            // With an empty employee code, the first row expected is 0001's goods sale G1 on
            // ticket A: one line, 100.
            Assert.Equal(new object[] { "0001", "0001名", "商品", 1m, 100m }, Row(report.EmployeeSale("S001", "2024-05-10", "2024-05-11", "")));
            // For 0002 the first row's kind is the member card of ticket C.
            Assert.Equal("办会员卡", Row(report.EmployeeSale("S001", "2024-05-10", "2024-05-11", "0002"))[2]);
        }
    }
}
