/*
 * Checks the figures that LJManagerReportControl's report queries return for one seeded month,
 * comparing them with fixed expected values. The constructor inserts every row in one commit
 * before each test: item and goods types, members' cards, eight tickets with their lines,
 * royalties and payments (two of them cancelled by a mirror ticket ending in '-'), times-card
 * services, goods movements and business income and expense. The small builders fill in the shop
 * code, the 2024 date and the derived fields, so each row in the seed list names only what
 * differs. Each test then calls one family of report methods and asserts on row positions and
 * rounded rates.
 */
using System;
using System.Collections;
using System.Linq;
using Xunit;
using XManager.Logic;
using XManager.Model;

namespace XManager.Tests.Reports
{
    /// <summary>
    /// One March of shop S001: ticket t3 is cancelled by t3 + '-', service s2 likewise; t4 falls at
    /// midnight of the last day, t5 at its 23:59:59. The figures are SQL Server's for this data.
    /// </summary>
    public class LJManagerReportControlTests : DatabaseTest
    {
        /// <summary>
        /// S is the shop every seeded row belongs to; T1 and T2 are kept as fields because the
        /// card-opening and ticket-amount tests name them, while the other ticket codes stay local
        /// to the constructor.
        /// </summary>
        private const string S = "S001", T1 = "A240305000001", T2 = "A240310000002";
        /// <summary>
        /// End is 00:00 on March 31, so t4 (at that exact instant) and t5 (at 23:59:59) test
        /// whether a query stretches the end day to its midnight.
        /// </summary>
        private static readonly DateTime Start = new DateTime(2024, 3, 1), End = new DateTime(2024, 3, 31);
        /// <summary>
        /// xUnit builds a new instance for each test, so each test gets its own control and runs
        /// after its own constructor seeding.
        /// </summary>
        private readonly LJManagerReportControl _control = new LJManagerReportControl();

