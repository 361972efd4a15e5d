/*
 * Checks member-card, times-card and sales reports over two sample tickets sold today. TwoTickets
 * seeds cards, levels, members, units and goods, then sells both tickets and links a times card to
 * the second. Report rows are untyped arrays, so Row converts their numbers to decimal before they
 * are compared. The times-card test also cancels one usage and checks that cancelled usages are
 * left out while a reversing row is written.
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
    public class CardAndSalesReportTests : DatabaseTest
    {
        private readonly ConsumptionInfoControl _info = new ConsumptionInfoControl();
        private readonly DateTime _today = DateTime.Today;
        /// <summary>
        /// Ticket codes returned by Sell in TwoTickets, used to check report columns and times-card
        /// links.
        /// </summary>
        private string _a, _b;

        /// <summary>
        /// Ticket A, M1 (man): goods G1 (department D2) 100 at 80% on card K1 (E1) and item U1
        /// (department D1, series X1) 50 (E2). Ticket B, M2 (woman): times card T9 200 on the gift card
        /// zsK2 (E1), which came with T9 given. K1 and zsK2 are of level L1 (card department D9).
        /// </summary>
        private void TwoTickets()
        {
            StartShop();
            Write(new MemberCardInfo { Code = "K1", MemberCode = "M1", ShopCode = "S001", MemberCardTypeCode = "L1" }, new MemberCardInfo { Code = "zsK2", MemberCode = "M2", ShopCode = "S001", MemberCardTypeCode = "L1" },
                new MemberCardLevelSetup { Code = "L1", ShopCode = "S001", DepartmentForCardCode = "D9" }, new MemberInfo { MemberNum = "M1", Sex = "1", ShopCode = "S001" }, new MemberInfo { MemberNum = "M2", Sex = "0", ShopCode = "S001" },
                new UnitInfo { Code = "U1", ShopCode = "S001", UnitTypeCode = "D1", UnitSeriesCode = "X1" }, new GoodsInfo { Code = "G1", ShopCode = "S001", TypeCode = "D2" });
            ConsumptionInformation g1 = Line("商品", "G1", 100), u1 = Line("项目", "U1", 50, order: "2"), t9 = Line("办次卡", "T9", 200, "M2");
            g1.Discount = 0.8m;
            g1.MemberCardCode = "K1";
            t9.MemberCardCode = "zsK2";
            _a = Sell(null, null, new[] { g1, u1 }, new[] { TicketTests.Royalty(g1, "E1", 10), TicketTests.Royalty(u1, "E2", 5) }, Pay("020", 150));
            _b = Sell(null, null, new[] { t9 }, new[] { TicketTests.Royalty(t9, "E1", 20) }, Pay("020", 200));
            // The times card is written after the sale so that it can be tied to ticket B's code.
            // Its Source is what TimesCardIsPresenter looks for.
            Write(new MemberTimesCard { Code = "T9", MemberCode = "M2", ShopCode = "S001", ConsumptionCode = _b, Source = "赠送项目" });
        }

        /// <summary>
        /// Report cells may come back as long, int or double depending on the column. Converting
        /// them to decimal lets one expected array such as 1m and 200m match them; other values
        /// pass unchanged.
        /// </summary>
        private static object[] Row(IList rows, int i = 0) => ((object[])rows[i]).Select(v => v is long || v is int || v is double ? Convert.ToDecimal(v) : v).ToArray();

        [Fact]
        public void CardsUsedOnTicketsAreListedAndReported()
        {
            TwoTickets();
            // The last argument is a card-department list. D9, the level's department, matches,
            // while "D8,D7" matches nothing.
            Assert.Equal(new[] { "K1" }, _info.NGetMemberCardList("M1", _today, _today, "D9").Select(c => c.Code));
            Assert.Empty(_info.NGetMemberCardList("M1", _today, _today, "D8,D7"));
            // With a shop code, both cards used in S001 are listed. They are sorted here because
            // the order is not asserted.
            Assert.Equal(new[] { "K1", "zsK2" }, _info.NGetMemberCardList("", _today, _today, "S001", "").Select(c => c.Code).OrderBy(c => c));
            Assert.Empty(_info.NGetMemberCardList("", _today, _today, "S002", ""));
            Assert.Equal(new[] { "K1", "zsK2" }, _info.getMemberCardCode("", _today, _today).Cast<string>());
            Assert.Equal("G1", _info.GetMemberCardConsumptionList("K1", _today, _today).Single().ConsumeGoodsCode);
            // K1 appears on one consumption line, the G1 line.
            Assert.Equal(1, _info.getMemberCardConsumption("K1"));

            Assert.Equal(new object[] { "M2", "M2名", "zsK2", null, 1m, 200m }, Row(_info.GetMemberCardConsumptionReport1("", "S001", _today, _today, "L1", "办次卡", "")));
            // The two flags pick the gift card zsK2 or the other cards, K1. With both false,
            // nothing is returned.
            Assert.Equal("zsK2", Row(_info.GetMemberCardConsumptionReport2("", "S001", _today, _today, "", "", "", true, false)).ElementAt(2));
            Assert.Equal("K1", Row(_info.GetMemberCardConsumptionReport2("", "S001", _today, _today, "", "", "", false, true)).ElementAt(2));
            Assert.Empty(_info.GetMemberCardConsumptionReport2("", "S001", _today, _today, "", "", "", false, false));
            Assert.Equal("zsK2", Row(_info.GetMemberCardBuyTimesReport("", "S001", _today, _today, "", "")).ElementAt(2));
            // The Where clause keeps columns 0, 2, 4, 6, 7 and 9. Since the sequences must match
            // in length, the row has exactly ten columns. The money is 100, not the discounted 80.
            Assert.Equal(new object[] { _a, "M1", "K1", "商品", "G1名", 100m }, Row(_info.NewGetMemberCardConsumptionDatial(_today, _today, "S001", "L1", "商品", "M1")).Where((v, i) => i == 0 || i == 2 || i == 4 || i > 5 && i != 8));
            // The last argument 1 finds T9, the card given with ticket B, and 2 finds nothing.
            Assert.Equal("T9", _info.TimesCardIsPresenter(_b, "S001", 1).Code);
            Assert.Null(_info.TimesCardIsPresenter(_b, "S001", 2));
        }

        [Fact]
        public void TimesCardUsesLeaveOutCancelledOnes()
        {
            TwoTickets();
            // Builds a usage of T9 worth 20, keyed by the ticket code given.
            MemberTimesCardServiceMatter Use(string ticket) => new MemberTimesCardServiceMatter { TicketNum = ticket, TimesCardCode = "T9", UnitCode = "U1", MemberNum = "M2", UnitSales = 20, ShopCode = "S001", MemberShopCode = "S001", AddDate = DateTime.Now };
            MemberTimesCardServiceMatter kept = Use("ck1"), voided = Use("ck2");
            Write(kept, voided);
            // Only the list of times-card usages is passed to the cancellation; every other list
            // is null.
            Assert.True(_info.BillCancellation(null, null, null, null, null, null, null, null, null, null, null, null, null, new[] { voided }, null, null, null));

            Assert.Equal(new[] { 1, 1 }, new[] { _info.GetTimesCardChangeInfoNum("ck2"), _info.GetCrossTimesCardChangeInfoNum("T9", "S001", _today.ToString("yyyy-MM-dd")) });
            // The cancelled usage ck2 is left out, so only ck1 remains.
            Assert.Equal("ck1", ((MemberTimesCardServiceMatter)_info.GetTimesCardConsumptionDatas("M2", "S001", 5).Cast<object>().Single()).TicketNum);
            // Three rows for today: the kept usage, the cancelled one and the reversing row
            // checked next.
            Assert.Equal(3, _info.GetTimesCardServiceMatter(_today, _today, "S001").Count);
            // Cancellation adds a row whose ticket is the cancelled one with "-" appended,
            // carrying the negated sales: 20 becomes -20.
            Assert.Equal(-20m, _info.GetTimesCardServiceMatter("ck2-", "S001").Single().UnitSales);
        }

        [Fact]
        public void SalesReportsFilterByDiscountItemEmployeeAndSex()
        {
            TwoTickets();
            string day = _today.ToString("yyyy-MM-dd");
            Assert.Equal("G1", _info.GetTakeoutGoods("S001", day, day).Single().ConsumeGoodsCode);
            // G1 was sold at 0.8. A bound of 0.9 includes it, and the range 0.5 to 0.7 excludes
            // it.
            Assert.Single(_info.GetTakeoutGoods("S001", 0.9m));
            Assert.Empty(_info.GetTakeoutGoods("S001", 0.5m, 0.7m));
            Assert.Equal(new object[] { "M1", "M1名", "U1", "U1名", 1m, 50m }, Row(_info.GetProjectList(_today, _today, "M1", "", RunTimeData.Instance.LocalShop, null, null)));
            // Filtering by unit type D7 finds nothing, because U1 is of type D1.
            Assert.Empty(_info.GetProjectList(_today, _today, "", "", null, null, new UnitType { Code = "D7" }));
            Assert.Equal(2, _info.ConsumptionList(_today, _today, "", "", "E2", "S001").Count);
            Assert.Equal("U1", ((ConsumptionInformation)_info.ConsumptionList(_today, _today, "D1", "", "", "S001")[0]).ConsumeGoodsCode);
            Assert.Equal("M1", _info.GetTopRecord(_today, _today, "S001", "D2", "商品").Single().MemberCode);

            // For sex "1" (M1's tickets), employees come ordered by money descending: E1 with G1's
            // 100, then E2 with U1's 50.
            Assert.Equal(new object[] { "E1", "E1名", 100m, "E2", "E2名", 50m }, Row(_info.GALNETIAManFemaleMoneyOrderReport("1", _today, _today)).Concat(Row(_info.GALNETIAManFemaleMoneyOrderReport("1", _today, _today), 1)));
            // For sex "0", only ticket B counts, so E1 has one sale.
            Assert.Equal(new object[] { "E1", "E1名", 1m }, Row(_info.GALNETIAManFemaleQuantityOrderReport("0", "E1", _today, _today)));
            // With no series filter, E1's money adds up over both tickets: 100 + 200 = 300.
            Assert.Equal(new object[] { "E1", "E1名", 300m }, Row(_info.GALNETIAManTROrderReport("", _today, _today)));
            // Series X1 holds only U1, so only E2's 50 remains.
            Assert.Equal(new object[] { "E2", "E2名", 50m }, Row(_info.GALNETIAManTROrderReport("X1", "S001", _today, _today)));
        }
    }
}
