/*
 * Lists services taken on member times cards for a report, and lists the service lines of one
 * ticket. Both report methods go through ConsumMatterList and differ only in the card sources they
 * pass. ConsumMatterList joins each service line to its card by code and shop, then adds each
 * optional condition through HqlFilter.And before ordering by service time.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using XManager.Model;

namespace XManager.DAL
{
    /// <summary>
    /// 计次卡消费明细数据访问：services taken on times cards (cancelled tickets, ending in "-",
    /// left out of the report).
    /// </summary>
    public class TimescCardServiceMatterDAL : DALBase
    {
        /// <summary>
        /// Card Source values that mark a gift card.
        /// </summary>
        private static readonly string[] LargessSources = { "赠送商品", "赠送项目" };

        /// <summary>
        /// 计次卡消费报表：services of the shop in whole days, narrowed when given to a member, the
        /// service items of some departments (unit types), a card type and card sources
        /// (consumTypes, a comma list).
        /// </summary>
        public IList TimescCardConsumMatterList(string shopCode, DateTime consumDateStart, DateTime consumDateEnd, string memberCode, string[] departmentCode, string timesCardTypeCode, string consumTypes)
        {
            // No source limit: cards of any source.
            return ConsumMatterList(shopCode, consumDateStart, consumDateEnd, memberCode, departmentCode, timesCardTypeCode, consumTypes, null);
        }

        /// <summary>
        /// The same report over gift times cards only.
        /// </summary>
        public IList TimescCardConsumMatterListForLargess(string shopCode, DateTime consumDateStart, DateTime consumDateEnd, string memberCode, string[] departmentCode, string timesCardTypeCode, string consumTypes)
        {
            // The report limited to the gift sources, on top of any consumTypes given.
            return ConsumMatterList(shopCode, consumDateStart, consumDateEnd, memberCode, departmentCode, timesCardTypeCode, consumTypes, LargessSources);
        }

        private IList ConsumMatterList(string shopCode, DateTime start, DateTime end, string memberCode, string[] departmentCode, string timesCardTypeCode, string consumTypes, string[] sources)
        {
            // Splits on commas, trims each entry and drops empty ones, so " a, b,," gives ["a",
            // "b"].
            List<string> types = string.IsNullOrEmpty(consumTypes) ? null : consumTypes.Split(',').Select(t => t.Trim()).Where(t => t.Length > 0).ToList();
            // The end day is included by moving the bound to midnight of the next day.
            HqlFilter filter = new HqlFilter("select m from MemberTimesCardServiceMatter m, MemberTimesCard t where t.Code = m.TimesCardCode and t.ShopCode = m.ShopCode and m.ShopCode = :shop and m.ServiceTime >= :start and m.ServiceTime < :end and m.TicketNum not like '%-'", "shop", shopCode, "start", start.Date, "end", end.Date.AddDays(1))
                .And("m.MemberNum = :member", "member", memberCode)
                .And("m.UnitCode in (select u.Code from UnitInfo u where u.ShopCode = m.ShopCode and u.UnitTypeCode in (:departments))", "departments", departmentCode != null && departmentCode.Length > 0 ? departmentCode : null)
                .And("t.CardTypeCode = :cardType", "cardType", timesCardTypeCode)
                .And("t.Source in (:types)", "types", types != null && types.Count > 0 ? types : null)
                .And("t.Source in (:largess)", "largess", sources);
            // Ordered by service time, with Id breaking ties.
            return (IList)Query<MemberTimesCardServiceMatter>(filter.Text("order by m.ServiceTime, m.Id"), filter.Args);
        }

        public IList<MemberTimesCardServiceMatter> LoadListByTicket(string ticket, string shopCode)
        {
            // Every service line of the ticket in the shop, deleted or cancelled ones included.
            return Query<MemberTimesCardServiceMatter>("from MemberTimesCardServiceMatter m where m.TicketNum = :ticket and m.ShopCode = :shop order by m.Id", "ticket", ticket, "shop", shopCode);
        }

        public IList<MemberTimesCardServiceMatter> LoadListByTicket(string ticket, string shopcode, string unitcode)
        {
            // The same as the two-argument overload, narrowed to one unit.
            return Query<MemberTimesCardServiceMatter>("from MemberTimesCardServiceMatter m where m.TicketNum = :ticket and m.ShopCode = :shop and m.UnitCode = :unit order by m.Id", "ticket", ticket, "shop", shopcode, "unit", unitcode);
        }
    }
}
