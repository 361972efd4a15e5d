using System;
using System.Collections.Generic;
using XManager.Logic;
using XManager.Model;
using XManager.Tests.Employees;
using XManager.Tests.Tickets;
using static XManager.Tests.Tickets.TicketTests;

namespace XManager.Tests.Reports
{
    /// <summary>
    /// Two days of shop S001, written through the project's controls: employees 0001 and 0002,
    /// item U1 (category T1, series X1), goods G1 and box G2; members M1 (man) and M2 (woman).
    /// D1: ticket A, M1: goods G1 100 (0001) and item U1 50 (0002), paid 150 cash.
    /// D2: ticket B, M2: item U1 80 (0001), paid 80 from card K2; ticket C, M1: a member card 300
    /// (0002), paid 300 cash; 0001 serves U1 from times card T1 (30).
    /// </summary>
    internal static class ReportData
    {
        public static readonly DateTime D1 = new DateTime(2024, 5, 10, 10, 0, 0), D2 = new DateTime(2024, 5, 11, 10, 0, 0);
        public static string A, B, C;

        public static void Seed()
        {
            EmployeeControlTests.Hire("甲", job: "01");
            EmployeeControlTests.Hire("乙", job: "02");
            new UnitInfoControl().Save(new UnitInfo { Code = "U1", Name = "护理", UnitTypeCode = "T1", UnitSeriesCode = "X1", ShopCode = "S001", Price = 50 }, null);
            new GoodsControl().Save(Goods.GoodsControlTests.Goods("G1"));
            new GoodsControl().Save(Goods.GoodsControlTests.Goods("G2", isBox: true));
            MemberData m1 = new MemberData { MemberCode = "M1", ShopCode = "S001" }, m2 = new MemberData { MemberCode = "M2", ShopCode = "S001" };
            MemberCardInfo k1 = new MemberCardInfo { Code = "K1", MemberCode = "M1", ShopCode = "S001", CardBalance = 500 }, k2 = new MemberCardInfo { Code = "K2", MemberCode = "M2", ShopCode = "S001", CardBalance = 500 };
            Write(m1, m2, k1, k2, new MemberInfo { MemberNum = "M1", Name = "M1名", Sex = "1", ShopCode = "S001" }, new MemberInfo { MemberNum = "M2", Name = "M2名", Sex = "0", ShopCode = "S001" },
                new MemberTimesCard { Code = "T1", MemberCode = "M2", ShopCode = "S001", Source = "前台" },
                new MemberTimesCardServiceMatter { TicketNum = "ck1", TimesCardCode = "T1", UnitCode = "U1", EmployeeNum = "0001", UnitSales = 30, Price = 30, MemberNum = "M2", ShopCode = "S001", ServiceTime = D2, AddDate = D2 });
            ConsumptionInformation g1 = At(Line("商品", "G1", 100, "M1"), D1), u1 = At(Line("项目", "U1", 50, "M1", "2"), D1);
            A = Sell(m1, k1, new[] { g1, u1 }, new[] { Paid(g1, "0001"), Paid(u1, "0002") }, At(Pay("010", 150, "现金"), D1));
            ConsumptionInformation u2 = At(Line("项目", "U1", 80, "M2"), D2), card = At(Line("办会员卡", "K9", 300, "M1"), D2.AddHours(1));
            B = Sell(m2, k2, new[] { u2 }, new[] { Paid(u2, "0001") }, At(Pay("020", 80, "会员卡"), D2));
            C = Sell(m1, k1, new[] { card }, new[] { Paid(card, "0002") }, At(Pay("010", 300, "现金"), D2.AddHours(1)));
        }

        private static ConsumptionInformation At(ConsumptionInformation line, DateTime date)
        {
            line.ConsumptionDate = line.AddDate = date;
            line.OperatorCode = "0002";
            return line;
        }

        private static ConsumptionForPayMatter At(ConsumptionForPayMatter pay, DateTime date)
        {
            pay.AddDate = date;
            return pay;
        }

        private static ConsumptionRoyalty Paid(ConsumptionInformation line, string employee)
        {
            ConsumptionRoyalty royalty = TicketTests.Royalty(line, employee, line.Sales / 10);
            royalty.AddDate = line.ConsumptionDate;
            royalty.CalculateMoney = line.Sales;
            royalty.ConsumptionName = line.ConsumeGoodsName;
            return royalty;
        }

        /// <summary>
        /// The first two days of a 31-day list.
        /// </summary>
        public static decimal[] Days(IList<decimal> list)
        {
            return new[] { list[9], list[10] };
        }
    }
}
