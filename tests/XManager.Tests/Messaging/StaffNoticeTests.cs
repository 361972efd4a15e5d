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
        private readonly SendMessageToMobileApp_EmployeeControl _send = new SendMessageToMobileApp_EmployeeControl();

        internal static void Allow(EmployeeInfo staff, EmployeeInfo manager, params enumFuntionType[] types)
        {
            foreach (enumFuntionType type in types)
            {
                new PushSendMessageControl().SavePurview(new[] { new PushSendParameter { EmployeeCode = staff.EmployeeNum }, new PushSendParameter { EmployeeCode = manager.EmployeeNum, IsManager = true } }, type.ToString(), "2", "S001");
            }
        }

        /// <summary>
        /// What each number was shown, "mobile|text", oldest first (the push's content, else the
        /// recipient's own text).
        /// </summary>
        internal static string[] Got(EnuMessageType type) =>
            GeTuiControl.Pushes.Where(p => p.Type == type).Select(p => p.Mobile + "|" + (p.Content != "" ? p.Content : p.Recipient.MessageContent)).ToArray();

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
            royalty.CalculateMoney = 60;
            Sell(Members.GetMemberData(zhang.MemberNum, "S001"), null, new[] { line }, new[] { royalty }, Pay("010", 60));
            Write(new MemberTimesCardServiceMatter { TicketNum = "ckxf1", TimesCardCode = "T1", UnitCode = "U1", MemberNum = zhang.MemberNum, ShopCode = "S001", UnitSales = 30, ServiceTime = DateTime.Now, AddDate = DateTime.Now });
            new AttendanceControl().Save(new Attendance { AttendanceDate = DateTime.Today, EmployeeCode = "0002", ShopCode = "S001", OnDutyTime = DateTime.Today.AddHours(9), State = "出勤" });
            Booking("Y1", zhang, jia, DateTime.Today.AddHours(10), "2");
            Booking("Y2", zhang, jia, DateTime.Today.AddHours(11), "0");

            _send.SendRiBao("营业额60元");
            _send.SendCardConsumption();
            _send.SendPerformanceSummary();
            _send.SendWorkReport();
            _send.SendYuyueReport();
            _send.SendStaffAttendance();

            Assert.Equal(new[] { "139甲|日报内容:\n营业额60元", "139乙|日报内容:\n营业额60元" }, Got(EnuMessageType.日报店务表提成));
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
            Assert.Equal(new[] { "139甲", "139乙" }, Newtonsoft.Json.JsonConvert.DeserializeObject<SendMobile[]>(MessageInfoService.Requests.Single().Recipients).Select(m => m.Mobile));
        }
    }
}
