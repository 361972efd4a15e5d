/*
 * Checks the staff-facing pushes of SendMessageToMobileApp_EmployeeControl: daily summaries, stock
 * and pay adjustments, follow-up reminders about customers, lost customers, overdue debts,
 * times-card alerts and bookings. Allow stores push rights through
 * PushSendMessageControl.SavePurview, with 甲 as the employee and 乙 as the manager. Team also makes
 * 乙 the duty supervisor of 丙 and enables 直属负责人推送, after which the serving employee and their
 * supervisor appear among the recipients. Booking, Customer and Setting seed reservations, members
 * and configuration before each sender runs. Got then reads back the pushes of one message type as
 * ordered "mobile|text" pairs; MemberNoticeTests reuses Allow, Got and Setting.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;
using XManager.Logic;
using XManager.Model;
using XManager.SMSInterface;
using XManager.Tests.Members;
using XManager.WebService.GeTuiService;
using XManager.WebService.MessageInfoService;
using static XManager.Tests.Employees.EmployeeControlTests;
using static XManager.Tests.Tickets.TicketTests;

namespace XManager.Tests.Messaging
{
    /// <summary>
    /// The app's pushes to staff: 甲 (phone 139甲) gets them as an employee, 乙 (139乙) as a manager.
    /// </summary>
    public class StaffNoticeTests : MemberTest
    {
        private static readonly string NL = Environment.NewLine;
        private readonly SendMessageToMobileApp_EmployeeControl _send = new SendMessageToMobileApp_EmployeeControl();

        /// <summary>
        /// The purview key is the enum member's name via ToString. The stock test clears 库存警报推送 by
        /// that same string, so renaming an enum member changes the stored key.
        /// </summary>
        internal static void Allow(EmployeeInfo staff, EmployeeInfo manager, params enumFuntionType[] types)
        {
            foreach (enumFuntionType type in types)
            {
                // Each type is saved in its own call, listing both employees. Saving an empty
                // array for a type leaves it with no recipients, as the stock test shows.
                new PushSendMessageControl().SavePurview(new[] { new PushSendParameter { EmployeeCode = staff.EmployeeNum }, new PushSendParameter { EmployeeCode = manager.EmployeeNum, IsManager = true } }, type.ToString(), "2", "S001");
            }
        }

        /// <summary>
        /// What each number was shown, "mobile|text", oldest first (the push's content, else the
        /// recipient's own text).
        /// </summary>
        internal static string[] Got(EnuMessageType type) =>
            GeTuiControl.Pushes.Where(p => p.Type == type).Select(p => p.Mobile + "|" + (p.Content != "" ? p.Content : p.Recipient.MessageContent)).ToArray();

        /// <summary>
        /// Writes a single reservation through ResetRoly with no reminders. Both the day and the
        /// booking time come from at, and the state defaults to "1".
        /// </summary>
        private static void Booking(string num, MemberInfo member, EmployeeInfo employee, DateTime at, string state = "1")
        {
            new ReservationsControl().ResetRoly(new List<Reservations> { new Reservations { ReservationsNum = num, MemberCode = member.MemberNum, MemberName = member.Name, EmployeeCode = employee.EmployeeNum,
                EmployeeName = employee.Name, ShopCode = "S001", ReservationState = state, TheDate = at.Date, ReservationDate = at, UnitName = "面部护理", Room = "A1", Equipment = "", Memo = "" } }, new Remind[0]);
        }

        [Fact]
        public void DailySummariesReachTheStaffWithTheDaysFigures()
        {
            StartShop();
            EmployeeInfo jia = Hire("甲"), yi = Hire("乙");
            Allow(jia, yi, enumFuntionType.日报推送, enumFuntionType.次卡耗卡, enumFuntionType.当天员工个人业绩汇总, enumFuntionType.员工作日报, enumFuntionType.预约报表, enumFuntionType.员工考勤);
            MemberInfo zhang = Register("张三", "1001");
            ConsumptionInformation line = Line("商品", "G1", 60, zhang.MemberNum);
            ConsumptionRoyalty royalty = Tickets.TicketTests.Royalty(line, "0001", 6);
            // CalculateMoney 60 is the figure the summaries report as 甲's 商品业绩:60元.
            royalty.CalculateMoney = 60;
            Sell(Members.GetMemberData(zhang.MemberNum, "S001"), null, new[] { line }, new[] { royalty }, Pay("010", 60));
            // A times-card service worth 30 makes the day's card consumption 30.00元.
            Write(new MemberTimesCardServiceMatter { TicketNum = "ckxf1", TimesCardCode = "T1", UnitCode = "U1", MemberNum = zhang.MemberNum, ShopCode = "S001", UnitSales = 30, ServiceTime = DateTime.Now, AddDate = DateTime.Now });
            // 乙 (0002) clocks in at nine with no clock-out time, which the attendance push reports
            // as 下班时间:未考勤.
            new AttendanceControl().Save(new Attendance { AttendanceDate = DateTime.Today, EmployeeCode = "0002", ShopCode = "S001", OnDutyTime = DateTime.Today.AddHours(9), State = "出勤" });
            // Two bookings for today, in states "2" and "0", give the report's 总人次2, 已到1 and 取消1.
            Booking("Y1", zhang, jia, DateTime.Today.AddHours(10), "2");
            Booking("Y2", zhang, jia, DateTime.Today.AddHours(11), "0");

            // Each sender runs once. The expected lists below follow the order of these calls.
            _send.SendRiBao("营业额60元");
            _send.SendCardConsumption();
            _send.SendPerformanceSummary();
            _send.SendWorkReport();
            _send.SendYuyueReport();
            _send.SendStaffAttendance();

            Assert.Equal(new[] { "139甲|日报内容:\n营业额60元", "139乙|日报内容:\n营业额60元" }, Got(EnuMessageType.日报店务表提成));
            // mine is 甲's personal copy, which lists every category including the zeros. The
            // shared summary lists only the non-zero 商品业绩.
            string mine = "今日员工个人业绩汇总:\n员工:甲,办会员卡业绩:0元,办次卡业绩:0元,充值业绩:0元,项目业绩:0元,商品业绩:60元。";
            string onDuty = "员工:乙,上班时间:" + DateTime.Today.AddHours(9).ToString("yyyy-MM-dd HH:mm:ss") + ",下班时间:未考勤,状态:出勤。";
            Assert.Equal(new[]
            {
                "139甲|今日次卡耗卡:\n今日次卡耗卡30.00元。", "139乙|今日次卡耗卡:\n今日次卡耗卡30.00元。",
                "139甲|今日员工个人业绩汇总:\n员工:甲,商品业绩:60元。\n", "139乙|今日员工个人业绩汇总:\n员工:甲,商品业绩:60元。\n", "139甲|" + mine,
                "139甲|今日顾客预约总人次：2，已到人次：1 取消人次：1 未到人次:0", "139乙|今日顾客预约总人次：2，已到人次：1 取消人次：1 未到人次:0",
                "139甲|以下员工今日考勤异常:\n" + onDuty + "\n", "139乙|以下员工今日考勤异常:\n" + onDuty + "\n", "139乙|以下员工今日考勤异常:\n" + onDuty,
            }, Got(EnuMessageType.WeChatMessageTemplate));
            // the personal pushes name their employee (unmended, the text was looked up as a phone)
            Assert.Equal(new[] { "0001", "0002" }, GeTuiControl.Pushes.Where(p => p.Recipient.PointType == enumPointType.员工).Select(p => p.Recipient.EmployeeCode));
            // Across these sends, exactly one request reaches MessageInfoService. Its Recipients
            // JSON lists 甲 and 乙.
            Assert.Equal(new[] { "139甲", "139乙" }, Newtonsoft.Json.JsonConvert.DeserializeObject<SendMobile[]>(MessageInfoService.Requests.Single().Recipients).Select(m => m.Mobile));
        }

        [Fact]
        public void StockPayAndIncomeNoticesReachTheStaffAndTheEmployeeConcernedButNoOneElse()
        {
            StartShop();
            EmployeeInfo jia = Hire("甲"), yi = Hire("乙"), bing = Hire("丙");
            Allow(jia, yi, enumFuntionType.库存警报推送, enumFuntionType.业绩补扣操作通知, enumFuntionType.提成补扣操作通知, enumFuntionType.工资补扣操作通知, enumFuntionType.营业外收支通知);
            GoodsInfo low = Goods.GoodsControlTests.Goods("0001"), enough = Goods.GoodsControlTests.Goods("0002");
            (low.MinStock, enough.MinStock) = (5, 1);
            new GoodsControl().Save(low);
            new GoodsControl().Save(enough);
            MemberInfo zhang = Register("张三", "1001");
            // Sell returns the ticket number that the adjustment below uses as its Code.
            string ticket = Sell(Members.GetMemberData(zhang.MemberNum, "S001"), null, new[] { Line("项目", "U1", 80, zhang.MemberNum) }, new ConsumptionRoyalty[0], Pay("010", 80, "现金"));
            DateTime at = new DateTime(2024, 5, 6, 10, 0, 0);
            // Money -20 with SubName 扣 reads as 扣…20.00元. Once SubName becomes 补, the wage text
            // reads 奖励…20.00元.
            PremiumRoyaltyDeduction cut = new PremiumRoyaltyDeduction { Code = ticket, EmployeeCode = "0003", EmployeeName = "丙", SubName = "扣", ArrearageType = "销售", Money = -20, Memo = "", HappenDate = at };

            // Goods 0001 at stock 5 with minimum 5 is alerted, because reaching the minimum is
            // enough. Goods 0002 at 3 with minimum 1 is not.
            _send.SendStoreageAlert(new[] { new GoodsStorageInfo { GoodsCode = "0001", StorageNum = 5 }, new GoodsStorageInfo { GoodsCode = "0002", StorageNum = 3 } });
            // 丙 (0003), the employee concerned, also receives the three adjustment notices. The
            // stock and income notices go only to 甲 and 乙.
            _send.SendPerformanceCD(cut, null, null);
            _send.SendPremiumRoyaltyDe(cut, null);
            cut.SubName = "补";
            _send.SendWagePremiumDeduction(cut, null);
            // 12.5m appears as 12.50元.
            _send.SendBusinessOutBalanceAndPay(new BusinessOutBalanceAndPay { HappenDate = at, BusinessName = "房租", Nature = "支出", Money = 12.5m, OperatorCode = "0001", OperatorName = "甲", Memo = "" });

            string stock = "库存警报:\n商品:商品0001,当前库存数:5,已低于库存警戒值:5。", sales = "业绩补扣信息:\n于2024-05-06 10:00:00扣员工丙销售现金业绩20.00元,原因：无。",
                royalty = "提成补扣信息:\n于2024-05-06 10:00:00扣员工丙提成20.00元,原因：无。", wage = "工资补扣信息:\n于2024-05-06 10:00:00奖励员工丙20.00元,原因：无。",
                income = "营业外支出信息:\n2024-05-06 10:00:00店内因房租,支出了12.50元,操作人员:甲，原因：无";
            // All five kinds share the 库存报警通知 message type, and recipient order varies by notice
            // as listed.
            Assert.Equal(new[]
            {
                "139甲|" + stock, "139乙|" + stock, "139甲|" + sales, "139丙|" + sales, "139乙|" + sales, "139甲|" + royalty, "139乙|" + royalty, "139丙|" + royalty,
                "139甲|" + wage, "139乙|" + wage, "139丙|" + wage, "139甲|" + income, "139乙|" + income,
            }, Got(EnuMessageType.库存报警通知));

            // 丙 has no push setting of his own, and with the setting gone nobody is told
            new PushSendMessageControl().SavePurview(new PushSendParameter[0], "库存警报推送", "2", "S001");
            _send.SendStoreageAlert(new[] { new GoodsStorageInfo { GoodsCode = "0001", StorageNum = 1 } });
            // 13 is exactly the earlier list, so this alert added no push.
            Assert.Equal(13, GeTuiControl.Pushes.Count);
        }

        /// <summary>
        /// A customer served by 丙 (0003), whose duty supervisor is 乙.
        /// </summary>
        private static MemberData Customer(string name, string mobile, int daysAway = 0, bool birthday = false)
        {
            // Birthday is set to today thirty years back, and Solar carries the flag, so the
            // birthday text reads 于阳历 followed by today's month and day. daysAway sets ComeOnDate,
            // the last visit that the lost-customer text quotes.
            MemberInfo member = new MemberInfo { Name = name, Mobile = mobile, Phone = "", ShopCode = "S001", ShopName = "总店", PhotoPath = "", AddDate = DateTime.Now, MemberState = "正常", ServiceEmployeeCode = "0003",
                ServiceEmployeeName = "丙", ParentMemberCode = "", Birthday = DateTime.Today.AddYears(-30), Solar = birthday };
            Members.Save(member, new MemberData { Name = name, EntityCardCode = "E" + mobile, ShopCode = "S001", AddDate = DateTime.Now, ComeOnDate = DateTime.Today.AddDays(-daysAway), ArchivesBookCode = "" }, null, null);
            // The record is reloaded so that it carries the member code assigned when it was
            // saved.
            return Members.GetMemberData(member.MemberNum, "S001");
        }

        private static EmployeeInfo[] Team()
        {
            EmployeeInfo jia = Hire("甲"), yi = Hire("乙"), bing = Hire("丙");
            // Makes 乙 丙's supervisor. The Update stores this, so the senders see it.
            bing.dutyCode = yi.EmployeeNum;
            new EmployeeControl().Update(bing);
            // Enables supervisor pushes for shop S001 with "1", where Allow passes "2". The
            // parameter names only the purview and no employee.
            new PushSendMessageControl().SavePurview(new[] { new PushSendParameter { Purview = "直属负责人推送" } }, "直属负责人推送", "1", "S001");
            return new[] { jia, yi, bing };
        }

        /// <summary>
        /// Writes an enabled configuration with up to two values and flushes it. Tests call it
        /// before the sender that uses the key.
        /// </summary>
        internal static void Setting(string key, string value1, string value2 = "") =>
            new SystemConfigurationWriter_ToDB().SetConfiguration(key, new SystemConfig { OnOff = true, Value1 = value1, Value2 = value2 }).Flash();

        [Fact]
        public void FollowUpRemindersGoToTheStaffTheServingEmployeeAndTheSupervisor()
        {
            StartShop();
            EmployeeInfo[] team = Team();
            Allow(team[0], team[1], enumFuntionType.生日顾客推送, enumFuntionType.卡余额推送, enumFuntionType.欠款顾客推送, enumFuntionType.卡到期推送);
            // For example, 李四's balance of 30 is under 100, 王五's debt of 80 is over 1, and 赵六's
            // card ends in 7 days.
            Setting("卡余额", "100"); Setting("欠款", "1"); Setting("生日", "0", "0"); Setting("卡到期", "7");
            Customer("张三", "1001", birthday: true);
            MemberData li = Customer("李四", "1002"), wang = Customer("王五", "1003"), zhao = Customer("赵六", "1004");
            MemberCardControl cards = new MemberCardControl();
            cards.Save(new MemberCardInfo { MemberCode = li.MemberCode, MemberName = "李四", EntityCardCode = "E1002", MemberCardTypeCode = "001", MemberCardTypeName = "金卡", ShopCode = "S001", CardState = true, CardBalance = 30, NullificationDate = DateTime.Today.AddYears(1) });
            cards.Save(new MemberCardInfo { MemberCode = zhao.MemberCode, MemberName = "赵六", EntityCardCode = "E1004", MemberCardTypeCode = "002", MemberCardTypeName = "银卡", ShopCode = "S001", CardState = true, CardBalance = 500, NullificationDate = DateTime.Today.AddDays(7) });
            // Setting the debt time three days back makes the text read 已经3天未还款.
            wang.ArrearageTime = DateTime.Today.AddDays(-3);
            // The whole 80 is paid on 070 (欠款), so 王五 owes 80.
            Sell(wang, null, new[] { Line("项目", "U1", 80, wang.MemberCode) }, new ConsumptionRoyalty[0], Pay("070", 80));
            Booking("Y1", Members.LoadMemberInfo(li.MemberCode), team[2], DateTime.Today.AddDays(1).AddHours(10));
            Booking("Y2", Members.LoadMemberInfo(wang.MemberCode), team[2], DateTime.Today.AddHours(23));
            new RemindControl().CreateRemindList();

            _send.SendBirthdayMember();
            _send.SendCardMoneyLostMember();
            _send.SendArrearsCustomer();
            _send.SendMemberCard();

            string birthday = "过生日的顾客:" + NL + "顾客：张三,联系方式:1001,于阳历" + DateTime.Today.ToString("MM-dd") + ",过生日,负责人员:丙,请做好跟进。",
                low = "卡余额不足的顾客:" + NL + "顾客李四,卡名称：金卡,卡余额:30元,已低于最小警戒值100元,负责人员:丙,请做好跟进。",
                debt = "欠款顾客:\n会员:王五,现欠款金额80元,大于最大欠款警戒值1元,欠款时间:" + DateTime.Today.AddDays(-3) + ",已经3天未还款，负责员工:丙,请及时追款。\n",
                expiry = "卡将到期：" + NL + "会员:赵六,所持有的银卡将于" + DateTime.Today.AddDays(7).ToString("yyyy-MM-dd") + "到期，负责员工：丙,请做好跟进。";
            // Recipient order is fixed per sender: 甲, 丙, 乙 for birthdays and 乙, 甲, 丙 for low
            // balances, both under the 生日顾客 type.
            Assert.Equal(new[] { "139甲|" + birthday, "139丙|" + birthday, "139乙|" + birthday, "139乙|" + low, "139甲|" + low, "139丙|" + low }, Got(EnuMessageType.生日顾客));
            Assert.Equal(new[] { "139甲|" + debt, "139丙|" + debt, "139乙|" + debt, "139丙|" + expiry, "139乙|" + expiry, "139甲|" + expiry }, Got(EnuMessageType.WorkNotification));
            // 甲 receives one push per customer, each tagged with that customer's name.
            Assert.Equal(new[] { "张三", "李四", "王五", "赵六" }, GeTuiControl.Pushes.Where(p => p.Mobile == "139甲").Select(p => p.Recipient.CustomerName));
        }

        [Fact]
        public void LostCustomersAndOverdueDebtsAreReportedOnceADay()
        {
            StartShop();
            EmployeeInfo[] team = Team();
            Allow(team[0], team[1], enumFuntionType.客户流失推送, enumFuntionType.ArrearageOut, enumFuntionType.MemberLostChangeState);
            Setting("顾客第几天未还款", "3"); Setting("顾客第几天未到店更改状态提醒", "15", "20");
            // 孙七 last came 15 days ago, matching the 15-day settings. 王五 came today.
            MemberData sun = Customer("孙七", "1005", 15), wang = Customer("王五", "1003");
            wang.ArrearageTime = DateTime.Today.AddDays(-3);
            Sell(wang, null, new[] { Line("项目", "U1", 80, wang.MemberCode) }, new ConsumptionRoyalty[0], Pay("070", 80));

            _send.SendMemberLost();
            _send.SendArrearageOut();
            _send.SendMemberLostChangeState();

            string lost = "顾客流失提醒:\n会员:孙七,手机：1005,最后来店时间:" + DateTime.Today.AddDays(-15).ToString("yyyy-MM-dd") + ",已有15天未到店,负责员工：丙,请及时跟进。",
                debt = "顾客第几天未还款: " + NL + "总店,顾客王五，手机1003，剩余欠款80元，" + NL + "已经有3天没有还款了，请做好追款跟进。",
                away = "顾客第几天未到店更改状态提醒: " + NL + "总店,顾客孙七（手机1005)已经15天未到店" + NL + "请修改顾客状态，便于管理和查询。";
            // The lost-customer text goes to 丙 and to both staff. The debt and state-change alerts
            // go only to 甲 and 乙.
            Assert.Equal(new[] { "139甲|" + lost, "139丙|" + lost, "139乙|" + lost }, Got(EnuMessageType.WorkNotification));
            Assert.Equal(new[] { "139甲|" + debt, "139乙|" + debt, "139甲|" + away, "139乙|" + away }, Got(EnuMessageType.MemberStateChange));

            // once someone has logged in today, the two daily alerts stay quiet
            new LoginLogInfoControl().Save(new LoginLogInfo { OperatorCode = "0001", OperatorName = "甲", LoginTime = DateTime.Now, AddDate = DateTime.Now });
            _send.SendArrearageOut();
            _send.SendMemberLostChangeState();
            // 3 lost + 2 debt + 2 state-change pushes make 7, so the repeated calls added none.
            Assert.Equal(7, GeTuiControl.Pushes.Count);
        }

        [Fact]
        public void LowTimesCardsAndBookingsAreSentToTheServingEmployeeAndTheStaff()
        {
            StartShop();
            EmployeeInfo[] team = Team();
            Allow(team[0], team[1], enumFuntionType.Mobile次卡, enumFuntionType.TodayReservationEmployee, enumFuntionType.TommrowReservationEmployee);
            // Cards below 3 remaining trigger the alert. T1 has 2 left and T2 has 1.
            Setting("次卡剩余次数", "3");
            MemberInfo zhang = Members.LoadMemberInfo(Customer("张三", "1001").MemberCode);
            TimesCardControl times = new TimesCardControl();
            times.Save(new MemberTimesCard { Code = "T1", MemberCode = zhang.MemberNum, MemberName = "张三", CardTypeName = "护理卡", ShopCode = "S001", AllTimes = 10, ResidualTimes = 2, CardState = true, CardFollowUpState = true });
            times.Save(new MemberTimesCard { Code = "T2", MemberCode = zhang.MemberNum, MemberName = "张三", CardTypeName = "美甲卡", ShopCode = "S001", AllTimes = 5, ResidualTimes = 1, CardState = true, CardFollowUpState = true });
            // soon is two minutes ahead, so it still falls today. tomorrow is 14:00 the next day.
            DateTime soon = DateTime.Now.AddMinutes(2), tomorrow = DateTime.Today.AddDays(1).AddHours(14);
            Booking("Y1", zhang, team[2], soon);
            Booking("Y2", zhang, team[2], tomorrow);
            List<string> progress = new List<string>();
            // This sender reports progress through the given callback. The four calls below
            // produce three progress messages.
            SendMessageToMobileApp_EmployeeControl send = new SendMessageToMobileApp_EmployeeControl(progress.Add);

            // SendTimesCardResdual sends one alert per card, 护理卡 then 美甲卡. NewSendTimesCardResdual
            // sends one alert listing both. Each alert goes to 甲 and then 丙.
            send.SendTimesCardResdual();
            send.NewSendTimesCardResdual();
            send.SendTodayReservations();
            send.SendTommorrowReservations();

            Func<string, string> low = cards => "139甲|次卡剩余次数:" + NL + "会员张三的(次卡) " + cards + "低于最小警报值3次,负责员工：丙,请做好跟进。";
            string both = low("【护理卡】,现剩余次数2次,【美甲卡】,现剩余次数1次,");
            Assert.Equal(new[] { low("护理卡"), low("护理卡").Replace("甲|", "丙|"), low("美甲卡"), low("美甲卡").Replace("甲|", "丙|"), both, both.Replace("甲|", "丙|") }, Got(EnuMessageType.提醒通知));
            // every alert names the customer (unmended, the staff's copy carried the follow-up flag)
            Assert.All(GeTuiControl.Pushes, p => Assert.Equal(("00001", "张三"), (p.Recipient.CustomerCode, p.Recipient.CustomerName)));
            Assert.Equal(3, progress.Count);
            // The booking JSON shows a window from 30 minutes before the booking time up to the
            // time itself, in HH:mm.
            Func<DateTime, string> booked = at => "{\"memberName\":\"张三\",\"reservationTime\":\"" + at.AddMinutes(-30).ToString("HH:mm") + "-" + at.ToString("HH:mm")
                + "\",\"employeeName\":\"丙\",\"unitName\":\"面部护理\",\"equipment\":\"\",\"room\":\"A1\",\"memo\":\"\"}";
            // Each booking goes first to the serving employee 丙, then to the supervisor 乙, then to
            // 甲.
            Assert.Equal(new[] { "139丙|" + booked(soon), "139乙|" + booked(soon), "139甲|" + booked(soon), "139丙|" + booked(tomorrow), "139乙|" + booked(tomorrow), "139甲|" + booked(tomorrow) },
                Got(EnuMessageType.EmployeeMessage));
        }

        [Fact]
        public void EachSupervisorGetsOnlyTheirOwnEmployeesBookings()
        {
            StartShop();
            EmployeeInfo[] team = Team();
            // Gives 甲 the supervisor 丁, so 甲's own booking also reaches 丁.
            team[0].dutyCode = Hire("丁").EmployeeNum;
            new EmployeeControl().Update(team[0]);
            Allow(team[0], team[1], enumFuntionType.TommrowReservationEmployee);
            DateTime tomorrow = DateTime.Today.AddDays(1).AddHours(10);
            Booking("Y1", Members.LoadMemberInfo(Customer("张三", "1001").MemberCode), team[0], tomorrow);
            MemberInfo li = Members.LoadMemberInfo(Customer("李四", "1002").MemberCode);
            Booking("Y2", li, team[2], tomorrow.AddHours(4));
            Booking("Y3", li, new EmployeeInfo { EmployeeNum = "0099", Name = "戊" }, tomorrow.AddHours(6));
            // Three bookings give seven pushes: Y1 goes to 甲, 丁 and 甲, Y2 to 丙, 乙 and 甲, and Y3 to
            // 甲 alone.
            _send.SendTommorrowReservations();
            // 甲's supervisor 丁 and 丙's supervisor 乙 each get their own employee's booking; 甲 is also the configured recipient,
            // and still gets the booking of an employee who is not on file
            Assert.Equal(new[] { "139甲", "139丁", "139甲", "139丙", "139乙", "139甲", "139甲" }, GeTuiControl.Pushes.Select(p => p.Mobile));
            // The push for 戊's booking carries an empty EmployeeCode but still names the customer.
            Assert.Equal(("", "李四"), (GeTuiControl.Pushes.Last().Recipient.EmployeeCode, GeTuiControl.Pushes.Last().Recipient.CustomerName));
        }
    }
}
