/*
 * Builds a shop in the test database and checks how sales and service performance schemes turn
 * tickets into per-employee performance rows and commission. Start sets up two employees whose
 * posts share category P1 60/40. Rate and Rule add per-item rates and banded rules, and Sale or
 * Service then writes tickets and returns a computer. Compute must run before ComputeEarning,
 * because commission is worked out from the performance rows that Compute writes. The tests read
 * those rows back through the controls as joined strings, so each expected figure traces back to
 * the payment-method weights in the scheme.
 */
using System;
using System.Collections;
using System.Linq;
using Xunit;
using XManager.Logic;
using XManager.Logic.EmployeeServicePerformanceEarningTotal;
using XManager.Model;
using XManager.Model.EmployeeServicePerformanceEarningTotal;
using XManager.Tests.Employees;
using XManager.Tests.Goods;
using XManager.Tests.Royalty;
using XManager.Tests.Tickets;

namespace XManager.Tests.Performance
{
    /// <summary>
    /// Employees 0001 (job J1, post 001) and 0002 (J2, post 002) share a line 60/40 in category P1,
    /// which covers goods G1 and item U1. Bands: up to 49 at 5%, from 50 at 10%.
    /// </summary>
    public class PerformanceTests : DatabaseTest
    {
        /// <summary>
        /// Date text for today, used as both ends of each computer's range so that only tickets
        /// written during the test fall inside it.
        /// </summary>
        private static readonly string Today = DateTime.Today.ToString("yyyy-MM-dd");
        /// <summary>
        /// Set by Start and reused by every later sale, so every ticket belongs to member M1 of
        /// shop S001.
        /// </summary>
        private MemberData _member;

        /// <summary>
        /// Must run first in every test. It opens shop S001, hires 0001 and 0002 in jobs J1 and J2,
        /// and gives them posts 001 and 002 sharing group 组合1 at 60 and 40. It then puts goods G1
        /// and item U1 into category P1 for the given kind, 销售 or 服务.
        /// </summary>
        private void Start(string type)
        {
            StartShop();
            EmployeeControlTests.Hire("甲", job: "J1");
            EmployeeControlTests.Hire("乙", job: "J2");
            new SelaEmployeeJobInFoContorl().SaveList(PostAndSetupTests.Post(type, "J1", "001"));
            new SelaEmployeeJobInFoContorl().SaveList(PostAndSetupTests.Post(type, "J2", "002"));
            new SelaEmployeeJobPerformanceSetupContorl().SaveList(PostAndSetupTests.Share("组合1", "001", "60", type));
            new SelaEmployeeJobPerformanceSetupContorl().SaveList(PostAndSetupTests.Share("组合1", "002", "40", type));
            // Each "kind-code" string is split on the dash into Item and ItemCode, so "商品-G1"
            // gives 商品 and G1.
            Assert.True(new SaleAndServiceCulationContainItemsControl().SaveList(new[] { "商品-G1", "项目-U1" }
                .Select(c => new SaleAndServiceCulationContainItems { Code = "P1", Type = type, Item = c.Split('-')[0], ItemCode = c.Split('-')[1], ShopCode = "S001" }).ToList()));
            TicketTests.Write(_member = new MemberData { MemberCode = "M1", ShopCode = "S001" });
        }

        /// <summary>
        /// Sets both the general rate and the appointed rate to value, while the turn rate keeps
        /// its own figure, which defaults to 5; the service tests rely on this to tell appointed
        /// work (20) from turn work (5).
        /// </summary>
        private static void Rate(string kind, string code, string job, string type, string mode, decimal value, decimal turn = 5)
        {
            Assert.True(new ConsumptionTypeRoyaltyControl().Save(new ConsumptionTypeRoyalty { ShopCode = "S001", ConsumptionType = kind, Code = code, JobCode = job, Type = type, TypeCode = "P1", RoyaltyType = mode, RoyaltyVale = value, RoyaltyAppoint = value, RoyaltyTurn = turn }));
        }

