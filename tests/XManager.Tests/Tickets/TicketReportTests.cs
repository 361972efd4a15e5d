/*
 * Checks the ranking, profit, member, commission and times-card reports of ConsumptionInfoControl,
 * together with ConsumptionTypeRoyaltyControl rates and the points records kept by the logic-layer
 * MemberIntegralDetailInfo. The first three tests call TwoTickets, which seeds a card, goods, an
 * item and one ticket each for M1 and M2, and returns the two ticket codes. The last test builds
 * its own rows. Expected values are traced from the seeded amounts, and raw rows are normalised
 * through Row so numeric cells compare as decimals.
 */
using System;
using System.Collections;
using System.Linq;
using Xunit;
using XManager.Logic;
using XManager.Model;
using static XManager.Tests.Tickets.TicketTests;

namespace XManager.Tests.Tickets
{
    public class TicketReportTests : DatabaseTest
    {
        private readonly ConsumptionInfoControl _info = new ConsumptionInfoControl();
        private readonly DateTime _today = DateTime.Today;

        private static object[] Row(IList rows, int i = 0)
        {
            // Also runs decimal cells through Convert.ToDecimal; any cell that is not numeric
            // passes through unchanged.
            return ((object[])rows[i]).Select(v => v is decimal || v is double || v is long || v is int ? (object)Convert.ToDecimal(v) : v).ToArray();
        }

        /// <summary>
        /// M1 (card K1) buys G1 100 and item U1 50 in cash; M2 buys two G1 for 200 and the box G2
        /// for 100 by bank card. E1 sells the G1s, E2 does U1 (appointed), E3 sells G2.
        /// </summary>
        private string[] TwoTickets()
        {
            StartShop();
            // K1 keeps an old card code, K0, which Recursion follows later; U1 costs 20 percent,
            // the source of the 10 cost in the profit report; G2 is a box.
            Write(new MemberCardInfo { Code = "K1", MemberCode = "M1", ShopCode = "S001", OldCardCode = "K0" },
                new UnitInfo { Code = "U1", ShopCode = "S001", UnitTypeCode = "D1", UnitSeriesCode = "X1", CostType = "%", CostNum = 20 },
                new GoodsInfo { Code = "G1", ShopCode = "S001", TypeCode = "D2", BrandCode = "B1" }, new GoodsInfo { Code = "G2", ShopCode = "S001", IsBox = true });
            // g1b and g2 belong to M2, and g2 takes order "2" on the second ticket.
            ConsumptionInformation g1 = Line("商品", "G1", 100), u1 = Line("项目", "U1", 50, order: "2"), g1b = Line("商品", "G1", 200, "M2"), g2 = Line("商品", "G2", 100, "M2", "2");
            // Two units of G1 for 200, so G1 totals 1 + 2 = 3 units and 300 in the goods list.
            g1b.Number = 2;
            g1.MemberCardCode = u1.MemberCardCode = "K1";
            string first = Sell(null, null, new[] { g1, u1 }, new[] { TicketTests.Royalty(g1, "E1", 10), TicketTests.Royalty(u1, "E2", 5) }, Pay("010", 150, "现金"));
            string second = Sell(null, null, new[] { g1b, g2 }, new[] { TicketTests.Royalty(g1b, "E1", 20), TicketTests.Royalty(g2, "E3", 8) }, Pay("040", 300, "银行卡"));
            // A -3 adjustment for E1, tied to neither sold ticket, is counted in E1's period
            // totals.
            Write(new ConsumptionRoyalty { ConsumptionCode = "bk1", ConsumptionName = "业绩补扣", EmployeeCode = "E1", MoneyOfRoyalty = -3, ShopCode = "S001", AddDate = DateTime.Now });
            return new[] { first, second };
        }

