/*
 * Exercises ReservationsControl lookups over a fixed day: time periods, booked rows, staff lists,
 * reservation contacts and attendance. It then changes booking rows and head rows and reads the
 * results back. Bookings are written through ResetRoly with an empty reminder array. The head and
 * row changes rely on the order set up earlier in the method.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;
using XManager.Logic;
using XManager.Model;
using static XManager.Tests.Employees.EmployeeControlTests;

namespace XManager.Tests.Appointments
{
    public class ReservationLookupTests : DatabaseTest
    {
        private static readonly DateTime Day = new DateTime(2024, 5, 6);

        [Fact]
        public void SlotsStaffContactsAndBookingsAreLookedUpAndSlotsAndHeadsChangedInPlace()
        {
            StartShop();
            ReservationsControl control = new ReservationsControl();
            TimePeriod nine = new TimePeriod { StartTime = "09:00", EndTime = "09:30", TimePeriodArea = "09:00-09:30" }, half = new TimePeriod { StartTime = "09:30", EndTime = "10:00", TimePeriodArea = "09:30-10:00" };
            control.Save(nine);
            control.Save(half);
            // Builds one booking row per time period, dated Day plus the period's start. For
            // example, "09:00" gives Day at 09:00.
            Reservations Slot(string num, string state, TimePeriod t) => new Reservations { ReservationsNum = num, EmployeeCode = "E01", MemberName = "张三", ShopCode = "S001", ReservationState = state,
                TheDate = Day, TimePeriodId = (int)t.Id, TimePeriodArea = t.TimePeriodArea, ReservationDate = Day.Add(TimeSpan.Parse(t.StartTime)) };
            // Y1 takes both periods in state "1". Y2, below, takes only the 09:00 period in state
            // "0".
            control.ResetRoly(new List<Reservations> { Slot("Y1", "1", nine), Slot("Y1", "1", half) }, new Remind[0]);
            control.ResetRoly(new List<Reservations> { Slot("Y2", "0", nine) }, new Remind[0]);
            Hire("李四");
            EmployeeInfo gone = Hire("王五");
            // The separated employee must be saved through Update before GetEmployee runs, or it
            // would still be listed.
            gone.IsSeparation = true;
            new EmployeeControl().Update(gone);
            control.Save(new ReservationsPerson { Name = "赵六", EmployeeCode = "E01" });
            control.Save(new ReservationsPerson { Name = "钱七", EmployeeCode = "E02" });
            new AttendanceControl().Save(new Attendance { AttendanceDate = Day, EmployeeCode = "0001", EmployeeName = "李四", OnDutyTime = Day.AddHours(9), ShopCode = "S001" });
            // Only employee "0001" has an OnDutyTime. The duty lookup below returns just that row,
            // with the code as its first column.
            new AttendanceControl().Save(new Attendance { AttendanceDate = Day, EmployeeCode = "0002", ShopCode = "S001" });

            Assert.Equal(half.Id, control.GetReservationID("09:30-10:00").Id);
            Assert.Equal("09:00", control.GetTimePeriodById((int)nine.Id).StartTime);
            // Two bookings share the 09:00 period, yet a single formatted "yyyy-MM-dd HH:mm"
            // string is expected.
            Assert.Equal(new[] { "2024-05-06 09:00" }, control.GetReservationDate((int)nine.Id));
            // Y2 has the same employee and period but state "0", and it is not returned.
            Assert.Equal("Y1", control.GetReservationInfo(Day, "E01", (int)nine.Id, false, "09:00").Single().ReservationsNum);
            // All three rows for E01 are counted, whatever their state: two for Y1 and one for Y2.
            Assert.Equal(3, control.LoadAllByEmployeeCode("E01").Count);
            Assert.Equal("李四", control.GetEmployee().Single().Name);
            Assert.Equal(2, control.GetReservationsPerson().Count);
            Assert.Equal("钱七", control.LoadAllReservationsPersonByEmployeeCode("E02").Single().Name);
            Assert.Equal("0001", ((object[])control.LoadEmployeeDutyInfoByDate("2024-05-06").Cast<object>().Single())[0]);
            // The 09:15 cut sits between the two 09:00 rows and the 09:30 row, and two rows are
            // counted.
            Assert.Equal(2, control.GetReservationNotimeNo(Day.AddHours(9.25)).Count);

            IList<Reservations> y1 = control.GetReservationsArray("Y1");
            y1[1].ReservationState = "0";
            // UpdateList changes the state in place and removes nothing, so Y1 still has two rows.
            Assert.True(control.UpdateList(new[] { y1[1] }));
            Assert.Equal(2, control.GetReservationsArray("Y1").Count);
            // Only the 09:00 row remains here. So y1[1] was the 09:30 row, and the row now in
            // state "0" is left out by this sorted read.
            Assert.Equal(nine.Id, control.NewGetReservationsArraySort("Y1").Single().TimePeriodId);

            NewReservationshead first = new NewReservationshead { TheDate = Day, EmployeeCode = "E01", Sort = 2 };
            Assert.True(control.NewHead(new[] { first, new NewReservationshead { TheDate = Day, EmployeeCode = "E02", Sort = 1 } }));
            first.Sort = 0;
            // After the update, E01 has Sort 0 and E02 has Sort 1. The heads come back in
            // ascending Sort, so E01 is first.
            Assert.True(control.updateHead(new[] { first }));
            Assert.Equal(new[] { "E01", "E02" }, control.GetNewReservationshead(Day).Select(h => h.EmployeeCode));
        }
    }
}
