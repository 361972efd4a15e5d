/*
 * Tests the sale and service performance lookups on tickets sold through the TicketTests helpers.
 * It covers consumption codes found per kind of line, employee and job, each ticket's lines loaded
 * with their share of the takings, repayment rows of each kind, and stored performance and earning
 * results. Category P1 is set up with Cover to decide which items its loads include. The strings
 * built by Parts let one assertion check the line shares, the number of pay types and the credited
 * employees at once.
 */
using System;
using System.Linq;
using Xunit;
using XManager.Logic;
using XManager.Logic.EmployeeServicePerformanceEarningTotal;
using XManager.Model;
using XManager.Model.EmployeeServicePerformanceEarningTotal;
using XManager.Tests.Tickets;
using static XManager.Tests.Tickets.TicketTests;

namespace XManager.Tests.Performance
{
    /// <summary>
    /// Ticket parts of the kinds PerformanceTests does not sell, and lookups no run reads back.
    /// </summary>
    public class TicketPartTests : DatabaseTest
    {
        /// <summary>
        /// The controls take dates as yyyy-MM-dd strings; tomorrow gives a range with no data.
        /// </summary>
        private static readonly string Today = DateTime.Today.ToString("yyyy-MM-dd"), Tomorrow = DateTime.Today.AddDays(1).ToString("yyyy-MM-dd");
        private readonly SalePerformanceControl _sale = new SalePerformanceControl();
        private readonly ServicePerformanceControl _service = new ServicePerformanceControl();

        private static void Cover(string type, string kind, string item)
        {
            // Puts one item into category P1 for a sale or service kind; loads for P1 then include
            // lines with that item code.
            Assert.True(new SaleAndServiceCulationContainItemsControl().SaveList(new[] { new SaleAndServiceCulationContainItems { Code = "P1", Type = type, Item = kind, ItemCode = item, ShopCode = "S001" } }));
        }

        private static string Parts(FullyConsumptionTicket ticket)
        {
            // Shares print with at most two decimals, for example 0.43.
            return string.Join(" ", ticket.ConsumptionList.Select(c => c.ConsumeGoodsCode + ":" + c.Sales.ToString("0.##"))) + " / " + ticket.PayTypeList.Count + " / " + string.Join(",", ticket.RoyaltyList.Select(r => r.EmployeeCode));
        }

        private static MemberData Member()
        {
            Write(new MemberData { MemberCode = "M1", ShopCode = "S001" });
            // Reloads the member through ArrearageControl so Sell gets it as read from the
            // database.
            return new ArrearageControl().SerOnememberdate("M1");
        }

        [Fact]
        public void CardAndBoxSalesAreFoundByEmployeeAndPostAndLoadedByKind()
        {
            StartShop();
            Cover("销售", "套盒", "B1");
            ConsumptionInformation card = Line("办会员卡", "K9", 300), times = Line("办次卡", "T9", 200, order: "2"), box = Line("套盒", "B1", 100, order: "3"), other = Line("套盒", "B2", 100, order: "4");
            ConsumptionRoyalty seller = TicketTests.Royalty(card, "0001", 0);
            // The job code lets the member-card search be narrowed by post: J1 finds the ticket,
            // J2 does not.
            seller.JobCode = "J1";
            // Lines total 300 + 200 + 100 + 100 = 700, matching the two payments of 400 and 300.
            string code = Sell(Member(), null, new[] { card, times, box, other }, new[] { seller, TicketTests.Royalty(times, "0001", 0), TicketTests.Royalty(box, "0002", 0), TicketTests.Royalty(other, "0002", 0) }, Pay("010", 400, "现金"), Pay("020", 300, "会员卡"));

            Assert.Equal(new[] { code }, _sale.GetConsumptionCodeMemberCard(Today, Today, "0001", "J1", "S001").Cast<string>());
            Assert.Empty(_sale.GetConsumptionCodeMemberCard(Today, Today, "0001", "J2", "S001"));
            // Empty employee and job codes do not narrow the search.
            Assert.Equal(new[] { code }, _sale.GetConsumptionCodeTimesCard(Today, Today, "", "", "S001").Cast<string>());
            Assert.Equal(new[] { code }, _sale.GetConsumptionCodeBox(Today, Today, "0002", "", "S001").Cast<string>());
            Assert.Empty(_sale.GetConsumptionCodeBox(Tomorrow, Tomorrow, "", "", "S001"));

            // Each line's share of the 700 ticket; boxes only when the category covers them.
            FullyConsumptionTicket ticket = new FullyConsumptionTicket(code, "S001");
            // The card's 300 of 700 is 0.4286, printed 0.43; the times card's 200 gives 0.29 and
            // the covered box B1's 100 gives 0.14, while the uncovered B2 is left out.
            Assert.Equal("K9:0.43 / 2 / 0001,0001,0002,0002", Parts(ticket.LoadSaleMemberCardConsumptionFully("P1")));
            Assert.Equal("T9:0.29 / 2 / 0001,0001,0002,0002", Parts(ticket.LoadSaleTimesCardConsumptionFully("P1")));
            Assert.Equal("B1:0.14 / 2 / 0001,0001,0002,0002", Parts(ticket.LoadSaleBoxConsumptionFully("P1")));
            // P2 covers nothing, so the load yields no lines, no pay types and no royalties.
            Assert.Equal(" / 0 / ", Parts(new FullyConsumptionTicket(code, "S001").LoadSaleBoxConsumptionFully("P2")));
        }

