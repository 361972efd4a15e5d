/*
 * Reads custom times-card types, their price and item history, and member times cards with their
 * items. It also sums the value of services taken on times cards. Lookups that could match several
 * rows order by Id and take the first through QueryFirst, so the oldest row wins unless the order
 * is descending. Both monthly figures use MonthOf to turn a nid into the first day of its month.
 * They then read MemberTimesCardServiceMatter over that month, leaving out tickets that end in
 * "-". Optional conditions are added through HqlFilter.And, and Text adds the order by.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using XManager.Model;

namespace XManager.DAL
{
    /// <summary>
    /// 定制次卡数据访问：custom times-card types (CustomizationTimesCardInfo, valid = not deleted),
    /// their change history (keyed by Nid, the change's time stamp) and member times cards.
    /// </summary>
    public class TimesCardDAL : DALBase
    {
        public IList<CustomizationTimesCardInfo> LoadTimesCardList()
        {
            // Covers every shop, grouped by shop code and then by card code.
            return Query<CustomizationTimesCardInfo>("from CustomizationTimesCardInfo k where k.DeleteState = false order by k.ShopCode, k.Code");
        }

        public CustomizationTimesCardInfoHistory LoadByNid(string nid)
        {
            // The earliest history row with this nid, or null.
            return QueryFirst<CustomizationTimesCardInfoHistory>("from CustomizationTimesCardInfoHistory h where h.Nid = :nid order by h.Id", "nid", nid);
        }

        public int GetMemberTimesCardMaxId()
        {
            // max() returns null on an empty table, which becomes 0. The long result is narrowed
            // to int.
            return (int)(Query<long?>("select max(t.Id) from MemberTimesCard t")[0] ?? 0);
        }

        public int GetCustomizationTimesCardInfoHistoryMaxId()
        {
            return (int)(Query<long?>("select max(h.Id) from CustomizationTimesCardInfoHistory h")[0] ?? 0);
        }

        /// <summary>
        /// 定制次卡是否已办出会员次卡
        /// </summary>
        public bool isUseCustomizationTimesCardInfo(string cardTypeCode)
        {
            // Only cards that are not deleted count, so a type whose cards were all deleted gives
            // false.
            return Query<long>("select count(*) from MemberTimesCard t where t.DeleteState = false and t.CardTypeCode = :type", "type", cardTypeCode)[0] > 0;
        }

        public bool checkMemberTimesCardMaxNid(string nid)
        {
            // Deleted cards count too, so any row with the nid makes it taken.
            return Query<long>("select count(*) from MemberTimesCard t where t.Nid = :nid", "nid", nid)[0] > 0;
        }

        public bool checkCustomizationTimesCardInfoMaxNid(string nid)
        {
            // Looks in the history table, where every change of a card type keeps its own nid.
            return Query<long>("select count(*) from CustomizationTimesCardInfoHistory h where h.Nid = :nid", "nid", nid)[0] > 0;
        }

        public r_MemberTimesCard GetR_MemberTimesCardByMemberTimesCardNid(string MemberTimesCardNid)
        {
            // The earliest link row for the member card's nid, or null.
            return QueryFirst<r_MemberTimesCard>("from r_MemberTimesCard r where r.MemberTimesCardNid = :nid order by r.Id", "nid", MemberTimesCardNid);
        }

        public r_MemberTimesCard GetR_MemberTimesCardByNid(string nid)
        {
            // Matches the link row's own nid, not the member card's nid.
            return QueryFirst<r_MemberTimesCard>("from r_MemberTimesCard r where r.Nid = :nid order by r.Id", "nid", nid);
        }

        public IList<CustomizationTimesCardMatterHistory> LoadCustomizationTimesCardMatterHistoryByNid(string nid)
        {
            // Every item row stored under that change nid, in insertion order.
            return Query<CustomizationTimesCardMatterHistory>("from CustomizationTimesCardMatterHistory h where h.Nid = :nid order by h.Id", "nid", nid);
        }

        /// <summary>
        /// 定制次卡的最新历史价格 of this edition (be/bt)
        /// </summary>
        public CustomizationTimesCardInfoHistory GetTimescardHistoryByCardCodeAndCardType(string cardtypecode, string cardtype, string shopCode)
        {
            return QueryFirst<CustomizationTimesCardInfoHistory>("from CustomizationTimesCardInfoHistory h where h.Code = :code and h.CardType = :type and h.ShopCode = :shop order by h.Id desc", "code", cardtypecode, "type", cardtype, "shop", shopCode);
        }

        /// <summary>
        /// 当月项目完成价值合计：UnitSales of the unit's services in the month of strNid (a date or
        /// yyyyMM…), cancelled tickets left out; 0 when there are none.
        /// </summary>
        public decimal GetCurrentItemAchievement(string strNid, string UnitCode, string ShopCode)
        {
            DateTime month = MonthOf(strNid);
            // sum() over no rows gives null, which becomes 0M. The unit and the shop must both
            // match.
            return Query<decimal?>("select sum(m.UnitSales) from MemberTimesCardServiceMatter m where m.UnitCode = :unit and m.ShopCode = :shop and m.ServiceTime >= :start and m.ServiceTime < :end and m.TicketNum not like '%-'", "unit", UnitCode, "shop", ShopCode, "start", month, "end", month.AddMonths(1))[0] ?? 0M;
        }

        /// <summary>
        /// 当月项目完成价值的平均值 over the shop's services; 0 when there are none.
        /// </summary>
        public decimal GetCurrentItemAverageAchievement(string strNid, string ShopCode)
        {
            DateTime month = MonthOf(strNid);
            // Averages in memory over every service line of the shop in that month, whatever the
            // unit. Each line weighs the same, so two lines of 100 and one of 400 average to 200.
            IList<decimal> sales = Query<decimal>("select m.UnitSales from MemberTimesCardServiceMatter m where m.ShopCode = :shop and m.ServiceTime >= :start and m.ServiceTime < :end and m.TicketNum not like '%-'", "shop", ShopCode, "start", month, "end", month.AddMonths(1));
            return sales.Count == 0 ? 0M : sales.Average();
        }

        private static DateTime MonthOf(string nid)
        {
            DateTime date;
            // Tries a date text with the invariant culture first.
            if (!DateTime.TryParse(nid, CultureInfo.InvariantCulture, DateTimeStyles.None, out date))
            {
                // Otherwise the first six characters are read as yyyyMM. A nid shorter than six
                // characters or not in that form throws here.
                date = DateTime.ParseExact(nid.Substring(0, 6), "yyyyMM", CultureInfo.InvariantCulture);
            }
            // The day and the time are dropped, so any moment of the month gives its first day at
            // midnight.
            return new DateTime(date.Year, date.Month, 1);
        }

        public MemberTimesCard GetTimesCardInfo(int id)
        {
            // Id is compared as a long, the type the max queries read it as.
            return QueryFirst<MemberTimesCard>("from MemberTimesCard t where t.Id = :id", "id", (long)id);
        }

        public MemberTimesCard GetTimesCardByCardCode(string code, string shopcode)
        {
            // Card codes are looked up per shop. If codes repeat, the lowest Id wins.
            return QueryFirst<MemberTimesCard>("from MemberTimesCard t where t.DeleteState = false and t.Code = :code and t.ShopCode = :shop order by t.Id", "code", code, "shop", shopcode);
        }

        public IList<MemberTimesCardItem> GetMemberTimesCardItemList(string timescardcode, string shopcode)
        {
            return Query<MemberTimesCardItem>("from MemberTimesCardItem i where i.DeleteState = false and i.TimesCardCode = :code and i.ShopCode = :shop order by i.Id", "code", timescardcode, "shop", shopcode);
        }

        /// <summary>
        /// 价格，门店简称，次卡编号：one row [card price (Sales), shop name, card code].
        /// </summary>
        public IList GetTimesCardItemPrice(string shopCode, string timescardcode)
        {
            // The inner join on ShopInfo means a card whose shop has no ShopInfo row returns no
            // row at all.
            return (IList)Query<object[]>("select t.Sales, s.ShopName, t.Code from MemberTimesCard t, ShopInfo s where s.ShopCode = t.ShopCode and t.Code = :code and t.ShopCode = :shop and t.DeleteState = false", "code", timescardcode, "shop", shopCode);
        }

        public MemberTimesCardItem GetMemberTimesCardItem(string CardCode, string UnitCode, string shopcode)
        {
            // The first live item of that unit type on the card, or null.
            return QueryFirst<MemberTimesCardItem>("from MemberTimesCardItem i where i.DeleteState = false and i.TimesCardCode = :code and i.UnitTypeCode = :unit and i.ShopCode = :shop order by i.Id", "code", CardCode, "unit", UnitCode, "shop", shopcode);
        }

        /// <summary>
        /// 部门的定制次卡：valid card types of the shop in these departments (comma list; empty: all).
        /// </summary>
        public IList<CustomizationTimesCardInfo> LoadTimesCardListByDepartment(string DepartmentCode, string ShopCode)
        {
            // Codes are split on commas and trimmed. Empty entries stay in the list, so "a,,b"
            // gives three codes, one of them empty.
            List<string> departments = string.IsNullOrEmpty(DepartmentCode) ? null : DepartmentCode.Split(',').Select(d => d.Trim()).ToList();
            HqlFilter filter = new HqlFilter("from CustomizationTimesCardInfo k where k.DeleteState = false and k.ShopCode = :shop", "shop", ShopCode)
                .And("k.UnitTypeCode in (:departments)", "departments", departments);
            return Query<CustomizationTimesCardInfo>(filter.Text("order by k.Code"), filter.Args);
        }

        /// <summary>
        /// 大项次卡的单次业绩：the item of the unit on the card the service (ticket, stamp,
        /// employee) was taken from; TypeCode, when given, is the item's card type.
        /// </summary>
        public MemberTimesCardItem LoadTimesCardSingleAchievement(string TypeCode, string ticketnum, string servicestamp, string EmployeeCode, string UnitTypeCode, string ShopCode)
        {
            // :shop is used both for the items and inside the subquery, so the card and the
            // service must be in the same shop. Several matching services may name different
            // cards.
            HqlFilter filter = new HqlFilter("from MemberTimesCardItem i where i.DeleteState = false and i.UnitTypeCode = :unit and i.ShopCode = :shop and i.TimesCardCode in (select m.TimesCardCode from MemberTimesCardServiceMatter m where m.TicketNum = :ticket and m.ServiceStamp = :stamp and m.EmployeeNum = :employee and m.ShopCode = :shop)", "unit", UnitTypeCode, "shop", ShopCode, "ticket", ticketnum, "stamp", servicestamp, "employee", EmployeeCode)
                .And("i.CardTypeCode = :type", "type", TypeCode);
            // The earliest matching item.
            return QueryFirst<MemberTimesCardItem>(filter.Text("order by i.Id"), filter.Args);
        }
    }
}
