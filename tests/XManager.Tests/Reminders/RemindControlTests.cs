/*
 * Checks how the reminder control builds the day's reminder list from shop settings, member cards,
 * debts, special reminders and bookings, and how stored reminders are read and deleted. Each test
 * switches settings on, writes the data, calls CreateRemindList and reads reminders back by type.
 * Without an opened shop the build leaves the existing list as it was.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;
using XManager.Common;
using XManager.Logic;
using XManager.Model;
using XManager.Tests.Members;
using static XManager.Tests.Tickets.TicketTests;

namespace XManager.Tests.Reminders
{
    public class RemindControlTests : MemberTest
    {
        /// <summary>
        /// One instance serves every save and read within a test.
        /// </summary>
        private readonly RemindControl _control = new RemindControl();

        /// <summary>
        /// The setting is saved switched on and flushed so that CreateRemindList reads the new
        /// values.
        /// </summary>
        private static void Setting(string key, string value1, string value2 = "") =>
            new SystemConfigurationWriter_ToDB().SetConfiguration(key, new SystemConfig { OnOff = true, Value1 = value1, Value2 = value2 }).Flash();

        /// <summary>
        /// A registered member, served by 员工+mobile, with a 金卡.
        /// </summary>
        private static MemberCardInfo Member(string name, string mobile, decimal balance, int daysLeft, bool birthday = false)
        {
            // The birthday is thirty years back, so it has today's month and day; Solar follows
            // the birthday flag, so only a member created with it set has a solar birthday.
            MemberInfo member = Register(name, mobile, "E" + mobile);
            (member.Birthday, member.Solar, member.ServiceEmployeeName) = (DateTime.Today.AddYears(-30), birthday, "员工" + mobile);
            Members.Update(member);
            // The card expires daysLeft days after today and holds the given balance.
            MemberCardInfo card = new MemberCardInfo { MemberCode = member.MemberNum, MemberName = name, EntityCardCode = "E" + mobile, MemberCardTypeCode = "001", MemberCardTypeName = "金卡",
                ShopCode = "S001", CardState = true, CardBalance = balance, NullificationDate = DateTime.Today.AddDays(daysLeft) };
            new MemberCardControl().Save(card);
            return card;
        }

        private Remind Single(string type) => _control.GetRemindOfDayAndDay(type).Single();

        [Fact]
        public void TheDaysListGivesEachReminderItsOwnMembersPhoneAndFigures()
        {
            StartShop();
            // The low-balance threshold is 100, birthdays are looked up 0 days ahead and card
            // expiry 7 days ahead.
            Setting("卡余额", "100");
            Setting("欠款", "1");
            Setting("生日", "0");
            Setting("卡到期", "7");
            Member("张三", "1001", 500, 300, true);
            // A balance of 30 is below the 100 threshold.
            Member("李四", "1002", 30, 300);
            MemberCardInfo wang = Member("王五", "1003", 500, 300);
            // 王五 pays the whole 80 by arrearage, which leaves a debt of 80.
            Sell(Members.GetMemberData(wang.MemberCode, "S001"), wang, new[] { Line("项目", "U1", 80, wang.MemberCode) }, new ConsumptionRoyalty[0], Pay(PayType.Arrearage.Code, 80));
            // This card expires in 3 days, inside the 7-day window.
            Member("赵六", "1004", 500, 3);

            _control.CreateRemindList();

            Remind birthday = Single("生日"), low = Single("卡余额"), debt = Single("欠款"), expiry = Single("卡到期");
            // unmended, the birthday carried the debtor's last visit as phone and the card threshold
            Assert.Equal(("张三", "1001", "阳历", null, null), (birthday.RemindPerson, birthday.RemindContent1, birthday.RemindContent2, birthday.RemindTel, birthday.RemindContent5));
            // The low-balance reminder carries the balance 30 and the threshold 100.
            Assert.Equal(("李四", "1002", "30", "100", "员工1002"), (low.RemindPerson, low.RemindTel, low.RemindContent3, low.RemindContent5, low.ServiceEmployeeName));
            Assert.Equal(("王五", "80", null, "员工1003"), (debt.RemindPerson, debt.RemindContent1, debt.RemindContent5, debt.ServiceEmployeeName));
            // The expiry reminder is timed at the card's own expiry date.
            Assert.Equal(("赵六", "1004", DateTime.Today.AddDays(3)), (expiry.RemindPerson, expiry.RemindTel, expiry.RemindTime));
        }

        [Fact]
        public void SpecialAndAppointmentRemindersAreReadByContentAndPurged()
        {
            StartShop();
            Setting("预约", "0");
            SpecialRemind due = new SpecialRemind { TypeName = "回访", RemindTime = DateTime.Now.AddHours(2), RemindContent = "回访" };
            _control.Save(due);
            // One record is already past due and the other is of type 消费提醒.
            _control.Save(new SpecialRemind { TypeName = "回访", RemindTime = DateTime.Now.AddDays(-1) });
            _control.Save(new SpecialRemind { TypeName = "消费提醒", RemindTime = DateTime.Now.AddHours(1) });
            // The booking starts at 23:30 today.
            new ReservationsControl().ResetRoly(new List<Reservations> { new Reservations { ReservationsNum = "Y1", EmployeeName = "小李", ReservationState = "1", TheDate = DateTime.Today, TimePeriodArea = "23:30-23:59" } }, new Remind[0]);

            _control.CreateRemindList();
            Assert.Equal(2, _control.GetRemindOfDayAndDay("特殊").Count);
            // Over the next three hours only the 回访 due in two hours is returned.
            Assert.Equal(due.Id, _control.GetRemindOfTimeAndTime_Special(3).Single().SpcialRemindId);
            Remind booking = _control.GetRemindByremindContent4("Y1");
            // 1410 minutes after midnight is 23:30, the booking's start time.
            Assert.Equal((DateTime.Today.AddMinutes(1410), "小李"), (booking.RemindTime, booking.RemindContent1));

            // Only yesterday's special record is removed; the raw statement then deletes the one
            // 特殊 list row already past due.
            Assert.Equal(1, _control.DelExpiredSpecialRemind());
            Assert.Equal(1, _control.DeleteRemind("delete tbRemind where TypeName = N'特殊' and RemindTime < getdate()"));
            Assert.Equal("回访", _control.GetSpecialRemind().Single().RemindContent1);
            Assert.Equal(1, _control.NewDelExpiredReservations("Y1"));
            // List rows are deleted by a comma-joined string of their ids.
            _control.DelRemind(string.Join(",", _control.GetRemindOfDayAndDay("特殊").Select(r => r.Id)));
            Assert.Empty(_control.GetRemindOfDayAndDay("特殊"));
        }

        [Fact]
        public void WithoutAShopNothingIsBuiltAndTheOldListStays()
        {
            // No shop is opened, so the reminder saved here is the only content the list can hold.
            _control.Save(new Remind { TypeName = "生日", RemindPerson = "张三" });
            _control.CreateRemindList();
            Assert.Equal("张三", Single("生日").RemindPerson);
        }
    }
}
