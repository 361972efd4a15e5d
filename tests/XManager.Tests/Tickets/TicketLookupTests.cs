/*
 * Tests the lookup, payment and commission queries of ConsumptionInfoControl against a database
 * seeded by TwoTickets, which every test calls first so that member M1 has two tickets in shop
 * S001. Some tests then write extra rows: a refund, commission adjustments, royalty rules or a box
 * goods record. Each assertion compares the control's answer with a total traced from the seeded
 * amounts. Helpers such as Line, Sell, Pay and Write are reached through the DatabaseTest base or
 * the static import of TicketTests.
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
    public class TicketLookupTests : DatabaseTest
    {
        /// <summary>
        /// xUnit builds a new class instance for each fact, so each test gets its own control.
        /// </summary>
        private readonly ConsumptionInfoControl _info = new ConsumptionInfoControl();
        /// <summary>
        /// Read once at construction, so every date-range query in a test uses the same day as both
        /// bounds.
        /// </summary>
        private readonly DateTime _today = DateTime.Today;
        /// <summary>
        /// Ticket codes returned by Sell in TwoTickets; they stay null until it runs.
        /// </summary>
        private string _a, _b;

        /// <summary>
        /// Ticket A, M1: goods G1 100 on card K1 (E1, 10) and item U1 50 (no commission), paid 100
        /// from the card and 50 owed; ticket B, M1: a top-up of K1 300 (E2, 6) paid in cash.
        /// </summary>
        private void TwoTickets()
        {
            StartShop();
            // Two lines for ticket A and the top-up for ticket B; only U1 gets an explicit order
            // value, "2", which places it second on ticket A.
            ConsumptionInformation g1 = Line("商品", "G1", 100), u1 = Line("项目", "U1", 50, order: "2"), fill = Line("充值", "K1", 300);
            // U1 is left without a card, so the card-filtered lookup in the first test returns G1
            // alone.
            g1.MemberCardCode = fill.MemberCardCode = "K1";
            // Commission is recorded only for G1, which is why U1 is the one line the
            // no-commission lookup returns; the 150 is paid as 100 plus 50.
            _a = Sell(null, null, new[] { g1, u1 }, new[] { TicketTests.Royalty(g1, "E1", 10) }, Pay("020", 100, "会员卡"), Pay("070", 50, "挂账"));
            // Ticket B is sold after A, so GetLastOne is expected to return it.
            _b = Sell(null, null, new[] { fill }, new[] { TicketTests.Royalty(fill, "E2", 6) }, Pay("010", 300, "现金"));
        }

        /// <summary>
        /// Turns one row of a raw IList result into an object array, converting long, int and
        /// double cells to decimal so they compare equal to decimal literals whatever numeric type
        /// the query returns; other cells pass through unchanged.
        /// </summary>
        private static object[] Row(IList rows, int i = 0) => ((object[])rows[i]).Select(v => v is long || v is int || v is double ? Convert.ToDecimal(v) : v).ToArray();

        [Fact]
        public void TicketLinesAreFoundByCodeLineMemberAndDay()
        {
            TwoTickets();
            ConsumptionInformation first = _info.Load(_a);
            Assert.Equal("G1", first.ConsumeGoodsCode);
            Assert.Null(_info.LoadNew(_a, "S002"));
            Assert.Equal(50m, _info.Load(_a, "项目", "U1").Sales);
            Assert.Equal(50m, _info.LoadConsumptionInformationPrice(_a, "U1").Sales);
            Assert.Equal("U1", _info.GetNoRoyaltyConsumptionInfoList(_a).Single().ConsumeGoodsCode);
            Assert.Equal("G1", ((ConsumptionInformation)_info.LoadConsumptionOne((int)first.Id)[0]).ConsumeGoodsCode);
            Assert.Equal(_b, _info.GetLastOne().ConsumptionCode);
            // Three lines in all (G1, U1 and the top-up); nothing is dated a minute from now, so
            // the count after that moment is 0.
            Assert.Equal(new[] { 3L, 0L }, new[] { _info.GetConsumptionCount(), _info.GetCountForAfterAddDate(DateTime.Now.AddMinutes(1)) });

            // The Where filter drops index 1, so the rest of the G1 row is compared: ticket, type,
            // name, number 1 and sales 100.
            Assert.Equal(new[] { _a, "商品", "G1名", "1", "100" }, _info.LoadList("商品", "M1").Single().Where((v, i) => i != 1));
            Assert.Equal(_b, _info.GetConsumptionData("M1", "S001").ConsumptionCode);
            Assert.Equal("G1", _info.getConsumptionInformation("K1,K2", _a, "M1").Single().ConsumeGoodsCode);
            Assert.Equal(new[] { _a, _b }, _info.GetConsumptionCodeList("M1", "S001").Cast<string>());
            // Row index 1 is expected to be ticket B with its 300 total, after ticket A.
            Assert.Equal(new object[] { _b, 300m }, Row(_info.GetConsumptionCodeListAndConsumpTotal("M1"), 1));
            Assert.Equal(_b, _info.LoadInitMemberCardList("", "M1", "S001").Single().ConsumptionCode);
            var region = _info.LoadConsumptionList("M1", _today, _today).Single();
            // One region row for M1 today: two tickets and 100 + 50 + 300 = 450 in sales.
            Assert.Equal(new object[] { "S001", 2L, 450m }, new object[] { region.ShopCode, region.Count, region.Sales });

            Assert.Single(_info.ConsumptionInfoByDate("充值", _today.Year, _today.Month, "S001"));
            // All three lines fall in today's range; the goods-and-item search drops the top-up
            // and leaves 2.
            Assert.Equal(3, _info.SearchConsumption(_today, _today).Count);
            Assert.Equal(2, _info.SearchConsumptionForGoodsAndUnitOnly(_today, _today, "S001").Count);
            Assert.Empty(_info.SearchConsumption(_today.AddDays(1), _today.AddDays(2), "S001"));
        }

        [Fact]
        public void PaymentsAreSplitIntoCardOwingAndReceivedMoney()
        {
            TwoTickets();
            // The refund of 40 on K1 is read back only by the refund-by-date lookup at the end of
            // this test.
            Write(new Refundment { CardCode = "K1", RefundmentMoney = 40, ShopCode = "S001", AddDate = DateTime.Now });

            Assert.Equal(100m, _info.GetConsumptionForPayMatter(_a).Money);
            Assert.Equal(new[] { 50m }, _info.GetConsumptionForPayMatterNewArr(_a, "S001").Select(p => p.Money));
            Assert.Equal(new[] { 50m }, _info.GetConsumptionForPayMatterNewSubs(_a, "S001").Select(p => p.Money));
            // The first call gives ticket A's 100 card part; the Sum variant gives 100 + 50 = 150.
            Assert.Equal(new[] { 100m, 150m }, new[] { _info.getPayTypeCodeByConsumptionCode(_a, "S001"), _info.getPayTypeCodeByConsumptionCodeSum(_a, "S001") });
            // The top-up amount 300 for ticket B, and 0 for ticket A, which has no top-up line.
            Assert.Equal(new[] { 300m, 0m }, new[] { _info.IsRecharge(_b), _info.IsRecharge(_a) });
            // Cells are normalised by Row: one owed entry worth 50 for M1.
            Assert.Equal(new object[] { 1m, 50m }, Row(_info.GetArrearageNumTotal("M1", "S001")));
            // Only ticket B matches the by-date pay lookup, carrying 300 in sales and 300 paid.
            var fill = _info.ConsumptionForPayMatterByDate(_today, "S001").Single();
            Assert.Equal(new object[] { _b, "K1", 300m, "现金", 300m }, new object[] { fill.ConsumptionCode, fill.MemberCardCode, fill.Sales, fill.PayTypeName, fill.Money });
            Assert.Equal(new object[] { "K1", 300m }, Row(_info.GetFillCardMoney("M1")));
            Assert.Equal(40m, _info.SeachRefundmentByDate(_today, "S001").Single().RefundmentMoney);
        }

        [Fact]
        public void CommissionRowsAreFoundResetAndTotalled()
        {
            TwoTickets();
            // An adjustment of -3 for E1 of kind "业绩补扣" on ticket bk1, plus a times-card service
            // row for E3 on ticket ck1, feed the searches below.
            Write(new ConsumptionRoyalty { ConsumptionCode = "bk1", ConsumptionName = "业绩补扣", EmployeeCode = "E1", MoneyOfRoyalty = -3, ShopCode = "S001", AddDate = DateTime.Now },
                new MemberTimesCardServiceMatter { TicketNum = "ck1", ServiceStamp = "1", EmployeeNum = "E3", EmployeeName = "E3名", ShopCode = "S001", AddDate = DateTime.Now });

            Assert.Single(_info.LoadConsumptionRoyaltyList("商品", "M1", "G1"));
            Assert.Empty(_info.LoadConsumptionRoyaltyList("商品", "M1", "K1"));
            Assert.Empty(_info.LoadConsumptionRoyaltyListByShopCode("", "M1", "", "S002"));
            Assert.Single(_info.GetConsumptionRoyaltyList(_a, 1, "G1", "商品"));
            Assert.Empty(_info.GetConsumptionRoyaltyList("S002", _a, 1, "G1", "商品"));
            Assert.Equal(10m, _info.LoadRoyalty(_a, "E1", "S001").MoneyOfRoyalty);
            Assert.Equal("E2", _info.LoadRoyaltyConsumptionCode(_b, "S001").EmployeeCode);
            Assert.Equal(new object[] { "E1", "E1名" }, Row(_info.GetArrearageEmployeeList(_a, "S001")));
            Assert.Equal(new object[] { "E3", "E3名" }, Row(_info.GetPOTimesCardServerEmployeeList("ck1", "1", "S001")));
            // The reverse of insertion order: bk1, written last, comes before B and then A.
            Assert.Equal(new[] { "bk1", _b, _a }, _info.GetELROLINRoyaltyInfo().Select(r => r.ConsumptionCode));
            // With kind "业绩补扣", E1's search returns the 10 on G1 and the -3 adjustment; with an
            // empty kind only the 10 is left.
            Assert.Equal(new[] { 10m, -3m }, _info.SearchConsumptionRoyaltyAPP(_today, _today, "", "E1", "S001", "业绩补扣").Select(r => r.MoneyOfRoyalty));
            Assert.Equal(2, _info.SearchConsumptionRoyaltyAPP(_today, _today, "", "E1").Count);
            Assert.Equal(new[] { 10m }, _info.SearchConsumptionRoyaltyAPP(_today, _today, "", "E1", "S001", "").Select(r => r.MoneyOfRoyalty));
            Assert.Equal("G1", _info.SearchConsumptionRoyaltySPAPP(_today, _today, "", "", "S001", "").Single().ConsumeGoodsCode);
            // No box goods exist yet, so the box-side search is empty.
            Assert.Empty(_info.SearchConsumptionRoyaltyTHAPP(_today, _today, "", "", "S001", ""));
            Write(new RoyaltyMatter { Type = "商品", ShopCode = "S001", StartMoney = 500 }, new RoyaltyMatter { Type = "商品", ShopCode = "S001", StartMoney = 0 }, new RoyaltyMatter { Type = "商品", ShopCode = "S002" },
                new RoyaltyKind { ShopCode = "S001", GoodsRoyaltyTypeCode = "K" });
            // Only the two S001 rules come back, ordered by StartMoney: 0, then 500.
            Assert.Equal(new[] { 0m, 500m }, _info.GetRoyaltyMatter("S001").Select(m => m.StartMoney));
            Assert.Equal("K", _info.GetRoyaltykind("S001").Single().GoodsRoyaltyTypeCode);

            string month = _today.Month.ToString("00"), year = _today.Year.ToString();
            // E2 earned 6 on the top-up and no card royalty; the month total is 10 + 6 - 3 = 13,
            // and the same 13 falls inside a window of one hour either side of now.
            Assert.Equal(new[] { 6m, 0m, 13m, 13m }, new[] { _info.GetRoyaltySaving(month, "E2", year, "S001"), _info.GetMemberCardRoyalty(month, "E2", year),
                _info.GetRoyaltyTotalOfSegment(_today.Year, _today.Month), _info.GetLaatRoyalty(DateTime.Now.AddHours(-1), DateTime.Now.AddHours(1)) });

            TotalRoyalty total = new TotalRoyalty { EmployeeCode = "E3", TheYear = year, TheMonth = month, ShopCode = "S001", SellGoodsRoyalty = 4 };
            ConsumptionRoyalty instead = TicketTests.Royalty(_info.Load(_a), "E3", 4);
            instead.ConsumptionCode = _a;
            Assert.True(_info.ResetRoyalty(_a, new[] { instead }, 1, new[] { total }));
            Assert.Equal("E3", ((ConsumptionRoyalty)_info.GetConsumptionRoyaltyList(_a, 1, "G1", "商品").Cast<object>().Single()).EmployeeCode);
            Assert.Equal(4m, _info.GetTotalRoyalty(month, "E3", year, "S001").Single().SellGoodsRoyalty);
        }

        [Fact]
        public void AppBoxAndGoodsCommissionTakesTheOrdinaryRowsAndOneSupplementKind()
        {
            TwoTickets();
            // B1 is marked as a box, so its rows belong to the box-side search.
            Write(new GoodsInfo { Code = "B1", IsBox = true, ShopCode = "S001" });
            // Five rows for E1 on ticket bk2: a box row of 8, then each adjustment kind once on G1
            // and once on box B1.
            foreach (var bk in new[] { ("套盒", "B1", 8m), ("业绩补扣", "G1", -1m), ("提成补扣", "G1", -2m), ("业绩补扣", "B1", -3m), ("提成补扣", "B1", -4m) })
            {
                Write(new ConsumptionRoyalty { ConsumptionCode = "bk2", ConsumptionName = bk.Item1, ConsumptionType = "商品", ConsumeGoodsCode = bk.Item2, EmployeeCode = "E1", MoneyOfRoyalty = bk.Item3, ShopCode = "S001", AddDate = DateTime.Now });
            }
            // On the goods side, the chosen kind keeps the 10 on G1 and that kind's G1 row (-1);
            // box rows and the other kind are left out.
            Assert.Equal(new[] { 10m, -1m }, _info.SearchConsumptionRoyaltySPAPP(_today, _today, "", "E1", "S001", "业绩补扣").Select(r => r.MoneyOfRoyalty));
            // On the box side, the chosen kind keeps the box row (8) and that kind's B1 row (-4).
            Assert.Equal(new[] { 8m, -4m }, _info.SearchConsumptionRoyaltyTHAPP(_today, _today, "", "E1", "S001", "提成补扣").Select(r => r.MoneyOfRoyalty));
        }
    }
}