        /// <summary>
        /// Every rule uses the bands 0-49 at 5 and 50-1000 at 10. The special codes go to
        /// SpecialGoods for 销售 and to SpecialUnit for 服务, and are blank otherwise.
        /// </summary>
        private static void Rule(string type, string job, string mode, string special = "")
        {
            Assert.True(new EmployeeServiceRoyaltySetControl().Save(new[] { new EmployeeServiceRoyaltySetInfo { ShopCode = "S001", PerformanceCode = "P1", JobCode = job, Type = type, RoyaltyTypeName = mode, RoyaltyRatio = "0-49,5;50-1000,10;",
                PointRatioOrNum = true, PointRoyaltyRatio1 = "", PointRoyaltyRatio2 = "", PointRoyaltyRatio3 = "", SpecialGoods = type == "销售" ? special : "", SpecialUnit = type == "服务" ? special : "", SpecialBox = "", SpecialFillCard = "", SpecialMemberCard = "", SpecialTimesCard = "" } }));
        }

        /// <summary>
        /// Records the repayment of ticket qk001, paid by method 010, with a 业绩补扣 deduction and a
        /// royalty line for 0001 carrying the given royalty, so a later run finds both the paid
        /// amount and the recorded royalty.
        /// </summary>
        private static void Repay(string kind, string goods, decimal paid, decimal royalty)
        {
            ConsumptionForPayMatter pay = TicketTests.Pay("010", paid);
            // The pay line is pointed at the arrears ticket before it is saved with the repayment.
            pay.ConsumptionCode = "qk001";
            new PremiumRoyaltyDeductionControl().SavePremiumRoyalty(new PremiumRoyaltyDeduction { ArrearageTicket = "qk001", EmployeeCode = "0001", TypeName = "业绩补扣", Money = royalty, ShopCode = "S001", HappenDate = DateTime.Now },
                new ConsumptionRoyalty { ConsumptionCode = "qk001", ConsumptionType = kind, ConsumeGoodsCode = goods, ConsumptionOrder = "1", EmployeeCode = "0001", Price = paid, MoneyOfRoyalty = royalty, TurnOrAppoint = 1, ShopCode = "S001", AddDate = DateTime.Now }, new[] { pay }, "还款");
        }

        /// <summary>
        /// Goods G1 200 (0001 and 0002) and item U1 100 (0001), paid 150 in cash and 150 from a card
        /// counted at half: G1 earns 2/3 of 225, U1 1/3 of 150; and a top-up by 0002.
        /// </summary>
        private SalePerformanceComputer Sale()
        {
            Start("销售");
            Rate("商品", "G1", "J1", "销售", "比例", 10);
            Rate("项目", "U1", "J1", "销售", "固定", 20);
            Rate("商品", "G1", "J2", "销售", "比例", 20);
            // Weights per payment method: goods count 010 at 100 and 020 at 50, items count only
            // 010 at 100, top-ups count 010 at 50, and repaid goods count 010 at 100. So 150 cash
            // plus 150 card gives goods 150 + 75 = 225.
            PerformanceCalculation scheme = new PerformanceCalculation { Code = "P1", Name = "销售业绩", GoodsOnOff = true, Good = "010,100;020,50;", UnitOnOff = true, Unit = "010,100;", FillCardOnOff = true, Fillmembercard = "010,50;", ArrearsGood = "010,100;" };
            new SalePerformanceControl().SaveOrUpdate(scheme);
            ConsumptionInformation goods = TicketTests.Line("商品", "G1", 200), item = TicketTests.Line("项目", "U1", 100, order: "2"), topUp = TicketTests.Line("充值", "K1", 300);
            // Goods 200 and item 100 split the payments by price. G1 takes 200/300 of 225 = 150,
            // shared 90 and 60 by post. U1 takes 100/300 of the 150 cash = 50.
            TicketTests.Sell(_member, null, new[] { goods, item }, new[] { TicketTests.Royalty(goods, "0001", 0), TicketTests.Royalty(goods, "0002", 0), TicketTests.Royalty(item, "0001", 0) }, TicketTests.Pay("010", 150), TicketTests.Pay("020", 150));
            // The cash top-up of 300 counts at 50%, which credits 150 to 0002.
            TicketTests.Sell(_member, null, new[] { topUp }, new[] { TicketTests.Royalty(topUp, "0002", 0) }, TicketTests.Pay("010", 300));
            return new SalePerformanceComputer(new SalePerformanceControl().GetSalaPerformanceByCode("P1"), Today, Today, "", "", "S001");
        }

        private static string[] SaleRows()
        {
            // Each row reads employee, kind, post ratio and amount, e.g. "0001 商品 60.00% 90.00".
            return new SalePerformanceControl().GetPerforMance().Select(r => r.销售员工编号 + " " + r.销售类型 + " " + r.职位业绩比率 + " " + r.职位业绩额).ToArray();
        }