        /// <summary>
        /// Seeds the month through one writer; the Assert.True makes any failed commit stop the
        /// test here instead of showing up as wrong figures later.
        /// </summary>
        public LJManagerReportControlTests()
        {
            // A ticket code followed by "-" is the cancelling mirror of that ticket: t3- carries
            // -100 against t3's 100, and s2- repeats s2's service.
            const string t3 = "A240312000003", t4 = "A240331000004", t5 = "A240320000005", t6 = "A240321000006", t7 = "A240322000007", s1 = "B24031500000001", s2 = "B24031600000002";
            Assert.True(new XControl_Writer().AddInsertObject(new object[]
            {
                new UnitType { Code = "001", Name = "美容部", Level = 1, ShopCode = S }, new UnitType { Code = "002", Name = "美发部", Level = 1, ShopCode = S },
                new UnitType { Code = "999", Name = "其他", Level = 1, ShopCode = S }, new UnitType { Code = "101", Name = "面部护理", Level = 2, ParentCode = "001", ShopCode = S },
                new UnitType { Code = "201", Name = "洗护", Level = 2, ParentCode = "002", ShopCode = S },
                new UnitInfo { Code = "U01", UnitTypeCode = "001", UnitSeriesCode = "101", CostType = "%", CostNum = 10, Price = 100, ShopCode = S },
                new UnitInfo { Code = "U02", UnitTypeCode = "002", UnitSeriesCode = "201", CostType = "元", CostNum = 20, Price = 60, ShopCode = S },
                new GoodsInfo { Code = "G01", TypeCode = "001", PurchasePrice = 30, ShopCode = S },
                new EmployeeInfo { EmployeeNum = "E01", JobCode = "01", ShopCode = S }, new EmployeeInfo { EmployeeNum = "E02", JobCode = "02", ShopCode = S },
                new MemberCardLevelSetup { Code = "L1", DepartmentForCardCode = "001", ShopCode = S },
                new MemberCardInfo { Code = "C01", MemberCardTypeCode = "L1", ShopCode = S },
                new CustomizationTimesCardInfo { Code = "K1", UnitTypeCode = "001", ShopCode = S },
                new MemberTimesCard { Code = "TC1", CardTypeCode = "K1", ShopCode = S },
                Line(T1, "项目", "U01", 100, "03-05 10:00", "C01"), Line(T1, "商品", "G01", 50, "03-05 10:00", "C01", "2"),
                Roy(T1, "项目", "E01", "U01", 100, "03-05 10:00", appoint: 1), Roy(T1, "商品", "E01", "G01", 50, "03-05 10:00", "2"), Pay(T1, "010", 150),
                Line(T2, "项目", "U02", 60, "03-10 15:00", "C01"), Roy(T2, "项目", "E02", "U02", 60, "03-10 15:00"), Pay(T2, "020", 60),
                Line(t3, "项目", "U01", 100, "03-12 09:00", "", member: ""), Roy(t3, "项目", "E02", "U01", 100, "03-12 09:00"), Roy(t3, "商品", "E02", "G01", 50, "03-12 09:00"), Pay(t3, "010", 100),
                Line(t3 + "-", "项目", "U01", -100, "03-12 09:30", "", member: ""), Roy(t3 + "-", "项目", "E02", "U01", -100, "03-12 09:30"),
                Line(t4, "商品", "G01", 50, "03-31", "", member: ""), Roy(t4, "商品", "E01", "G01", 50, "03-31"), Pay(t4, "010", 50),
                Line(t5, "办会员卡", "L1", 500, "03-31 23:59:59", "C01"), Roy(t5, "办会员卡", "E01", "L1", 500, "03-31 23:59:59"), Pay(t5, "010", 500),
                Line(t6, "充值", "L1", 300, "03-21", "C01"), Roy(t6, "充值", "E02", "L1", 300, "03-21"), Pay(t6, "040", 300),
                Line(t7, "办次卡", "TC1", 400, "03-22", ""), Roy(t7, "办次卡", "E01", "TC1", 400, "03-22"), Pay(t7, "010", 400),
                Service(s1, "03-15 11:00"), Roy(s1, "次卡服务", "E01", "U01", 90, "03-15 11:00"), Service(s2, "03-16"), Service(s2 + "-", "03-16"),
                Roy(s2, "次卡服务", "E01", "U01", 90, "03-16"), Roy(s2 + "-", "次卡服务", "E01", "U01", 90, "03-16"),
                new GoodsChangeNoteRegister { GoodsCode = "G01", OperateType = "耗用", Total = 12, AddDate = Day("03-31"), ShopCode = S },
                new GoodsChangeNoteRegister { GoodsCode = "G01", OperateType = "前台销售", Total = 2, AddDate = Day("03-31 14:00"), ShopCode = S },
                new BusinessOutBalanceAndPay { BusinessName = "房租", Nature = "支出", Money = 2000, AddDate = Day("04-01"), ShopCode = S, ShopName = "总店" },
                new BusinessOutBalanceAndPay { BusinessName = "废品", Nature = "收入", Money = 20, AddDate = Day("03-02"), ShopCode = S, ShopName = "总店" },
            }).SaveAndCommit());
        }

        /// <summary>
        /// Prefixes the year, so "03-31" parses to 00:00 on that day and "04-01" falls one day
        /// after End.
        /// </summary>
        private static DateTime Day(string monthDay)
        {
            return DateTime.Parse("2024-" + monthDay);
        }

        /// <summary>
        /// Sets ConsumptionDate and AddDate to the same instant; walk-in lines pass member "" and
        /// usually card "", and order "2" marks a ticket's second line.
        /// </summary>
        private static ConsumptionInformation Line(string code, string type, string goods, decimal sales, string date, string card, string order = "1", string member = "M01")
        {
            return new ConsumptionInformation { ConsumptionCode = code, ConsumptionType = type, ConsumeGoodsCode = goods, ConsumeGoodsName = goods, Sales = sales, ConsumptionDate = Day(date), AddDate = Day(date), MemberCode = member, MemberCardCode = card, ConsumptionOrder = order, ShopCode = S };
        }

