using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;
using XManager.Logic;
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
        private static readonly string NL = Environment.NewLine;
        private readonly SendMessageToMobileApp_EmployeeControl _send = new SendMessageToMobileApp_EmployeeControl();

        private MemberInfo Start(params enumFuntionType[] types)
        {
            StartShop();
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
            MemberInfo zhang = Start(enumFuntionType.Supplement, enumFuntionType.UpdateCardPassword, enumFuntionType.FindPassword, enumFuntionType.CardEnableOrDisable, enumFuntionType.TimeCardAdjustment,
                enumFuntionType.CardRetreat, enumFuntionType.Refund, enumFuntionType.UnsubcribeGold, enumFuntionType.FuntionControl25, enumFuntionType.FuntionControl30, enumFuntionType.FuntionControl36,
                enumFuntionType.FuntionControl37, enumFuntionType.FuntionControl32, enumFuntionType.FuntionControl34);
            MemberData data = Members.GetMemberData(zhang.MemberNum, "S001");
            MemberCardInfo card = new MemberCardInfo { MemberCode = zhang.MemberNum, MemberName = "张三", MemberCardTypeName = "金卡", ShopCode = "S001", CardState = true, CardBalance = 500 };
            new MemberCardControl().Save(card);
            CardModifiedLog log = new CardModifiedLog { MemberName = "张三", Result = "由金卡调整为钻石卡" };

            _send.SendSupplementaryCard(data, "E1", "E2");
            _send.SendModifyTheCardPassword(data, "2024-05-06");
            _send.SendFindPassword(data);
            _send.SendCardStop(log, card, "停用");
            _send.SendProjectAdjustment(new[] { zhang.MemberNum, "张三", "护理卡", "面部护理", "100000", "8", "" });
            _send.SendBackCard(data, "护理卡", "300", "");
            _send.SendRefund(data, "金卡", "100", "120", "");
            _send.SendUnsubscribeGold(data, "50", "");
            _send.SendDeposit(zhang, "50", "");
            _send.SendCardValidModification(zhang, "金卡", "9999年12月31日", "2025年1月1日");
            _send.SendChangeMemberCardLeavel(card, log);
            _send.SendChangeOpenCardDate(card, null, log, null);
            _send.SendMembershipCard(null, data, card, new ConsumptionInformation { Sales = 1000 });
            _send.SendTransactCardForTimesCard(new ArrearageInfo { TheMoney = 200 }, data, new MemberTimesCard { CardTypeName = "护理卡" }, new ConsumptionInformation { Sales = 1000 });
            _send.SendFillCard(new ConsumptionInformation { Sales = 500 }, data, null, card);

            string[] member = Shown("1001");
            Assert.Equal(new[] { "补卡：", "修改卡密码：", "卡密码找回：", "卡启用或停用：", "次卡项目调整：", "次数卡退卡：", "退款：", "退订金：", "下订金：", "卡有效期修改：", "卡级别调整：", "办卡日期调整：", "办会员卡：", "办次卡：", "卡充值：" },
                member.Select(text => text.Split(NL)[0]));
            Assert.Equal(member, Shown("139甲"));
            Assert.Equal(member, Shown("139乙"));
            Assert.EndsWith("您的会员卡号由E1更换为E2。", member[0]);
            Assert.Contains("【面部护理】项目数量由不限次修改为8次,备注:无。", member[4]);
            Assert.Contains("金卡会员卡实退现金100元,实际从会员卡退款120元,备注:无。", member[6]);
            Assert.Contains("金卡卡的有效截止日期由9998年12月31日改为2025年1月1日。", member[9]);
            Assert.EndsWith("总店提醒您,尊敬的会员张三,已将您的会员卡由金卡调整为钻石卡", member[10]);
            Assert.EndsWith("感谢您在本店办理了【护理卡】,本次共消费1000元,未付款200元", member[13]);
            Assert.EndsWith("感谢您为【金卡】充值500元,当前余额500元", member[14]);
            Assert.Equal(15, GeTuiControl.Pushes.Count(p => p.Recipient.CustomerCode == zhang.MemberNum && p.Mobile == "139甲"));
        }

        [Fact]
        public void DebtAndGiftNoticesNameTheAmountsAndWhatWasGiven()
        {
            MemberInfo zhang = Start(enumFuntionType.还欠款作废推送, enumFuntionType.FuntionControl26, enumFuntionType.FuntionControl27, enumFuntionType.FuntionControl28, enumFuntionType.FuntionControl29);
            ArrearageInfo repaid = new ArrearageInfo { Ticket = "HQK1", Kind = "还款", MemberCode = zhang.MemberNum, MemberName = "张三", ShopCode = "S001", TheMoney = -40, Memo = "", AddDate = new DateTime(2024, 5, 6, 10, 0, 0) };
            new ArrearageControl().Save(repaid);

            _send.SendArrearageChange(repaid, null, null, null);
            _send.SendArrearsVoid(repaid);
            _send.SendAlsoArrears(zhang, "40元", "");
            _send.SendLargess(new LargessInfo { LargessType = "次卡", GoodsName = "护理卡", LargessNum = "5", MemberCode = zhang.MemberNum, MemberName = "张三", SpecialPescription = "" });
            _send.SendLargessVoid("张三", zhang.MemberNum, "zs1", "2024-05-06", "护理卡5次", "送错");

            string[] member = Shown("1001");
            Assert.Equal(new[] { "还欠款单据作废：", "还欠款：", "赠送及管理：", "赠送操作错误更正：" }, member.Select(text => text.Split(NL)[0]));
            Assert.Equal(new[] { "还欠款作废信息:\n会员张三于2024-05-06 10:00:00作废还欠款40.00元,备注：无。" }.Concat(member), Shown("139甲"));
            Assert.Equal(Shown("139甲"), Shown("139乙"));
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
            MemberCardInfo card = new MemberCardInfo { MemberCode = zhang.MemberNum, MemberCardTypeName = "金卡", ShopCode = "S001", CardBalance = 440 };
            Func<string, MemberTimesCardServiceMatter> use = stamp => new MemberTimesCardServiceMatter { UnitCode = "U1", UnitName = "面部护理", ServiceStamp = stamp };

            _send.SendConsumpHelp(null, card, new[] { Line("商品", "G1", 60, zhang.MemberNum), Line("商品", "G2", 40, zhang.MemberNum) });
            _send.SendTimescardService(new[] { new MemberTimesCardItem { TimesCardCode = "T1", UnitTypeName = "面部护理", CardTypeName = "护理卡", ResidualTimes = 7, ShopCode = "S001" } }, new[] { use("1"), use("1"), use("2") }, data);
            Assert.True(_send.SendConsumptionRemind(data, new[] { Tickets.TicketTests.Royalty(Line("项目", "U1", 80), "0002", 8) }));

            string bought = "会员卡消费：" + NL + "尊敬的会员您好！感谢您在本店购买了G1名,G2名,本次共消费100元,当前【金卡】余额440元", served = "次卡消费：" + NL + "尊敬的会员张三,感谢您在本店消费了面部护理2次 剩余7次";
            Assert.Equal(new[] { bought, served }, Shown("1001"));
            Assert.Equal(new[] { bought, served }, Shown("139乙").Take(2));
            Assert.Equal(new[] { bought, served, "沟通提醒：" + NL + "员工：甲，请及时记录与顾客张三的沟通内容。" }, Shown("139甲"));
            Assert.Equal("沟通提醒：" + NL + "员工：乙，请及时记录与顾客张三的沟通内容。", Shown("139乙")[2]);
        }
    }
}
