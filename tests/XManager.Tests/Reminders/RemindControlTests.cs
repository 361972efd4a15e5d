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
        private readonly RemindControl _control = new RemindControl();

        private static void Setting(string key, string value1, string value2 = "")
        {
            Assert.True(new SystemConfigurationWriter_ToDB().SetConfiguration(key, new SystemConfig { OnOff = true, Value1 = value1, Value2 = value2 }).Flash());
        }

        private static MemberInfo Member(string name, string mobile, DateTime birthday = default(DateTime))
        {
            MemberInfo member = new MemberInfo { Name = name, Mobile = mobile, Birthday = birthday, Solar = birthday != default(DateTime), ShopCode = "S001", PhotoPath = "", Phone = "", ParentMemberCode = "", AddDate = DateTime.Now, MemberState = "正常", ServiceEmployeeCode = "E" + mobile, ServiceEmployeeName = "员工" + mobile };
            Members.Save(member, new MemberData { Name = name, EntityCardCode = "E" + mobile, ShopCode = "S001", AddDate = DateTime.Now, ArchivesBookCode = "" }, null, null);
            return member;
        }

        private static MemberCardInfo Card(MemberInfo member, decimal balance, int daysLeft)
        {
            MemberCardInfo card = new MemberCardInfo { Code = "K" + member.Mobile, MemberCode = member.MemberNum, MemberName = member.Name, EntityCardCode = "E" + member.Mobile, MemberCardTypeCode = "001", MemberCardTypeName = "金卡",
                ShopCode = "S001", CardState = true, CardBalance = balance, NullificationDate = DateTime.Today.AddDays(daysLeft), TransactCardDate = DateTime.Today.AddDays(-30), AddDate = DateTime.Now };
            new MemberCardControl().Save(card);
            return card;
        }

        private Remind Single(string type) => _control.GetRemindOfDayAndDay(type).Single();

        [Fact]
        public void TheDaysListGivesEachReminderItsOwnMembersPhoneAndFigures()
        {
            StartShop();
            Setting("卡余额", "100");
            Setting("欠款", "1");
            Setting("生日", "0", "0");
            Setting("卡到期", "7");
            Member("张三", "13900000001", DateTime.Today.AddYears(-30));
            Card(Member("李四", "13900000002"), 30m, 300);
            MemberInfo wang = Member("王五", "13900000003");
            MemberCardInfo wangCard = Card(wang, 500m, 300);
            Sell(Members.GetMemberData(wang.MemberNum, "S001"), wangCard, new[] { Line("项目", "U1", 80, wang.MemberNum) }, new ConsumptionRoyalty[0], Pay(PayType.Arrearage.Code, 80));
            Card(Member("赵六", "13900000004"), 500m, 3);

            _control.CreateRemindList();

            Remind birthday = Single("生日"), low = Single("卡余额"), debt = Single("欠款"), expiry = Single("卡到期");
            Assert.Equal(("张三", "13900000001", "阳历", null, null), (birthday.RemindPerson, birthday.RemindContent1, birthday.RemindContent2, birthday.RemindTel, birthday.RemindContent5));
            Assert.Equal(("李四", "13900000002", "金卡", "30", "100", "员工13900000002"), (low.RemindPerson, low.RemindTel, low.RemindContent1, low.RemindContent3, low.RemindContent5, low.ServiceEmployeeName));
            Assert.Equal(("王五", "80", "E13900000003", null, "员工13900000003"), (debt.RemindPerson, debt.RemindContent1, debt.RemindContent3, debt.RemindContent5, debt.ServiceEmployeeName));
            Assert.Equal(("赵六", "13900000004", DateTime.Today.AddDays(3), "金卡", "正常"), (expiry.RemindPerson, expiry.RemindTel, expiry.RemindTime, expiry.RemindContent5, expiry.RemindContent6));
        }

        [Fact]
        public void SpecialAndAppointmentRemindersAreReadByContentAndPurged()
        {
            StartShop();
            Setting("预约", "0");
            _control.Save(new SpecialRemind { TypeName = "生日礼物", RemindTime = DateTime.Now.AddDays(-1), RemindContent = "过期", RemindBeforeType = "天", AddDate = DateTime.Now });
            SpecialRemind due = new SpecialRemind { TypeName = "回访", RemindTime = DateTime.Now.AddHours(2), RemindContent = "回访张三", RemindBefore = 1, RemindBeforeType = "小时", MemberCode = "00001", AddDate = DateTime.Now };
            _control.Save(due);
            _control.Save(new SpecialRemind { TypeName = "消费提醒", RemindTime = DateTime.Now.AddHours(1), AddDate = DateTime.Now });
            new ReservationsControl().ResetRoly(new List<Reservations> { new Reservations { ReservationsNum = "Y1", MemberName = "张三", EmployeeName = "小李", Room = "1号", Equipment = "", Memo = "",
                ReservationState = "1", ShopCode = "S001", TheDate = DateTime.Today, TimePeriodArea = "23:30-23:59", ReservationDate = DateTime.Today.AddMinutes(1410) } }, new Remind[0]);

            _control.CreateRemindList();
            Assert.Equal(2, _control.GetRemindOfDayAndDay("特殊").Count);
            Assert.Equal("回访张三", _control.GetRemindOfTimeAndTime_Special(3).Single().RemindContent1);
            Assert.Equal(due.Id, _control.GetRemindBySpecialId((int)due.Id).SpcialRemindId);
            Assert.Equal((DateTime.Today.AddMinutes(1410), "小李"), (_control.GetRemindByremindContent4("Y1").RemindTime, _control.GetRemindByremindContent4("Y1").RemindContent1));

            Assert.Equal(1, _control.DelExpiredSpecialRemind());
            Assert.Equal(1, _control.DeleteRemind("delete tbRemind where TypeName = N'特殊' and RemindTime < getdate()"));
            Assert.Equal("回访张三", _control.GetSpecialRemind().Single().RemindContent1);
            Assert.Equal(1, _control.NewDelExpiredReservations("Y1"));
            _control.DelRemind(string.Join(",", _control.GetRemindOfDayAndDay("特殊").Select(r => r.Id)));
            Assert.Empty(_control.GetRemindOfDayAndDay("特殊"));
            Assert.Equal("回访", _control.GetSpecilRemindByMemberCode("00001").Single().TypeName);
        }

        [Fact]
        public void WithoutAShopNothingIsBuiltAndTheOldListStays()
        {
            _control.Save(new Remind { TypeName = "生日", RemindPerson = "张三", RemindTime = DateTime.Today, AddDate = DateTime.Now });
            _control.CreateRemindList();
            Assert.Equal("张三", Single("生日").RemindPerson);
        }
    }
}
