/*
 * Drives CheckPurviewMobileSendMesssage and the retry helper: GeTuiControl records each push and
 * can be made unreachable, MessageInfoHelp keeps each saved log batch as JSON, and a local WeChat
 * endpoint captures survey posts. Employees are hired with an optional mobile purview. A message
 * to staff goes through only when the employee's purview allows that message type at that end,
 * while member recipients need none. Sends are logged per call, failed ones as unsent, and
 * CheckSendMessage later resends the unsent, undeleted logs, counting each attempt.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Xunit;
using XManager.Common;
using XManager.Logic;
using XManager.Logic.SendMessageInfo;
using XManager.Model;
using XManager.SMSInterface;
using XManager.Stubs.WeChat;
using XManager.WebService;
using XManager.WebService.GeTuiService;

namespace XManager.Tests.Messaging
{
    public class PushMessageTests : DatabaseTest
    {
        private static EmployeeInfo Hire(string name, string phone, enumMobilePurviewType? purview)
        {
            EmployeeInfo e = new EmployeeInfo { Name = name, ShopCode = "S001", Phone = phone };
            Assert.True(new EmployeeControl().Save(e));
            if (purview.HasValue)
            {
                // The purview is stored as the enum's number in text form.
                new MobilePurviewControl().Save(new MobilePurview { EmployeeCode = e.EmployeeNum, ShopCode = "S001", Type = ((int)purview.Value).ToString() });
            }
            return e;
        }

        private static SendMobile To(EmployeeInfo e, enumPointType point, string text)
        {
            // Every staff recipient is tied to the same customer, 张三 with code M01.
            return new SendMobile(e.Phone, point, text, e.EmployeeNum, e.Name, "M01", "张三");
        }

        private static MessageInfo[] Logged(int batch = 0)
        {
            // Each send call saves one batch; batch picks which one to read back as MessageInfo
            // rows.
            return JsonConvert.DeserializeObject<MessageInfo[]>(MessageInfoHelp.Saved[batch].Json);
        }

        [Fact]
        public void InstantMessageReachesOnlyPermittedStaffAndIsLogged()
        {
            StartShop();
            EmployeeInfo li = Hire("李四", "13900000011", enumMobilePurviewType.座席端满意度短信), wang = Hire("王五", "13900000012", enumMobilePurviewType.员工端满意度短信);
            SendMobile member = new SendMobile("13800000000", enumPointType.Member, "会员的内容", "", "", "M01", "张三");
            List<SendMobile> mobiles = new List<SendMobile> { To(li, enumPointType.员工端, "李四的内容"), To(wang, enumPointType.员工端, "王五的内容"), member };

            // 李四's 座席端满意度短信 purview lets the instant message reach him, 王五's 员工端满意度短信 does not,
            // and the member needs no purview; only the two delivered texts are logged, both
            // marked sent.
            Assert.True(new CheckPurviewMobileSendMesssage().SendMessageByMobile(new NotificationInfo("T01", "S001", "总店", "通知", "", 1, "", "", mobiles, EnuMessageType.即时信息, "张三", "M01")));

            Assert.Equal(new[] { li.Phone, "13800000000" }, GeTuiControl.Pushes.Select(p => p.Mobile));
            Assert.Equal(new[] { "李四的内容", "会员的内容" }, Logged().Select(m => m.MessageContent));
            Assert.All(Logged(), m => Assert.True(m.IsSend && m.MessageType == "即时信息"));
        }

        [Fact]
        public void FailedPushIsLoggedUnsentAndTheAppsNoticesGoThrough()
        {
            StartShop();
            CheckPurviewMobileSendMesssage check = new CheckPurviewMobileSendMesssage();
            List<SendMobile> member = new List<SendMobile> { new SendMobile("13800000000", enumPointType.Member, "会员的内容", "", "", "M01", "张三") };
            GeTuiControl.Reachable = false;
            // With the push service unreachable the send reports false, yet the text is still
            // logged, marked unsent.
            Assert.False(check.SendMessageByMobile(new NotificationInfo("T01", "S001", "总店", "券", "", 1, "", "", member, EnuMessageType.优惠券凭证信息)));
            MessageInfo failed = Logged().Single();
            Assert.False(failed.IsSend);
            Assert.Equal("会员的内容", failed.MessageContent);

            GeTuiControl.Reachable = true;
            Assert.True(check.SendMessageByMobile(new NotificationInfo("T02", "S001", "总店", "卡", "", 1, "", "", member, EnuMessageType.MemberCard)));
            // the app's notice types pass the purview filter (unmended, every one was refused)
            Assert.Equal("13800000000", GeTuiControl.Pushes.Single().Mobile);
            // One log batch per send call: the failed coupon notice and the card notice.
            Assert.Equal(2, MessageInfoHelp.Saved.Count);
        }

        [Fact]
        public void WorkAssignmentGoesToPermittedStaffWithAWeChatSurvey()
        {
            StartShop();
            EmployeeInfo li = Hire("李四", "13900000011", enumMobilePurviewType.工作分配短信), wang = Hire("王五", "13900000012", null);
            string url = UserConfig.WeChatNotifyUrl;
            using (WeChatNotifyEndpoint weChat = WeChatNotifyEndpoint.Start())
            {
                UserConfig.WeChatNotifyUrl = weChat.Url;
                Queue<SendMobile> staff = new Queue<SendMobile>(new[] { To(li, enumPointType.员工端, "请为张三做护理"), To(wang, enumPointType.员工端, "请为张三做护理") });

                // Only 李四 holds the 工作分配短信 purview, so 王五 is dropped; the push carries the service
                // name 面部护理 while the log keeps the staff text.
                Assert.True(new CheckPurviewMobileSendMesssage().SendWorkMessageByMobiles(new NotificationInfo("T03", "S001", "总店", "工作分配", "面部护理", 1, "", "", staff, EnuMessageType.工作分配信息)));

                GeTuiControl.Push push = GeTuiControl.Pushes.Single();
                Assert.Equal(("SendWorkMessageByMobile", li.Phone, "面部护理"), (push.Call, push.Mobile, push.Content));
                Assert.Equal("请为张三做护理", Logged().Single().MessageContent);
                // The WeChat survey arrives separately, so the test waits up to ten seconds for
                // the post, which carries the mobile, the service name and the ticket code inside
                // its Add field.
                Assert.True(weChat.WaitForPosts(1, TimeSpan.FromSeconds(10)));
                IDictionary<string, string> post = weChat.Posts.Single();
                Assert.Equal((li.Phone, "面部护理"), (post["mobile"], post["keyword1"]));
                Assert.Contains("\"ticketCode\":\"T03\"", post["Add"]);
            }
            UserConfig.WeChatNotifyUrl = url;
        }

        [Fact]
        public void DailyFiguresGoOnlyToManagersAllowedToGetThem()
        {
            StartShop();
            EmployeeInfo li = Hire("李四", "13900000011", enumMobilePurviewType.员工端满意度短信), wang = Hire("王五", "13900000012", enumMobilePurviewType.工作分配短信);

            // Daily figures go to the 管理端 of employees whose purview allows them: 李四's 员工端满意度短信
            // does, 王五's 工作分配短信 does not, and nothing is logged.
            new CheckPurviewMobileSendMesssage().SendWorkStatisticsics("S001", "总店", new[] { To(li, enumPointType.管理端, ""), To(wang, enumPointType.管理端, "") });

            GeTuiControl.Push push = GeTuiControl.Pushes.Single();
            Assert.Equal(("SendWorkStatisticsics", li.Phone, "S001"), (push.Call, push.Mobile, push.ShopCode));
            Assert.Empty(MessageInfoHelp.Saved);
        }

        [Fact]
        public void FailedPushesAreResentUntilTheyGoThrough()
        {
            StartShop();
            MessageControl control = new MessageControl();
            // Of the three logs only the first is both unsent and not deleted, so it alone is
            // pending.
            control.Save(new List<MessageInfo> { Log("13900000001", false, false), Log("13900000002", true, false), Log("13900000003", false, true) });
            GeTuiControl.Reachable = false;
            new CheckSendMessageHelper().CheckSendMessage();
            MessageInfo pending = control.GetSendFaileMessageList().Single();
            // A failed retry still counts as an attempt: RetryTimes becomes 1 and the log stays
            // pending.
            Assert.Equal(("13900000001", 1), (pending.Mobile, pending.RetryTimes));

            GeTuiControl.Reachable = true;
            new CheckSendMessageHelper().CheckSendMessage();

            Assert.Empty(control.GetSendFaileMessageList());
            // The successful second attempt raises RetryTimes to 2 and empties the pending list.
            Assert.Equal(2, ((MessageInfo)control.LoadById(pending.Id)).RetryTimes);
            GeTuiControl.Push push = GeTuiControl.Pushes.Single();
            Assert.Equal(("13900000001", EnuMessageType.即时信息, "余额变动"), (push.Mobile, push.Type, push.Content));
            // The push is rebuilt from the log: the MessageType text 即时信息 becomes the enum value,
            // SendPoint Member becomes the recipient's point type, and the member fields become
            // the customer.
            Assert.Equal(("张三", "M01", enumPointType.Member), (push.CustomerName, push.CustomerCode, push.Recipient.PointType));
        }

        private static MessageInfo Log(string mobile, bool sent, bool deleted)
        {
            return new MessageInfo { TicketCode = "T01", ShopCode = "S001", ShopName = "总店", MessageType = "即时信息", MessageTitle = "通知", MessageContent = "余额变动", Mobile = mobile, SendPoint = "Member", MemberCode = "M01", MemberName = "张三", IsSend = sent, DeleteState = deleted, AddDate = DateTime.Now };
        }

        [Fact]
        public void CouponListsGoToTheServiceAndTagsWrapText()
        {
            // The coupon JSON reaches SaveCouponInfoHelp unchanged.
            Assert.True(new SaveCouponInfoInterface().SaveCouponInfoList("[{\"CouponCode\":\"C01\"}]"));
            Assert.Equal("[{\"CouponCode\":\"C01\"}]", SaveCouponInfoHelp.Saved.Single());
            // GenTag wraps a field name in {## and ##} for use in custom SMS text.
            Assert.Equal("{##姓名##}", new CustomSMSControl().GenTag("姓名"));
        }
    }
}
