/*
 * Checks the `EmployeeControl` list and single-row lookups on a mixed staff. Employees are hired
 * in two shops with two jobs, one of them departed, plus a server account numbered "B". Job 01
 * alone is marked for royalty, and one consumption royalty row exists, for 0001.
 */
using System;
using System.Collections;
using System.Linq;
using Xunit;
using XManager.Logic;
using XManager.Model;
using static XManager.Tests.Employees.EmployeeControlTests;

namespace XManager.Tests.Employees
{
    public class EmployeeLookupTests : DatabaseTest
    {
        /// <summary>
        /// Flattens a non-generic list of employees to their names, keeping order, for array
        /// comparisons.
        /// </summary>
        private static string[] Names(IEnumerable list) => list.Cast<EmployeeInfo>().Select(e => e.Name).ToArray();

        [Fact]
        public void EmployeesAreFoundByTelNameIdDepartmentJobAndCommission()
        {
            EmployeeControl control = new EmployeeControl();
            new JobInfoControl().Save(new JobInfo { Code = "01", ShopCode = "S001", IsRoyalty = true });
            EmployeeInfo li = Hire("李四", job: "01"), wang = Hire("王五", job: "02"), zhao = Hire("赵六", job: "01", shop: "S002"), qian = Hire("钱七", job: "02");
            // The department is set on 李四, 王五 and 钱七, and 钱七 departs. Each change reaches the
            // database only through the `Update` calls that follow.
            li.DepartmentCode = wang.DepartmentCode = qian.DepartmentCode = "D1";
            qian.IsSeparation = true;
            control.Update(li);
            control.Update(wang);
            control.Update(qian);
            // Its `EmployeeNum` is given as "B", so the "ExceptB" list below can be checked
            // against it.
            Assert.True(control.Save(new EmployeeInfo { EmployeeNum = "B", Name = "服务器B", ShopCode = "S001" }));
            new XManager.DAL.DALBase().Save(new ConsumptionRoyalty { ConsumptionCode = "xf1", EmployeeCode = "0001", ShopCode = "S001" });

            // The full list includes the other shop's 赵六 and the B account, but not the departed
            // 钱七.
            Assert.Equal(new[] { "李四", "王五", "赵六", "服务器B" }, Names(control.LoadEmployeeAll()));
            Assert.Equal(new[] { "李四", "王五", "服务器B" }, Names(control.LoadEmployeeAll("S001")));
            Assert.Equal(new[] { "李四", "王五", "赵六" }, Names(control.LoadValidAllExceptB()));
            Assert.Equal("李四", control.LoadEmployeeByTel(li.Phone).Name);
            // A departed employee is not found by phone.
            Assert.Null(control.LoadEmployeeByTel(qian.Phone));
            Assert.Equal("0002", control.LoadEmployeeInfo("王五").EmployeeNum);
            Assert.Equal(new[] { "李四", "王五" }, Names(control.LoadDepartmentEmployee("S001", "D1")));
            // Only 李四 holds royalty job 01 in department D1; 赵六 has that job but works in S002.
            Assert.Equal(new[] { "李四" }, Names(control.LoadRoyaltyEmployeeList("S001", "D1")));
            Assert.Single(control.LoadRoyaltyEmployeeListByEmployeeCode("0001", "S001"));
            Assert.Empty(control.LoadRoyaltyEmployeeListByEmployeeCode("0002", "S001"));
            Assert.Equal(new[] { "王五" }, Names(control.GetEmployeeWage("S001", "02")));
            Assert.Equal("李四", control.Load(li.Id).Name);
            Assert.Null(control.Load(li.Id, "S002"));
            // The single royalty row written above names 0001.
            Assert.True(control.HaveEmployeeRoyalty("0001"));
            Assert.False(control.HaveEmployeeRoyalty("0002"));

            control.Delete(zhao.Id);
            Assert.Null(control.NewloadByEmployCode("0003"));
            // After the delete, `NewloadByEmployCode` no longer finds 0003, while the
            // shop-qualified `loadByEmployCode` still returns him.
            Assert.Equal("赵六", control.loadByEmployCode("S002", "0003").Name);
        }
    }
}
