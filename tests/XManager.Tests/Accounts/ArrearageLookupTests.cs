/*
 * Lookup tests for ArrearageControl. They save several arrears records for one member (back-dated,
 * in two shops, one of them cancelled through a "-" mirror record) and check which of them each
 * query returns. They also cover repayment-line tracing and due dates that leave out a cancelled
 * sale.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Xunit;
using XManager.Logic;
using XManager.Model;
using static XManager.Tests.Tickets.TicketTests;

namespace XManager.Tests.Accounts
{
    public class ArrearageLookupTests : DatabaseTest
    {
        private readonly ArrearageControl _control = new ArrearageControl();

        /// <summary>
        /// Casts the non-generic result lists to ArrearageInfo and keeps their order, so the
        /// assertions also check ordering.
        /// </summary>
        private static string[] Tickets(IEnumerable list) => list.Cast<ArrearageInfo>().Select(a => a.Ticket).ToArray();

        /// <summary>
        /// Every record is for member M1; daysAgo back-dates AddDate, and a null ticket lets Save
        /// number it.
        /// </summary>
        private string Owe(MemberData member, string shop, decimal money, int daysAgo = 0, string kind = "欠款消费", string ticket = null) =>
            _control.Save(new ArrearageInfo { Ticket = ticket, Kind = kind, MemberCode = "M1", ShopCode = shop, TheMoney = money, AddDate = DateTime.Now.AddDays(-daysAgo) }, member, null);

        [Fact]
        public void ArrearsAreFoundByMemberKindShopPeriodAndNumberWithoutCancelledOnes()
        {
            StartShop();
            MemberData member = new MemberData { MemberCode = "M1", Name = "张三", ShopCode = "S001" };
            // The card is in shop S002 with a starting balance of 80.
            MemberCardInfo card = new MemberCardInfo { Code = "K1", MemberCode = "M1", ShopCode = "S002", CardBalance = 80 };
            Write(member, card);
            // A 100 entry dated 10 days back, and a 30 entry dated today that is cancelled on the
            // next line.
            string old = Owe(member, "S001", 100, 10), cancelled = Owe(member, "S001", 30);
            // The mirror record, carrying the same ticket with "-" and the negated amount, cancels
            // the 30 entry.
            Owe(member, "S001", -30, ticket: cancelled + "-");
            // The balance is changed on the object before Save; the stored balance checked below
            // is this 30, not the 80 written earlier.
            card.CardBalance = 30;
            string fill = _control.Save(new ArrearageInfo { Kind = "欠款充值", MemberCode = "M1", ShopCode = "S002", TheMoney = 50 }, member, null, card, new List<ArrearageInfoDetail>());

            // Arrears 100 + 30 - 30 + 50 = 150.
            Assert.Equal((150m, 30m), (Reload<MemberData>(member.Id).Arrearage, Reload<MemberCardInfo>(card.Id).CardBalance));
            // The cancelled entry and its mirror are left out of the member's list.
            Assert.Equal(new[] { old, fill }, Tickets(_control.GetListByMemberCode("M1")));
            Assert.Equal(new[] { fill }, Tickets(_control.GetListByMemberCode("M1", "欠款充值")));
            Assert.Equal(new[] { old }, Tickets(_control.GetListByMemberCodeAndShopCode("M1", "S001")));
            Assert.Equal("S002", _control.LoadByConsumptionCode(fill).ShopCode);
            Assert.Null(_control.LoadByConsumptionCodeByShopCode(fill, "S001"));
            // The period covering 10 days back in S001 finds only the old entry, not the cancelled
            // one from today.
            Assert.Equal(new[] { old }, Tickets(_control.GetArrearageInfo(DateTime.Today.AddDays(-10), DateTime.Today, "S001")));
            Assert.Equal(new[] { old }, Tickets(_control.SerchArrearageInfo(DateTime.Today, DateTime.Today, "S001", false)));
            Assert.Empty(_control.SerchArrearageInfo(DateTime.Today, DateTime.Today, "S001", true));
            // The overload without a shop returns only the S002 top-up.
            Assert.Equal(new[] { fill }, Tickets(_control.SerchArrearageInfo(DateTime.Today, DateTime.Today)));
            // Looking up the cancelled ticket returns both it and its "-" mirror.
            Assert.Equal(new[] { cancelled, cancelled + "-" }, Tickets(_control.SerchArrearageInfo(cancelled)));
            Assert.Equal(old, _control.SerchArrearageInfoByMemberCodeAndTicket("M1", old).Single().Ticket);
        }

        [Fact]
        public void RepaymentLinesAreTracedAcrossTicketsAndACancelledSaleDoesNotSetTheDueDate()
        {
            StartShop();
            MemberData member = new MemberData { MemberCode = "M1", Name = "张三", ShopCode = "S001" };
            Write(member);
            string old = Owe(member, "S001", 100, 10);
            // A 50 sale under ticket xf9, dated today; the mirror payment on "xf9-" below marks it
            // as cancelled.
            Owe(member, "S001", 50, ticket: "xf9");
            ConsumptionForPayMatter mirror = Pay("070", -50);
            mirror.ConsumptionCode = "xf9-";
            Write(mirror);
            ArrearageInfoDetail Line(decimal money) => new ArrearageInfoDetail { ConsumptionCode = old, MemberCode = "M1", Money = money, ShopCode = "S001" };
            // Two separate repayments, with no card, each get their own ticket from btsave.
            ArrearageInfo first = new ArrearageInfo { MemberCode = "M1", ShopCode = "S001", TheMoney = 40 }, second = new ArrearageInfo { MemberCode = "M1", ShopCode = "S001", TheMoney = 20 };
            Assert.True(_control.btsave(first, new[] { Pay("010", 40) }, null, member, false, new[] { Line(40) }));
            Assert.True(_control.btsave(second, new[] { Pay("010", 20) }, null, member, false, new[] { Line(20) }));

            // The member's repayment history lists the lines in the order they were saved.
            Assert.Equal(new[] { 40m, 20m }, _control.GetArrearageHistoryInfoDetailAllByMemberCode("M1").Select(d => d.Money));
            // Only lines on tickets other than the first repayment's are returned.
            Assert.Equal(second.Ticket, _control.GetArrearageConsumInfoDetailByNotTicket(first.Ticket).Single().Ticket);
            List<ArrearagePrice> tiers = new List<ArrearagePrice> { new ArrearagePrice { Price = 1000, Days = 30 } };
            // One tier of 1000 / 30 days; the xf9 sale dated today counts here, giving today + 30.
            Assert.Equal(DateTime.Today.AddDays(30), _control.GeteArrearageDateForStillOwed(member, tiers));
            // The cancellation-aware variant skips xf9 and counts from the old entry: -10 + 30 =
            // today + 20.
            Assert.Equal(DateTime.Today.AddDays(20), _control.GeteArrearageDateStillOwedCancellation(member, tiers));
        }
    }
}
