using System;
using System.Collections;
using System.Collections.Generic;
using XManager.Model;

namespace XManager.DAL
{
    /// <summary>
    /// The tickets and counts of the personal month report (AchievementMonthReport_New).
    /// </summary>
    public partial class ConsumptionCodeDAL
    {
        private const string Goods = " and c.ConsumptionType = '商品' and c.ConsumeGoodsCode in (select g.Code from GoodsInfo g where g.IsBox = :box)";
        private const string InSeries = Service + " and c.ConsumeGoodsCode in (select u.Code from UnitInfo u where u.UnitSeriesCode = :series)";
        private const string OfMen = " and (c.MemberCode in (select m.MemberNum from MemberInfo m where m.Sex = 1) or c.MemberName = '男散客')";
        private const string OfWomen = " and (c.MemberCode in (select m.MemberNum from MemberInfo m where m.Sex = 0) or c.MemberName = '女散客')";

        /// <summary>
        /// 挂账单：arrears tickets (rows [ticket, day of month]); the employee's are those with a
        /// performance row (业绩补扣) of theirs.
        /// </summary>
        public IList GetTicket(DateTime start, DateTime end, string employeeCode, string shopCode)
        {
            HqlFilter filter = new HqlFilter("select distinct a.Ticket, day(a.AddDate) from ArrearageInfo a where a.AddDate >= :start and a.AddDate < :end and a.Ticket not like '%-'"
                + " and not exists (from ArrearageInfo x where x.Ticket = concat(a.Ticket, '-'))", "start", start, "end", end)
                .And("a.ShopCode = :shop", "shop", shopCode)
                .And("a.Ticket in (select p.ArrearageTicket from PremiumRoyaltyDeduction p where p.EmployeeCode = :emp)", "emp", employeeCode);
            return (IList)Query<object[]>(filter.Text("order by a.Ticket"), filter.Args);
        }

        /// <summary>
        /// 补价单：premium deductions of the employee (rows [code, day of month]).
        /// </summary>
        public IList GetCode(DateTime start, DateTime end, string employeeCode, string shopCode)
        {
            HqlFilter filter = new HqlFilter("select distinct p.Code, day(p.HappenDate) from PremiumRoyaltyDeduction p where p.HappenDate >= :start and p.HappenDate < :end", "start", start, "end", end)
                .And("p.ShopCode = :shop", "shop", shopCode).And("p.EmployeeCode = :emp", "emp", employeeCode);
            return (IList)Query<object[]>(filter.Text("order by p.Code"), filter.Args);
        }

        /// <summary>
        /// 促销赠送单：service tickets on a gift member card.
        /// </summary>
        public IList Getsendcard(DateTime start, DateTime end, string employeeCode, string shopCode)
        {
            return Tickets(start, end, employeeCode, shopCode, Service + GiftCard);
        }

        /// <summary>
        /// 非促销赠送单：service tickets not on a gift member card.
        /// </summary>
        public IList GetNoSendCard(DateTime start, DateTime end, string employeeCode, string shopCode)
        {
            return Tickets(start, end, employeeCode, shopCode, Service + NotGiftCard);
        }

        /// <summary>
        /// 男/女客：rows [day of month, tickets] of men (women), members by MemberInfo.Sex (1 man, 0 woman, as src's SQL reads it), walk-ins by name (男散客/女散客).
        /// </summary>
        public IList GetmanNumber(DateTime start, DateTime end, string employeeCode, string shopCode)
        {
            return Customers(start, end, employeeCode, shopCode, OfMen);
        }

        public IList GetwomanNumber(DateTime start, DateTime end, string employeeCode, string shopCode)
        {
            return Customers(start, end, employeeCode, shopCode, OfWomen);
        }

        private IList Customers(DateTime start, DateTime end, string employeeCode, string shopCode, string ofSex)
        {
            HqlFilter filter = Lines("select day(c.ConsumptionDate), count(distinct c.ConsumptionCode)", start, end, employeeCode, shopCode, ofSex);
            return (IList)Query<object[]>(filter.Text("group by day(c.ConsumptionDate) order by day(c.ConsumptionDate)"), filter.Args);
        }

        /// <summary>
        /// 男/女客单：goods and service tickets of men (women).
        /// </summary>
        public IList GetManSingleCustomerValue(DateTime start, DateTime end, string employeeCode, string shopCode)
        {
            return Tickets(start, end, employeeCode, shopCode, " and c.ConsumptionType in ('商品', '项目')" + OfMen);
        }

        public IList GetWomanSingleCustomerValue(DateTime start, DateTime end, string employeeCode, string shopCode)
        {
            return Tickets(start, end, employeeCode, shopCode, " and c.ConsumptionType in ('商品', '项目')" + OfWomen);
        }

