/*
 * Covers the rest of the month report figures. These are the old AchievementMonthReport, the old
 * control's month, date-range and shop forms, how a debt repayment is credited, and
 * AchievementMonthReport_New with its gift-card and box goods splits.
 * ManagerReport_EmployeeAchievements lists are also covered. Seeded tests compare figures for the
 * two seeded days as compact strings. The repayment and card-split tests sell today and read the
 * day slot for today, so they depend on the current month. Each test starts with StartShop, and
 * the seeded ones also call Seed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Xunit;
using XManager.Common;
using XManager.Common.Interface;
using XManager.Logic;
using XManager.Logic.AchievementMonthReport;
using XManager.Model;
using OldReport = XManager.Logic.AchievementMonthReport.AchievementMonthReport;
using static XManager.Tests.Reports.ReportData;
using static XManager.Tests.Reports.MonthReportCaller;
using XManager.Tests.Tickets;
using static XManager.Tests.Tickets.TicketTests;

namespace XManager.Tests.Reports
{
    /// <summary>
    /// Month report figures and employee month lists the other report tests leave out.
    /// </summary>
    public class MonthFigureTests : DatabaseTest
    {
        /// <summary>
        /// Start of the seeded month for the reports built in the seeded tests.
        /// </summary>
        private static readonly DateTime May = new DateTime(2024, 5, 1);

        /// <summary>
        /// Joins each figure's two seeded-day values with a comma and the figures with spaces. For
        /// example, a figure of 150 and 80 followed by one of 1 and 2 reads "150,80 1,2", so one
        /// string check covers many figures in a fixed order.
        /// </summary>
        private static string Text(params IList<decimal>[] figures) => string.Join(" ", figures.Select(f => string.Join(",", Days(f))));

        /// <summary>
        /// Old report for one employee in shop S001, covering the month that starts at month; the
        /// two trailing arguments are null.
        /// </summary>
        private static IAchievementMonthReport Old(string employee, DateTime month) => new OldReport(month, month.AddMonths(1), employee, "S001", null, null);

        [Fact]
        public void TheOldReportsCountsAndSharesFollowTheEmployeesTickets()
        {
            StartShop();
            Seed();
            // Read the expected strings pairwise. For example, 0001's whole tickets come to 150 on
            // the first seeded day and 80 on the second, and its goods sales to 100 on the first
            // only.
            IAchievementMonthReport first = Old("0001", May), second = Old("0002", May);

            // Whole tickets worked on, members and services, customers by sex and point; goods and
            // series (the card-paid item and card service of woman M2 on day 2).
            Assert.Equal("150,80 1,2 1,2 1,1 1,0 1,1 0,1 100,0 100,0 0,110 0,1 1,2 100,0 2,0 1,0", Text(first.GetAllAchievements(), first.GetAllMembers(), first.GetAllMemberCount(), first.AllMembersTimesUnit(), first.GetMemberOfMan(), first.GetPoint(),
                first.GetPointOfWoman(), first.GoodsAchievement("现金", false), first.GoodsAchievementManOrWoman("现金", true), first.ServiceAchievementManOrWoman(false),
                first.UnitSeriesCount("X1"), first.GetPersionCountOfSeries("X1"), first.GetSelesOfGoods(), first.GetCountOfGoods(), first.GetMemberCountBuyGoods()));
            // 0002: the member card sold on day 2 and the cash-paid item on day 1.
            Assert.Equal("0,1 0,300 0,1 0,1 50,0 50,0", Text(second.MemberAchievementCount("办会员卡"), second.GetSalesOfCard(), second.GetCountOfCard(), second.GetOpenCardMemberCount(),
                second.UnitSeriesAchievement("现金", "X1"), second.ServiceAchievementManOrWoman(true)));
        }

        [Fact]
        public void TheOldControlsMonthAndAllShopFormsGiveTheShopFormsRows()
        {
            StartShop();
            Seed();
            // The old control has three forms of each query: year and month, a date range, and a
            // date range with a shop.
            AchievementMonthReportControl_Old c = new AchievementMonthReportControl_Old();
            // Last day of May, used as the end of the date-range forms while the month forms take
            // 2024 and 5.
            DateTime end = new DateTime(2024, 5, 31);
            // Local helper that packs the three forms of one query into an array.
            Func<IList>[] F(params Func<IList>[] forms) => forms;
            // Flattens untyped rows to text, with columns joined by "/" and rows by spaces, so
            // differently built lists compare as strings.
            Func<IList, string> rows = list => string.Join(" ", list.Cast<object[]>().Select(r => string.Join("/", r)));
            foreach (string e in new[] { "0001", "0002" })
            {
                foreach (Func<IList>[] forms in new[]
                {
                    F(() => c.GetAllAchievements(2024, 5, e), () => c.GetAllAchievements1(May, end, e), () => c.GetAllAchievements1(May, end, e, "S001")),
                    F(() => c.GetAllMembersUnit(2024, 5, e), () => c.GetAllMembersUnit1(May, end, e), () => c.GetAllMembersUnit1(May, end, e, "S001")),
                    F(() => c.GetAllMembersCount(2024, 5, e), () => c.GetAllMembersCount1(May, end, e), () => c.GetAllMembersCount1(May, end, e, "S001")),
                    F(() => c.GetMemberOfManOrWoman(2024, 5, e, false), () => c.GetMemberOfManOrWoman1(May, end, e, false), () => c.GetMemberOfManOrWoman1(May, end, e, false, "S001")),
                    F(() => c.GetPointOfManOrWoman(2024, 5, e, true), () => c.GetPointOfManOrWoman1(May, end, e, true), () => c.GetPointOfManOrWoman1(May, end, e, true, "S001")),
                    F(() => c.GetPersionCountOfSeries("X1", 2024, 5, e), () => c.GetPersionCountOfSeries1("X1", May, end, e), () => c.GetPersionCountOfSeries1("X1", May, end, e, "S001")),
                    F(() => c.GetSalesOfCard(2024, 5, e), () => c.GetSalesOfCard1(May, end, e), () => c.GetSalesOfCard1(May, end, e, "S001")),
                    F(() => c.GetOpenCardMemberCount(2024, 5, e), () => c.GetOpenCardMemberCount1(May, end, e), () => c.GetOpenCardMemberCount1(May, end, e, "S001")),
                    F(() => c.GetCountOfCard(2024, 5, e), () => c.GetCountOfCard1(May, end, e), () => c.GetCountOfCard1(May, end, e, "S001")),
                    F(() => c.GetSelesOfGoods(2024, 5, e), () => c.GetSelesOfGoods1(May, end, e), () => c.GetSelesOfGoods1(May, end, e, "S001")),
                    F(() => c.GetMemberCountBuyGoods(2024, 5, e), () => c.GetMemberCountBuyGoods1(May, end, e), () => c.GetMemberCountBuyGoods1(May, end, e, "S001")),
                    F(() => c.GetCountOfGoods(2024, 5, e), () => c.GetCountOfGoods1(May, end, e), () => c.GetCountOfGoods1(May, end, e, "S001")),
                })
                {
                    // The shop-filtered date-range form, the third, is the reference. The month
                    // form and the shop-less date-range form must give the same rows, for both
                    // employees and every query.
                    Assert.All(forms.Take(2), form => Assert.Equal(rows(forms[2]()), rows(form())));
                }
            }
            // The month form of the cash figure takes the whole cash payment, not the share.
            Assert.Equal("150/10/" + A, rows(c.GetCash(2024, 5, "0001")));
            // Card services: by series in the month and all-shop forms, by member in the shop form.
            Assert.Equal(new[] { "11/X1/1", "11/X1/1", "11/M2/1" }, new[] { c.GetAllMembersTimesCardService(2024, 5, "0001"), c.GetAllMembersTimesCardService1(May, end, "0001"), c.GetAllMembersTimesCardService1(May, end, "0001", "S001") }.Select(rows));
            // A card use dated one day past end at 10:00, so it falls just after the window.
            Write(new MemberTimesCardServiceMatter { TicketNum = "ck2", TimesCardCode = "T1", UnitCode = "U1", EmployeeNum = "0001", UnitSales = 30, Price = 30, MemberNum = "M2", ShopCode = "S001", ServiceTime = end.AddDays(1).AddHours(10), AddDate = end.AddDays(1).AddHours(10) });
            // After that use, the month form and the shop date-range form must still give the same
            // rows for series X1.
            Assert.Equal(rows(c.GetPersionCountOfSeries("X1", 2024, 5, "0001")), rows(c.GetPersionCountOfSeries1("X1", May, end, "0001", "S001")));
        }

        [Fact]
        public void TheOldReportCreditsARepaymentToTheEmployeeByHowItWasPaid()
        {
            StartShop();
            // Member M1 with card K1 holding 500 is written straight to the database, without a
            // ticket.
            MemberData member = new MemberData { MemberCode = "M1", Name = "张三", ShopCode = "S001" };
            MemberCardInfo card = new MemberCardInfo { Code = "K1", MemberCode = "M1", ShopCode = "S001", CardBalance = 500 };
            Write(member, card);
            ArrearageInfo repay = new ArrearageInfo { MemberCode = "M1", MemberName = "张三", ShopCode = "S001", TheMoney = 100 };
            // A debt of 100 is repaid as 60 under 010 现金 and 40 under 020 会员卡, through
            // ArrearageControl.btsave.
            Assert.True(new ArrearageControl().btsave(repay, new[] { Pay("010", 60, "现金"), Pay("020", 40, "会员卡") }, card, member));
            // A deduction of 5, typed 项目, tied to the repayment's ticket and credited to 0001.
            Write(new PremiumRoyaltyDeduction { ArrearageTicket = repay.Ticket, ArrearageType = "项目", EmployeeCode = "0001", Money = 5, TypeName = "业绩补扣", ShopCode = "S001", HappenDate = DateTime.Now });
            // First day of the current month: moving back day minus one days, e.g. from the 17th
            // back 16 days.
            DateTime month = DateTime.Today.AddDays(1 - DateTime.Today.Day);
            IAchievementMonthReport report = Old("0001", month);
            // Zero-based index of today in the report's day lists.
            int today = DateTime.Today.Day - 1;

            Assert.Equal(60m, report.GetCash()[today]);
            Assert.Equal(40m, report.GetCardAchievement()[today]);
            // The 5 of service is the deduction tied to the repayment ticket.
            Assert.Equal(5m, report.GetServiceAchievement()[today]);
            // The 60 paid in cash shows under 项目, the deduction's ArrearageType, and none shows
            // under 商品.
            Assert.Equal(60m, report.MemberAchievement("项目")[today]);
            Assert.Equal(0m, report.MemberAchievement("商品")[today]);
            // 0002 has nothing to do with the repayment and gets no cash in the whole month.
            Assert.Equal(0m, Old("0002", month).GetCash().Sum());
        }

        [Fact]
        public void TheNewReportCountsTicketsAndCustomersAndSharesCardSales()
        {
            StartShop();
            Seed();
            // Two new reports over the seeded May, each given a Manager and a Computer, differing
            // only by employee.
            IAchievementMonthReport first = new AchievementMonthReport_New(May, May.AddMonths(1), "0001", "S001", new Manager(), new Computer()),
                second = new AchievementMonthReport_New(May, May.AddMonths(1), "0002", "S001", new Manager(), new Computer());

            Assert.Equal("1,1 0,1 0,1 0,1 1,0 1,1 100,0 0,80 100,0 0,110", Text(first.GetAllMembers(), first.GetPoint(), first.GetTurn(), first.AllMembersTimesUnit(),
                first.GoodsCount(false), first.UnitSeriesCount("X1"), first.GetSingleCustomerValue(), first.GetWomanSingleCustomerValue(), first.GoodsAchievement(), first.UnitSeriesAchievement1("X1")));
            // 0002's figures: 50 on the first day from the item and 300 on the second from the
            // member card.
            Assert.Equal("50,0 50,0 0,300 0,1", Text(second.GetCustomerValue(), second.UnitSeriesAchievement("X1"), second.MemberAchievement(), second.MemberAchievementCount("办会员卡")));
        }

        [Fact]
        public void TheNewReportSplitsCardSalesByKindAndKeepsGiftCardsApart()
        {
            StartShop();
            new GoodsControl().Save(Goods.GoodsControlTests.Goods("G1"));
            // G2 is saved as box goods and G1 is not; the box figures below rely on that
            // difference.
            new GoodsControl().Save(Goods.GoodsControlTests.Goods("G2", isBox: true));
            MemberData member = new MemberData { MemberCode = "M1", ShopCode = "S001" };
            // Two member cards that differ only in code, each with a balance of 500. Sales paid
            // from zsK1 land in the Send figures and sales paid from K1 in the ordinary card
            // figures.
            MemberCardInfo gift = new MemberCardInfo { Code = "zsK1", MemberCode = "M1", ShopCode = "S001", CardBalance = 500 }, card = new MemberCardInfo { Code = "K1", MemberCode = "M1", ShopCode = "S001", CardBalance = 500 };
            Write(member, gift, card);
            // Item 40 and box goods 60 go on the zsK1 ticket. The further box goods line of 30
            // goes on the K1 ticket.
            ConsumptionInformation item = Line("项目", "U1", 40), box = Line("商品", "G2", 60, order: "2"), other = Line("商品", "G2", 30);
            // Paid 100 in full from zsK1. The expected Send figures are 40 for the service, 60 for
            // the box goods and 100 for the card in all.
            Sell(member, gift, new[] { item, box }, new[] { TicketTests.Royalty(item, "0001", 0), TicketTests.Royalty(box, "0001", 0) }, Pay("020", 100, "会员卡"));
            // Paid 30 from K1, which appears as GetBoxCardAchievement 30 rather than as a Send
            // figure.
            Sell(member, card, new[] { other }, new[] { TicketTests.Royalty(other, "0001", 0) }, Pay("020", 30, "会员卡"));
            ConsumptionInformation[] lines = { Line("办次卡", "T9", 200), Line("充值", "K1", 100, order: "2"), Line("商品", "G1", 50, order: "3") };
            // The lines total 200 + 100 + 50 = 350, paid 280 and 70. Each line is split in that
            // ratio: the times card 200 gives 160 and 40, the top-up 100 gives 80 on the cash
            // side, and the goods 50 gives 10 on the card side.
            Sell(member, card, lines, lines.Select(l => TicketTests.Royalty(l, "0001", 0)).ToArray(), Pay("010", 280, "现金"), Pay("020", 70, "会员卡"));
            DateTime month = DateTime.Today.AddDays(1 - DateTime.Today.Day);
            IAchievementMonthReport report = new AchievementMonthReport_New(month, month.AddMonths(1), "0001", "S001", new Manager(), new Computer());
            int today = DateTime.Today.Day - 1;

            Assert.Equal(40m, report.GetSendServiceAchievement()[today]);
            Assert.Equal(100m, report.GetSendCardAchievement()[today]);
            Assert.Equal(60m, report.GetBoxSendCardAchievement()[today]);
            Assert.Equal(30m, report.GetBoxCardAchievement()[today]);
            // No plain goods were paid from zsK1, so the goods Send figure is 0.
            Assert.Equal(0m, report.GetGoodsSendCardAchievement()[today]);
            // Two goods lines count today: box goods G2 on the second ticket and G1 on the third.
            // The box line on the zsK1 ticket is not among the counted ones.
            Assert.Equal(2m, report.GoodsCount()[today]);
            // The third ticket, 80% cash and 20% from a card.
            Assert.Equal(new[] { 160m, 40m, 1m, 80m, 1m, 10m }, new[] { report.MemberAchievement("办次卡"), report.GetTimesCard(), report.MemberAchievementCount(), report.AddCardAchievement(), report.AddCardCount(), report.GetGoodsCardAchievement() }.Select(d => d[today]));
        }

        [Fact]
        public void AnEmployeesMonthCountsAppointedCustomersCardsAndServices()
        {
            StartShop();
            Seed();
            // A 200 times card sold on D2 for M2, credited to 0001 and paid in cash.
            ConsumptionInformation times = Line("办次卡", "T1", 200, "M2");
            times.ConsumptionDate = times.AddDate = D2;
            ConsumptionRoyalty royalty = TicketTests.Royalty(times, "0001", 0);
            royalty.AddDate = D2;
            Sell(new ArrearageControl().SerOnememberdate("M2"), null, new[] { times }, new[] { royalty }, Pay("010", 200, "现金"));
            // An appointed card use (IsAppoint "1") by 0001 for M2, dated D1.
            Write(new MemberTimesCardServiceMatter { TicketNum = "ck2", TimesCardCode = "T1", UnitCode = "U1", EmployeeNum = "0001", IsAppoint = "1", MemberNum = "M2", ShopCode = "S001", ServiceTime = D1, AddDate = D1 });
            // One employee's month, given as year, month and employee code.
            ManagerReport_EmployeeAchievements report = new ManagerReport_EmployeeAchievements(2024, 5, "0001");
            // Renders typed result rows as day:value pairs.
            Func<IList<ManagerReport_EmployeeAchievements.Result1>, string> text = rows => string.Join(" ", rows.Select(r => r.StatisticDate.Day + ":" + r.Value));
            // Renders the first three columns of untyped rows, joined by colons.
            Func<IList, string> raw = rows => string.Join(" ", rows.Cast<object[]>().Select(r => r[0] + ":" + r[1] + ":" + r[2]));

            Assert.Equal("11:1", text(report.Get当日次卡List()));
            // Labour achievement of 150 on the 10th and 280 on the 11th, which together make the
            // 380 checked further down.
            Assert.Equal("10:150 11:280", text(report.Get当日劳动业绩List()));
            Assert.Equal("10:2 11:2", text(report.Get是否指定客数List(true)));
            Assert.Empty(report.Get是否指定客数List(false));
            // Rows come in the order returned, the 11th before the 10th.
            Assert.Equal("11:2 10:1", text(report.Get男女客指名客数List(false)));
            Assert.Equal("10:1 11:2", text(report.Get实际客数List()));
            Assert.Equal(380m, report.Get是否指定客数的业绩额Value(true));
            Assert.Equal(0m, report.Get是否指定客数的业绩额Value(false));
            // The argument carries two type names joined by ',' so that one string names both 办会员卡
            // and 办次卡.
            Assert.Equal("11:1", string.Join(" ", report.GetCountOfCard("办会员卡','办次卡").Cast<object[]>().Select(r => r[0] + ":" + r[1])));
            Assert.Equal("10:X1:1 11:X1:1 10:X1:1 11:X1:1", raw(report.GetUnitMemberCount()));
            // The second column comes back empty for each of these rows.
            Assert.Equal("10::1 11::2 10::1", raw(report.GetPointPeople(true)));
        }
    }
}
