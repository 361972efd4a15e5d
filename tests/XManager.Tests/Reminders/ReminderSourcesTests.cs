/*
 * Checks the queries the reminder control uses as sources: cards with low balances, high spending
 * or near expiry, new members, birthdays, debts by age, and stock, bookings, holds and special
 * reminders. The helpers write members, arrears, cards and times cards with dates counted back or
 * forward from today, so each query's day windows can be checked. Some tests check the sources
 * directly, while others run CreateRemindList and read the reminders it builds by type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;
using XManager.Logic;
using XManager.Model;
using XManager.Tests.Goods;
using XManager.Tests.Members;

namespace XManager.Tests.Reminders
{
    public class ReminderSourcesTests : MemberTest
    {
        private static DateTime Today => DateTime.Today;
        private readonly RemindControl _control = new RemindControl();

        /// <summary>
        /// Like the other reminder tests' setting helper, but the switch can be turned off and
        /// Value2 is always empty.
        /// </summary>
        private static void Setting(string key, string value1, bool on = true) =>
            new SystemConfigurationWriter_ToDB().SetConfiguration(key, new SystemConfig { OnOff = on, Value1 = value1, Value2 = "" }).Flash();

        /// <summary>
        /// Saves a member with its points and optional birthday flags in shop S001.
        /// </summary>
        private static MemberInfo Join(string name, string mobile, int points = 0, DateTime birthday = default, bool solar = false, bool lunar = false)
        {
            MemberInfo member = new MemberInfo { Name = name, Mobile = mobile, Phone = "", ShopCode = "S001", PhotoPath = "", AddDate = DateTime.Now, MemberState = "正常", ServiceEmployeeName = "",
                ParentMemberCode = "", Birthday = birthday, Solar = solar, Lunar = lunar };
            Members.Save(member, new MemberData { Name = name, EntityCardCode = "", ShopCode = "S001", AddDate = DateTime.Now, ArchivesBookCode = "", Integal = points }, null, null);
            return member;
        }

        /// <summary>
        /// The arrearage time is moved daysAgo into the past before the debt is saved, and the save
        /// must return a non-empty result.
        /// </summary>
        private static void Owe(MemberInfo member, decimal money, int daysAgo)
        {
            MemberData data = Members.GetMemberData(member.MemberNum, "S001");
            data.ArrearageTime = Today.AddDays(-daysAgo);
            Assert.NotEqual("", new ArrearageControl().Save(new ArrearageInfo { Kind = "欠款消费", MemberCode = member.MemberNum, ShopCode = "S001", TheMoney = money }, data, null));
        }

        /// <summary>
        /// The card's member code is "M" plus the card code. The card expires daysLeft days ahead
        /// and was issued daysHeld days ago, and the amount spent is saved minus balance.
        /// </summary>
        private static void Card(string code, decimal balance, decimal saved, int daysLeft, int daysHeld, string type = "001") =>
            new MemberCardControl().Save(new MemberCardInfo { Code = code, MemberCode = "M" + code, MemberCardTypeCode = type, ShopCode = "S001", CardState = true, CardBalance = balance, SavingSum = saved,
                NullificationDate = Today.AddDays(daysLeft), TransactCardDate = Today.AddDays(-daysHeld) });

        /// <summary>
        /// Each times card has 10 visits with 4 left and runs from daysHeld days ago to daysLeft
        /// days ahead.
        /// </summary>
        private static void TimesCard(string member, int daysLeft, int daysHeld) =>
            new MemberCardControl().CreatTimesCard(new MemberTimesCard { MemberCode = member, CardState = true, AllTimes = 10, ResidualTimes = 4, StartDate = Today.AddDays(-daysHeld), EndDate = Today.AddDays(daysLeft), ShopCode = "S001" },
                null, null, null, null, null, 0);

        private static string[] Codes(IEnumerable<MemberCardInfo> cards) => cards.Select(c => c.Code).ToArray();

        private Remind Single(string type) => _control.GetRemindOfDayAndDay(type).Single();

        [Fact]
        public void CardSourcesFindLowSpentAndEndingCardsLeavingGiftCardsOut()
        {
            StartShop();
            Setting("卡余额", "100");
            Setting("积分", "1", on: false);
            Setting("短信", "1");
            Assert.Equal(1, _control.GetEveryDayOnOff());
            // The three settings written above come back as three rows, including the one switched
            // off.
            Assert.Equal(3, _control.GetSystemCongfig().Count);

            Card("K1", 50, 500, 3, 10);
            Card("K2", 500, 600, 100, 100);
            // K3 is of card type 999, and no source query below returns it.
            Card("K3", 0, 900, 1, 1, "999");
            TimesCard("M1", 3, 10);
            TimesCard("M2", 100, 100);

            // Only K1's balance of 50 is under 100.
            Assert.Equal(new[] { "K1" }, Codes(_control.GetMemberCardInfoMoney(100, "S001")));
            // Spent amounts are K1 500 − 50 = 450 and K2 600 − 500 = 100, and only K1 is returned
            // for 400.
            Assert.Equal(new[] { "K1" }, Codes(_control.GetMemberCardTotal(400, "S001")));
            _control.ShopCode = "S002";
            // With the shop code set to S002 and an empty shop argument, nothing is found.
            Assert.Empty(_control.NewGetMemberCardTotal(100, ""));
            // K1 ends in 3 days, inside the 7-day window, and K2 has been held 100 days, past the
            // 40-day figure; both are returned.
            Assert.Equal(new[] { "K1", "K2" }, Codes(_control.NewGetMemberCardInfoTime(7, 40, "S001")));
            Assert.Equal(2, _control.NewGetMemberTimesCardInfoTime(7, 40).Count);
        }

        [Fact]
        public void MemberSourcesFindNewcomersBirthdaysAndDebtsByTheirAge()
        {
            StartShop();
            MemberInfo zhang = Join("张三", "1001", birthday: new DateTime(1990, 6, 15), solar: true);
            MemberInfo li = Join("李四", "1002", birthday: new DateTime(1990, 1, 1), lunar: true);
            MemberInfo wang = Join("王五", "1003", birthday: new DateTime(1990, 1, 1), solar: true);
            // Only 张三 is backdated, to three days ago; the others join today.
            zhang.AddDate = Today.AddDays(-3);
            Members.Update(zhang);

            Assert.Equal("张三", _control.GetMemberInfo(3).Single().Name);
            Assert.Equal(3, _control.GetAllMember("S001").Count);
            Func<int, int, ChineseCalendarInfo> lunar = (m, d) => new ChineseCalendarInfo(new DateTime(2024, m, d));
            // The solar date 6-15 matches 张三, and the lunar date built from 2024-02-10 matches 李四.
            Assert.Equal(new[] { zhang.Id, li.Id }, _control.GetBirthDaayMemberByData(new DateTime(2024, 6, 15), lunar(2, 10)).Select(m => m.Id));
            // The solar range crosses the new year, so 王五's 1-1 falls inside it, and 李四 is found
            // through the lunar range.
            Assert.Equal(new[] { li.Id, wang.Id }, _control.NewGetBirthDaayMemberByData(new DateTime(2024, 12, 30), new DateTime(2025, 1, 2), lunar(2, 8), lunar(2, 11)).Select(m => m.Id));

            Owe(zhang, 100, 2);
            Owe(li, 100, 7);
            // 王五 owes 10, under the 50 threshold, so he is left out of both debt queries.
            Owe(wang, 10, 2);
            // With a threshold of 50, only 张三's debt from two days ago is returned.
            Assert.Equal(new[] { "张三" }, _control.GetArrearageMemberByDate(50, "S001", 1, 2, 3).Select(d => d.Name));
            // Only 李四's debt from seven days ago is returned for an age of 5.
            Assert.Equal(new[] { "李四" }, _control.GetNewArrearageMemberByDate(50, "S001", 5).Select(d => d.Name));
        }

        [Fact]
        public void TheDaysListAlsoCarriesPointsStockBookingsHoldsEndingTimesCardsAndOldDebts()
        {
            StartShop();
            foreach (string key in new[] { "积分", "库存", "确认预约", "提醒", "卡到期", "欠款" })
            {
                // Points use a threshold of 100, and every other setting uses 7.
                Setting(key, key == "积分" ? "100" : "7");
            }
            Setting("欠款时间", "5");
            MemberInfo zhang = Join("张三", "1001", 150), li = Join("李四", "1002", 20);
            // G1 holds 3 under its minimum of 5 and G2 holds 12 over its maximum of 10, while G3
            // has no limits and raises no reminder.
            foreach (var (code, min, max, stock) in new[] { ("G1", 5, 0, 3), ("G2", 0, 10, 12), ("G3", 0, 0, 50) })
            {
                new GoodsControl().Save(new GoodsInfo { Code = code, MinStock = min, MaxStock = max, ShopCode = "S001" });
                StoreroomControlTests.Receive(code, "H1", stock);
            }
            new ReservationsControl().ResetRoly(new List<Reservations> { new Reservations { ReservationsNum = "Y1", MemberName = "张三", EmployeeName = "小李", ReservationState = "1",
                TheDate = Today, TimePeriodArea = "10:00-10:30", ReservationDate = Today.AddHours(10) } }, new Remind[0]);
            // The hold has content 加钟 and starts at 09:00 today.
            new SuspendRemindControl().SaveSuspendRemind(new[] { new SuspendRemind { TicketCode = "gd1", RemindContent = "加钟", remindtime = DateTime.Now, startTime = Today.AddHours(9) } });
            TimesCard(zhang.MemberNum, 3, 10);
            // K9 has 600 saved and ends in 3 days.
            Card("K9", 500, 600, 3, 10); // its member is not on file
            Owe(zhang, 100, 2);
            Owe(li, 100, 7);

            _control.CreateRemindList();

            Remind points = Single("积分"), confirm = Single("确认预约"), hold = Single("提醒");
            // Expiry reminders are ordered by content with ordinal comparison, so the card line
            // comes before the times-card line.
            Remind[] ending = _control.GetRemindOfDayAndDay("卡到期").OrderBy(r => r.RemindContent1, StringComparer.Ordinal).ToArray();
            Assert.Equal(("张三", "150", "1001"), (points.RemindPerson, points.RemindContent4, points.RemindTel));
            Assert.Equal(("G1", "3", "G2"), (Single("库存小于").RemindContent1, Single("库存小于").RemindContent4, Single("库存大于").RemindContent1));
            Assert.Equal((Today.AddHours(10), "小李", "Y1"), (confirm.RemindTime, confirm.RemindContent1, confirm.RemindContent4));
            Assert.Equal(("加钟", "gd1", "09:00"), (hold.RemindContent1, hold.RemindContent2, hold.RemindContent3));
            // The card line reports 0 top-ups and a total of 600, and the times-card line reports
            // 10 visits with 4 left.
            Assert.Equal(new[] { "充值次数0充值总额600", "总次数10剩余次数4" }, ending.Select(r => r.RemindContent1));
            Assert.Equal("1001", ending[1].RemindTel);
            // Debts are aged by the 5-day 欠款时间 setting, so only 李四's 7-day debt appears.
            Assert.Equal("李四", Single("欠款").RemindPerson);
        }

        [Fact]
        public void AppointmentRemindersDueSoonLeaveOutArrivedBookingsWhenAskedAndArePurged()
        {
            // Bookings due soon must still fall on today: in the day's last half hour there is none.
            if (DateTime.Now.TimeOfDay > new TimeSpan(23, 30, 0))
            {
                return;
            }
            StartShop();
            // At gives today's date plus the current minute plus an offset, so soon is 30 minutes
            // ahead.
            DateTime At(int minutes) => Today.AddMinutes((int)DateTime.Now.TimeOfDay.TotalMinutes + minutes);
            DateTime soon = At(30), now5 = At(5);
            ReservationsControl bookings = new ReservationsControl();
            void Book(string num, string state, DateTime at, params Remind[] reminds) => bookings.ResetRoly(new List<Reservations> { new Reservations { ReservationsNum = num, EmployeeCode = "E1",
                EmployeeName = "小李", ReservationState = state, TheDate = at.Date, ReservationDate = at, TimePeriodArea = at.ToString("HH:mm") + "-23:59", ShopCode = "S001" } }, reminds);
            Remind Due(string type, string num, DateTime at) => new Remind { TypeName = type, RemindContent4 = num, RemindTime = at, AddDate = DateTime.Now };
            // Y1 has both a 预约 and a 确认预约 reminder due soon. Y2 is in state 2. Y3 is tomorrow but
            // has a reminder timed at today's midnight. Y4 is 5 minutes ahead with no reminder.
            Book("Y1", "1", soon, Due("预约", "Y1", soon), Due("确认预约", "Y1", soon));
            Book("Y2", "2", soon, Due("预约", "Y2", soon));
            Book("Y3", "1", Today.AddDays(1).AddHours(10), Due("预约", "Y3", Today));
            Book("Y4", "1", now5);

            Assert.Equal(new[] { "Y1", "Y2" }, _control.GetRemindOfTimeAndTime_YuYue(1).Select(r => r.RemindContent4));
            // The newer query leaves out Y2, the booking in state 2.
            Assert.Equal("Y1", _control.NewGetRemindOfTimeAndTime_YuYue(1).Single().RemindContent4);
            // Today's reminders come in time order: Y3's midnight reminder comes before Y1's.
            Assert.Equal(new[] { "Y3", "Y1" }, _control.NewGetRemindOf_TodayYuYue().Select(r => r.RemindContent4));
            // Y4, five minutes ahead, is the first of today's bookings.
            Assert.Equal("Y4", ((object[])_control.GetReservationOf_TodayYuYue()[0])[0]);
            Assert.Equal(new object[] { "Y3", "E1", "小李", Today.AddDays(1).AddHours(10) }, (object[])_control.GetReservationOf_TomrrowYuYue()[0]);

            // Y1's reminders are not yet due, so nothing is deleted; Y3's reminder at midnight has
            // passed and is removed.
            Assert.Equal(0, _control.DelExpiredReservations("Y1"));
            Assert.Equal(1, _control.DelExpiredReservations("Y3"));
            Assert.NotNull(_control.GetConfigRemindByremindContent4("Y1"));
            // Updating Y1 removes its reminders, so only Y2 remains due soon.
            _control.UpdateReservation("Y1");
            Assert.Null(_control.GetConfigRemindByremindContent4("Y1"));
            Assert.Equal("Y2", _control.GetRemindOfTimeAndTime_YuYue(1).Single().RemindContent4);
        }

        [Fact]
        public void SpecialRemindersAreFoundByShopDayMemberAndIdAndDeletedWithTheirListRows()
        {
            StartShop();
            // Each special reminder is due at 10:00, the given number of days from today.
            SpecialRemind Special(string member, string shop, int days)
            {
                SpecialRemind s = new SpecialRemind { TypeName = "回访", MemberCode = member, ShopCode = shop, RemindTime = Today.AddDays(days).AddHours(10), RemindContent = member };
                _control.Save(s);
                return s;
            }
            SpecialRemind one = Special("M1", "S001", 1), two = Special("M2", "S001", 5), other = Special("M3", "S002", 2);
            // gd1 is held now and gd2 yesterday, and only gd1 is returned.
            new SuspendRemindControl().SaveSuspendRemind(new[] { new SuspendRemind { TicketCode = "gd1", remindtime = DateTime.Now }, new SuspendRemind { TicketCode = "gd2", remindtime = DateTime.Now.AddDays(-1) } });

            // Unfiltered special reminders come back in time order: one at +1 day, other at +2
            // days, two at +5 days.
            Assert.Equal(new[] { one.Id, other.Id, two.Id }, _control.GetAllSpecialRemind().Select(s => s.Id));
            string day = Today.ToString("yyyy-MM-dd"), third = Today.AddDays(2).ToString("yyyy-MM-dd");
            // The range from today to two days ahead in S001 holds only one; other belongs to
            // S002.
            Assert.Equal(one.Id, _control.GetAllSpecialRemind("S001", day, third).Single().Id);
            Assert.Equal("M2", _control.GetSpecilRemindById((int)two.Id).MemberCode);
            Assert.Equal(one.Id, _control.GetSpecilRemindByMemberCode("M1").Single().Id);
            Assert.Equal("gd1", ((SuspendRemind)_control.GetSuspendRemind().Cast<object>().Single()).TicketCode);

            _control.CreateRemindList();
            Assert.Equal(one.RemindTime, _control.GetRemindBySpecialId((int)one.Id).RemindTime);
            // Deleting by id removes one's list row, which is then no longer found.
            Assert.Equal(1, _control.DelExpiredSpecial((int)one.Id));
            Assert.Null(_control.GetRemindBySpecialId((int)one.Id));
            // The overload taking a list row removes two's row but leaves its special record.
            Assert.True(_control.DelExpiredSpecial(_control.GetRemindBySpecialId((int)two.Id)));
            // The overload taking a special record removes other's record but leaves its list row.
            Assert.True(_control.DelExpiredSpecial(other));
            Assert.Equal(two.Id, _control.GetAllSpecialRemind().Single().Id);
            Assert.Equal(other.Id, Single("特殊").SpcialRemindId);
            // The one list row still left is deleted.
            Assert.Equal(1, _control.DelAllRemind());
        }
    }
}