        private static string[] SaleEarnings(string employee)
        {
            // Each earning reads code, commission mode and amount.
            return new SalePerformanceControl().GetServiceEarningDetails("P1", employee).Cast<SelaEarningResult>().Select(e => e.商品编号 + " " + e.提成方式 + " " + e.提成额).ToArray();
        }

        [Fact]
        public void SaleRunSharesEachLineByPostAndPaysSingleRatesWithoutARule()
        {
            SalePerformanceComputer computer = Sale();
            computer.Compute();
            // The top-up has no post split, so 0002 keeps all 150 of it.
            Assert.Equal(new[] { "0001 商品 60.00% 90.00", "0002 商品 40.00% 60.00", "0001 项目 100.00% 50.00", "0002 卡充值 100.00% 150.00" }, SaleRows());
            // The goods detail for 0002 sums to its 60 share of G1.
            Assert.Equal(60m, new SalePerformanceControl().GetServiceEarningGoodsDetails("P1", "0002").Sum(r => decimal.Parse(r.职位业绩额)));

            // With no rule, each line is paid its single rate: 0001 gets 10% of 90 = 9 plus the
            // fixed 20 on U1, 0002 gets 20% of 60 = 12, and K1, which has no rate, pays 0.
            computer.ComputeEarning();
            Assert.Equal(new[] { "G1 单个 9", "U1 单个 20" }, SaleEarnings("0001"));
            Assert.Equal(new[] { "G1 单个 12", "K1 单个 0" }, SaleEarnings("0002"));
            // After truncation no performance rows remain to read.
            new SalePerformanceControl().TruncateTabel();
            Assert.Empty(SaleRows());
        }

        [Fact]
        public void SaleBandsPayOnTheEmployeesTotalOfTheKindAndAccumulateBandByBand()
        {
            SalePerformanceComputer computer = Sale();
            // Bands apply to each employee's total per kind. 0001 has 90 on goods and 50 on items,
            // both in the 10 band, which gives 9 and 5.
            Rule("销售", "J1", "分段");
            Rule("销售", "J2", "分段累加");
            // An extra G1 line of 40, credited to 0002 alone, raises its goods total to 60 + 40 =
            // 100.
            ConsumptionInformation more = TicketTests.Line("商品", "G1", 40);
            TicketTests.Sell(_member, null, new[] { more }, new[] { TicketTests.Royalty(more, "0002", 0) }, TicketTests.Pay("010", 40));
            computer.Compute();
            // Accumulating bands pay each band at its own rate: 0002's goods total of 100 gives 50
            // × 5% + 50 × 10% = 7.5, and its 150 top-up gives 2.5 + 100 × 10% = 12.5.
            computer.ComputeEarning();
            Assert.Equal(new[] { "G1 分段 9", "U1 分段 5" }, SaleEarnings("0001"));
            // 0002's two G1 lines, 60 and 40, share the 7.5 on their total
            Assert.Equal(new[] { "G1 分段累加 4.5", "G1 分段累加 3", "K1 分段累加 12.5" }, SaleEarnings("0002"));
        }

        [Fact]
        public void SaleMixedRulesPayTheSpecialGoodsApartFromTheRest()
        {
            SalePerformanceComputer computer = Sale();
            // The special code G1 takes the minority mode. For J1, G1 is paid single (9) while U1
            // is banded (5). For J2, G1 is banded, and 60 falls in the 10 band for 6, while K1
            // stays single at 0.
            Rule("销售", "J1", "多数分段少数单个", "G1-精油;");
            Rule("销售", "J2", "多数单个少数分段", "G1-精油;");
            computer.Compute();
            computer.ComputeEarning();
            Assert.Equal(new[] { "G1 单个 9", "U1 分段 5" }, SaleEarnings("0001"));
            Assert.Equal(new[] { "G1 分段 6", "K1 单个 0" }, SaleEarnings("0002"));
        }