        [Fact]
        public void RepaymentsOfEachKindAreLoadedFromTheirCommissionRows()
        {
            StartShop();
            Cover("销售", "项目", "U1");
            Cover("销售", "套盒", "B1");
            Cover("服务", "项目", "U1");
            string[] kinds = { "项目:U1", "充值:K1", "办次卡:T9", "办会员卡:K9", "套盒:B1" };
            // Five repayments on ticket qk001, one per kind, with commission prices 20, 40, 60, 80
            // and 100.
            for (int i = 0; i < kinds.Length; i++)
            {
                string[] kind = kinds[i].Split(':');
                ConsumptionForPayMatter pay = Pay("010", 300, "现金");
                pay.ConsumptionCode = "qk001";
                new PremiumRoyaltyDeductionControl().SavePremiumRoyalty(new PremiumRoyaltyDeduction { ArrearageTicket = "qk001", EmployeeCode = "0001", TypeName = "业绩补扣", Money = 1, ShopCode = "S001", HappenDate = DateTime.Now },
                    new ConsumptionRoyalty { ConsumptionCode = "qk001", ConsumptionType = kind[0], ConsumeGoodsCode = kind[1], ConsumptionOrder = "1", EmployeeCode = "0001", Price = 20 * (i + 1), ShopCode = "S001", AddDate = DateTime.Now },
                    i == 0 ? new[] { pay } : null, "还款");
            }

            foreach (var codes in new[] { _sale.GetConsumptionCodeArrearsUnit(Today, Today, "0001", "", "S001"), _sale.GetConsumptionCodeArrearsFillCard(Today, Today, "0001", "", "S001"),
                _sale.GetConsumptionCodeArrearsTimesCard(Today, Today, "", "", "S001"), _sale.GetConsumptionCodeArrearsMemberCard(Today, Today, "0001", "", "S001"), _sale.GetConsumptionCodeArrearsBox(Today, Today, "0001", "", "S001") })
            {
                // Each kind's search finds the one repayment ticket.
                Assert.Equal("qk001", codes.Cast<string>().Single());
            }
            Assert.Empty(_sale.GetConsumptionCodeArrearsUnit(Tomorrow, Tomorrow, "0001", "", "S001"));

            // Each repaid line's share of the 300 repaid, with the staff credited for that kind.
            FullyConsumptionTicket ticket = new FullyConsumptionTicket("qk001", "S001");
            // Shares are the commission price over the 300 repaid: 20/300 = 0.0667 prints 0.07,
            // 40/300 gives 0.13, 60/300 gives 0.2, 80/300 gives 0.27 and 100/300 gives 0.33.
            Assert.Equal("U1:0.07 / 1 / 0001", Parts(ticket.LoadSaleArrearsUnitConsumptionFully("P1")));
            Assert.Equal("K1:0.13 / 1 / 0001", Parts(ticket.LoadSaleTArrearsRechargeConsumptionFully("P1")));
            Assert.Equal("T9:0.2 / 1 / 0001", Parts(ticket.LoadSaleTArrearsTimesCardConsumptionFully("P1")));
            Assert.Equal("K9:0.27 / 1 / 0001", Parts(ticket.LoadSaleArrearsMemberCardConsumptionFully("P1")));
            Assert.Equal("B1:0.33 / 1 / 0001", Parts(ticket.LoadSaleArrearsBoxConsumptionFully("P1")));
            // The service repayment load for U1 relies on the 服务 cover of U1 and gives the same
            // 0.07 share.
            Assert.Equal("U1:0.07 / 1 / 0001", Parts(new FullyConsumptionTicket("qk001", "S001").LoadServiceArrearsUnitConsumptionFully("P1")));
        }

