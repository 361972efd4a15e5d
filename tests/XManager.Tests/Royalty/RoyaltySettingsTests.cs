/*
 * Checks that commission settings, monthly commission totals, commission rows, commission logs,
 * supplements and cash-basis settings are stored and then read back through their query methods.
 * Each test saves rows through a control object and asserts what the loaders return. Dates, month
 * strings, shop codes and flags act as filters. Most tests run on their own, but the monthly-total
 * test needs a started shop, saved settings copied into RunTimeData and hired employees before any
 * total is loaded.
 */
using System;
using System.Linq;
using Xunit;
using XManager.Logic;
using XManager.Model;
using XManager.Tests.Employees;

namespace XManager.Tests.Royalty
{
    public class RoyaltySettingsTests : DatabaseTest
    {
        /// <summary>
        /// Builds settings for shop S001. The GoodsRoyaltyTypeCode "02" is the value that later
        /// appears as SellGoodsRoyaltyCode on a monthly total.
        /// </summary>
        private static RoyaltyKind Kind()
        {
            return new RoyaltyKind { ShopCode = "S001", SavingRoyaltyTypeCode = "01", SavingRoyaltyTypeName = "比例", GoodsRoyaltyTypeCode = "02", GoodsRoyaltyTypeName = "固定", UnitRoyaltyTypeCode = "01", UnitRoyaltyTypeName = "比例" };
        }

        [Fact]
        public void KindIsSavedWithItsBandsAndExceptionsWhichASecondSaveReplaces()
        {
            StartShop();
            RoyaltyKindControl control = new RoyaltyKindControl();
            RoyaltyKind kind = Kind();
            // The 商品 bands are given out of order, 500 before 0, so the loader's ordering can be
            // seen. The 次卡 exception is there to show that exceptions are kept separately for each
            // type.
            Assert.True(control.Save(kind, new[] { new RoyaltyMatter { Type = "商品", StartMoney = 500, EndMoney = 1000, RoyaltyRatio = 10 }, new RoyaltyMatter { Type = "商品", StartMoney = 0, EndMoney = 499 }, new RoyaltyMatter { Type = "项目", EndMoney = 9 } },
                new[] { new RoyaltyKindExceptions { Type = "商品", Code = "G1" }, new RoyaltyKindExceptions { Type = "次卡", Code = "T1" } }));

            Assert.Equal("固定", control.LoadKind().GoodsRoyaltyTypeName);
            // Filtered by type, bands come back sorted by StartMoney ascending: 0 and then 500.
            // With no type given, all three bands are returned.
            Assert.Equal(new decimal[] { 0, 500 }, control.LoadRoyaltyMatterList("商品").Select(m => m.StartMoney));
            Assert.Equal(3, control.LoadRoyaltyMatterList().Count);
            Assert.True(control.CheckGoodsIsExceptions("G1"));
            Assert.True(control.CheckTimesCardIsExceptions("T1"));
            // G1 was saved as a 商品 exception, so a unit check on the same code finds nothing: the
            // lookup matches the type as well as the code.
            Assert.False(control.CheckUnitIsExceptions("G1"));

            // A second save of the same kind replaces its bands and exceptions rather than adding
            // to them. One band and an empty exception array leave one band and no exceptions.
            Assert.True(control.Save(kind, new[] { new RoyaltyMatter { Type = "商品", EndMoney = 100 } }, new RoyaltyKindExceptions[0]));
            Assert.Single(control.LoadRoyaltyMatterList());
            Assert.Empty(control.LoadExceptionsList());
            Assert.False(control.CheckGoodsIsExceptions("G1"));
        }

