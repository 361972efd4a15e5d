/*
 * Tests deposits, point redemption, the points-multiplier rules and refund queries. Each test
 * starts from a shop and, where needed, member M1 with 100 points, and the deposit and redemption
 * results are checked on the stored member afterwards.
 */
using System;
using System.Linq;
using Xunit;
using XManager.Logic;
using XManager.Model;
using static XManager.Tests.Tickets.TicketTests;

namespace XManager.Tests.Accounts
{
    public class DepositPointsAndRefundTests : DatabaseTest
    {
        private MemberData StartMember()
        {
            StartShop();
            MemberData member = new MemberData { MemberCode = "M1", Name = "张三", ShopCode = "S001", Integal = 100 };
            Write(member);
            return member;
        }

        [Fact]
        public void ADepositIsTakenWithItsPaymentsAndFoundForTheMember()
        {
            MemberData member = StartMember();
            SubscriptionControl control = new SubscriptionControl();

            // The deposit ticket is "dj" plus the date plus 001, and its payment row is found
            // through ArrearageControl.SerOnePayMatter.
            string ticket = control.Save(new SubscriptionInfo { MemberCode = "M1", Kind = "订金", Money = 300, ShopCode = "S001" }, member, new[] { Pay("010", 300, "现金") });

            Assert.Equal("dj" + DateTime.Today.ToString("yyyyMMdd") + "001", ticket);
            Assert.Equal(300m, Reload<MemberData>(member.Id).Subscription);
            Assert.Equal(300m, control.LoadByConsumptionCode(ticket).Money);
            Assert.Equal(300m, new ArrearageControl().SerOnePayMatter(ticket).Single().Money);
            Assert.Single(control.GetListByMemberCode("M1", "订金"));
            Assert.Single(control.GetSubScriptionInfo(DateTime.Today, DateTime.Today, "M1", "S001", "订金"));
            // A "-" mirror with the negated amount cancels the deposit.
            Write(new SubscriptionInfo { Ticket = ticket + "-", MemberCode = "M1", Kind = "订金", Money = -300, ShopCode = "S001", AddDate = DateTime.Now });
            // The member-only query drops both the deposit and its mirror, while the
            // member-and-shop query still returns both rows.
            Assert.Empty(control.GetListByMemberCode("M1"));
            Assert.Equal(2, control.GetListByMemberCodeAndShopCode("M1", "S001").Count);
        }

        [Fact]
        public void RedeemedPointsLeaveTheMemberAndMoreThanHeldAreRefused()
        {
            MemberData member = StartMember();
            ExchangeIntergalControl control = new ExchangeIntergalControl();

            // Redeeming 30 of the 100 points succeeds.
            Assert.True(control.Save(new ExchangeIntergal { MemberCode = "M1", MemberName = "张三", Integral = 30, Content = "毛巾", ShopCode = "S001" }, member));
            // 71 is more than the 70 left, so Save returns false and the member keeps 70.
            Assert.False(control.Save(new ExchangeIntergal { MemberCode = "M1", Integral = 71, ShopCode = "S001" }, member));

            Assert.Equal(70, Reload<MemberData>(member.Id).Integal);
            ExchangeIntergal exchange = control.LoadListByMember("M1").Single();
            // The date filter is passed as a "yyyy-MM-dd" string.
            Assert.Equal(exchange.Ticket, control.LoadAll("S001", "", "M1", DateTime.Today.ToString("yyyy-MM-dd"), "").Single().Ticket);
            // The points detail records the redemption as -30.
            Assert.Equal(-30, new XManager.Logic.MemberIntegralDetailInfo().LoadAll(exchange.Ticket, "", "", "", "").Single().Integral);
        }

        [Fact]
        public void PointsMultiplierRulesAreTriedByPriorityAndAMalformedRuleIsSkipped()
        {
            StartShop();
            // Refresh is called, the settings are saved through a new instance, and the control
            // under test is then read through the static Instrance.
            IntergralControl.Refresh();
            // JustPrecede sets the rule order. BasicSet2 gives 2x points at or below 8.5 discount,
            // and BasicSet3 gives 1.5x for amounts up to 1000.
            new IntergralControl().Save(new IntegralSetupInfo { JustPrecede = "1,2,3", BasicSet1 = "2000-01-01,2099-12-31", BasicSet2 = "8.5,2", BasicSet3 = "1000,1.5", BuyGoodsIntegral = 50 });
            IntergralControl control = IntergralControl.Instrance();
            string law = "";

            // A BuyGoodsIntegral of 50 shows up as 0.5.
            Assert.Equal(0.5m, control.BuyGoodsPercent);
            // A discount of 80 is at or below 8.5, so the 2x rule applies and law receives its
            // text.
            Assert.Equal(2m, control.GetTimesIntegral(80, 500, 0, "", ref law));
            Assert.Equal("8.5折以下(含8.5)折时得2倍积分", law);
            // At 90 the discount rule fails; an amount of 500 is within 1000, so 1.5x applies,
            // while 5000 falls through to 1x.
            Assert.Equal(1.5m, control.GetTimesIntegral(90, 500, 0, "", ref law));
            Assert.Equal(1m, control.GetTimesIntegral(90, 5000, 0, "", ref law));
            // With 2 as the extra argument, the 80 / 500 case that gave 2x now gives 1.5x.
            Assert.Equal(1.5m, control.GetTimesIntegral(80, 500, 0, "", ref law, 2));
        }

        [Fact]
        public void RefundsAreQueriedByCardMemberShopAndType()
        {
            StartShop();
            Write(new Refundment { TicketCode = "tk1", CardCode = "K1", MemberCode = "M1", ShopCode = "S001", RefundmentMoney = 80, Type = "会员卡", AddDate = DateTime.Now },
                new Refundment { TicketCode = "tk2", CardCode = "T1", MemberCode = "M1", ShopCode = "S001", RefundmentMoney = 50, Type = "次卡", AddDate = DateTime.Now });

            RefundmentControl control = new RefundmentControl();

            // Only the 会员卡 refund matches the type filter; empty strings leave a filter unset, so
            // the next query returns both.
            Assert.Equal("tk1", control.GetRefundmentInfo(DateTime.Today, DateTime.Today, "", "M1", "S001", "会员卡").Cast<Refundment>().Single().TicketCode);
            Assert.Equal(2, control.GetRefundmentInfo(DateTime.Today, DateTime.Today, "", "", "", "").Count);
            Assert.Empty(control.GetRefundmentInfo(DateTime.Today.AddDays(1), DateTime.Today.AddDays(1), "", "", "", ""));
        }
    }
}