        /// <summary>
        /// The commission is always a tenth of the price (100 gives 10, 50 gives 5), and the name
        /// follows the code: E01 gets 张三 and every other code gets 李四; only T1's item line is
        /// marked appointed.
        /// </summary>
        private static ConsumptionRoyalty Roy(string code, string type, string employee, string goods, decimal price, string date, string order = "1", int appoint = 0)
        {
            return new ConsumptionRoyalty { ConsumptionCode = code, ConsumptionType = type, EmployeeCode = employee, EmployeeName = employee == "E01" ? "张三" : "李四", ConsumeGoodsCode = goods, Price = price, MoneyOfRoyalty = price / 10, AddDate = Day(date), ConsumptionOrder = order, TurnOrAppoint = appoint, ShopCode = S };
        }

        /// <summary>
        /// Builds one payment of a ticket; the pay-type code decides which reports count it, such
        /// as 020 on T2 and 040 on t6.
        /// </summary>
        private static ConsumptionForPayMatter Pay(string code, string payType, decimal money)
        {
            return new ConsumptionForPayMatter { ConsumptionCode = code, PayTypeCode = payType, Money = money, ShopCode = S };
        }

        /// <summary>
        /// Every service is item U01 at 90 with cost 9, done by E01 from times card TC1; only the
        /// ticket and date vary.
        /// </summary>
        private static MemberTimesCardServiceMatter Service(string ticket, string date)
        {
            return new MemberTimesCardServiceMatter { TicketNum = ticket, UnitCode = "U01", UnitName = "U01", UnitSales = 90, UnitCostPrice = 9, Price = 90, ServiceTime = Day(date), AddDate = Day(date), EmployeeNum = "E01", EmployeeName = "张三", JobCode = "01", TimesCardCode = "TC1", ServiceStamp = "1", ShopCode = S };
        }

        /// <summary>
        /// Report methods return an IList whose rows are object arrays, so a row is cast before its
        /// columns are compared.
        /// </summary>
        private static object[] Row(IList rows, int index = 0)
        {
            return (object[])rows[index];
        }

        /// <summary>
        /// Assert.Single fails unless exactly one row came back, so it also checks the row count.
        /// </summary>
        private static object[] One(IList rows)
        {
            return (object[])Assert.Single(rows);
        }

        /// <summary>
        /// Unboxes to decimal and rounds to two places so rates such as 66.2068… compare as 66.21;
        /// a value boxed as another type fails the cast.
        /// </summary>
        private static decimal Round(object value)
        {
            return Math.Round((decimal)value, 2);
        }

        [Fact]
        public void ItemProfitTakesCostAndRoyaltyOffTheSalesOfTicketsNotCancelled()
        {
            IList rows = _control.GetUnitProfit(S, "", Start, End);
            // 190 is U01's sales from T1 (100) plus the service s1 (90); cancelled t3 and s2 add
            // nothing to it.
            Assert.Equal(new object[] { "U01", 190m, 152m, 80m, 19m, 19m }, Row(rows));
            // U02 is the second row; its 34 plus U01's 152 gives the 186 total asserted two lines
            // below.
            Assert.Equal(34m, Row(rows, 1)[2]);
            // Passing "002" as the type limits the list to U02, the only item in that category.
            Assert.Equal("U02", One(_control.GetUnitProfit(S, "002", Start, End))[0]);
            Assert.Equal(186m, _control.GetUnitsProfit(S, "", Start, End)[0]);
        }

