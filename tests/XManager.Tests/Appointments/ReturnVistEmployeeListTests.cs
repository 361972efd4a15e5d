/*
 * Checks the employee-view follow-up lists. One lists visits within a day range, and another
 * groups them per member and employee with visit and done counts. The four visits span several
 * days, and the range covers only the first two.
 */
using System;
using System.Linq;
using Xunit;
using XManager.Logic;
using XManager.Model;

namespace XManager.Tests.Appointments
{
    public class ReturnVistEmployeeListTests : DatabaseTest
    {
        [Fact]
        public void FollowUpsAreListedForADayRangeAndCountedPerMemberAndEmployee()
        {
            StartShop();
            DateTime day = new DateTime(2024, 5, 6, 15, 0, 0);
            ReturnVistControl control = new ReturnVistControl();
            foreach (var (member, employee, days, done) in new[] { ("M1", "E1", 0, true), ("M1", "E1", 1, false), ("M1", "E2", 1, true), ("M2", "E1", 3, false) })
            {
                Assert.True(control.Save(new ReturnVisit { ShopCode = "S001", MemberCode = member, MemberName = "会员" + member, EmployeeCode = employee, EmployeeName = "员工" + employee, VisitTime = day.AddDays(days), IsReturnVisit = done }));
            }

            // From day to day plus one, both at 15:00, the range holds three visits. M2's visit
            // three days later falls outside.
            Assert.Equal(3, control.LoadReturnVistListPC(day, day.AddDays(1), "S001").Count);
            // Each row gives member, member name, employee, employee name, visit count, then done
            // count. For example, M1 with E1 has 2 visits, 1 of them done.
            Assert.Equal(new[] { "M1,会员M1,E1,员工E1,2,1", "M1,会员M1,E2,员工E2,1,1" },
                control.LoadReturnVistMemberListPC(day, day.AddDays(1), "S001").Cast<object[]>().Select(r => string.Join(",", r)));
        }
    }
}
