/*
 * Covers the booking life cycle of ReservationsControl: booking, moving, reminders, daily counts,
 * filtered lists and bulk edits. It also covers time periods that run past midnight and the newer
 * NewReservations flow. Helpers save time periods and expand one booking number into one row per
 * period. xUnit builds a new instance for each test, so _control is not shared between tests.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NHibernate;
using Xunit;
using XManager.Logic;
using XManager.Model;

namespace XManager.Tests.Appointments
{
    public class ReservationsControlTests : DatabaseTest
    {
        private static readonly DateTime Day = new DateTime(2024, 5, 6);
        private readonly ReservationsControl _control = new ReservationsControl();

        /// <summary>
        /// Saves the period at once so that its Id is set before Booking reads it.
        /// </summary>
        private TimePeriod Slot(string start, string end)
        {
            TimePeriod slot = new TimePeriod { StartTime = start, EndTime = end, TimePeriodArea = start + "-" + end };
            _control.Save(slot);
            return slot;
        }

        /// <summary>
        /// Makes one row per period, all under the same booking number, with MemberCode "M" + num.
        /// For example, Y1 gives "MY1". A start that compares below "06:00" as text moves to the
        /// next day. "00:00" gives the next day at 00:00, while "23:30" stays on Day.
        /// </summary>
        private static List<Reservations> Booking(string num, string member, string state, params TimePeriod[] slots)
        {
            return slots.Select(s => new Reservations
            {
                ReservationsNum = num, MemberCode = "M" + num, MemberName = member, EmployeeCode = "E01", EmployeeName = "小李", ShopCode = "S001",
                ReservationState = state, TheDate = Day, TimePeriodId = (int)s.Id, TimePeriodArea = s.TimePeriodArea,
                ReservationDate = Day.Add(TimeSpan.Parse(s.StartTime)).AddDays(string.Compare(s.StartTime, "06:00") < 0 ? 1 : 0), UnitName = "面部护理"
            }).ToList();
        }

        /// <summary>
        /// RemindContent4 holds the booking number, which ties the reminder to its booking.
        /// </summary>
        private static Remind Reminder(string type, string num)
        {
            return new Remind { TypeName = type, RemindContent4 = num, RemindTime = Day, AddDate = Day };
        }

        [Fact]
        public void AnAppointmentIsBookedMovedAndCounted()
        {
            StartShop();
            TimePeriod nine = Slot("09:00", "09:30"), half = Slot("09:30", "10:00"), ten = Slot("10:00", "10:30");
            Assert.True(_control.ResetRoly(Booking("Y1", "张三", "1", nine, half), new[] { Reminder("预约", "Y1"), Reminder("确认预约", "Y1") }));
            // SelectIfExist reports 1 when the member already holds that period on the day.
            Assert.Equal(1, _control.SelectIfExist(Day, (int)half.Id, "张三"));
            Assert.Single(_control.GetReservationInfoFirstTime(Day, "E01", (int)nine.Id, false, "09:00"));
            // Only the booking's first period matches the first-time lookup. The 09:30 row of the
            // same booking gives nothing.
            Assert.Empty(_control.GetReservationInfoFirstTime(Day, "E01", (int)half.Id, false, "09:00"));
            // Asking with the second period returns the areas of every period in that booking.
            Assert.Equal(new[] { "09:00-09:30", "09:30-10:00" }, _control.GetReservationTimeperiodarea(Day, "E01", (int)half.Id).Cast<string>());

            // moved to 10:00; only the 预约 reminder is replaced
            Assert.True(_control.ResetRoly(Booking("Y1", "张三", "1", ten), new[] { Reminder("预约", "Y1") }, true, false));
            // After the move, Y1 has a single row at 10:00, and the 09:00 period is free again.
            Assert.Equal(ten.Id, _control.GetReservationList("Y1").Single().TimePeriodId);
            Assert.Equal(0, _control.SelectIfExist(Day, (int)nine.Id, "张三"));
            using (ISession session = _control.OpenSession())
            {
                // The kept "确认预约" reminder has the lower Id. The "预约" reminder was written again,
                // so it comes after it.
                Assert.Equal(new[] { "确认预约", "预约" }, session.CreateQuery("from Remind order by Id").List<Remind>().Select(r => r.TypeName));
            }

            _control.ResetRoly(Booking("Y2", "李四", "0", nine), new Remind[0]);
            _control.ResetRoly(Booking("Y3", "王五", "2", nine, half), new Remind[0]);
            // There are four rows but three booking numbers (Y1, Y2, Y3), and the total is 3.
            Assert.Equal(3, _control.GetReservationsTotal(Day));
            Assert.Equal(1, _control.GetReservationsHaveto(Day));
            Assert.Equal(1, _control.GetReservationRemove(Day));
            // Only Y1 is in state "1".
            Assert.Equal(new[] { "Y1" }, _control.GetReservationCount(Day, "1").Cast<string>());
            Assert.Equal(0, _control.GetReservationNotime(Day.AddHours(9.5)));
            // The count goes from 0 at 09:30 to 1 at 10:30. Of all the rows, only Y1's 10:00 row
            // starts between those two times. The 09:00 rows in states "0" and "2" are counted at
            // neither time.
            Assert.Equal(1, _control.GetReservationNotime(Day.AddHours(10.5)));
            // Employee E01 with state "2" matches Y3's two rows. Empty strings below leave both
            // filters open, so all four rows are returned.
            Assert.Equal(2, _control.GetReservationsByDate("S001", Day, Day, "E01", "2").Count);
            Assert.Equal(4, _control.GetReservationsByDate("S001", Day, Day, "", "").Count);
            // It returns 2, the number of Y3 rows that were changed.
            Assert.Equal(2, _control.UpdateReservations("肩颈", "U02", "3号房", "热石", "改约", "Y3"));
            Assert.All(_control.GetReservationsArraySort("Y3"), r => Assert.Equal("3号房", r.Room));
        }

        [Fact]
        public void TheBusinessDayCrossesMidnightOnlyWhenAsked()
        {
            StartShop();
            // The 00:00 period starts before "06:00", so Booking dates its row on the next day.
            TimePeriod late = Slot("23:30", "00:00"), night = Slot("00:00", "00:30"), ten = Slot("10:00", "10:30");
            _control.ResetRoly(Booking("Y1", "张三", "1", late, night), new Remind[0]);
            _control.ResetRoly(Booking("Y2", "李四", "0", ten), new Remind[0]);

            // When the flag is true, the range runs past midnight to 02:00. The periods come back
            // in order of business time, not save order: 10:00, then 23:30, then 00:00.
            Assert.Equal(new[] { ten.Id, late.Id, night.Id }, _control.GetTimePeriod("09:00", "02:00", true).Select(t => t.Id));
            Assert.Equal(new[] { ten.Id, late.Id }, _control.GetTimePeriod("09:00", "23:59", false).Select(t => t.Id));
            // With true there are two rows. With false only the 23:30 row remains, and the
            // next-day 00:00 row drops out.
            Assert.Equal(2, _control.GetReservationsofEmployee(Day, "E01", true, "09:00").Count);
            Assert.Equal(late.Id, _control.GetReservationsofEmployee(Day, "E01", false, "09:00").Single().TimePeriodId);
            // Both Y1 rows are in the range, including the one dated the next day. Y2 also falls
            // in the range but is in state "0", and nothing comes back for it.
            Assert.Equal(2, _control.GetReservationListByMemberCode("2024-05-06", "2024-05-07", "MY1").Count);
            Assert.Empty(_control.GetReservationListByMemberCode("2024-05-06", "2024-05-07", "MY2"));
        }

        [Fact]
        public void UpdatingANewStyleBookingNeverSavedIsRefused()
        {
            StartShop();
            NewReservations booking = new NewReservations { TheDate = Day, StartTime = Day.AddHours(10), EndTime = Day.AddHours(11), EmployeeCode = "E01", ReservationState = "1" };
            // Updating a booking that was never saved returns false and does not insert it.
            Assert.False(_control.updateReservation(booking));
            Assert.True(_control.NewResetRoly(new[] { booking }));
            Assert.True(_control.NewHead(new[] { new NewReservationshead { TheDate = Day, EmployeeCode = "E01", Sort = 1 } }));
            booking.Memo = "改到下午";
            Assert.True(_control.updateReservation(booking));
            Assert.Equal("改到下午", _control.GetNewReservations(Day).Single().Memo);
            // The ids are read after NewResetRoly has given the booking its Id.
            Assert.Equal(new[] { (int)booking.Id }, _control.GetReservationId(Day));
            Assert.Equal("E01", _control.GetNewReservationshead(Day).Single().EmployeeCode);
        }
    }
}