        [Fact]
        public void SalesRankingAndProfitReportsCountTheTickets()
        {
            string[] codes = TwoTickets();
            // Ranked by sales: M2 with 300 before M1 with 150.
            Assert.Equal(new[] { "M2:300", "M1:150" }, _info.GetTopRecord(_today, _today, "S001").Select(t => t.MemberCode + ":" + t.Sales));
            Assert.Equal(new[] { "G1:3:300", "G2:1:100", "U1:1:50" }, _info.ListYSSaleGoods(_today, _today, "", "").Select(g => g.GoodsCode + ":" + g.Number + ":" + g.Sales));
            Assert.Equal("G1", _info.ListSaleGoodsInfo(_today, _today, "", "D2", "B1", "S001", "E1").Single().GoodsCode);
            XManager.DAL.ConsumptionInfoDAL.STRConsumptionAndPay paid = _info.SearchConsumption("", _today, _today, "现金", "").Single();
            Assert.Equal(new object[] { codes[0], 150m, "现金", 150m }, new object[] { paid.ConsumptionCode, paid.Sales, paid.PayTypeName, paid.Money });
            // U1 profit row: 50 sales, cost 10 (20 percent of 50), E2's commission 5, and 50 - 10
            // - 5 = 35 left.
            Assert.Equal(new object[] { "U1", "U1名", 50m, 10m, 5m, 35m }, Row(_info.GetUnitProfitInfo("S001", _today.ToString("yyyy-MM-dd"), _today.ToString("yyyy-MM-dd"))));
            // Row index 1 is M2: one ticket worth 300.
            Assert.Equal(new object[] { "M2", "M2名", 1m, 300m }, Row(_info.GetMemberTotalConsumptionReport("", "S001", _today, _today, ""), 1));
            // Shop-level goods row with count 2 and 100 + 200 + 100 = 400.
            Assert.Equal(new object[] { "S001", "总店", 2m, 400m }, Row(_info.MLCJABCOrderReport("分店", _today, _today, "商品")));
            Assert.Equal(new object[] { "E1", "E1名", 1m, 100m }, Row(_info.MLCJABCOrderReport("现金", "", "主任", _today, _today, "")));
            // Only E2 did an item in series X1, once.
            Assert.Equal(new object[] { "E2", "E2名", 1m }, Row(_info.GALNETIAManTRQuantityOrderReport("X1", _today, _today)));
            Assert.Equal("G1", _info.LoadConsumptionList("商品", "M1").Single().ConsumeGoodsCode);
            Assert.Equal(new object[] { "M1", "M1名", "K1", null, 1m, 150m }, Row(_info.GetMemberCardConsumptionReport("", "S001", _today, _today, "", "")));
        }

        [Fact]
        public void CommissionsAreSearchedAndTotalledPerPeriod()
        {
            TwoTickets();
            string month = _today.Month.ToString("00"), year = _today.Year.ToString();
            // E1's goods commission is 10 + 20 = 30, E2's item commission is 5, and E1 has no
            // times-card commission.
            Assert.Equal(new[] { 30m, 5m, 0m }, new[] { _info.GetRoyaltySaleGoods(month, "E1", year), _info.GetRoyaltyUnit(month, "E2", year, "S001"), _info.GetRoyaltyTimesCard(month, "E1", year) });
            // E1's 30 plus the -3 adjustment gives 27.
            Assert.Equal(27m, _info.GetRoyaltyTotalOfSegment1(_today.Year, _today.Month, _today.Year, _today.Month, "E1"));
            Assert.Equal(2, _info.SearchConsumptionRoyalty(_today, _today, "", "E1", "S001", "业绩补扣", false).Count);
            Assert.Equal(-3m, _info.SearchConsumptionRoyalty_RoyaltyAddAndSub(_today, _today, "业绩补扣", "E1").Single().MoneyOfRoyalty);
            // Only E3's commission on box G2 appears in the box-side search.
            Assert.Equal(new[] { "E3" }, _info.SearchConsumptionRoyaltyTH(_today, _today, "", "", "S001", "", false).Select(r => r.EmployeeCode));
            // The goods-side search returns E1's two G1 rows.
            Assert.Equal(2, _info.SearchConsumptionRoyaltySP(_today, _today, "", "", "S001", "", false).Count);

            Write(new RoyaltyMatter { Type = "商品", ShopCode = "S001", StartMoney = 0, EndMoney = 1000, RoyaltyRatio = 5 }, new RoyaltyMatter { Type = "商品", ShopCode = "S001", StartMoney = 1000.01m, EndMoney = 5000, RoyaltyRatio = 10 });
            // 500 falls in the 0–1000 band at 5 percent, giving 25; 2000 falls in the second band
            // at 10 percent, giving 200; 9000 matches no band and gives 0.
            Assert.Equal(new[] { 25m, 200m, 0m }, new[] { _info.GetRoyaltyMoney(500), _info.GetRoyaltyMoney(2000), _info.GetRoyaltyMoney(9000) });
        }

