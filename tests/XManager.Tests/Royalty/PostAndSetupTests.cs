/*
 * Checks the post store, the post share store, the category rule store, the service royalty sets
 * and the calculation item lists. Post and Share build rows fixed to shop S001 and default type
 * code P1, and CommissionSplitTests reuses them. Each check saves rows through a control and reads
 * them back through its loaders, which filter by type, type code, shop and enabled state. The
 * server checks read through a second control opened on ConnectionTargetType.GSI to see what
 * reached the server.
 */
using System.Linq;
using Xunit;
using XManager.Common;
using XManager.Logic;
using XManager.Model;

namespace XManager.Tests.Royalty
{
    public class PostAndSetupTests : DatabaseTest
    {
        /// <summary>
        /// The job goes into SmallJobCode and the post number into JobCode.
        /// </summary>
        internal static SelaEmployeeJobInFo Post(string type, string job, string post, bool enabled = true, string code = "P1")
        {
            return new SelaEmployeeJobInFo { Type = type, TypeCode = code, SmallJobCode = job, JobCode = post, Enabled = enabled, ShopCode = "S001" };
        }

        /// <summary>
        /// The post number goes into Combination and the combination name into CombinationType.
        /// </summary>
        internal static SelaEmployeeJobPerformanceSetup Share(string combination, string post, string value, string type = "销售")
        {
            return new SelaEmployeeJobPerformanceSetup { Type = type, TypeCode = "P1", CombinationType = combination, Combination = post, Value = value, ShopCode = "S001" };
        }

        [Fact]
        public void PostsAreReadByTypeAndClearedByTypeCode()
        {
            SelaEmployeeJobInFoContorl control = new SelaEmployeeJobInFoContorl();
            // Rows saved: sale J1 post 001 under P1, sale J2 post 002 under P2, service J1, a
            // disabled practical J3, and cash J4.
            foreach (SelaEmployeeJobInFo post in new[] { Post("销售", "J1", "001"), Post("销售", "J2", "002", code: "P2"), Post("服务", "J1", "002"), Post("实操", "J3", "001", false), Post("收银", "J4", "001") })
            {
                Assert.True(control.SaveList(post));
            }
            Assert.True(control.SaveOrUpdate(new[] { new EmployeeJobInFo { JobCode = "1", Type = "服务", Enabled = true } }));

            Assert.Equal("001", control.LoadSaleJob("J1", "销售", "P1", "S001").Single().JobCode);
            // J2's sale post is under P2, so a P1 lookup finds nothing.
            Assert.Empty(control.LoadSaleJob("J2", "销售", "P1", "S001"));
            // Both sale posts count here, across type codes.
            Assert.Equal(2, control.LoadSaleALL().Count);
            Assert.Single(control.LoadSaleJobByTypeCode("销售", "P2", "S001"));
            Assert.Single(control.LoadServiceALL());
            Assert.Single(control.LoadServiceJob());
            // The disabled practical post is absent from the plain loader but present in the ALL
            // loader.
            Assert.Empty(control.LoadPracticalOperationSaleJob());
            Assert.Single(control.LoadPracticalOperationSaleJobALL());
            Assert.Single(control.LoadCashSaleJob());
            // Four of the five posts: all but the practical one, which the next line reads through
            // GetPOEmployeeAllJobTypeList.
            Assert.Equal(4, control.GetEmployeeAllJobTypeList("S001").Count);
            Assert.Equal("J3", control.GetPOEmployeeAllJobTypeList("S001").Single().SmallJobCode);

            // Sale and service clearing take a type code, while practical and cash clearing take
            // none. Afterwards only the sale post under P2, job J2, is left.
            control.TruncateTabel("P1");
            control.ServiceTruncateTabel("P1");
            control.PracticalOperationTruncateTabel();
            control.CashTruncateTabel();
            Assert.Equal("J2", control.GetEmployeeAllJobTypeList("S001").Single().SmallJobCode);
        }