        [Fact]
        public void ARepaymentCountsAtTheArrearsRatesAndSharesItsRecordedRoyalty()
        {
            SalePerformanceComputer computer = Sale();
            // Clearing the performance table first means the later rows come from the repayment
            // alone.
            new SalePerformanceControl().TruncateTabel();
            Repay("商品", "G1", 80, 8);
            // This run passes 0001 as its fourth argument; the arrears weight of 010 at 100
            // credits the whole 80 to 0001.
            new SalePerformanceComputer(new SalePerformanceControl().GetSalaPerformanceByCode("P1"), Today, Today, "0001", "", "S001").Compute();
            Assert.Contains("0001 商品 100.00% 80.00", SaleRows());
            computer.ComputeEarning();
            // The commission is the 8 recorded with the repayment, not a rate applied to the 80.
            Assert.Contains("G1 单个 8", SaleEarnings("0001"));
        }
        /// <summary>
        /// Item U1 (price 100) sold for 100 cash with 0001 appointed; 0002 serves U1 from a card of
        /// two 2-visit U1 items sold for 400 (1 visit = 100) and box B1 from a card of B1 (5 visits)
        /// and B2 sold for 500 (1 visit = 100); 0001 takes a repayment of 50, at 80%.
        /// </summary>
        private ServicePerformanceComputer Service(bool repay)
        {
            Start("服务");
            Rate("项目", "U1", "J1", "服务", "比例", 20);
            Rate("项目", "U1", "J2", "服务", "比例", 10);
            new UnitInfoControl().Save(new UnitInfo { Code = "U1", Name = "面部护理", ShopCode = "S001", Price = 100 }, null);
            // Items paid by 010 count at 100, card services count at 100 or 50 depending on their
            // code, and repaid items paid by 010 count at 80, so the repayment of 50 counts as 40.
            new ServicePerformanceControl().Save(new ServicePerformance { Code = "P1", Name = "服务业绩", Unitpay = "010,100;", Timescardservice = "FZS,100;ZS,50;", Boxservice = "FZS,100;", ArrearsUnitPay = "010,80;" });
            ConsumptionInformation item = TicketTests.Line("项目", "U1", 100);
            TicketTests.Sell(_member, null, new[] { item }, new[] { TicketTests.Royalty(item, "0001", 0) }, TicketTests.Pay("010", 100));
            // Card T1 sells for 400 over two U1 items of 2 visits each, so one visit is valued at
            // 100, and 0002's single stamp credits 100.
            TicketTests.Write(new MemberTimesCard { Code = "T1", MemberCode = "M1", RestrictCode = 10, Sales = 400, Source = "前台", ShopCode = "S001", AddDate = DateTime.Now },
                new MemberTimesCardItem { TimesCardCode = "T1", UnitTypeCode = "U1", AllTimes = 2, ShopCode = "S001" }, new MemberTimesCardItem { TimesCardCode = "T1", UnitTypeCode = "U1", AllTimes = 2, ShopCode = "S001" },
                new MemberTimesCardServiceMatter { TicketNum = "ckxf001", TimesCardCode = "T1", UnitCode = "U1", EmployeeNum = "0002", IsAppoint = "0", ServiceStamp = "1", ServiceTime = DateTime.Now, ShopCode = "S001" });
            GoodsInfo box = GoodsControlTests.Goods("B1", isBox: true), other = GoodsControlTests.Goods("B2", isBox: true);
            box.BoxValidTimes = 5;
            box.BoxServiceAchievementType = "平均值";
            other.Results = 30;
            new GoodsControl().Save(box);
            new GoodsControl().Save(other);
            // B1 is added to category P1 as a box, so services drawn from card T2 count toward the
            // scheme.
            Assert.True(new SaleAndServiceCulationContainItemsControl().SaveList(new[] { new SaleAndServiceCulationContainItems { Code = "P1", Type = "服务", Item = "套盒", ItemCode = "B1", ShopCode = "S001" } }));
            TicketTests.Write(new MemberTimesCard { Code = "T2", MemberCode = "M1", Sales = 500, Source = "前台", ShopCode = "S001", AddDate = DateTime.Now },
                new MemberTimesCardItem { TimesCardCode = "T2", UnitTypeCode = "B1", AllTimes = 5, Source = "前台", ShopCode = "S001" }, new MemberTimesCardItem { TimesCardCode = "T2", UnitTypeCode = "B2", AllTimes = 1, ShopCode = "S001" },
                new MemberTimesCardServiceMatter { TicketNum = "ckxf002", TimesCardCode = "T2", UnitCode = "B1", EmployeeNum = "0002", IsAppoint = "0", ServiceStamp = "1", ServiceTime = DateTime.Now, ShopCode = "S001" });
            // Only the first service test asks for the repayment; the others expect no qk rows.
            if (repay)
            {
                Repay("项目", "U1", 50, 6);
            }
            return new ServicePerformanceComputer(Today, Today, "", "S001");
        }

