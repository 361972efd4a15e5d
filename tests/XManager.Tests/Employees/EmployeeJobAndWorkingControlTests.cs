/*
 * Tests the reads on job categories, filtered by type, enabled flag and small-job code, and the
 * lookup and deletion of employee working states, either by ticket or by all four of their codes.
 */
using System.Linq;
using Xunit;
using XManager.Logic;
using XManager.Model;

namespace XManager.Tests.Employees
{
    public class EmployeeJobAndWorkingControlTests : DatabaseTest
    {
        [Fact]
        public void JobCategoriesAreReadByTypeAndWhetherEnabled()
        {
            EmployeeJobInFoControl control = new EmployeeJobInFoControl();
            Assert.True(control.SaveOrUpdate(new[]
            {
                new EmployeeJobInFo { JobCode = "1", Type = "服务", Enabled = true, SmallJobCode = "01,02" },
                new EmployeeJobInFo { JobCode = "2", Type = "服务", Enabled = false },
                new EmployeeJobInFo { JobCode = "3", Type = "销售", Enabled = true, SmallJobCode = "03" },
                new EmployeeJobInFo { JobCode = "4", Type = "销售", Enabled = false, SmallJobCode = "03" },
            }));

            // Of the two 服务 jobs, only the enabled one is returned; the "ALL" read returns both.
            Assert.Equal("1", control.LoadServiceJob().Single().JobCode);
            Assert.Equal(2, control.LoadServiceALL().Count);
            Assert.Equal("3", control.LoadSaleJob().Single().JobCode);
            // The filter matches the comma-separated `SmallJobCode`. "03" finds only the enabled
            // 销售 job, and "01", which belongs only to a 服务 job, finds none.
            Assert.Equal("3", control.LoadSaleJob("03").Single().JobCode);
            Assert.Empty(control.LoadSaleJob("01"));
            Assert.Equal(2, control.LoadSaleALL().Count);
        }

        [Fact]
        public void WorkingStatesAreFoundAndDeletedByTicketOrByTheirFourCodes()
        {
            EmployeeWorkingControl control = new EmployeeWorkingControl();
            // Both states share ticket T1, so a delete by ticket reaches both, while the four-code
            // delete reaches one.
            control.Save(new EmployeeWorkingState { EmployeeCode = "0001", MemberCode = "M1", UnitItemCode = "U1", SuspendTicketCode = "T1", ShopCode = "S001" });
            control.Save(new EmployeeWorkingState { EmployeeCode = "0002", MemberCode = "M1", UnitItemCode = "U2", SuspendTicketCode = "T1", ShopCode = "S001" });

            Assert.Equal(2, control.LoadList("T1").Count);
            Assert.Equal("0002", control.LoadList("0002", "M1", "U2", "T1").Single().EmployeeCode);
            Assert.True(control.Delete("0002", "M1", "U2", "T1"));
            // Deleting the same four codes again returns false, since no row is left to match.
            Assert.False(control.Delete("0002", "M1", "U2", "T1"));
            Assert.Single(control.LoadAll("S001"));
            Assert.True(control.Delete("T1"));
            Assert.Empty(control.LoadList("T1"));
        }
    }
}