        [Fact]
        public void CardsGiftsAndTimesCardsOfATicketAreFound()
        {
            string code = TwoTickets()[0];
            ConsumptionInformation open = Line("办会员卡", "zsK9", 0);
            ConsumptionInformation fill = Line("充值", "K1", 300, order: "2");
            open.MemberCardCode = "zsK9";
            fill.MemberCardCode = "K1";
            // A third ticket with no commission: card zsK9 is opened for 0 and K1 is topped up by
            // 300.
            string gift = Sell(null, null, new[] { open, fill }, null);
            // Times card T9 with source "赠送项目" is linked to that third ticket.
            Write(new MemberCardInfo { Code = "zsK9", ShopCode = "S001" }, new MemberTimesCard { Code = "T9", ShopCode = "S001", ConsumptionCode = gift, Source = "赠送项目" });
            Assert.Equal("zsK9", new ConsumptionControl().GetMemberCardIsPresenter(gift, "S001"));
            Assert.Equal("T9", _info.TimesCardForMemberCardIsPresenter(gift, "S001").Code);
            // The first ticket has no linked times card, so the lookup returns null.
            Assert.Null(_info.TimesCardIsPresenter(code));

            Assert.Equal(new[] { "K1", "zsK9" }, _info.GetMemberCardList("M1", _today, _today).Select(c => c.Code));
            Assert.Equal(2, _info.getDisMemberCardConsumption("K1"));
            Assert.True(_info.GetIfHaveFillCardRecord("K1", code));
            Assert.False(_info.GetIfHaveFillCardRecord("K1", gift));
            // Follows K1 to its old card K0 and joins the two codes with a comma.
            Assert.Equal("K1,K0", _info.Recursion("K1"));

            // Times card T1 for M1 has 8 of its 10 uses left; its card type C1 maps to item type
            // D1, which the report filters on.
            Write(new MemberTimesCard { Code = "T1", MemberCode = "M1", CardTypeCode = "C1", CardTypeName = "美容卡", Sales = 1000, ShopCode = "S001", EndDate = _today.AddYears(1) },
                new MemberTimesCardItem { TimesCardCode = "T1", MemberCode = "M1", CardTypeName = "美容卡", UnitTypeCode = "U1", UnitTypeName = "U1名", AllTimes = 10, ResidualTimes = 8, ShopCode = "S001" },
                new CustomizationTimesCardInfo { Code = "C1", UnitTypeCode = "D1" });
            // Two service records of 100 each on separate tickets.
            foreach (string ticket in new[] { "ckxf1", "ckxf2" })
            {
                Write(new MemberTimesCardServiceMatter { TicketNum = ticket, ServiceStamp = "1", TimesCardCode = "T1", UnitCode = "U1", UnitName = "U1名", MemberNum = "M1", MemberName = "M1名", Price = 100, UnitSales = 100, ShopCode = "S001", MemberShopCode = "S001", AddDate = DateTime.Now });
            }
            // Only the first seven columns are compared: 2 × 100 = 200 spent, 2 services and 8
            // uses remaining. An empty shop filter gives the same row.
            Assert.Equal(new object[] { "M1", "M1名", "美容卡", "U1名", 200m, 2m, 8m }, Row(_info.GetMemberTimesCardConsumptionReport("M1", "S001", _today, _today, "D1")).Take(7));
            Assert.Equal(new object[] { "M1", "M1名", "美容卡", "U1名", 200m, 2m, 8m }, Row(_info.GetMemberTimesCardConsumptionReport("M1", "", _today, _today, "D1")).Take(7));
            Assert.Equal(new object[] { "M1", "M1名", "美容卡", "U1名", 200m, 2m }, Row(_info.GetMemberTimesCardConsumptionReport("M1", "S001", _today, _today, "", 1, 1)).Take(6));
        }

        [Fact]
        public void CommissionRatesPerConsumptionTypeAndPointsRecordsAreKept()
        {
            ConsumptionTypeRoyaltyControl rates = new ConsumptionTypeRoyaltyControl();
            // Two rate rows: a ratio of 12.5 for goods G1 and job J1, and a fixed 30 for a
            // times-card type and job J2.
            Assert.True(rates.SaveOrUpdate(new[] { new ConsumptionTypeRoyalty { ShopCode = "S001", ConsumptionType = "商品", Code = "G1", Name = "精油", JobCode = "J1", JobName = "美容师", Type = "销售", TypeCode = "D2", RoyaltyType = "比例", RoyaltyVale = 12.5m },
                new ConsumptionTypeRoyalty { ShopCode = "S001", ConsumptionType = "次卡", Name = "美容卡", JobCode = "J2", JobName = "顾问", Type = "销售", RoyaltyType = "固定", RoyaltyVale = 30 } }));
            Assert.Equal(12.5m, rates.Load("S001", "商品", "G1", "J1", "销售", "D2").Single().RoyaltyVale);
            Assert.Equal("J2", rates.Load1("S001", "次卡", "美容卡", "顾问", "").Single().JobCode);
            Assert.Single(rates.LoadJobcode("S001", "商品", "J1", "销售", "D2"));
            rates.DeleteJob("J1");
            // After DeleteJob removes job J1's rate, its job list is empty.
            Assert.Empty(rates.LoadJobList("J1"));

            // The namespace is written out because Logic and Model both have a type with this
            // name.
            XManager.Logic.MemberIntegralDetailInfo points = new XManager.Logic.MemberIntegralDetailInfo();
            Assert.True(points.Save(new XManager.Model.MemberIntegralDetailInfo { Ticket = "xf1", MemberCode = "M1", ShopCode = "S001", Integral = 15, AddDate = _today.AddDays(-3) }));
            points.Save(new XManager.Model.MemberIntegralDetailInfo { Ticket = "xf2", MemberCode = "M1", ShopCode = "S001", Integral = -5, AddDate = _today });
            // Newest first: xf2 from today comes before xf1 from three days earlier.
            Assert.Equal(new[] { "xf2", "xf1" }, points.LoadAll("", "S001", "M1", "", "").Select(d => d.Ticket));
            // A range covering only today keeps xf2 alone.
            Assert.Equal("xf2", points.LoadAll("", "", "M1", _today.ToString("yyyy-MM-dd"), _today.ToString("yyyy-MM-dd")).Single().Ticket);
        }
    }
}