        /// <summary>
        /// 客单：every goods and service ticket.
        /// </summary>
        public IList GetCustomerValue(DateTime start, DateTime end, string employeeCode, string shopCode)
        {
            return Tickets(start, end, employeeCode, shopCode, " and c.ConsumptionType in ('商品', '项目')");
        }

        /// <summary>
        /// 贵宾卡次数：rows [day of month, tickets paid from a member card].
        /// </summary>
        public IList GetPointNumber(DateTime start, DateTime end, string employeeCode, string shopCode)
        {
            return Swap(TicketCount(start, end, employeeCode, shopCode, ByCard));
        }

        /// <summary>
        /// 计次卡次数：rows [day of month, times-card service tickets] of the employee's services.
        /// </summary>
        public IList GetTurnNumber(DateTime start, DateTime end, string employeeCode, string shopCode)
        {
            return Swap(Services("count(distinct s.TicketNum)", start, end, employeeCode, shopCode));
        }

        /// <summary>
        /// 计次卡项目：rows [times-card services, day of month].
        /// </summary>
        public IList GetMemberSumTotal(DateTime start, DateTime end, string employeeCode, string shopCode)
        {
            return Services("count(*)", start, end, employeeCode, shopCode);
        }

        private IList Services(string count, DateTime start, DateTime end, string employeeCode, string shopCode)
        {
            HqlFilter filter = new HqlFilter("select " + count + ", day(s.ServiceTime) from MemberTimesCardServiceMatter s where s.ServiceTime >= :start and s.ServiceTime < :end and s.TicketNum not like '%-'"
                + " and not exists (from MemberTimesCardServiceMatter x where x.TicketNum = concat(s.TicketNum, '-'))", "start", start, "end", end)
                .And("s.ShopCode = :shop", "shop", shopCode).And("s.EmployeeNum = :emp", "emp", employeeCode);
            return (IList)Query<object[]>(filter.Text("group by day(s.ServiceTime) order by day(s.ServiceTime)"), filter.Args);
        }

        private static IList Swap(IList rows)
        {
            foreach (object[] row in rows)
            {
                object count = row[0];
                row[0] = row[1];
                row[1] = count;
            }
            return rows;
        }

        /// <summary>
        /// 贵宾卡：tickets selling a member card (办会员卡); 添加会员卡：tickets topping one up (充值).
        /// </summary>
        public IList GetConsumptionCodeMemberCard(DateTime start, DateTime end, string employeeCode, string shopCode)
        {
            return Tickets(start, end, employeeCode, shopCode, " and c.ConsumptionType = '办会员卡'");
        }

        public IList GetAddCardAchievement(DateTime start, DateTime end, string employeeCode, string shopCode)
        {
            return Tickets(start, end, employeeCode, shopCode, " and c.ConsumptionType = '充值'");
        }

        /// <summary>
        /// Rows [tickets, day of month] of member-card sales, top-ups and times-card sales.
        /// </summary>
        public IList GetMemberCardSum(DateTime start, DateTime end, string employeeCode, string shopCode)
        {
            return TicketCount(start, end, employeeCode, shopCode, " and c.ConsumptionType = '办会员卡'");
        }

        public IList GetAddCardNumber(DateTime start, DateTime end, string employeeCode, string shopCode)
        {
            return TicketCount(start, end, employeeCode, shopCode, " and c.ConsumptionType = '充值'");
        }

        public IList GetMemberTimesCardSum(DateTime start, DateTime end, string employeeCode, string shopCode)
        {
            return TicketCount(start, end, employeeCode, shopCode, " and c.ConsumptionType = '办次卡'");
        }

        /// <summary>
        /// 计次卡：tickets selling a times card; GetTimesCard those paid from a member card.
        /// </summary>
        public IList GetConsumptionCodeTimrCard(DateTime start, DateTime end, string employeeCode, string shopCode)
        {
            return Tickets(start, end, employeeCode, shopCode, " and c.ConsumptionType = '办次卡'");
        }

        public IList GetTimesCard(DateTime start, DateTime end, string employeeCode, string shopCode)
        {
            return Tickets(start, end, employeeCode, shopCode, " and c.ConsumptionType = '办次卡'" + ByCard);
        }

        /// <summary>
        /// 商品 (套盒 for the Box forms: goods that are boxes): the tickets; those paid from a member
        /// card not a gift; those on a gift card; rows [tickets, day of month].
        /// </summary>
        public IList GetGoodsAchievement(DateTime start, DateTime end, string employeeCode, string shopCode)
        {
            return Tickets(start, end, employeeCode, shopCode, Goods, "box", false);
        }

        public IList GetGoodsCardAchievement(DateTime start, DateTime end, string employeeCode, string shopCode)
        {
            return Tickets(start, end, employeeCode, shopCode, Goods + ByCard + NotGiftCard, "box", false);
        }