        [Fact]
        public void GoodsProfitCountsTheLastDayUpToItsMidnight()
        {
            // 100 is T1's 50 plus t4's 50, and t4 sits at 00:00 on the end day, so the last day is
            // counted.
            Assert.Equal(new object[] { "G01", 100m, 40m, 40m, 60m }, One(_control.GetGoodProfit(S, "", Start, End)));
            // The type filter here is passed as a quoted list, unlike GetUnitProfit's bare code.
            Assert.Equal(40m, _control.GetGoodsProfit(S, "'001'", Start, End)[0]);
        }

        [Fact]
        public void UsedCostSumsGoodsConsumedUpToTheEndDaysMidnight()
        {
            // 12 is the 耗用 note dated 00:00 on March 31; the 前台销售 movement of 2 is not part of
            // this sum.
            Assert.Equal(12m, _control.GetUsedCostSum(S, "", Start, End)[0]);
            // No goods belong to type '002', so the SQL SUM over no rows comes back as null rather
            // than 0.
            Assert.Null(_control.GetUsedCostSum(S, "'002'", Start, End)[0]);
        }

        [Fact]
        public void ServiceOutputIsListedPerEmployeeAndTotalled()
        {
            IList rows = _control.GetEmployeeServiceCost(S, "", Start, End);
            // 190 is E01's T1 item (100) plus service s1 (90); E02's 60 comes from T2.
            Assert.Equal(new object[] { "E01", "张三", 190m }, Row(rows));
            Assert.Equal(new object[] { "E02", "李四", 60m }, Row(rows, 1));
            // 250 is the two employees' 190 and 60 added together.
            Assert.Equal(250m, _control.GetEmployeesServiceCost(S, "", Start, End)[0]);
        }

        [Fact]
        public void ProfitRatesShareEachTicketByRoyalty()
        {
            IList rows = _control.GetEmployeesProfitRate(S, Start, End, "");
            Assert.Equal(66.21m, Round(Row(rows)[1]));
            Assert.Equal(56.67m, Round(Row(rows, 1)[1]));
            // Type "001" leaves only E01, whose T1 item is the one in that category.
            Assert.Equal("E01", One(_control.GetEmployeesProfitRate(S, Start, End, "001"))[0]);
            Assert.Equal(64.57m, Round(_control.ShopProfitRate(S, Start, End, "")[0]));
        }

        [Fact]
        public void ReceptionsAreCountedBeforeTheEndDay()
        {
            IList rows = _control.GetEmployeesServiceNumInAll(S, Start, End);
            // Only the first three columns are compared; column 3 holds a rate, checked for the
            // second row below.
            Assert.Equal(new object[] { "E01", 2, 3 }, Row(rows).Take(3));
            Assert.Equal(33.33m, Round(Row(rows, 1)[3]));
        }

        [Fact]
        public void CardOpeningListsHoldTheTicketsOfMembersWhoCameAndOfWalkIns()
        {
            IList rows = _control.GetEmployeeoncecard(Start, End, S, "");
            // Column 2 is the ticket code; T1 appears once for each of its two lines, and t7, t4
            // and t5 are spelled out because those constants are local to the constructor.
            Assert.Equal(new[] { T1, T1, T2, "A240322000007", "A240331000004", "A240320000005" }, rows.Cast<object[]>().Select(r => r[2]));
            // Column 5 keeps the time of day as seeded (10:00 on March 5).
            Assert.Equal(new DateTime(2024, 3, 5, 10, 0, 0), Row(rows)[5]);
            Assert.Equal(5, _control.GetEmployeeoncecard(Start, End, S, "'001'").Count);
            Assert.Equal(7, _control.Getshoponcecard(Start, End, S, "").Count);
            // Column 4 of a shop row holds the category code that the '001' filter selected.
            Assert.Equal("001", Row(_control.Getshoponcecard(Start, End, S, "'001'"), 4)[4]);
        }