        [Fact]
        public void MonthlyTotalIsCreatedOnceForTheMonthAskedForAndCountedByShop()
        {
            StartShop();
            RoyaltyKindControl control = new RoyaltyKindControl();
            // Null band and exception lists are accepted here. The loaded kind is placed in
            // RunTimeData because the monthly total takes its commission codes from there.
            control.Save(Kind(), null, null);
            RunTimeData.Instance.RoyaltyKind = control.Load();
            EmployeeInfo li = EmployeeControlTests.Hire("李四");
            EmployeeControlTests.Hire("王五", shop: "S002");

            TotalRoyalty march = control.LoadTotalRoyalty(li, new DateTime(2023, 3, 15));
            // The year and month come from the date asked for, zero-padded, so March gives "03".
            // The goods code "02" is copied from the kind's GoodsRoyaltyTypeCode.
            Assert.Equal(new[] { "2023", "03", "02", "李四" }, new[] { march.TheYear, march.TheMonth, march.SellGoodsRoyaltyCode, march.EmployeeName });
            // The day of the month is ignored, so a second March date returns the same row instead
            // of creating another.
            Assert.Equal(march.Id, control.LoadTotalRoyalty(li, new DateTime(2023, 3, 1)).Id);
            Assert.Equal(march.Id, control.PadServerLoadTotalRoyalty(li, new DateTime(2023, 3, 2)).Id);
            // The pad-server loader also creates a row for a month that has none yet, here April.
            Assert.Equal("2023", control.PadServerLoadTotalRoyalty(li, new DateTime(2023, 4, 2)).TheYear);
            // This overload takes an employee code and numeric year and month. Month 5 is stored
            // as "05".
            Assert.Equal("05", control.LoadTotalRoyalty("0002", 2023, 5).TheMonth);
            // An unknown employee code gives null rather than a new row.
            Assert.Null(control.LoadTotalRoyalty("9999", 2023, 5));

            // March still has one row after three loads, because a total is created once per
            // employee and month.
            Assert.Single(control.GetTotalRoyalty("2023", "03"));
            Assert.Single(control.GetTotalRoyalty("2023", "05"));
            // The May row belongs to the employee hired into S002, so a shop filter of S001
            // excludes it.
            Assert.Empty(control.GetTotalRoyalty("2023", "05", "S001"));
            Assert.Single(control.GetTotalRoyalty("2023", "05", "S002"));
        }

        [Fact]
        public void CommissionRowsAreFoundByMonthShopAndTicket()
        {
            RoyaltyKindControl control = new RoyaltyKindControl();
            // This row is timestamped 23:00 on the last day of March and must still fall inside
            // March. The month filter therefore covers the whole last day.
            control.Save(new ConsumptionRoyalty { ConsumptionCode = "C1", ShopCode = "S001", AddDate = new DateTime(2023, 3, 31, 23, 0, 0) });
            control.Save(new ConsumptionRoyalty { ConsumptionCode = "C2", ShopCode = "S002", AddDate = new DateTime(2023, 3, 1) });
            control.Save(new ConsumptionRoyalty { ConsumptionCode = "C3", ShopCode = "S001", AddDate = new DateTime(2023, 4, 1) });

            // An unpadded month "3" is accepted. Rows come back by AddDate ascending, so C2 (the
            // 1st) comes before C1 (the 31st).
            Assert.Equal(new[] { "C2", "C1" }, control.GetConsumptionRoyaltyByDate("2023", "3").Select(r => r.ConsumptionCode));
            Assert.Equal("C1", control.GetConsumptionRoyaltyByDate("2023", "03", "S001").Single().ConsumptionCode);
            // A month string that is not a number yields an empty result rather than an exception.
            Assert.Empty(control.GetConsumptionRoyaltyByDate("2023", "三月"));
            // The lookup by ticket code ignores dates, so the April row is found.
            Assert.Single(control.GetByConsumptionCode("C3"));
        }

        [Fact]
        public void RoyaltyLogsAreFilteredByDaysTicketShopAndFlag()
        {
            RoyaltyLogControl control = new RoyaltyLogControl();
            Assert.True(control.SaveRoyaltyLog(new[]
            {
                new RoyaltyLog { Ticket = "T1", ShopCode = "S001", LogFlag = "修改", AddDate = new DateTime(2023, 3, 2, 18, 0, 0) },
                new RoyaltyLog { Ticket = "T2", ShopCode = "S001", LogFlag = "删除", AddDate = new DateTime(2023, 3, 3) },
                new RoyaltyLog { Ticket = "T3", ShopCode = "S002", LogFlag = "修改", AddDate = new DateTime(2023, 3, 1) },
            }));
            // The end date is midnight on March 2, yet a log at 18:00 that day is expected. The
            // end day counts in full, while March 3 stays outside.
            DateTime start = new DateTime(2023, 3, 1), end = new DateTime(2023, 3, 2);

            // Empty strings mean no ticket or shop filter. Results are ordered by date, so T3 (the
            // 1st) comes before T1 (the 2nd).
            Assert.Equal(new[] { "T3", "T1" }, control.LoadRoyaltyList(start, end, "", "").Select(l => l.Ticket));
            Assert.Equal("T1", control.LoadRoyaltyList(start, end, "", "S001").Single().Ticket);
            // Widening the end date by one day brings in T2. The shop and flag filters then narrow
            // the result to that row.
            Assert.Equal("T2", control.Load(start, end.AddDays(1), "", "S001", "删除").Single().Ticket);
            // A ticket filter whose log lies outside the dates gives nothing. Null shop and flag
            // are accepted.
            Assert.Empty(control.Load(start, end, "T2", null, null));
        }