        private static string[] ServiceEarnings(string employee)
        {
            // The first two letters of the ticket code tell the rows apart: xf is the cash sale,
            // ck the card services (as in ckxf001) and qk the repayment qk001.
            return new ServicePerformanceControl().GetServiceEarningDetails("P1", employee).Cast<EarningResult>().Select(e => e.消费单号.Substring(0, 2) + " " + e.提成方式 + " " + e.提成额).ToArray();
        }

        [Fact]
        public void ServiceRunCreditsPaidCardAndRepaidServicesAndPaysAppointedAndTurnRates()
        {
            ServicePerformanceComputer computer = Service(true);
            computer.Compute();
            // 0001's appointed sale counts 100 and each of 0002's card services counts 100 as turn
            // work. The repayment counts 80% of 50 = 40 and has a blank appointed/turn mark.
            Assert.Equal(new[] { "0001 点排 100.00", "0002 轮排 100.00", "0002 轮排 100.00", "0001  40.00" }, new ServicePerformanceControl().GetPerforMance().Select(r => r.服务员工编号 + " " + r.点排轮排 + " " + r.职位业绩额));
            // 0001's performance adds up to 100 + 40 = 140.
            Assert.Equal(140m, new ServicePerformanceControl().GetPerformance("0001", "P1"));

            // The appointed rate gives 0001 20% of 100 = 20, and the turn rate gives 0002 5% of
            // 100 = 5. B1 has no rate and pays 0.00, while the repayment carries its recorded 6,
            // so 0001 earns 20 + 6 = 26.
            computer.ComputeEarning();
            Assert.Equal(new[] { "xf 单个 20.00", "qk 单个 6" }, ServiceEarnings("0001"));
            Assert.Equal(new[] { "ck 单个 5.00", "ck 单个 0.00" }, ServiceEarnings("0002"));
            Assert.Equal(26m, new ServicePerformanceControl().GetEarning("0001", "P1"));

            ServicePerformanceControl control = new ServicePerformanceControl();
            ServicePerformance setting = control.GetServicePerformanceByCode("P1");
            // Arrears now count only method 020, so the 010 repayment adds nothing and its
            // commission falls to 0.
            setting.ArrearsUnitPay = "020,80;";
            control.Update(setting);
            // Both result tables are cleared so that the rerun writes fresh rows.
            control.TruncateTabel();
            control.TruncateTabel1();
            computer.Compute();
            computer.ComputeEarning();
            Assert.Equal(new[] { "xf 单个 20.00", "qk 单个 0" }, ServiceEarnings("0001"));
        }

        [Fact]
        public void ItemsSharingAServiceStampKeepTheirOwnEmployeesAndAFourthEmployeeGetsNoShare()
        {
            ServicePerformanceComputer computer = Service(false);
            // U2 joins category P1 so that the second line on the ticket is counted.
            Assert.True(new SaleAndServiceCulationContainItemsControl().SaveList(new[] { new SaleAndServiceCulationContainItems { Code = "P1", Type = "服务", Item = "项目", ItemCode = "U2", ShopCode = "S001" } }));
            ConsumptionInformation face = TicketTests.Line("项目", "U1", 100), hair = TicketTests.Line("项目", "U2", 50);
            // Four employees are put on U1 and 0001 alone on U2, all on the same ticket.
            TicketTests.Sell(_member, null, new[] { face, hair }, new[] { "0001", "0002", "0003", "0004" }.Select(e => TicketTests.Royalty(face, e, 0)).Append(TicketTests.Royalty(hair, "0001", 0)).ToArray(), TicketTests.Pay("010", 150));
            computer.Compute();
            // U1 is shared 60/40 by post, 0003 has none and 0004 is past the three employees a line takes
            Assert.Equal(new[] { "U1 0001 60.0000", "U1 0002 40.0000", "U1 0003 0", "U2 0001 50.00" },
                new ServicePerformanceControl().GetPerforMance().Where(r => r.消费单号 == face.ConsumptionCode).Select(r => r.项目编号 + " " + r.服务员工编号 + " " + r.职位业绩额));
        }