        [Fact]
        public void BusinessIncomeAndExpenseRunToMidnightAfterTheEndDay()
        {
            // Only 废品 is income, so the income column list holds it alone.
            Assert.Equal("废品", Assert.Single(_control.GetAllShopColumnsBusinessOutBalanceAndPayInfo(Start, End, "收入")));
            // 房租 is dated 00:00 on April 1 and is still returned, so expenses run up to midnight
            // after End.
            Assert.Equal(new object[] { "房租", 2000m }, One(_control.GetBusinessOutBalanceAndPayInfo(Start, End, "房租", "支出", S)));
            // "全部" asks for every business name of that nature, and the row then also carries the
            // shop name.
            Assert.Equal(new object[] { "总店", "废品", 20m }, One(_control.GetBusinessOutBalanceAndPayInfo(Start, End, "全部", "收入", S)));
            // A business name holding an apostrophe is inserted to check that the name filter
            // still matches it.
            Assert.True(new XControl_Writer().AddInsertObject(new BusinessOutBalanceAndPay { BusinessName = "Li's洗衣", Nature = "支出", Money = 30, AddDate = Day("03-03"), ShopCode = S, ShopName = "总店" }).SaveAndCommit());
            Assert.Equal(new object[] { "Li's洗衣", 30m }, One(_control.GetBusinessOutBalanceAndPayInfo(Start, End, "Li's洗衣", "支出", S)));
        }

        [Fact]
        public void CashAndBankCardSalesAreSummedPerEmployee()
        {
            IList rows = _control.GetEmployeeMoneyAchievement(Start, End, S, "", "");
            // Column 4 is column 2 divided by column 3: 1100 / 5 = 220, and for E02 300 / 1 = 300.
            Assert.Equal(new object[] { "E01", "张三", 1100m, 5, 220m }, Row(rows));
            Assert.Equal(new object[] { "E02", "李四", 300m, 1, 300m }, Row(rows, 1));
            Assert.Equal("E01", One(_control.GetEmployeeMoneyAchievement(Start, End, S, "01", "001"))[0]);
            // The shop row adds the employees: 1100 + 300 = 1400 over 2 employees gives 700.
            Assert.Equal(new object[] { 1400m, 2, 700m }, One(_control.ShopMoneyAchievement(Start, End, S, "")));
        }

        [Fact]
        public void CardPaidItemsAndTimesCardServicesAreSummedPerEmployee()
        {
            IList rows = _control.GetEmployeeCardAchievement(Start, End, S, "", "");
            Assert.Equal(new object[] { "E01", "张三", 90m }, Row(rows));
            Assert.Equal(new object[] { "E02", "李四", 60m }, Row(rows, 1));
            // 150 is E01's 90 plus E02's 60.
            Assert.Equal(150m, _control.ShopCardAchievement(Start, End, S, "")[0]);
        }

        [Fact]
        public void AppointedServicesAreRatedAgainstAllServices()
        {
            // One appointed service out of two gives a rate of 50.
            Assert.Equal(new object[] { "E01", "张三", 1, 2, 50m }, One(_control.GetEmployeeTurnOrAppoint(Start, End, S, "", "001")));
        }

        [Fact]
        public void ItemAchievementCountsItemsAndServices()
        {
            // The average 95 is 190 over 2.
            Assert.Equal(new object[] { "E01", "张三", 190m, 2, 95m }, One(_control.GetEmployeeItemAchievement(Start, End, S, "01", "")));
            // Column 3 is a rate compared after rounding to two places.
            Assert.Equal(83.33m, Round(One(_control.GetShopEmployeeItemAchievement(Start, End, S, "", "00"))[3]));
        }

        [Fact]
        public void GoodsSalesAndRoyaltyAreSummed()
        {
            // Royalty 10, sales 100 over 2 lines, average 50.
            Assert.Equal(new object[] { "E01", "张三", 10m, 100m, 2, 50m }, One(_control.GetEmployeeSaleGoodsRoyalty(Start, End, S, "", "")));
            Assert.Equal(new object[] { S, 10m, 100m, 2, 50m }, One(_control.GetShopEmployeeSaleGoodsRoyalty(Start, End, S, "001")));
            Assert.Equal(100m, One(_control.GetEmployeeTakeawayAchievement(Start, End, S, "E01"))[2]);
        }

