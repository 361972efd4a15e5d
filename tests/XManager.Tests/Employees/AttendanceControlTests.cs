/*
 * Drives the attendance logic against a database. The first test hires two employees with the
 * shared `Hire` helper and saves one on-duty punch. It then recomputes a two-day range for shop
 * S001 and reads the rows back by day, by employee and by attendance card. The second test checks
 * that only employees of the local shop survive `DeleteEmployee`.
 */
using System;
using System.Linq;
using Xunit;
using XManager.Logic;
using XManager.Model;
using static XManager.Tests.Employees.EmployeeControlTests;

namespace XManager.Tests.Employees
{
    public class AttendanceControlTests : DatabaseTest
    {
        private static readonly DateTime Day = new DateTime(2024, 3, 4);

        [Fact]
        public void RecomputingGivesEveryWorkingEmployeeARowPerDayAndMarksWhoCameOnDuty()
        {
            EmployeeInfo li = Hire("李四");
            li.AttendanceNum = "K1";
            new EmployeeControl().Update(li);
            Hire("王五");
            AttendanceControl control = new AttendanceControl();
            // The only punch is employee 0001's 9:00 on-duty time on Day. It is what turns his
            // recomputed row into 出勤, while 0002, with no punch, gets 缺勤.
            control.Save(new Attendance { AttendanceDate = Day, EmployeeCode = "0001", ShopCode = "S001", OnDutyTime = Day.AddHours(9) });
            Assert.False(control.ExistsData(Day.AddDays(1)));

            control.RecomputeAttendanceData(Day, Day.AddDays(1), "S001");

            Assert.True(control.ExistsData(Day.AddDays(1)));
            // Two working employees over Day and Day+1 make 2 × 2 = 4 rows, so the end day of the
            // range is recomputed too.
            Assert.Equal(4, control.LoadListByDayArea(Day, Day.AddDays(1), "S001").Count);
            Attendance first = control.Load(Day, "0001");
            Assert.Equal(new[] { "出勤", "K1", "李四" }, new[] { first.State, first.AttendanceCode, first.EmployeeName });
            Assert.Equal("缺勤", control.LoadListByDayArea(Day, Day.AddDays(1), "0002", "S001").First().State);
            // For a card nobody holds, `loadOnDutyDay` returns `DateTime.MinValue` instead of
            // null.
            Assert.Equal(Day, control.loadOnDutyDay("K1"));
            Assert.Equal(DateTime.MinValue, control.loadOnDutyDay("K2"));
            // Only 4 and 5 March were recomputed, yet 24 March counts as having data for 0002,
            // while 4 April does not.
            Assert.True(control.ExistsDataOnOneEmployee(Day.AddDays(20), "0002", "S001"));
            Assert.False(control.ExistsDataOnOneEmployee(Day.AddMonths(1), "0002", "S001"));
            Assert.Equal(2, control.ExistsDataOnOneEmployeeList(Day, Day.AddDays(5), "S001", "0002").Count);
            // The record returned for 李四 carries Day+1, the last recomputed day.
            Assert.Equal(Day.AddDays(1), new EmployeeControl().LoadDeleteAttendence(li).AttendanceDate);
        }

        [Fact]
        public void EmployeesOfOtherShopsAreDeletedFromTheLocalShop()
        {
            // Makes S001 the local shop, so the employee hired into S009 is the one removed.
            StartShop("S001");
            Hire("李四");
            Hire("王五", shop: "S009");
            new AttendanceControl().DeleteEmployee();
            Assert.Equal("李四", new EmployeeControl().LoadValidAll().Cast<EmployeeInfo>().Single().Name);
        }
    }
}