        [Fact]
        public void SupplementIsSavedWithItsTicketRowsAndFoundByEmployeeMonthAndTicket()
        {
            PremiumRoyaltyDeductionControl control = new PremiumRoyaltyDeductionControl();
            // One save writes the supplement, a matching commission row and its pay lines
            // together. The trailing "扣" becomes the supplement's ArrearageType.
            control.SavePremiumRoyalty(new PremiumRoyaltyDeduction { EmployeeCode = "0001", TypeName = "销售", Money = -20, ShopCode = "S001", ArrearageTicket = "Q1", HappenDate = new DateTime(2023, 3, 5) },
                new ConsumptionRoyalty { ConsumptionCode = "C1", MoneyOfRoyalty = -20 }, new[] { new ConsumptionForPayMatter { ConsumptionCode = "C1", PayTypeName = "现金", Money = 100 } }, "扣");
            // This overload passes a null commission row and no pay lines; only the supplement is
            // stored.
            control.SavePremiumRoyalty(new PremiumRoyaltyDeduction { EmployeeCode = "0001", TypeName = "服务", Money = 30, ShopCode = "S002", HappenDate = new DateTime(2023, 3, 31) }, null);

            // With a single argument, the lookup matches ArrearageTicket.
            PremiumRoyaltyDeduction deduction = control.GetPremiumByDate("Q1").Single();
            Assert.Equal(new object[] { "扣", -20m }, new object[] { deduction.ArrearageType, deduction.Money });
            Assert.Single(new RoyaltyKindControl().GetByConsumptionCode("C1"));
            // The pay line passed to the save must be stored as well, with its 100 intact.
            Assert.Equal(100m, new LogicGeneric(typeof(ConsumptionForPayMatter)).LoadAll().Cast<ConsumptionForPayMatter>().Single().Money);
            // Both March supplements count, including the one dated March 31.
            Assert.Equal(2, control.GetPremiumByDate("2023", "03").Count);
            Assert.Equal(30m, control.GetPremiumByDate("2023", "03", "S002").Single().Money);
            // Month "13" matches nothing and does not throw.
            Assert.Empty(control.GetPremiumByDate("2023", "13"));
            Assert.Equal("S001", control.GetPremiumRoyaltyDeduction("0001", "销售").Single().ShopCode);
        }

        [Fact]
        public void CashBasisSettingsAreListedByKindAndAShopsNewestSettingCounts()
        {
            PerformanceCalculationCashControl control = new PerformanceCalculationCashControl();
            control.Save(new PerformanceCalculationCash { Type = "消费", ShopCode = "S001", PayTypeName = "现金" });
            // A second consumption setting for the same shop does not replace the first: both rows
            // are kept, which gives the count of 2 below.
            control.Save(new PerformanceCalculationCash { Type = "消费", ShopCode = "S001", PayTypeName = "现金,刷卡" });
            control.Save(new PerformanceCalculationCash { Type = "欠款", IsPracticalOperation = true, ShopCode = "S001", PayTypeName = "现金" });

            Assert.Equal(2, control.GetConsumePerformanceCalculation().Count);
            // IsPracticalOperation splits each kind into two lists. The consumption rows leave it
            // false, and the 欠款 row sets it true.
            Assert.Empty(control.GetPracticalOperationConsumePerformanceCalculation());
            Assert.Single(control.GetPracticalOperationArrearsPerformanceCalculation());
            Assert.Empty(control.GetArrearsPerformanceCalculation());
            // Of the two S001 consumption settings, the one saved later, "现金,刷卡", is returned.
            Assert.Equal("现金,刷卡", control.GetConsumePayType("S001").PayTypeName);
            Assert.NotNull(control.GetPOArrearagePayType("S001"));
            // The only 欠款 row is a practical-operation one, so the plain lookup finds nothing.
            Assert.Null(control.GetArrearagePayType("S001"));
            Assert.Null(control.GetPOConsumePayType("S002"));
        }
    }
}