        [Fact]
        public void RechargesAreRatedAgainstCardTickets()
        {
            IList rows = _control.GetEmployeeRechargeRate(Start, End, S, "");
            // Column 5 is recharges over card tickets as a percentage: 0 of 2 gives 0, and E02's 1
            // of 2 gives 50.
            Assert.Equal(new object[] { S, "E01", "张三", 0, 2, 0m }, Row(rows));
            Assert.Equal(new object[] { S, "E02", "李四", 1, 2, 50m }, Row(rows, 1));
            Assert.Equal(new object[] { S, "E02", "李四", 300m, 1 }, One(_control.GetEmployeeRechargeMoney(Start, End, S, "001")));
            Assert.Equal(new object[] { S, 300m, 1 }, One(_control.GetShopEmployeeRechargeMoney(Start, End, S, "")));
            Assert.Equal(25m, _control.GetShopRechargeRate(Start, End, S, "")[0]);
            // A bare comma list of the two categories gives the same 25 as no filter.
            Assert.Equal(25m, _control.GetShopRechargeRate(Start, End, S, "001,002")[0]);
            // A shop with no data returns 0 rather than null.
            Assert.Equal(0m, _control.GetShopRechargeRate(Start, End, "S002", "")[0]);
        }

        [Fact]
        public void ItemTypesAndSeriesAreLookedUp()
        {
            // The lower-case shop code "s001" still finds both series of S001.
            Assert.Equal(new[] { "101", "201" }, _control.LoadUnitTypeList("s001", "").Select(t => t.Code).OrderBy(c => c));
            Assert.Equal("101", Assert.Single(_control.LoadUnitTypeList(S, "001")).Code);
            Assert.Equal(new[] { "001", "002" }, _control.LoadUnitTypeList().Select(t => t.Code).OrderBy(c => c));
            Assert.Equal(2, _control.LoadSeriesTypeList("001,002", S).Count);
            Assert.Equal(new[] { "洗护", "面部护理" }, _control.ShopSeriesTypeList().Cast<string>().OrderBy(n => n));
            Assert.Equal("101", Assert.Single(_control.ShopLoadSeriesTypeList("面部护理", S)).Code);
            // A series name holding an apostrophe is inserted to check that the lookup by name
            // still finds it.
            Assert.True(new XControl_Writer().AddInsertObject(new UnitType { Code = "102", Name = "Mary's护理", Level = 2, ParentCode = "001", ShopCode = S }).SaveAndCommit());
            Assert.Equal("102", Assert.Single(_control.ShopLoadSeriesTypeList("Mary's护理", S)).Code);
        }

        [Fact]
        public void ShopIncomeAndGoodsCostEndAtTheEndDaysMidnight()
        {
            Assert.Equal(350m, _control.GetShopIncome(Start, End, S)[0]);
            Assert.Equal(30m, _control.GetShopGoodsCosts(Start, End, S)[0]);
        }

