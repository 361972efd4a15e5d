/*
 * Checks JobInfoControl lookups by code within a shop, by name across shops, by royalty flag and
 * type, and by shop, along with its rebate check.
 */
using System.Linq;
using Xunit;
using XManager.Logic;
using XManager.Model;

namespace XManager.Tests.Foundation
{
    public class JobInfoControlTests : DatabaseTest
    {
        [Fact]
        public void JobsAreFoundByCodeNameShopRoyaltyAndRebate()
        {
            JobInfoControl control = new JobInfoControl();
            control.Save(new JobInfo { Code = "01", Name = "美容师", ShopCode = "S001", IsRoyalty = true, TypeCode = "服务", IsRebate = true });
            control.Save(new JobInfo { Code = "02", Name = "顾问", ShopCode = "S001", IsRoyalty = true, TypeCode = "销售" });
            control.Save(new JobInfo { Code = "03", Name = "前台", ShopCode = "S002" });

            Assert.Equal("顾问", control.Load("02", "S001").Name);
            // Code 03 exists only in S002, so the load scoped to S001 is null.
            Assert.Null(control.Load("03", "S001"));
            Assert.Equal("03", control.LoadByName("前台").Code);
            // Without a type, both royalty jobs come back in code order; giving a type narrows the
            // result to 02.
            Assert.Equal(new[] { "01", "02" }, control.GetListByRoyaltyAndType().Select(j => j.Code));
            Assert.Equal("02", control.GetListByRoyaltyAndType("销售").Single().Code);
            Assert.Equal(2, control.LoadRoyaltyJobAll().Count);
            Assert.Equal(2, control.GetAllJobInfo("S001").Count);
            Assert.Equal(3, control.LoadAll().Count);
            // IsRebate yields an object for a rebate job and null for any other.
            Assert.NotNull(control.IsRebate("01", "S001"));
            Assert.Null(control.IsRebate("02", "S001"));
        }
    }
}
