/*
 * Builds the queries behind a manager's overview report: detail lists, sales rankings, member
 * statistics and one employee's served items. Every date window runs from midnight of the start
 * day up to, but not including, midnight after the end day. Entity lists go through Between, which
 * builds that window and adds optional filters given in triples. Line-based figures go through
 * Lines, which takes ConsumptionReportDAL's line filter and adds the department test. The ranking
 * and member overloads all end in Best or TopMembers, which return untyped object[] rows whose
 * column order the summaries give.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using XManager.Model;

namespace XManager.DAL
{
    /// <summary>
    /// 经理总览报表：a window covers the start's day through the end's day; a filter given as "" or
    /// null does not apply. Ticket figures count valid tickets only (neither cancelled nor a
    /// cancellation). A department is an item or goods category, or the category of a times card's
    /// type; several may be given separated by commas.
    /// </summary>
    public class ManagerReportDAL : DALBase
    {
        /// <summary>
        /// A line is in the department when ConsumptionReportDAL's own department test matches it,
        /// or when its ConsumeGoodsCode is a times card whose type (CustomizationTimesCardInfo) has
        /// a UnitTypeCode in :dept. A times-card sale is therefore counted under its card type's
        /// department. Both halves use the same :dept parameter, which Lines binds once.
        /// </summary>
        private const string InDepartment = "(" + ConsumptionReportDAL.InDepartment + " or c.ConsumeGoodsCode in (select t.Code from MemberTimesCard t, CustomizationTimesCardInfo k where t.CardTypeCode = k.Code and k.UnitTypeCode in (:dept)))";

        /// <summary>
        /// The window is half-open on whole days. A start at 15:30 on one day and an end at 09:00
        /// three days later become start.Date and end.Date + 1 day, which covers four full days.
        /// The entity must be aliased x in hql, because the conditions and the ordering name x.
        /// </summary>
        private IList<T> Between<T>(string hql, string date, DateTime start, DateTime end, params object[] more)
        {
            HqlFilter filter = new HqlFilter(hql + " where x." + date + " >= :start and x." + date + " < :end", "start", start.Date, "end", end.Date.AddDays(1));
            // The extra arguments are read three at a time: condition text, parameter name, value.
            // The i + 2 < more.Length test drops an incomplete last group instead of indexing past
            // the array. With seven items, the groups start at 0 and 3, and item 6 is ignored.
            for (int i = 0; i + 2 < more.Length; i += 3)
            {
                // The first two items of each group are cast to string, so any other type there
                // throws InvalidCastException before a query runs.
                filter.And((string)more[i], (string)more[i + 1], more[i + 2]);
            }
            // Sorting by Id after the date gives rows with equal timestamps a fixed order.
            return Query<T>(filter.Text("order by x." + date + ", x.Id"), filter.Args);
        }

        /// <summary>
        /// When select is "", whole ConsumptionInformation entities are returned (see
        /// LoadMemberCardConsumptionInfo). A projection gives object[] rows instead.
        /// ConsumptionInfoDAL.Codes turns the comma-separated department text into the list that
        /// fills :dept.
        /// </summary>
        private static HqlFilter Lines(string select, DateTime start, DateTime end, string shopCode, string department)
        {
            return ConsumptionReportDAL.Lines(select, "ConsumptionInformation", start, end, null, shopCode).And(InDepartment, "dept", ConsumptionInfoDAL.Codes(department));
        }

        #region 明细

        /// <summary>
        /// 会员卡变动日志
        /// </summary>
        public IList<CardModifiedLog> GetCardChangeInfomation(DateTime start, DateTime end)
        {
            // The shop-less overload passes null as the shop.
            return GetCardChangeInfomation(null, start, end);
        }

        public IList<CardModifiedLog> GetCardChangeInfomation(string shopcode, DateTime start, DateTime end)
        {
            // Log rows are windowed on AddDate, the day the change was recorded.
            return Between<CardModifiedLog>("from CardModifiedLog x", "AddDate", start, end, "x.ShopCode = :shop", "shop", shopcode);
        }

        /// <summary>
        /// 收银支出：by business name and nature (收入/支出), on the day it happened.
        /// </summary>
        public IList<BusinessOutBalanceAndPay> GetBusinessOutBalanceAndPayInfo(DateTime start, DateTime end, string businessname, string nature, string ShopCode)
        {
            // Up to three optional filters are passed as triples to Between, in the order name,
            // nature, shop.
            return Between<BusinessOutBalanceAndPay>("from BusinessOutBalanceAndPay x", "HappenDate", start, end,
                "x.BusinessName = :name", "name", businessname, "x.Nature = :nature", "nature", nature, "x.ShopCode = :shop", "shop", ShopCode);
        }

        /// <summary>
        /// 业绩补扣：by type name (TypeName), on the day it happened.
        /// </summary>
        public IList<PremiumRoyaltyDeduction> GetPermiumRoyaltyInfo(DateTime start, DateTime end, string type, string ShopCode)
        {
            return Between<PremiumRoyaltyDeduction>("from PremiumRoyaltyDeduction x", "HappenDate", start, end, "x.TypeName = :type", "type", type, "x.ShopCode = :shop", "shop", ShopCode);
        }

        /// <summary>
        /// 业绩补扣按日：rows [day yyyy-MM-dd, type name, money].
        /// </summary>
        public IList GetPermiumRoyaltyInfoGroupByDate(DateTime start, DateTime end, string ShopCode)
        {
            // This query is raw SQL on the table, not HQL. Style 120 formats a datetime as
            // yyyy-mm-dd hh:mi:ss, and varchar(10) cuts that to the date, so rows group by
            // calendar day. The shop test lives inside the SQL as (:shop = '' or ...). A null
            // ShopCode is therefore turned into "" so that it selects all shops. "order by 1, 2"
            // sorts by day, then type name.
            return QuerySQL("select convert(varchar(10), HappenDate, 120) as TheDay, TypeName, sum(Money) as Money from tbPremiumRoyaltyDeduction"
                + " where HappenDate >= :start and HappenDate < :end and (:shop = '' or ShopCode = :shop) group by convert(varchar(10), HappenDate, 120), TypeName order by 1, 2",
                "start", start.Date, "end", end.Date.AddDays(1), "shop", ShopCode ?? "");
        }

        /// <summary>
        /// 次卡服务明细：valid times-card services of items of the department.
        /// </summary>
        public IList<MemberTimesCardServiceMatter> LoadTimesCardService(DateTime start, DateTime end, string DepartMentCode)
        {
            return LoadTimesCardService(null, start, end, DepartMentCode);
        }

        public IList<MemberTimesCardServiceMatter> LoadTimesCardService(string shopcode, DateTime start, DateTime end, string DepartMentCode)
        {
            // The third condition leaves out both rows of a mirrored pair: any row whose TicketNum
            // ends in "-", and any row for which another row with the same TicketNum plus "-"
            // exists. The department filter goes through the service's UnitCode to
            // UnitInfo.UnitTypeCode, not through the card type.
            return Between<MemberTimesCardServiceMatter>("from MemberTimesCardServiceMatter x", "ServiceTime", start, end, "x.ShopCode = :shop", "shop", shopcode,
                "x.UnitCode in (select u.Code from UnitInfo u where u.UnitTypeCode in (:dept))", "dept", ConsumptionInfoDAL.Codes(DepartMentCode),
                "x.TicketNum not like :mirror and not exists (from MemberTimesCardServiceMatter y where y.TicketNum = concat(x.TicketNum, '-'))", "mirror", "%-");
        }

        /// <summary>
        /// The commission rows of a ticket, with the employees' names.
        /// </summary>
        public IList<ConsumptionRoyalty> GetEmployeeName(string consumptionCode, string shopcode)
        {
            // The shop condition is optional through HqlFilter.And. Sorting by Id keeps the
            // commission rows in insertion order.
            HqlFilter filter = new HqlFilter("from ConsumptionRoyalty r where r.ConsumptionCode = :code", "code", consumptionCode).And("r.ShopCode = :shop", "shop", shopcode);
            return Query<ConsumptionRoyalty>(filter.Text("order by r.Id"), filter.Args);
        }

        /// <summary>
        /// 会员卡消费明细：valid lines of tickets paid from a member card (pay type 020).
        /// </summary>
        public IList<ConsumptionInformation> LoadMemberCardConsumptionInfo(DateTime start, DateTime end, string DepartMentCode)
        {
            // The shop sits second in this overload's parameter list (start, shop, end), unlike
            // the other overloads here, so null goes in the middle.
            return LoadMemberCardConsumptionInfo(start, null, end, DepartMentCode);
        }

        public IList<ConsumptionInformation> LoadMemberCardConsumptionInfo(DateTime start, string shopcode, DateTime end, string DepartMentCode)
        {
            // A ticket qualifies when any of its payment rows has type 020. A ticket paid partly
            // from a card and partly otherwise still returns all its valid lines in the
            // department.
            HqlFilter filter = Lines("", start, end, shopcode, DepartMentCode).And("c.ConsumptionCode in (select p.ConsumptionCode from ConsumptionForPayMatter p where p.PayTypeCode = :card)", "card", "020");
            return Query<ConsumptionInformation>(filter.Text("order by c.ConsumptionDate, c.Id"), filter.Args);
        }

        #endregion

        #region 排行

        /// <summary>
        /// 排行：rows [code, name, quantity, money] per times card type (办次卡, by type name),
        /// member card type (办会员卡, by type name), item (项目) or goods (商品), most money first.
        /// </summary>
        public IList GetBestTimesCard(DateTime startDate, DateTime endDate)
        {
            // Card sales are ranked with byCode false, so they are grouped by name rather than by
            // code.
            return Best("办次卡", false, startDate, endDate, null, null, null);
        }

        public IList GetBestTimesCard(DateTime startDate, DateTime endDate, string shopcode)
        {
            return Best("办次卡", false, startDate, endDate, shopcode, null, null);
        }

        public IList NewGetBestTimesCard(DateTime startDate, DateTime endDate, string shopcode, String departCode)
        {
            return Best("办次卡", false, startDate, endDate, shopcode, departCode, null);
        }

        public IList GetBestMemberCard(DateTime startDate, DateTime endDate)
        {
            return Best("办会员卡", false, startDate, endDate, null, null, null);
        }

        public IList GetBestMemberCard(DateTime startDate, DateTime endDate, string shopcode)
        {
            return Best("办会员卡", false, startDate, endDate, shopcode, null, null);
        }

        public IList NewGetBestMemberCard(DateTime startDate, DateTime endDate, string shopcode, String departCode)
        {
            return Best("办会员卡", false, startDate, endDate, shopcode, departCode, null);
        }

        public IList GetBestUnit(DateTime startDate, DateTime endDate)
        {
            return Best("项目", true, startDate, endDate, null, null, null);
        }

        public IList GetBestUnit(DateTime startDate, DateTime endDate, string shopcode)
        {
            return Best("项目", true, startDate, endDate, shopcode, null, null);
        }

        public IList NewGetBestUnit(DateTime startDate, DateTime endDate, string shopcode, String departCode, String unitCode)
        {
            // Only this overload passes a code, which narrows the ranking to a single item.
            return Best("项目", true, startDate, endDate, shopcode, departCode, unitCode);
        }

        public IList GetBestGoods(DateTime startDate, DateTime endDate)
        {
            return Best("商品", true, startDate, endDate, null, null, null);
        }

        public IList GetBestGoods(DateTime startDate, DateTime endDate, string shopcode)
        {
            return Best("商品", true, startDate, endDate, shopcode, null, null);
        }

        public IList NewGetBestGoods(DateTime startDate, DateTime endDate, string shopcode, String departCode)
        {
            return Best("商品", true, startDate, endDate, shopcode, departCode, null);
        }

        /// <summary>
        /// With byCode false, rows are grouped by ConsumeGoodsName: lines with the same name and
        /// different codes merge into one row, and the first two columns both hold that name. With
        /// byCode true, max(ConsumeGoodsName) picks one name when a code's lines carry several.
        /// Ties on money are broken by the key, so the order is fixed.
        /// </summary>
        private IList Best(string type, bool byCode, DateTime start, DateTime end, string shopCode, string department, string code)
        {
            string key = byCode ? "c.ConsumeGoodsCode" : "c.ConsumeGoodsName";
            // The code filter is optional; only NewGetBestUnit passes a value. The type filter
            // matches the literal ConsumptionType text.
            HqlFilter filter = Lines("select " + key + ", max(c.ConsumeGoodsName), sum(c.Number), sum(c.Sales)", start, end, shopCode, department)
                .And("c.ConsumptionType = :type", "type", type).And("c.ConsumeGoodsCode = :code", "code", code);
            return (IList)Query<object[]>(filter.Text("group by " + key + " order by sum(c.Sales) desc, " + key), filter.Args);
        }

        #endregion

        #region 会员

        /// <summary>
        /// 门店会员数：members of the shop not deleted.
        /// </summary>
        public int GetMemberNums(string ShopCode)
        {
            // HQL count(*) yields a long, hence Query<long> and the cast. The shop is bound
            // directly rather than through an optional filter, so it is always part of the
            // condition.
            return (int)Query<long>("select count(*) from MemberInfo m where m.DeleteState = :deleted and m.ShopCode = :shop", "deleted", false, "shop", ShopCode)[0];
        }

        /// <summary>
        /// 开卡：rows [办会员卡 or 办次卡, cards, money].
        /// </summary>
        public IList GetUnitNums(string ShopCode, DateTime startDate, DateTime endDate)
        {
            // Only types that actually occur in the window produce a row. A type with no lines is
            // missing from the result, not reported as a zero row.
            HqlFilter filter = Lines("select c.ConsumptionType, count(*), sum(c.Sales)", startDate, endDate, ShopCode, null).And("c.ConsumptionType in (:types)", "types", new[] { "办会员卡", "办次卡" });
            return (IList)Query<object[]>(filter.Text("group by c.ConsumptionType order by c.ConsumptionType"), filter.Args);
        }

        /// <summary>
        /// 到店：rows [member, name, tickets] per member, most first.
        /// </summary>
        public IList GetMemberTimes(DateTime start, DateTime end, string shopCode)
        {
            // count(distinct ConsumptionCode) counts one visit per ticket, however many lines the
            // ticket has.
            HqlFilter filter = Lines("select c.MemberCode, max(c.MemberName), count(distinct c.ConsumptionCode)", start, end, shopCode, null);
            // The appended text starts with "and", so it extends the where clause ahead of group
            // by. Lines with an empty MemberCode (no member) are left out.
            return (IList)Query<object[]>(filter.Text("and c.MemberCode <> '' group by c.MemberCode order by count(distinct c.ConsumptionCode) desc, c.MemberCode"), filter.Args);
        }

        /// <summary>
        /// 消费最高的会员：rows [member, name, tickets, money], most money first; over the window when
        /// isusedate, else over all time. GetMaxConsumptionMember counts every line, New1 only what
        /// was consumed (not card sales and top-ups), New the money paid (not arrears or gifts).
        /// </summary>
        public IList GetMaxConsumptionMember(DateTime start, DateTime end, string ShopCode, bool isusedate)
        {
            // money becomes the fourth column, which TopMembers sorts on with "order by 4 desc".
            return TopMembers("sum(c.Sales)", "", start, end, ShopCode, isusedate);
        }

        public IList GetMaxConsumptionMemberNew1(DateTime start, DateTime end, string ShopCode, bool isusedate)
        {
            // The extra condition removes card-opening (办会员卡) and top-up (充值) lines before
            // grouping. Both the ticket count and the money therefore cover only the remaining
            // lines.
            return TopMembers("sum(c.Sales)", " and c.ConsumptionType not in ('办会员卡', '充值')", start, end, ShopCode, isusedate);
        }

        public IList GetMaxConsumptionMemberNew(DateTime startDate, DateTime endDate, string shopCode, bool isusedate)
        {
            // Here the money column is a correlated subquery for each member: the sum of payment
            // rows, minus pay types 050 and 070, on the member's valid tickets. When isusedate is
            // set, the subquery repeats the window with the same :start and :end values that the
            // outer Lines filter binds. Otherwise it has no date test, just as the outer query has
            // none.
            return TopMembers("(select sum(p.Money) from ConsumptionForPayMatter p where p.PayTypeCode not in ('050', '070') and p.ConsumptionCode in (select d.ConsumptionCode from ConsumptionInformation d where d.MemberCode = c.MemberCode"
                + (isusedate ? " and d.ConsumptionDate >= :start and d.ConsumptionDate < :end" : "") + ConsumptionInfoDAL.Valid("d", "ConsumptionInformation") + "))", "", startDate, endDate, shopCode, isusedate);
        }

        private IList TopMembers(string money, string more, DateTime start, DateTime end, string shopCode, bool isusedate)
        {
            // With isusedate, the rows come from the windowed, valid lines of
            // ConsumptionReportDAL.Lines. Without it, a bare filter over all time is built: "where
            // 1 = 1" gives ConsumptionInfoDAL.ValidLine and the optional shop condition a clause
            // to attach to.
            HqlFilter filter = isusedate ? ConsumptionReportDAL.Lines("select c.MemberCode, max(c.MemberName), count(distinct c.ConsumptionCode), " + money, "ConsumptionInformation", start, end, null, shopCode)
                : new HqlFilter("select c.MemberCode, max(c.MemberName), count(distinct c.ConsumptionCode), " + money + " from ConsumptionInformation c where 1 = 1" + ConsumptionInfoDAL.ValidLine).And("c.ShopCode = :shop", "shop", shopCode);
            // more is put ahead of the member test, so it must start with " and" or be "". Ordinal
            // 4 sorts by the money column; ties sort by member code.
            return (IList)Query<object[]>(filter.Text(more + " and c.MemberCode <> '' group by c.MemberCode order by 4 desc, c.MemberCode"), filter.Args);
        }

        #endregion

        /// <summary>
        /// 员工服务项目：rows [item code, item name, services, money] of the employee's commission rows
        /// on items and times-card services.
        /// </summary>
        public IList GetEmployeeServiceUnit(DateTime start, DateTime end, string employeeCode, string shopcode)
        {
            // The window is on the commission row's AddDate, not on the ticket's date. count(*)
            // counts commission rows, and the money is the sum of their Price. Employee and shop
            // are both optional And conditions.
            HqlFilter filter = new HqlFilter("select r.ConsumeGoodsCode, max(r.ConsumptionName), count(*), sum(r.Price) from ConsumptionRoyalty r where r.AddDate >= :start and r.AddDate < :end and r.ConsumptionType in ('项目', '次卡服务')"
                + ConsumptionInfoDAL.Valid("r", "ConsumptionRoyalty"), "start", start.Date, "end", end.Date.AddDays(1)).And("r.EmployeeCode = :emp", "emp", employeeCode).And("r.ShopCode = :shop", "shop", shopcode);
            // Grouping by item code with max(ConsumptionName) gives one row per item, even when
            // its rows carry different names.
            return (IList)Query<object[]>(filter.Text("group by r.ConsumeGoodsCode order by r.ConsumeGoodsCode"), filter.Args);
        }
    }
}