        [Fact]
        public void SeriesCompletionIsRatedPerEmployeeAndShop()
        {
            Assert.Equal(new object[] { S, "E01", "张三", 2 }, One(_control.GetEmployeeUnitSeries(Start, End, S, "101")));
            // The second row's rate is 2 of 3 as a percentage, rounded to 66.67.
            Assert.Equal(new object[] { "E01", "张三", 2, 3, 66.67m }, Row(_control.GetEmployeeUnitTypeRate(Start, End, S, "101", "001"), 1));
            Assert.Equal(new object[] { "E01", "张三", 190m, 190m, 100m, 2, 95m }, One(_control.GetEmployeeUnitTypeRateMoneyAchievement(Start, End, S, "101", "001")));
            Assert.Equal(new object[] { "E01", "张三", 2, 3, 66.67m }, Row(_control.GetEmployeeTopTenUnitTypeRate(Start, End, S, "", "101", "001")));
            Assert.Equal(new object[] { "E01", "张三", 2, 3, 66.67m }, One(_control.GetEmployeeTopTenUnitTypeRate(Start, End, S, "01", "101", "001")));
            // For the shop the same 2 are rated against 5, giving 40.
            Assert.Equal(new object[] { S, 2, 5, 40m }, One(_control.GetShopUnitTypeRate(Start, End, S, "101", "001")));
            // Column 3 is 190 of 190 (100), and 95 is 190 over 2.
            Assert.Equal(new object[] { S, 190m, 190m, 100m, 2, 95m }, One(_control.GetShopUnitTypeRateMoneyAchievement(Start, End, S, "101", "001")));
            // A walk-in ticket's item commission counts once, not once per line of the ticket.
            const string t8 = "A240323000008";
            Assert.True(new XControl_Writer().AddInsertObject(new object[] { Line(t8, "项目", "U01", 200, "03-23", "", member: ""), Line(t8, "商品", "G01", 50, "03-23", "", "2", ""),
                Roy(t8, "项目", "E01", "U01", 200, "03-23"), Roy(t8, "商品", "E02", "G01", 50, "03-23", "2") }).SaveAndCommit());
            // t8's item adds 200 and one count to E01: 390 over 3 gives 130, and the goods line
            // paid to E02 adds nothing.
            Assert.Equal(new object[] { "E01", "张三", 390m, 390m, 100m, 3, 130m }, One(_control.GetEmployeeUnitTypeRateMoneyAchievement(Start, End, S, "101", "001")));
        }

        [Fact]
        public void TicketAmountsComeBackAsDecimals()
        {
            // T2 was paid with type 020, so the true flag gives 0 while false gives the 60 paid.
            Assert.Equal(0m, _control.GetMoneyAchievement(T2, S, true));
            // The lower-cased ticket code still finds T2.
            Assert.Equal(60m, _control.GetMoneyAchievement(T2.ToLower(), S, false));
            // 150 is E01's item (100) and goods (50) prices on T1.
            Assert.Equal(150m, _control.GetItemRoyaltyPrice(T1, S, "E01"));
        }

        [Fact]
        public void OneEmployeesServicesCardsAndRechargesAreSummed()
        {
            Assert.Equal(new object[] { "E01", "张三", 190m }, One(_control.GetEmployeeServiceAchievement(Start, End, S, "E01")));
            // 900 is E01's member card t5 (500) plus times card t7 (400).
            Assert.Equal(900m, One(_control.GetEmployeeApplyCardsAchievement(Start, End, S, "E01"))[2]);
            Assert.Equal(300m, One(_control.GetEmployeeRechargeAchievement(Start, End, S, "E02"))[2]);
        }

        [Fact]
        public void CardOpeningAmountsCountMemberAndTimesCards()
        {
            Assert.Equal(new object[] { "E01", 900m, 2 }, One(_control.GetEmployeeApplyCardsMoney(Start, End, S, "")));
            // Listing the categories as "002,001" gives the same single shop row.
            Assert.Equal(new object[] { S, 900m, 2 }, One(_control.GetShopEmployeeApplyCardsMoney(Start, End, S, "002,001")));
        }

        [Fact]
        public void VisitsAndTimesCardServicesAreCountedByDay()
        {
            Assert.Equal(4, _control.GetAllMembersCount(Start, End, "E01", S)[0]);
            Assert.Equal(6, _control.GetShopAllMembersCount(Start, End, S)[0]);
            Assert.Equal(2, _control.GetAllMembersTimesCardService(Start, End, "E01", S)[0]);
            Assert.Equal(2, _control.GetShopAllMembersTimesCardService(Start, End, S)[0]);
        }
    }
}