        public IList GetGoodsSendCardAchievement(DateTime start, DateTime end, string employeeCode, string shopCode)
        {
            return Tickets(start, end, employeeCode, shopCode, Goods + ByCard + GiftCard, "box", false);
        }

        public IList GetGoodsSum(DateTime start, DateTime end, string employeeCode, string shopCode)
        {
            return GoodsCount(start, end, employeeCode, shopCode, false);
        }

        public IList GetBoxAchievement(DateTime start, DateTime end, string employeeCode, string shopCode)
        {
            return Tickets(start, end, employeeCode, shopCode, Goods, "box", true);
        }

        public IList GetBoxCardAchievement(DateTime start, DateTime end, string employeeCode, string shopCode)
        {
            return Tickets(start, end, employeeCode, shopCode, Goods + ByCard + NotGiftCard, "box", true);
        }

        public IList GetBoxSendCardAchievement(DateTime start, DateTime end, string employeeCode, string shopCode)
        {
            return Tickets(start, end, employeeCode, shopCode, Goods + ByCard + GiftCard, "box", true);
        }

        public IList GetBoxSum(DateTime start, DateTime end, string employeeCode, string shopCode)
        {
            return GoodsCount(start, end, employeeCode, shopCode, true);
        }

        private IList GoodsCount(DateTime start, DateTime end, string employeeCode, string shopCode, bool box)
        {
            HqlFilter filter = Lines("select count(distinct c.ConsumptionCode), day(c.ConsumptionDate)", start, end, employeeCode, shopCode, Goods, "box", box);
            return (IList)Query<object[]>(filter.Text("group by day(c.ConsumptionDate) order by day(c.ConsumptionDate)"), filter.Args);
        }

        /// <summary>
        /// 单品系列：tickets with items of the series; those paid from a member card not a gift; those
        /// on a gift card.
        /// </summary>
        public IList GetUnitCash(DateTime start, DateTime end, string employeeCode, string shopCode, string seriesCode)
        {
            return Tickets(start, end, employeeCode, shopCode, InSeries, "series", seriesCode);
        }

        public IList GetCardAchievement(DateTime start, DateTime end, string employeeCode, string shopCode, string seriesCode)
        {
            return Tickets(start, end, employeeCode, shopCode, InSeries + ByCard + NotGiftCard, "series", seriesCode);
        }

        public IList GetSendCardAchievement(DateTime start, DateTime end, string employeeCode, string shopCode, string seriesCode)
        {
            return Tickets(start, end, employeeCode, shopCode, InSeries + ByCard + GiftCard, "series", seriesCode);
        }

        /// <summary>
        /// 系列人数：rows [day of month, series, members served items of the series].
        /// </summary>
        public IList GetPersionCountOfSeries1(string seriesCode, DateTime start, DateTime end, string employeeCode, string shopCode)
        {
            HqlFilter filter = Lines("select day(c.ConsumptionDate), count(distinct c.MemberCode)", start, end, employeeCode, shopCode, InSeries, "series", seriesCode);
            IList rows = new ArrayList();
            foreach (object[] row in Query<object[]>(filter.Text("group by day(c.ConsumptionDate) order by day(c.ConsumptionDate)"), filter.Args))
            {
                rows.Add(new[] { row[0], seriesCode, row[1] });
            }
            return rows;
        }

        /// <summary>
        /// 计次开卡：the valid times-card services of the window in the shop, on times cards that are
        /// not gifts (PresentTimesCard: on gift times cards), in ticket order.
        /// </summary>
        public IList<MemberTimesCardServiceMatter> Timescard(DateTime start, DateTime end, string shopCode)
        {
            return TimesCardServices(start, end, shopCode, "not in");
        }

        public IList<MemberTimesCardServiceMatter> PresentTimesCard(DateTime start, DateTime end, string shopCode)
        {
            return TimesCardServices(start, end, shopCode, "in");
        }

        private IList<MemberTimesCardServiceMatter> TimesCardServices(DateTime start, DateTime end, string shopCode, string gift)
        {
            HqlFilter filter = new HqlFilter("from MemberTimesCardServiceMatter s where s.ServiceTime >= :start and s.ServiceTime < :end and s.TicketNum not like '%-'"
                + " and not exists (from MemberTimesCardServiceMatter x where x.TicketNum = concat(s.TicketNum, '-'))"
                + " and s.TimesCardCode " + gift + " (select t.Code from MemberTimesCard t where t.Source like '赠送%')", "start", start, "end", end)
                .And("s.ShopCode = :shop", "shop", shopCode);
            return Query<MemberTimesCardServiceMatter>(filter.Text("order by s.TicketNum, s.Id"), filter.Args);
        }
    }
}