        [Fact]
        public void ClearingWithTheServerReplacesTheTypesRowsLocallyAndOnTheServer()
        {
            SelaEmployeeJobInFoContorl local = new SelaEmployeeJobInFoContorl();
            // A control on the GSI target reads the server's rows.
            SelaEmployeeJobInFoContorl server = new SelaEmployeeJobInFoContorl(ConnectionTargetType.GSI);
            local.SaveList(Post("实操", "J1", "001"));
            local.SaveList(Post("收银", "J1", "001"));
            // The practical rows are replaced by J2 and J3 both locally and on the server. Cash
            // clearing with null leaves no cash rows.
            Assert.True(local.PracticalOperationTruncateTabelWithServer(new[] { Post("实操", "J2", "002"), Post("实操", "J3", "003") }));
            Assert.True(local.CashTruncateTabelWithServer(null));

            foreach (SelaEmployeeJobInFoContorl control in new[] { local, server })
            {
                // Local and server must agree, with J2 before J3.
                Assert.Equal(new[] { "J2", "J3" }, control.GetPOEmployeeAllJobTypeList("S001").Select(p => p.SmallJobCode));
                Assert.Empty(control.LoadCashSaleJobAll());
            }

            SelaEmployeeJobPerformanceSetupContorl setups = new SelaEmployeeJobPerformanceSetupContorl();
            setups.SaveList(Share("组合1", "001", "60", "收银"));
            // Each clear-and-replace call swaps in the one share passed. The locally saved 60 cash
            // share is thus replaced by the 80 one on both sides.
            Assert.True(setups.PracticalOperationTruncateTabelWithServer(Share("组合1", "001", "70", "实操")));
            Assert.True(setups.CashTruncateTabelWithServer(Share("组合1", "001", "80", "收银")));
            Assert.Equal("80", new SelaEmployeeJobPerformanceSetupContorl(ConnectionTargetType.GSI).LoadCashSaleALL().Single().Value);
            Assert.Equal("80", setups.LoadCashSaleALL().Single().Value);
            // Only the 70 practical share remains in the practical group list.
            Assert.Single(setups.GetPOGroupList("S001"));
        }

        [Fact]
        public void PerformanceSetupsAreReadByCombinationPostAndType()
        {
            SelaEmployeeJobPerformanceSetupContorl control = new SelaEmployeeJobPerformanceSetupContorl();
            // Five shares: sale 组合1 for posts 002 and 001, sale 组合4 for 001, service 组合1 for 001,
            // and practical 组合1 for 001.
            foreach (SelaEmployeeJobPerformanceSetup setup in new[] { Share("组合1", "002", "40"), Share("组合1", "001", "60"), Share("组合4", "001", "50"), Share("组合1", "001", "70", "服务"), Share("组合1", "001", "1", "实操") })
            {
                Assert.True(control.SaveList(setup));
            }
            // The 001 row is expected first although 002 was saved first.
            SelaEmployeeJobPerformanceSetup first = control.LoadSaleType("组合1", "销售", "P1", "S001").First();
            Assert.Equal(new[] { "001", "60" }, new[] { first.Combination, first.Value });
            // Post 001 appears in both sale combinations.
            Assert.Equal(2, control.LoadSaleCode("001", "销售", "P1", "S001").Count);
            Assert.Equal(3, control.LoadSaleALL("销售", "P1", "S001").Count);
            Assert.Equal("70", control.ServiceLoadSaleALL().Single().Value);
            Assert.Single(control.LoadPracticalOperationSaleALL());
            // Three sale rows plus one service row; the practical share is read through
            // GetPOGroupList.
            Assert.Equal(4, control.GetGroupList("S001").Count);

            first.Value = "65";
            // SaveOrUpdate changes the existing row, so reading 组合1 again gives 65.
            Assert.True(control.SaveOrUpdate(first));
            Assert.Equal("65", control.LoadSaleType("组合1", "销售", "P1", "S001").First().Value);
            control.TruncateTabel("P1");
            control.ServiceTruncateTabel("P1");
            control.PracticalOperationTruncateTabel();
            // After the three clears, neither group list has rows.
            Assert.Empty(control.GetGroupList("S001").Concat(control.GetPOGroupList("S001")));
        }