        [Fact]
        public void ServiceLookupsReadTheTicketAndTheStoredResults()
        {
            StartShop();
            ConsumptionInformation item = Line("项目", "U1", 100), second = Line("项目", "U1", 50, order: "2"), topUp = Line("充值", "K1", 300, order: "3");
            ConsumptionRoyalty turn = TicketTests.Royalty(second, "0002", 0);
            // Setting TurnOrAppoint to 0 marks the second service as a turn service.
            turn.TurnOrAppoint = 0;
            string code = Sell(Member(), null, new[] { item, second, topUp }, new[] { TicketTests.Royalty(item, "0001", 0), turn, TicketTests.Royalty(topUp, "0002", 0) }, Pay("010", 400, "现金"), Pay("020", 50, "会员卡"));
            // A times-card service record and a customized times-card price are written directly
            // for the lookups below.
            Write(new MemberTimesCardServiceMatter { TicketNum = "ck1", ServiceStamp = "1", TimesCardCode = "T1", EmployeeNum = "0002", UnitCode = "U1", ShopCode = "S001", ServiceTime = DateTime.Now },
                new CustomizationTimesCardMatter { TimesCardCode = "C1", UnitCode = "U1", Price = 80 });

            Assert.Equal(2, _service.GetConsumptionInfo(code, "U1").Count);
            // The sale amount is picked by item code and line order: the second U1 line, 50.
            Assert.Equal(50m, _service.GetSales(code, "U1", "2"));
            Assert.Equal(new[] { "010 400", "020 50" }, _service.GetConsumptioniPayTypePart(code).Select(p => p.PayTypeCode + " " + p.Money.ToString("0")));
            // GetPayMoney returns one row per payment; row 1 is the card payment as code, name and
            // amount.
            Assert.Equal("020 会员卡 50", string.Join(" ", ((object[])_service.GetPayMoney(code)[1]).Select(v => string.Format("{0:0.##}", v))));
            Assert.Equal("0002", _service.GetServiceEmployee(code, "K1").Cast<string>().Single());
            // The top-up's royalty for 0002 is the only fill-sale row and is read as appointed
            // (点排).
            Assert.Equal("K1 0002 点排", _service.GetFillSaleConsumptionRoyaltPart(code).Select(r => r.ConsumeGoodsCode + " " + r.EmployeeCode + " " + r.IsAppoint).Single());
            Assert.Equal(new[] { "0001", "0002", "0002" }, _sale.GetConsumptionRoyaltPart(code).Select(r => r.EmployeeCode));
            // Appointed (1) and turn (0) services: only service lines count, not the top-up.
            Assert.Equal(new[] { 1, 0, 1 }, new[] { _service.GetEmployeeTurnOrAppointNum("0001", Today, Today, "1"), _service.GetEmployeeTurnOrAppointNum("0002", Today, Today, "1"), _service.GetEmployeeTurnOrAppointNum("0002", Today, Today, "0") });
            // Tomorrow has no services, so the count is 0.
            Assert.Equal(0, _service.GetEmployeeTurnOrAppointNum("0001", Tomorrow, Tomorrow, "1"));
            ServiceMatterPart matter = _sale.GetServiceMatter("ck1").Single();
            Assert.Equal("ck1 1 T1 0002 U1", string.Join(" ", matter.TicketNum, matter.ServiceStamp, matter.TimeCardCode, matter.EmployeeCode, matter.UnitCode));
            Assert.Equal(80m, _service.GetCustomizationTimesCardMatter("C1").Price);

            _service.Save(new ServicePerformance { Code = "P1", Name = "服务业绩" });
            Assert.Equal("服务业绩", _service.GetServicePerformanceByCode("P1").Name);
            Assert.Equal("P1", _sale.GetServicePerformance().Single().Code);
            _service.SaveResult(new[] { new PerformanceResult { 类别编号 = "P1", 服务员工编号 = "0001", 职位业绩额 = "10" } });
            _service.SaveEarningResult(new[] { new EarningResult { 类别编号 = "P1", 服务员工编号 = "0001", 提成额 = "2" } });
            new PerformanceCalculationControl().SaveEarningResult(new[] { new SelaEarningResult { 类别编号 = "P1", 销售员工编号 = "0001", 消费内容 = "护理", 提成额 = "3" }, new SelaEarningResult { 类别编号 = "P1", 销售员工编号 = "0001", 消费内容 = "精油", 提成额 = "4" } });
            // Sale earnings are filtered by content: of 护理 and 精油, only 护理's 3 matches.
            Assert.Equal("3", _sale.GetServiceEarningDetailsNum("P1", "0001", "护理").Cast<SelaEarningResult>().Single().提成额);
            // TruncateTabel empties the performance results but leaves earnings, so 0001 still has
            // 2 in P1.
            _service.TruncateTabel();
            Assert.Empty(_service.GetPerforMance());
            Assert.Equal(2m, _service.GetEarning("0001", "P1"));
            // TruncateTabel1 empties the earnings, after which GetEarning gives 0.
            _service.TruncateTabel1();
            Assert.Equal(0m, _service.GetEarning("0001", "P1"));
        }
    }
}
