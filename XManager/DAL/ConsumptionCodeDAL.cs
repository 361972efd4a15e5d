using System;
using System.Collections;
using System.Collections.Generic;
using XManager.Model;

namespace XManager.DAL
{
    /// <summary>
    /// 业绩单据：the tickets of an employee (those carrying a commission row of theirs; all tickets
    /// when the employee is "") in a shop that a performance figure is made of, and per-day counts.
    /// The window is start inclusive, end exclusive. Ticket lists are rows [ticket code, day of
    /// month]; count lists say their layout. Only valid tickets count (neither cancelled nor a
    /// cancellation). A gift member card is one whose code holds "zs", a gift times card one whose
    /// Source starts with 赠送, as ConsumptionInfoDAL reads them.
    /// </summary>
    public partial class ConsumptionCodeDAL : DALBase
    {
        internal const string ByCard = " and c.ConsumptionCode in (select p.ConsumptionCode from ConsumptionForPayMatter p where p.PayTypeCode = '020')";
        internal const string NotGiftCard = " and (c.MemberCardCode is null or c.MemberCardCode not like '%zs%')";
        internal const string GiftCard = " and c.MemberCardCode like '%zs%'";
        internal const string Service = " and c.ConsumptionType = '项目'";

        /// <summary>
        /// "select …" over the valid lines c of the window, shop and employee (and more).
        /// </summary>
        internal static HqlFilter Lines(string select, DateTime start, DateTime end, string employeeCode, string shopCode, string more, params object[] args)
        {
            List<object> all = new List<object> { "start", start, "end", end };
            all.AddRange(args);
            return new HqlFilter(select + " from ConsumptionInformation c where c.ConsumptionDate >= :start and c.ConsumptionDate < :end" + more + ConsumptionInfoDAL.ValidLine, all.ToArray())
                .And("c.ShopCode = :shop", "shop", shopCode)
                .And("c.ConsumptionCode in (select r.ConsumptionCode from ConsumptionRoyalty r where r.EmployeeCode = :emp)", "emp", employeeCode);
        }

        /// <summary>
        /// Rows [ticket code, day of month] of the tickets with a line matching more.
        /// </summary>
        internal IList Tickets(DateTime start, DateTime end, string employeeCode, string shopCode, string more, params object[] args)
        {
            HqlFilter filter = Lines("select distinct c.ConsumptionCode, day(c.ConsumptionDate)", start, end, employeeCode, shopCode, more, args);
            return (IList)Query<object[]>(filter.Text("order by c.ConsumptionCode"), filter.Args);
        }

        /// <summary>
        /// Rows [count, day of month] of the tickets with a line matching more.
        /// </summary>
        internal IList TicketCount(DateTime start, DateTime end, string employeeCode, string shopCode, string more)
        {
            HqlFilter filter = Lines("select count(distinct c.ConsumptionCode), day(c.ConsumptionDate)", start, end, employeeCode, shopCode, more);
            return (IList)Query<object[]>(filter.Text("group by day(c.ConsumptionDate) order by day(c.ConsumptionDate)"), filter.Args);
        }

        /// <summary>
        /// 消费单：every ticket.
        /// </summary>
        public IList GetComsumptionCode(DateTime start, DateTime end, string employeeCode, string shopCode)
        {
            return Tickets(start, end, employeeCode, shopCode, "");
        }

        /// <summary>
        /// 划会员卡：tickets paid from a member card that is not a gift card.
        /// </summary>
        public IList GetConsumptionCodeHuaMemberCard(DateTime start, DateTime end, string employeeCode, string shopCode)
        {
            return Tickets(start, end, employeeCode, shopCode, ByCard + NotGiftCard);
        }

        /// <summary>
        /// 划赠送会员卡：tickets paid from a gift member card.
        /// </summary>
        public IList GetConsumptionCodeHuaSendMemberCard(DateTime start, DateTime end, string employeeCode, string shopCode)
        {
            return Tickets(start, end, employeeCode, shopCode, ByCard + GiftCard);
        }

        /// <summary>
        /// 赠送服务：service tickets paid from a gift member card.
        /// </summary>
        public IList GetConsumptionCodeSendUnitServiceAchievement(DateTime start, DateTime end, string employeeCode, string shopCode)
        {
            return Tickets(start, end, employeeCode, shopCode, Service + ByCard + GiftCard);
        }

        /// <summary>
        /// 每日会员人数：rows [day of month, members] (walk-ins, who have no member code, not counted).
        /// </summary>
        public IList GetMemberSum(DateTime start, DateTime end, string employeeCode, string shopCode)
        {
            HqlFilter filter = Lines("select day(c.ConsumptionDate), count(distinct c.MemberCode)", start, end, employeeCode, shopCode, " and c.MemberCode <> ''");
            return (IList)Query<object[]>(filter.Text("group by day(c.ConsumptionDate) order by day(c.ConsumptionDate)"), filter.Args);
        }
    }
}
