/*
 * Tests of ArrearageControl run against a database: each one seeds a shop, a member and often a
 * card, records a sale left owing, then repays or queries it and checks what is stored. Repayments
 * go through btsave, which fills in the repayment's ticket and kind. The tests then read back
 * member arrears, card balance, detail lines and ticket numbers. The seeding and reading helpers
 * (StartShop, Write, Reload, Sell, Line, Pay) come from the shared test bases, and the ticket
 * numbers embed today's date.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;
using XManager.Common;
using XManager.DAL;
using XManager.Logic;
using XManager.Model;
using static XManager.Tests.Tickets.TicketTests;

namespace XManager.Tests.Accounts
{
    public class ArrearageControlTests : DatabaseTest
    {
        /// <summary>
        /// xUnit builds a new class instance for each test, so every test gets its own control.
        /// </summary>
        private readonly ArrearageControl _control = new ArrearageControl();
        /// <summary>
        /// The yyyyMMdd form that expected ticket numbers embed, for example "HQK" + _today + "01".
        /// </summary>
        private readonly string _today = DateTime.Today.ToString("yyyyMMdd");

        /// <summary>
        /// A sale of 100 left owing on card K1, with its arrears record as MemberControl writes it.
        /// </summary>
        private string OwingSale(out MemberData member, out MemberCardInfo card)
        {
            // The shop is set up before the member and card are written.
            StartShop();
            member = new MemberData { MemberCode = "M1", Name = "张三", ShopCode = "S001" };
            card = new MemberCardInfo { Code = "K1", MemberCode = "M1", ShopCode = "S001", CardBalance = 500 };
            Write(member, card);
            // A single line of 100 paid wholly with the arrears pay type, so the member owes the
            // full sale amount; the returned sale ticket links the later repayment lines to this
            // sale.
            string sale = Sell(member, card, new[] { Line("项目", "U1", 100) }, new ConsumptionRoyalty[0], Pay(PayType.Arrearage.Code, 100));
            // The arrears record takes the sale ticket as its own Ticket, so repayment lines whose
            // ConsumptionCode is the sale match it.
            Write(new ArrearageInfo { Ticket = sale, Kind = "欠款消费", MemberCode = "M1", MemberName = "张三", ShopCode = "S001", TheMoney = 100, AddDate = DateTime.Now });
            return sale;
        }

        /// <summary>
        /// Ticket is left empty here; after btsave, the assertions find these lines under the
        /// repayment's ticket.
        /// </summary>
        private static ArrearageInfoDetail Repaid(string sale, decimal money) => new ArrearageInfoDetail { ConsumptionCode = sale, MemberCode = "M1", Money = money, ShopCode = "S001" };

        [Fact]
        public void ArrearsRepaidInPartsUntilNothingIsOwed()
        {
            MemberData member;
            MemberCardInfo card;
            string sale = OwingSale(out member, out card);
            // The member and card are read back through the control instead of reusing the seeded
            // objects.
            MemberData data = _control.SerOnememberdate("M1");
            MemberCardInfo k1 = _control.SerOnemembercardinfo("K1");
            // Ticket and Kind are not set; btsave fills them in, as checked below.
            ArrearageInfo repay = new ArrearageInfo { MemberCode = "M1", MemberName = "张三", ShopCode = "S001", TheMoney = 40 };

            // First repayment of 40 with the card passed in; the sale still owes 60 afterwards.
            Assert.True(_control.btsave(repay, new[] { Pay(PayType.Cash.Code, 40) }, k1, data, false, new[] { Repaid(sale, 40) }));

            // Repayment tickets take the form "HQK" plus the date plus a two-digit sequence,
            // starting at 01.
            Assert.Equal(new object[] { "HQK" + _today + "01", ArrearageDAL.Repay }, new object[] { repay.Ticket, repay.Kind });
            // Arrears 100 - 40 = 60.
            Assert.Equal(60m, Reload<MemberData>(member.Id).Arrearage);
            // The card balance falls from 500 by the 40 repaid.
            Assert.Equal(460m, Reload<MemberCardInfo>(card.Id).CardBalance);
            // Only partly repaid, so the sale is still listed as owing, counted once for card K1
            // and still flagged by CheckConsumptionArrearage.
            Assert.Equal(sale, _control.GetArrearageConsumInfo("M1", "S001").Single().Ticket);
            Assert.Equal(1, _control.GetArreageByMemberCard("K1"));
            Assert.Equal(0, _control.GetArreageOfAfterFillCard("K1"));
            Assert.True(_control.CheckConsumptionArrearage(sale, "S001"));

            // The same object is reused, so the second call keeps the ticket set by the first
            // call; TheMoney 100 is what GetLastHQK reports below, while the payment and the
            // detail line carry the remaining 60.
            repay.TheMoney = 100;
            Assert.True(_control.btsave(repay, new[] { Pay("010", 60, "现金") }, k1, data, true, new[] { Repaid(sale, 60) }));

            // 60 - 60 = 0 owed, and the card stays at 460 because the second payment leaves it
            // untouched.
            Assert.Equal(0m, Reload<MemberData>(member.Id).Arrearage);
            Assert.Equal(460m, Reload<MemberCardInfo>(card.Id).CardBalance);
            Assert.Empty(_control.GetArrearageConsumInfo("M1", "S001"));
            Assert.Equal(0, _control.GetArreageByMemberCard("K1"));
            Assert.Equal(100m, _control.GetLastHQK("M1").TheMoney);
            // Both detail lines sit under the one repayment ticket, in the order they were saved.
            Assert.Equal(new[] { 40m, 60m }, _control.GetArrearageConsumInfoDetailAll(repay.Ticket).Select(d => d.Money));
            Assert.Equal(2, _control.SerOnePayMatter(repay.Ticket).Count);
            Assert.Equal(2, _control.SerchArrearageInfoByMemberCode("M1").Count);
            Assert.Empty(_control.SerchArrearageMemberData());
            // The next free number is 02, since only 01 has been used today.
            Assert.Equal("HQK" + _today + "02", _control.GetArrearageTicketNum());
        }

        [Fact]
        public void AdviserReportListsTheRepaymentsCreditedToTheEmployee()
        {
            MemberData member;
            MemberCardInfo card;
            string sale = OwingSale(out member, out card);
            ArrearageInfo repay = new ArrearageInfo { MemberCode = "M1", MemberName = "张三", ShopCode = "S001", TheMoney = 100 };
            Assert.True(_control.btsave(repay, new[] { Pay("010", 100, "现金") }, card, member));
            Write(new PremiumRoyaltyDeduction { ArrearageTicket = repay.Ticket, ArrearageType = "0", EmployeeCode = "E1", EmployeeName = "小李", Money = 5, TypeName = "业绩补扣", ShopCode = "S001" });

            // The report returns a non-generic list whose rows are object arrays.
            object[] row = (object[])_control.GetCustomUReypayment(DateTime.Today, DateTime.Today, "E1", "S001").Cast<object>().Single();

            // Row columns 0, 2, 4, 5 and 7 hold the repayment ticket, member, amount repaid,
            // employee and credited deduction.
            Assert.Equal(new object[] { repay.Ticket, "M1", 100m, "E1", 5m }, new[] { row[0], row[2], row[4], row[5], row[7] });
            Assert.Empty(_control.GetCustomUReypayment(DateTime.Today, DateTime.Today, "E2", "S001"));
            // The deduction was written with ArrearageType "0", so asking for "1" finds nothing.
            Assert.Empty(_control.GetCustomUReypayment(DateTime.Today, DateTime.Today, "E1", "S001", "1", false));
            // A mirror record with a "-" suffix and the negated amount marks the repayment as
            // cancelled.
            Write(new ArrearageInfo { Ticket = repay.Ticket + "-", Kind = ArrearageDAL.Repay, MemberCode = "M1", ShopCode = "S001", TheMoney = -100, AddDate = DateTime.Now });
            // With the last argument false the cancelled repayment is left out; with true it is
            // listed.
            Assert.Empty(_control.GetCustomUReypayment(DateTime.Today, DateTime.Today, "E1", "S001", "0", false));
            Assert.Single(_control.GetCustomUReypayment(DateTime.Today, DateTime.Today, "E1", "S001", "0", true));
        }

        [Fact]
        public void HistoricArrearsAreRecordedAndTheirDueDateFollowsTheTiers()
        {
            StartShop();
            MemberData member = new MemberData { MemberCode = "M2", Name = "李四", ShopCode = "S001" };
            Write(member);
            // Two tiers: amounts up to 200 are due in 7 days, amounts up to 500 in 30 days.
            List<ArrearagePrice> tiers = new List<ArrearagePrice> { new ArrearagePrice { Price = 200, Days = 7 }, new ArrearagePrice { Price = 500, Days = 30 } };
            // With no arrears recorded, the due date is DateTime.MinValue.
            Assert.Equal(DateTime.MinValue, _control.GeteArrearageDate(member, tiers));

            // A historic arrears entry dated 10 days back; Save numbers it because Ticket is null.
            string ticket = _control.Save(new ArrearageInfo { Kind = "欠款消费(初始化)", MemberCode = "M2", ShopCode = "S001", TheMoney = 300, AddDate = DateTime.Today.AddDays(-10) }, member, null);

            // These tickets use "qk" and a three-digit sequence, unlike the two-digit HQK
            // repayment numbers.
            Assert.Equal("qk" + _today + "001", ticket);
            Assert.Equal(300m, Reload<MemberData>(member.Id).Arrearage);
            Assert.Equal("M2", _control.SerchArrearageMemberData().Single().MemberCode);
            Assert.Equal(ticket, _control.GetArrearageLast("M2", "S001").Ticket);
            // 300 is above 200, so the 30-day tier applies; counted from today this gives today +
            // 30.
            Assert.Equal(DateTime.Today.AddDays(30), _control.GeteArrearageDate(member, tiers));
            // Counted from the entry's date instead: -10 + 30 = today + 20.
            Assert.Equal(DateTime.Today.AddDays(20), _control.GeteArrearageDateResetAll(member, tiers));
            member.Arrearage = 150;
            // 150 is below 200, so the 7-day tier applies from the entry date: -10 + 7 = today -
            // 3.
            Assert.Equal(DateTime.Today.AddDays(-3), _control.GeteArrearageDateForStillOwed(member, tiers));
            // The record belongs to S001; the check answers true for the other shop and false for
            // its own.
            Assert.True(_control.CheckArrearageInfo(ticket, "S002"));
            Assert.False(_control.CheckArrearageInfo(ticket, "S001"));
        }

        [Fact]
        public void RepaymentLinesOnACancelledSaleAreToldApart()
        {
            MemberData member;
            MemberCardInfo card;
            string sale = OwingSale(out member, out card);
            // Two lines under repayment ticket HQK1: 30 against the live sale and 20 against sale
            // "xfold". The Select sets Ticket as it passes each line through.
            Assert.True(_control.SaveArrearageInfoDetail(new List<ArrearageInfoDetail> { Repaid(sale, 30), Repaid("xfold", 20) }.Select(d => { d.Ticket = "HQK1"; return d; }).ToList()));
            // A negative arrears-type payment on "xfold-" marks the sale xfold as cancelled.
            ConsumptionForPayMatter mirror = Pay(PayType.Arrearage.Code, -20);
            mirror.ConsumptionCode = "xfold-";
            Write(mirror);

            // The plain detail lookup and the ByTicket lookup return only the line on the live
            // sale, and the InCancell lookup only the line on the cancelled one.
            Assert.Equal(sale, _control.GetArrearageConsumInfoDetail("HQK1").Single().ConsumptionCode);
            Assert.Equal("xfold", _control.GetArrearageConsumInfoDetailByHqkTicketInCancell("HQK1").Single().ConsumptionCode);
            Assert.Equal(sale, _control.GetArrearageConsumInfoDetailByTicket("HQK1").Single().ConsumptionCode);
        }
    }
}
