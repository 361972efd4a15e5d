/*
 * Checks two ways of splitting a sale commission among employees. The category way uses
 * EmployeePerformanceCalculationControl with category rules such as "1-60,2-40". The post way uses
 * SaleEmployeePerformanceCalculation with post shares under type code P1. The constructor hires
 * five employees and maps jobs J1 to J3 to categories 1 to 3 and to posts 001 to 003. It then
 * saves matching 60/40 and 50/30/20 rules for both ways; J9 gets neither a category nor a post.
 */
using System.Collections.Generic;
using System.Linq;
using Xunit;
using XManager.Logic;
using XManager.Model;
using XManager.Tests.Employees;

namespace XManager.Tests.Royalty
{
    /// <summary>
    /// Employees 0001 and 0004 hold job J1, 0002 J2, 0003 J3 and 0005 J9, which has no setup. Jobs
    /// Jn are in category n and post 00n.
    /// </summary>
    public class CommissionSplitTests : DatabaseTest
    {
        public CommissionSplitTests()
        {
            // Hiring in this order yields codes 0001 to 0005. J1 is hired twice, so 0001 and 0004
            // share a category and a post.
            foreach (string job in new[] { "J1", "J2", "J3", "J1", "J9" })
            {
                EmployeeControlTests.Hire("员工" + job, job: job);
            }
            // Maps categories 1 to 3 to jobs J1 to J3 as enabled sale jobs; J9 is left unmapped.
            new EmployeeJobInFoControl().SaveOrUpdate(new[] { "1", "2", "3" }.Select(c => new EmployeeJobInFo { JobCode = c, SmallJobCode = "J" + c, Type = "销售", Enabled = true }).ToList());
            // Each rule pairs a category set with category-percent shares.
            new EmployeePerformanceRoyaltySetupContorl().SaveList(new[]
            {
                new EmployeeJobPerformanceSetup { Type = "销售", Enabled = true, Combination = "1,2", Value = "1-60,2-40" },
                new EmployeeJobPerformanceSetup { Type = "销售", Enabled = true, Combination = "1,2,3", Value = "1-50,2-30,3-20" },
            });
            SelaEmployeeJobInFoContorl posts = new SelaEmployeeJobInFoContorl();
            // Post leaves TypeCode at P1, the code SaleSplit asks for.
            posts.SaveList(PostAndSetupTests.Post("销售", "J1", "001"));
            posts.SaveList(PostAndSetupTests.Post("销售", "J2", "002"));
            posts.SaveList(PostAndSetupTests.Post("销售", "J3", "003"));
            SelaEmployeeJobPerformanceSetupContorl setups = new SelaEmployeeJobPerformanceSetupContorl();
            // 组合1 splits 60/40 between posts 001 and 002; 组合4 splits 50/30/20 over 001, 002 and
            // 003.
            setups.SaveList(PostAndSetupTests.Share("组合1", "001", "60"));
            setups.SaveList(PostAndSetupTests.Share("组合1", "002", "40"));
            setups.SaveList(PostAndSetupTests.Share("组合4", "001", "50"));
            setups.SaveList(PostAndSetupTests.Share("组合4", "002", "30"));
            setups.SaveList(PostAndSetupTests.Share("组合4", "003", "20"));
        }

        private static string Split(string code1, string code2, string code3)
        {
            return new EmployeePerformanceCalculationControl().SearchEmployeeType(code1, code2, code3, "销售", "S001");
        }

        [Fact]
        public void CategoryRuleSplitsBetweenTwoOrThreeEmployeesAndHalvesASharedCategory()
        {
            // The result lists each slot as "code-share,", and an empty slot as "-未选,".
            Assert.Equal("0001-60,0002-40,-未选,", Split("0001", "0002", ""));
            Assert.Equal("0001-50,0002-30,0003-20,", Split("0001", "0002", "0003"));
            // Categories here are 1, 1 and 2, which match the 60/40 rule. Category 1's 60 is
            // halved, giving 30 each to 0001 and 0004.
            Assert.Equal("0001-30,0004-30,0002-40,", Split("0001", "0004", "0002"));
            // Each share follows the category the rule names beside it, whatever the order.
            Assert.Equal("0002-40,0001-60,-未选,", Split("0002", "0001", ""));
            Assert.Equal("0001-30,0002-40,0004-30,", Split("0001", "0002", "0004"));
            Assert.Equal("0002-30,0001-50,0003-20,", Split("0002", "0001", "0003"));
        }

        [Fact]
        public void WithoutAMatchingRuleEmployeesAreOnlyMarkedSelectedOrNot()
        {
            // 0005's job J9 has no category, so no rule matches; each employee is only marked 已选
            // or 未选.
            Assert.Equal("0001-已选,0005-未选,-未选,", Split("0001", "0005", ""));
            // An empty first slot used to throw (the category counter was stepped twice).
            Assert.Equal("-未选,0001-已选,0002-已选,", Split("", "0001", "0002"));
            // A second call on the same instance must give markings for its own codes alone.
            EmployeePerformanceCalculationControl reused = new EmployeePerformanceCalculationControl();
            reused.SearchEmployeeType("0001", "0002", "", "销售", "S001");
            Assert.Equal("0005-未选,0002-已选,-未选,", reused.SearchEmployeeType("0005", "0002", "", "销售", "S001"));
        }

        private static List<string> SaleSplit(params string[] codes)
        {
            // Results are flattened to "code:amount:shared flag" strings in the order returned.
            IList<EmployeeResult> results = new SaleEmployeePerformanceCalculation().SearchEmployeeType(codes.ToList(), "S001", "销售", "P1");
            return results.Select(r => r.员工编号 + ":" + r.提成额 + ":" + r.是否平分).ToList();
        }

        [Fact]
        public void SaleSplitGivesEachPostItsSetupShareDividedAmongItsEmployees()
        {
            // Posts 001 and 002 match 组合1, giving 60 and 40.
            Assert.Equal(new[] { "0001:60.00:", "0002:40.00:" }, SaleSplit("0001", "0002"));
            // Posts 001, 002 and 003 match 组合4. Post 001's 50 is shared by 0001 and 0004 at 25
            // each.
            Assert.Equal(new[] { "0001:25.00:", "0002:30.00:", "0003:20.00:", "0004:25.00:" }, SaleSplit("0001", "0002", "0003", "0004"));
        }

        [Fact]
        public void SaleSplitLeavesOutEmployeesWithoutAPostAndSharesEquallyWithinOnePost()
        {
            // Five codes yield four rows: the empty code is dropped, while 0005 (no post) and 9999
            // (unknown) come first with 0 and 未选. 0001 and 0004 hold only post 001 and each
            // receive 100 marked 平分.
            Assert.Equal(new[] { "0005:0:未选", "9999:0:未选", "0001:100:平分", "0004:100:平分" }, SaleSplit("0001", "0005", "", "9999", "0004"));
        }
    }
}