        [Fact]
        public void ServiceBandsSpreadTheCommissionOnTheTotalOverItsServices()
        {
            ServicePerformanceComputer computer = Service(false);
            // 0001's total of 100 falls in the 10 band, giving 10. 0002's accumulating total of
            // 200 gives 50 × 5% + 150 × 10% = 17.5, spread as 8.75 over each of its two 100
            // services.
            Rule("服务", "J1", "分段");
            Rule("服务", "J2", "分段累加");
            computer.Compute();
            computer.ComputeEarning();
            Assert.Equal(new[] { "xf 分段 10.00" }, ServiceEarnings("0001"));
            Assert.Equal(new[] { "ck 分段累加 8.75", "ck 分段累加 8.75" }, ServiceEarnings("0002"));
        }

        [Fact]
        public void ServiceMixedRulesPayTheSpecialItemsApartFromTheRest()
        {
            ServicePerformanceComputer computer = Service(false);
            // With U1 special, J1 pays U1 single at 20% for 20. J2 bands U1 at 10% of 100 = 10 and
            // pays B1 single at no rate, 0.00.
            Rule("服务", "J1", "多数分段少数单个", "U1-面部护理;");
            Rule("服务", "J2", "多数单个少数分段", "U1-面部护理;");
            computer.Compute();
            computer.ComputeEarning();
            Assert.Equal(new[] { "xf 单个 20.00" }, ServiceEarnings("0001"));
            Assert.Equal(new[] { "ck 分段 10.00", "ck 单个 0.00" }, ServiceEarnings("0002"));
        }
        [Fact]
        public void SlipPartsAndCardFiguresComeFromTheEmployeesTickets()
        {
            Start("销售");
            ConsumptionInformation item = TicketTests.Line("项目", "U1", 100), gift = TicketTests.Line("项目", "U2", 50, order: "2"), goods = TicketTests.Line("商品", "G1", 50, order: "3");
            // Item and goods carry no card code, while the gift line is drawn on card zs1.
            item.MemberCardCode = goods.MemberCardCode = "";
            gift.MemberCardCode = "zs1";
            // Three payments of 100, 50 and 50 are split over the three lines.
            string code = TicketTests.Sell(_member, null, new[] { item, gift, goods }, new[] { TicketTests.Royalty(item, "0001", 0), TicketTests.Royalty(gift, "0001", 0) }, TicketTests.Pay("010", 100), TicketTests.Pay("020", 50), TicketTests.Pay("050", 50));
            SalePerformanceControl sale = new SalePerformanceControl();
            Assert.Equal(new[] { 0.25m, 0.5m }, sale.GetUnit(code).Select(p => p.Sales).OrderBy(x => x));
            // One payment row per method paid.
            Assert.Equal(3, sale.GetPayMoney(code).Count);
            Assert.Equal("0001", sale.GetServiceEmployee(code, "U2").Cast<object>().Single());
            ServicePerformance setting = new ServicePerformance { Name = "服务" };
            // The saved scheme's code is its Id padded to four digits, e.g. Id 7 gives "0007".
            sale.Save(setting);
            Assert.Equal(setting.Id.ToString("0000"), new ServicePerformanceControl().GetServicePerformanceByName("服务").Code);

            MemberCardPerformanceControl cards = new MemberCardPerformanceControl();
            DateTime day = DateTime.Today, next = day.AddDays(1);
            // Each of the four ticket queries for 0001 is expected to return exactly one row,
            // holding the ticket code and the day of the month.
            foreach (IList tickets in new[] { cards.GetComsumptionCodeForCash(day, next, "0001", "S001"), cards.GetConsumptionCodeForHuaMemberCard(day, next, "0001", "S001"),
                cards.GetConsumptionCodeForHuaSendMemberCard(day, next, "0001", "S001"), cards.GetConsumptionCodeForSendUnitServiceAchievement(day, next, "0001", "S001") })
            {
                object[] row = (object[])tickets.Cast<object>().Single();
                Assert.Equal(new object[] { code, day.Day }, new object[] { row[0], Convert.ToInt32(row[1]) });
            }
            // The member summary row holds the day of the month and a count of one member.
            object[] members = (object[])cards.GetForMemberSum(day, next, "0001", "S001")[0];
            Assert.Equal(new object[] { day.Day, 1 }, new object[] { Convert.ToInt32(members[0]), Convert.ToInt32(members[1]) });
            // 0002 served no line on the ticket, so its cash query comes back empty.
            Assert.Empty(cards.GetComsumptionCodeForCash(day, next, "0002", "S001"));
        }
    }
}