        [Fact]
        public void CategoryRulesLeaveOutDeletedOnesAndAreFoundByCode()
        {
            EmployeePerformanceRoyaltySetupContorl control = new EmployeePerformanceRoyaltySetupContorl();
            // Two sale rules (A, and B marked deleted) and one service rule A.
            Assert.True(control.SaveList(new[]
            {
                new EmployeeJobPerformanceSetup { Type = "销售", CombinationTypeCode = "A", Combination = "1,2", Value = "1-60,2-40" },
                new EmployeeJobPerformanceSetup { Type = "销售", CombinationTypeCode = "B", DeleteState = true },
                new EmployeeJobPerformanceSetup { Type = "服务", CombinationTypeCode = "A" },
            }));
            Assert.True(control.SaveOrUpdate(new EmployeeJobPerformanceSetup { Type = "服务", CombinationTypeCode = "C" }));

            // The deleted rule B is left out of both the list and the lookup by code.
            Assert.Equal("1-60,2-40", control.LoadSaleALL().Single().Value);
            Assert.Empty(control.LoadSaleCode("B"));
            Assert.Equal(2, control.LoadServiceALL().Count);
            Assert.Single(control.LoadServiceCode("C"));
            SelaEmployeeJobPerformanceSetupContorl sela = new SelaEmployeeJobPerformanceSetupContorl();
            // The counts include the service rule C saved through the other control, so both
            // controls read the same rules.
            Assert.True(sela.SaveList(new[] { new EmployeeJobPerformanceSetup { Type = "服务", CombinationTypeCode = "C" } }));
            Assert.Equal(2, sela.LoadServiceCode("C").Count);
            Assert.Equal(3, sela.LoadServiceALL().Count);
        }

        [Fact]
        public void ServiceRoyaltySetsAreFoundByShopCategoryJobAndType()
        {
            EmployeeServiceRoyaltySetControl control = new EmployeeServiceRoyaltySetControl();
            Assert.True(control.Save(new[]
            {
                new EmployeeServiceRoyaltySetInfo { ShopCode = "S001", PerformanceCode = "K1", JobCode = "J2", Type = "服务", RoyaltyRatio = "10" },
                new EmployeeServiceRoyaltySetInfo { ShopCode = "S001", PerformanceCode = "K1", JobCode = "J1", Type = "服务", RoyaltyRatio = "5" },
                new EmployeeServiceRoyaltySetInfo { ShopCode = "S001", PerformanceCode = "K1", JobCode = "J1", Type = "销售" },
            }));
            // Service sets of K1 come back ordered by job, J1 before J2, although J2 was saved
            // first. The sale set is left out.
            Assert.Equal(new[] { "J1", "J2" }, control.GetEmployeeServiceRoyaltySetByPerformanceCode("S001", "K1", "服务").Select(s => s.JobCode));
            Assert.Equal("5", control.GetEmployeeServiceRoyaltySetJobCode("S001", "K1", "J1", "服务").RoyaltyRatio);
            // Shop S002 has no set, so the lookup returns null.
            Assert.Null(control.GetEmployeeServiceRoyaltySetJobCode("S002", "K1", "J1", "服务"));
        }

        [Fact]
        public void ItemsOfACalculationAreListedByCodeTypeKindAndShop()
        {
            SaleAndServiceCulationContainItemsControl control = new SaleAndServiceCulationContainItemsControl();
            Assert.True(control.SaveList(new[]
            {
                new SaleAndServiceCulationContainItems { Code = "K1", Type = "销售", Item = "商品", ItemCode = "G2", ShopCode = "S001" },
                new SaleAndServiceCulationContainItems { Code = "K1", Type = "销售", Item = "商品", ItemCode = "G1", ShopCode = "S001" },
                new SaleAndServiceCulationContainItems { Code = "K1", Type = "销售", Item = "项目", ItemCode = "U1", ShopCode = "S001" },
            }));
            // Only 商品 rows come back, ordered by item code although G2 was saved first; the 项目 row
            // U1 is left out.
            Assert.Equal(new[] { "G1", "G2" }, control.GetSalesItemList("K1", "销售", "商品", "S001").Select(i => i.ItemCode));
            // Type 服务 has no items for K1.
            Assert.Empty(control.GetSalesItemList("K1", "服务", "商品", "S001"));
        }
    }
}
