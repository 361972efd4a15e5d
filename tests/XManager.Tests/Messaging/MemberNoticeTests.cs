/*
 * Drives the member-facing senders of SendMessageToMobileApp_EmployeeControl and reads back what
 * GeTuiControl.Pushes and SendMessageControl recorded. Most tests call Start first. Start opens
 * the shop, hires 甲 and 乙, grants both push rights for the function types under test through
 * Allow, and registers 张三 with mobile 1001. Only after that are the senders called, and their
 * output is read through Shown or Got. The base MemberTest constructor clears MemberControl's
 * static list and id counter, so every test begins from the same empty member state. Texts are
 * checked by their heading (the first line) and by fixed fragments or endings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;
using XManager.Logic;
using XManager.SMS;
using XManager.Model;
using XManager.SMSInterface;
using XManager.Tests.Members;
using XManager.WebService.GeTuiService;
using static XManager.Tests.Employees.EmployeeControlTests;
using static XManager.Tests.Messaging.StaffNoticeTests;
using static XManager.Tests.Tickets.TicketTests;

namespace XManager.Tests.Messaging
{
    /// <summary>
    /// Notices about a member's cards, debts, gifts and purchases: to the member 张三 (1001) and to
    /// the staff set up for them, 甲 (139甲) and the manager 乙 (139乙).
    /// </summary>
    public class MemberNoticeTests : MemberTest
    {
        /// <summary>
        /// Texts join their heading and body with Environment.NewLine, so headings are split off
        /// with Split(NL)[0]. A few expected staff texts use a literal \n instead, and those are
        /// written out that way.
        /// </summary>
        private static readonly string NL = Environment.NewLine;
        /// <summary>
        /// xUnit builds a new test-class instance for each test, so this sender never carries over
        /// from one test to another.
        /// </summary>
        private readonly SendMessageToMobileApp_EmployeeControl _send = new SendMessageToMobileApp_EmployeeControl();

        /// <summary>
        /// The order is required: the shop must exist before anyone is hired, and rights are
        /// granted before the member is registered. 甲 is passed as the employee and 乙 as the
        /// manager.
        /// </summary>
        private MemberInfo Start(params enumFuntionType[] types)
        {
            StartShop();
            // Arguments are evaluated left to right, so 甲 is hired first and 乙 second. Later
            // asserts depend on this: they expect 甲 as employee 0001 and 乙 as 0002.
            Allow(Hire("甲"), Hire("乙"), types);
            return Register("张三", "1001");
        }

        /// <summary>
        /// The texts pushed to a number, oldest first.
        /// </summary>
        private static string[] Shown(string mobile) =>
            GeTuiControl.Pushes.Where(p => p.Mobile == mobile).Select(p => p.Content != "" ? p.Content : p.Recipient.MessageContent).ToArray();

        [Fact]
        public void CardOperationsAreToldToTheMemberAndTheStaff()
        {
            // Every card-related function type is granted here. As a result, each of the fifteen
            // senders below reaches 张三 and both staff members.
            MemberInfo zhang = Start(enumFuntionType.Supplement, enumFuntionType.UpdateCardPassword, enumFuntionType.FindPassword, enumFuntionType.CardEnableOrDisable, enumFuntionType.TimeCardAdjustment,
                enumFuntionType.CardRetreat, enumFuntionType.Refund, enumFuntionType.UnsubcribeGold, enumFuntionType.FuntionControl25, enumFuntionType.FuntionControl30, enumFuntionType.FuntionControl36,
                enumFuntionType.FuntionControl37, enumFuntionType.FuntionControl32, enumFuntionType.FuntionControl34);
            MemberData data = Members.GetMemberData(zhang.MemberNum, "S001");
            MemberCardInfo card = new MemberCardInfo { MemberCode = zhang.MemberNum, MemberName = "张三", MemberCardTypeName = "金卡", ShopCode = "S001", CardState = true, CardBalance = 500 };
            // The card is saved before sending. SendCardStop and the level and date senders
            // receive it, and the texts quote its type 金卡 and its balance of 500.
            new MemberCardControl().Save(card);
            // The log's Result text is what the level-adjustment notice ends with (member[10]).
            CardModifiedLog log = new CardModifiedLog { MemberName = "张三", Result = "由金卡调整为钻石卡" };

            // The fifteen calls run in the same order as the expected headings below, so member[i]
            // is the text of the i-th call.
            _send.SendSupplementaryCard(data, "E1", "E2");
            _send.SendModifyTheCardPassword(data, "2024-05-06");
            _send.SendFindPassword(data);
            _send.SendCardStop(log, card, "停用");
            // This is a positional array. The asserted text shows 面部护理 as the item, the old count
            // 100000 rendered as 不限次, the new count 8, and the empty last entry as 备注:无.
            _send.SendProjectAdjustment(new[] { zhang.MemberNum, "张三", "护理卡", "面部护理", "100000", "8", "" });
            _send.SendBackCard(data, "护理卡", "300", "");
            // The cash amount 100 is passed before the card amount 120. This matches 实退现金100元 and
            // 从会员卡退款120元 in member[6].
            _send.SendRefund(data, "金卡", "100", "120", "");
            _send.SendUnsubscribeGold(data, "50", "");
            _send.SendDeposit(zhang, "50", "");
            _send.SendCardValidModification(zhang, "金卡", "9999年12月31日", "2025年1月1日");
            _send.SendChangeMemberCardLeavel(card, log);
            _send.SendChangeOpenCardDate(card, null, log, null);
            _send.SendMembershipCard(null, data, card, new ConsumptionInformation { Sales = 1000 });
            // A times-card purchase of 1000 with 200 unpaid yields 本次共消费1000元,未付款200元.
            _send.SendTransactCardForTimesCard(new ArrearageInfo { TheMoney = 200 }, data, new MemberTimesCard { CardTypeName = "护理卡" }, new ConsumptionInformation { Sales = 1000 });
            // A top-up of 500 quotes the card's stored balance of 500 as the current balance.
            _send.SendFillCard(new ConsumptionInformation { Sales = 500 }, data, null, card);

            string[] member = Shown("1001");
            Assert.Equal(new[] { "补卡：", "修改卡密码：", "卡密码找回：", "卡启用或停用：", "次卡项目调整：", "次数卡退卡：", "退款：", "退订金：", "下订金：", "卡有效期修改：", "卡级别调整：", "办卡日期调整：", "办会员卡：", "办次卡：", "卡充值：" },
                member.Select(text => text.Split(NL)[0]));
            // Both staff receive exactly the member's texts in the same order: 甲 as the employee
            // and 乙 as the manager.
            Assert.Equal(member, Shown("139甲"));
            Assert.Equal(member, Shown("139乙"));
            Assert.EndsWith("您的会员卡号由E1更换为E2。", member[0]);
            Assert.Contains("【面部护理】项目数量由不限次修改为8次,备注:无。", member[4]);
            Assert.Contains("金卡会员卡实退现金100元,实际从会员卡退款120元,备注:无。", member[6]);
            Assert.Contains("金卡卡的有效截止日期由9998年12月31日改为2025年1月1日。", member[9]);
            Assert.EndsWith("总店提醒您,尊敬的会员张三,已将您的会员卡由金卡调整为钻石卡", member[10]);
            Assert.EndsWith("感谢您在本店办理了【护理卡】,本次共消费1000元,未付款200元", member[13]);
            Assert.EndsWith("感谢您为【金卡】充值500元,当前余额500元", member[14]);
            // All fifteen copies sent to 甲 carry 张三's member code as the recipient's customer.
            Assert.Equal(15, GeTuiControl.Pushes.Count(p => p.Recipient.CustomerCode == zhang.MemberNum && p.Mobile == "139甲"));
            // With a null card, the level notice still reaches the staff, but it holds only its
            // heading and a newline.
            _send.SendChangeMemberCardLeavel(null, log);
            Assert.Equal("卡级别调整：" + NL, Shown("139甲").Last());

            // Member X9 was never saved, so this is a member who is not on file.
            MemberData stranger = new MemberData { MemberCode = "X9", Name = "外店" };
            _send.SendProjectAdjustment(new string[0]);
            _send.SendBackCard(stranger, "护理卡", "300", "");
            _send.SendRefund(stranger, "金卡", "100", "120", "");
            _send.SendUnsubscribeGold(stranger, "50", "");
            // By now 乙 has 16 pushes (15 plus the null-card notice), so Skip(16) keeps just these
            // four. They reach the staff despite the empty adjustment array and the unsaved
            // member.
            Assert.Equal(new[] { "次卡项目调整：", "次数卡退卡：", "退款：", "退订金：" }, Shown("139乙").Skip(16).Select(text => text.Split(NL)[0]));
        }

        [Fact]
        public void DebtAndGiftNoticesNameTheAmountsAndWhatWasGiven()
        {
            MemberInfo zhang = Start(enumFuntionType.还欠款作废推送, enumFuntionType.FuntionControl26, enumFuntionType.FuntionControl27, enumFuntionType.FuntionControl28, enumFuntionType.FuntionControl29);
            // The repayment is stored with a negative TheMoney of -40, yet the texts show a
            // positive 40: 40.00元 in the staff void notice and 40元 elsewhere. The fixed AddDate
            // makes the quoted timestamp predictable.
            ArrearageInfo repaid = new ArrearageInfo { Ticket = "HQK1", Kind = "还款", MemberCode = zhang.MemberNum, MemberName = "张三", ShopCode = "S001", TheMoney = -40, Memo = "", AddDate = new DateTime(2024, 5, 6, 10, 0, 0) };
            new ArrearageControl().Save(repaid);

            _send.SendArrearageChange(repaid, null, null, null);
            _send.SendArrearsVoid(repaid);
            _send.SendAlsoArrears(zhang, "40元", "");
            _send.SendLargess(new LargessInfo { LargessType = "次卡", GoodsName = "护理卡", LargessNum = "5", MemberCode = zhang.MemberNum, MemberName = "张三", SpecialPescription = "" });
            _send.SendLargessVoid("张三", zhang.MemberNum, "zs1", "2024-05-06", "护理卡5次", "送错");

            string[] member = Shown("1001");
            Assert.Equal(new[] { "还欠款单据作废：", "还欠款：", "赠送及管理：", "赠送操作错误更正：" }, member.Select(text => text.Split(NL)[0]));
            // The staff get one extra push ahead of the member's four. It is the void notice,
            // headed 还欠款作废信息 and using a literal \n, while the member's void text has its own
            // heading.
            Assert.Equal(new[] { "还欠款作废信息:\n会员张三于2024-05-06 10:00:00作废还欠款40.00元,备注：无。" }.Concat(member), Shown("139甲"));
            Assert.Equal(Shown("139甲"), Shown("139乙"));
            // The second line of the member's void text quotes the original time and amount.
            // Nothing after 已在 is asserted.
            Assert.StartsWith("会员张三，您于2024-05-06 10:00:00的40元还欠款，已在", member[0].Split(NL)[1]);
            Assert.EndsWith(",会员张三,您还款40元,备注:无。", member[1]);
            Assert.EndsWith(",会员张三,赠送给您护理卡5次,备注:无。", member[2]);
            Assert.Contains("会员张三您好，于2024-05-06赠送给您的护理卡5次已在", member[3]);
        }

        [Fact]
        public void PurchasesAreToldToTheMemberAndTheEmployeesWhoServedAreRemindedToFollowUp()
        {
            MemberInfo zhang = Start(enumFuntionType.Mobile无卡消费, enumFuntionType.ConsumptionReminder);
            MemberData data = Members.GetMemberData(zhang.MemberNum, "S001");
            // The text quotes this 440 as the current balance as it stands. The 60 + 40 just
            // bought is not taken off it.
            MemberCardInfo card = new MemberCardInfo { MemberCode = zhang.MemberNum, MemberCardTypeName = "金卡", ShopCode = "S001", CardBalance = 440 };
            // Builds one service record of item U1 for each stamp. The three records below are
            // stamped 1, 1 and 2 and are reported as 面部护理2次, so a repeated stamp is not counted
            // twice.
            Func<string, MemberTimesCardServiceMatter> use = stamp => new MemberTimesCardServiceMatter { UnitCode = "U1", UnitName = "面部护理", ServiceStamp = stamp };

            // Two goods lines of 60 and 40 give 本次共消费100元.
            _send.SendConsumpHelp(null, card, new[] { Line("商品", "G1", 60, zhang.MemberNum), Line("商品", "G2", 40, zhang.MemberNum) });
            _send.SendTimescardService(new[] { new MemberTimesCardItem { TimesCardCode = "T1", UnitTypeName = "面部护理", CardTypeName = "护理卡", ResidualTimes = 7, ShopCode = "S001" } }, new[] { use("1"), use("1"), use("2") }, data);
            // The royalty ties item U1 to employee 0002. The call returns true, and then each
            // staff member receives a 沟通提醒 addressed to them by name.
            Assert.True(_send.SendConsumptionRemind(data, new[] { Tickets.TicketTests.Royalty(Line("项目", "U1", 80), "0002", 8) }));

            string bought = "会员卡消费：" + NL + "尊敬的会员您好！感谢您在本店购买了G1名,G2名,本次共消费100元,当前【金卡】余额440元", served = "次卡消费：" + NL + "尊敬的会员张三,感谢您在本店消费了面部护理2次 剩余7次";
            Assert.Equal(new[] { bought, served }, Shown("1001"));
            Assert.Equal(new[] { bought, served }, Shown("139乙").Take(2));
            // 甲 gets three pushes: both purchase notices, then a reminder naming 甲. 乙's third push
            // is the same reminder naming 乙.
            Assert.Equal(new[] { bought, served, "沟通提醒：" + NL + "员工：甲，请及时记录与顾客张三的沟通内容。" }, Shown("139甲"));
            Assert.Equal("沟通提醒：" + NL + "员工：乙，请及时记录与顾客张三的沟通内容。", Shown("139乙")[2]);
            // With no card and an empty member code, the purchase is headed 无卡消费 instead of 会员卡消费.
            _send.SendConsumpHelp(null, null, new[] { Line("商品", "G1", 60, "") });
            Assert.StartsWith("无卡消费：", Shown("139乙").Last());
            // a service of no item on the card still goes out, without item lines
            _send.SendTimescardService(new[] { new MemberTimesCardItem { TimesCardCode = "T1", UnitTypeName = "头部护理", ResidualTimes = 3, ShopCode = "S001" } }, new[] { use("3") }, data);
            Assert.Equal("次卡消费：" + NL + "尊敬的会员张三,感谢您在本店消费了", Shown("1001").Last());
        }

        [Fact]
        public void ThresholdAlertsGoOutWhenABillOrADebtCrossesTheSetting()
        {
            MemberInfo zhang = Start(enumFuntionType.OweAndConsumption, enumFuntionType.MemberPurchas, enumFuntionType.SalesOut, enumFuntionType.MemberStateChange);
            // Thresholds: a 30 percent debt share of a bill, 5000 total debt, and 500 in shop
            // sales.
            Setting("欠款大于本单消费额", "30"); Setting("欠款总额大于多少元时", "5000"); Setting("店内产生销售额大于多少时", "500");
            // For example, a bill of 300 on payment 070 (欠款) plus 700 in cash gives 300 / 1000 =
            // 30.0%. That equals the setting and still raises the alert.
            ConsumptionForPayMatter owed = Pay("070", 300, "欠款"), cash = Pay("010", 700, "现金");
            // This code is quoted as the bill number in the debt-share alert.
            owed.ConsumptionCode = "xf1";
            MemberData data = Members.GetMemberData(zhang.MemberNum, "S001");
            data.Arrearage = 5200;
            ConsumptionInformation newCard = Line("办会员卡", "金卡", 1000, zhang.MemberNum);
            newCard.MemberName = "张三";
            (zhang.ShopName, zhang.MemberState) = ("总店", "流失");

            // A bill whose payments are all zero raises no alert. Only the next call produces the
            // 30.0% text.
            _send.SendArrearageOutSales(new[] { Pay("070", 0, "欠款"), Pay("010", 0, "现金") });
            _send.SendArrearageOutSales(new[] { owed, cash });
            // 4800 stays under the 5000 setting, so only the 5200 call raises the total-debt
            // alert.
            _send.SendArrearageOut(data, 4800);
            _send.SendArrearageOut(data, 5200);
            // A sale of 1000 crosses the 500 setting. The "100" argument appears in the text as
            // 配送100元.
            _send.SendSalesOut(new[] { Pay("010", 1000, "现金") }, new[] { newCard }, zhang, "100");
            // The argument is the earlier state. The text reads 由正常修改为流失, taking 流失 and the shop
            // name 总店 from the values set on zhang above.
            _send.SendMemberStateChange(zhang, "正常");

            string[] shown =
            {
                "欠款大于本单消费额: " + NL + "总店,单号：xf1，顾客在本单消费欠款占比为30.0%，请予关注",
                "欠款总额大于多少元时: " + NL + "总店,顾客张三，当前总欠款为5200元，请予关注并做好追款方案",
                "店内产生销售额大于多少时: " + NL + "总店，顾客张三（手机1001）办理一张金卡名（会员卡名称）,充值1000元配送100元，现金付1000",
                "顾客状态变化提醒:\n总店,顾客张三(手机1001)的状态，由正常修改为流失，请予关注。",
            };
            Assert.Equal(shown, Shown("139甲"));
            Assert.Equal(shown, Shown("139乙"));
            // Four alerts each go to 甲 and 乙 only, and the member 1001 receives none, so the total
            // is 8.
            Assert.Equal(8, GeTuiControl.Pushes.Count);
        }

        [Fact]
        public void TextsAndCouponsAreRelayedToTheApp()
        {
            MemberInfo zhang = Start(enumFuntionType.Mobile短信, enumFuntionType.Mobile优惠券, enumFuntionType.UseCouponMessage);
            CouponControl coupons = new CouponControl();
            // The coupon type is valid from today for 30 days. Its end date appears as
            // efficaciousEndTime in the pushed JSON.
            CouponTypeInfo type = coupons.setCouponTypeInfo("满100减20", 20, "满100可用", DateTime.Today, DateTime.Today.AddDays(30), "M100");
            type.ShopCode = "S001";
            Assert.True(coupons.SaveCouponType(type));

            // Of the three texts, one goes to 1999, which is no member, and one has an empty
            // reason. Only 生日快乐 to 1001 is relayed, with 甲 and 乙 receiving copies first.
            Assert.True(_send.SendMessageInfo(new[] { new SendInfo { Tel = "1001", Resion = "生日快乐" }, new SendInfo { Tel = "1999", Resion = "不是会员" }, new SendInfo { Tel = "1001", Resion = "" } }));
            // Issues the coupon to 张三. GetCouponInfoList then finds it as his single coupon.
            Assert.True(_send.SendCouponMessageinfo("送您一张券", coupons.GetCouponTypeInfoList("S001"), new[] { zhang }, "0001", "甲"));
            CouponInfo coupon = coupons.GetCouponInfoList("S001", zhang.MemberNum).Single();
            coupon.UseMemberName = "张三";
            Assert.True(_send.SendUseCouponMessageinfo(coupon, zhang));

            Assert.Equal(new[] { "139甲|生日快乐", "139乙|生日快乐", "1001|生日快乐" }, Got(EnuMessageType.手机短信信息通知));
            Assert.Equal(new[] { "139甲", "139乙", "1001" }, GeTuiControl.Pushes.Where(p => p.Type == EnuMessageType.优惠券通知).Select(p => p.Mobile));
            Assert.Equal(new[] { "139甲", "139乙", "1001" }, GeTuiControl.Pushes.Where(p => p.Type == EnuMessageType.UseCouponMessage).Select(p => p.Mobile));
            // Coupon pushes carry JSON rather than plain text. Index 0 is the birthday text, 1 the
            // coupon issued, and 2 the coupon used.
            Dictionary<string, string> sent = Newtonsoft.Json.JsonConvert.DeserializeObject<Dictionary<string, string>>(Shown("1001")[1]),
                used = Newtonsoft.Json.JsonConvert.DeserializeObject<Dictionary<string, string>>(Shown("1001")[2]);
            Assert.Equal(("满100减20", "20", DateTime.Today.AddDays(30).ToString("yyyy-MM-dd"), "送您一张券", "0"), (sent["couponName"], sent["price"], sent["efficaciousEndTime"], sent["message"], sent["state"]));
            Assert.Equal(("满100减20", "张三", "0"), (used["couponName"], used["useMemberName"], used["state"]));
        }

        [Fact]
        public void AConsumptionTextWaitsForAnEnabledAccountWithBalanceThenIsSentAndLogged()
        {
            StartShop();
            // The operator set here is what the sent text records as OperatorNum 0001 and what the
            // send log records as OperatorName 甲.
            RunTimeData.Instance.CurrentOperator = Hire("甲");
            MemberInfo zhang = Register("张三", "1001");
            // K001 is the shop identifier that SetAccount and CheckUserLeftMessageCount are keyed
            // by below.
            Setting("店标识", "K001");
            new SMSManagerControl().Save(new SMSManager { Name = "消费", Type = 2 });
            List<string> told = new List<string>();
            // Each call builds a fresh message whose callback appends "sent:error" to told. This
            // lets the check made before the account exists use a separate message from the ones
            // sent afterwards.
            Func<SendMessage> text = () => new SendMessage { Member = zhang, OnAfterSendSMSEvent = (sent, error) => told.Add(sent + ":" + error) }.SetContent("您本次消费100元").SetTypeOrResion("消费");
            // No account exists for K001 yet, so CanSend is false.
            Assert.False(text().CanSend());

            // The account is enabled with 0 texts left. CanSend and AutSendSMS are true, but the
            // send reports failure with the balance message.
            SendMessageControl.SetAccount("K001", true, 0);
            SendMessage sms = text();
            Assert.True(sms.CanSend() && sms.AutSendSMS);
            sms.Consumpsend(null);
            // With 5 texts left the resend succeeds. This leaves 4, and one text is recorded and
            // logged under 甲.
            SendMessageControl.SetAccount("K001", true, 5);
            sms.Consumpsend(null);

            Assert.Equal(new[] { "False:您的短信余额为0条，不足本次发送，请及时充值！", "True:" }, told);
            SendMessageControl.Text sentText = SendMessageControl.Texts.Single();
            Assert.Equal(("1001", "您本次消费100元", "0001", EnuMessageType.Consumption), (sentText.Mobile, sentText.Content, sentText.OperatorNum, sentText.Type));
            Assert.Equal(4, new SendMessageControl().CheckUserLeftMessageCount("K001"));
            SendRecords logged = new SendRecordControl().GetSendRecords(DateTime.Today, DateTime.Today, "S001").Single();
            Assert.Equal(("1001", true, "消费", "甲"), (logged.SendTel, logged.SendState, logged.SendResion, logged.OperatorName));
        }

        [Fact]
        public void AlarmTextsGoToTheConfiguredNumbersInTheBackground()
        {
            StartShop();
            RunTimeData.Instance.CurrentOperator = Hire("甲");
            // Only the non-empty numbers among Value1 to Value5 receive the alarm: 13900000001 and
            // 13900000003.
            new SystemConfigurationWriter_ToDB().SetConfiguration("短信报警", new SystemConfig { OnOff = true, Value1 = "13900000001", Value2 = "", Value3 = "13900000003", Value4 = "", Value5 = "" }).Flash();
            // The alarm uses the account keyed S001, here enabled with 10 texts.
            SendMessageControl.SetAccount("S001", true, 10);

            List<string> failed = new List<string>();
            new SendMessageManager().SendAlertSMSAsyn("库存不足", (sent, error) => failed.Add(error));

            // The alarm texts complete in the background, so the loop polls the send log until two
            // records appear: up to 100 tries, 100 ms apart, about 10 seconds in all.
            for (int i = 0; i < 100 && new SendRecordControl().GetSendRecords(DateTime.Today, DateTime.Today, "S001").Count < 2; i++)
            {
                System.Threading.Thread.Sleep(100);
            }
            Assert.Equal(new[] { "13900000001|库存不足|Alarm", "13900000003|库存不足|Alarm" }, SendMessageControl.Texts.Select(t => t.Mobile + "|" + t.Content + "|" + t.Type));
            Assert.Empty(failed);
            Assert.Equal(new[] { "短信报警", "短信报警" }, new SendRecordControl().GetSendRecords(DateTime.Today, DateTime.Today, "S001").Select(r => r.SendResion));
            SendMessageControl.SetAccount("S001", false, 0);
            // Once the account is disabled, a direct Send returns false.
            Assert.False(new SendMessage().SetContent("库存不足").Send("13900000002", out string notSent));
        }
    }
}
