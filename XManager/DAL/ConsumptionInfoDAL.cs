/*
 * Answers ticket, payment, commission and salesperson questions for a store by building HQL text
 * with an HqlFilter and running it through DALBase's Query and QueryFirst. Most public methods are
 * thin overloads that choose a base query and optional extra conditions, then hand the filter to
 * one of the private runners (Lines, Payments, Royalties), which add a fixed Id order. Ticket
 * validity is spliced into query text as a condition string beginning with " and ", so it must
 * always follow an existing where clause. Day ranges become half-open intervals ending at midnight
 * after the last day. Payment-type filters and some totals run in memory over the loaded rows,
 * while commission totals use an HQL sum.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using XManager.Common;
using XManager.Model;

namespace XManager.DAL
{
    /// <summary>
    /// 消费信息数据访问：a ticket is its lines (ConsumptionInformation), payments
    /// (ConsumptionForPayMatter), commissions (ConsumptionRoyalty) and salespeople
    /// (ConsumptionSaleEmployee) under one ConsumptionCode. A cancelled ticket has mirror rows under
    /// its code followed by "-"; "valid" rows are those of tickets that are neither a mirror nor
    /// mirrored, as src's SQL counts them. Lines are dated by ConsumptionDate, the other rows by
    /// AddDate; a date range covers whole days, both ends included.
    /// </summary>
    public partial class ConsumptionInfoDAL : DALBase
    {
        /// <summary>
        /// The HQL condition "alias's ticket is valid" for rows of entity.
        /// </summary>
        internal static string Valid(string alias, string entity)
        {
            // Two tests make a row valid. Its own code must not end in "-", which drops mirror
            // rows. No row of the same entity may carry its code plus "-", which drops the
            // cancelled original. For example, with rows under A100 and A100-, neither set passes.
            // Alias and entity are pasted in as text, not parameters, so alias must be the alias
            // the surrounding query actually declares.
            return " and " + alias + ".ConsumptionCode not like '%-' and not exists (from " + entity + " x where x.ConsumptionCode = concat(" + alias + ".ConsumptionCode, '-'))";
        }

        /// <summary>
        /// Computed once for alias "c". Any query that appends it must name its
        /// ConsumptionInformation alias c.
        /// </summary>
        internal static readonly string ValidLine = Valid("c", "ConsumptionInformation");

        /// <summary>
        /// Comma-separated codes as a parameter list (null when empty).
        /// </summary>
        internal static string[] Codes(string list)
        {
            // Each piece is trimmed of spaces and then of single quotes, and empty pieces are
            // dropped. For example, " 'A', B ,," becomes ["A", "B"], so a quoted SQL-style list
            // and a plain one give the same codes.
            string[] codes = (list ?? "").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(s => s.Trim().Trim('\'')).Where(s => s.Length > 0).ToArray();
            // Input with no usable code, such as null, "" or ", ,", gives null rather than an
            // empty array.
            return codes.Length == 0 ? null : codes;
        }

        /// <summary>
        /// Valid lines from start's day through end's day (and the condition more, when given).
        /// </summary>
        private static HqlFilter LinesBetween(string select, DateTime start, DateTime end, string more = "")
        {
            // The start is cut to midnight and the end is moved to the next midnight, used as an
            // exclusive bound. For example, a start at 14:00 on day 5 and an end at 09:00 on day 7
            // query from day 5 00:00 up to, but not including, day 8 00:00. The more text is
            // placed before ValidLine, so it must itself begin with " and ".
            return new HqlFilter(select + " from ConsumptionInformation c where c.ConsumptionDate >= :start and c.ConsumptionDate < :end" + more + ValidLine, "start", start.Date, "end", end.Date.AddDays(1));
        }

        /// <summary>
        /// A line's item or goods is of one of the departments (项目类别 or 商品类别).
        /// </summary>
        private static HqlFilter InDepartment(HqlFilter filter, string department)
        {
            // The same dept list feeds both subqueries. A line qualifies when its goods code is a
            // unit whose UnitTypeCode is listed or goods whose TypeCode is listed. Codes turns a
            // text such as "T1,T2" into the list.
            return filter.And("(c.ConsumeGoodsCode in (select u.Code from UnitInfo u where u.UnitTypeCode in (:dept)) or c.ConsumeGoodsCode in (select g.Code from GoodsInfo g where g.TypeCode in (:dept)))", "dept", Codes(department));
        }

        private IList<ConsumptionInformation> Lines(HqlFilter filter)
        {
            // Every line query ends in "order by c.Id", so callers that take FirstOrDefault get
            // the line with the lowest Id.
            return Query<ConsumptionInformation>(filter.Text("order by c.Id"), filter.Args);
        }

        private IList<ConsumptionInformation> TicketLines(string code, string shopCode)
        {
            // There is no validity test here, so a mirror code such as "A100-" returns the mirror
            // lines themselves. Several public overloads pass null as the shop code.
            return Lines(new HqlFilter("from ConsumptionInformation c where c.ConsumptionCode = :code", "code", code).And("c.ShopCode = :shop", "shop", shopCode));
        }

        private IList<ConsumptionForPayMatter> Payments(string code, string shopCode)
        {
            HqlFilter filter = new HqlFilter("from ConsumptionForPayMatter p where p.ConsumptionCode = :code", "code", code).And("p.ShopCode = :shop", "shop", shopCode);
            // Payment rows of one ticket, ordered by Id. Callers filter or sum them by PayTypeCode
            // in memory.
            return Query<ConsumptionForPayMatter>(filter.Text("order by p.Id"), filter.Args);
        }

        private IList<ConsumptionRoyalty> Royalties(HqlFilter filter)
        {
            // Royalties needs a filter whose alias is r, because it appends "order by r.Id".
            return Query<ConsumptionRoyalty>(filter.Text("order by r.Id"), filter.Args);
        }

        private static HqlFilter TicketRoyalty(string code, string shopCode)
        {
            // The base commission filter for one ticket, alias r. Callers chain further conditions
            // such as order, goods, type or employee onto it.
            return new HqlFilter("from ConsumptionRoyalty r where r.ConsumptionCode = :code", "code", code).And("r.ShopCode = :shop", "shop", shopCode);
        }

        #region 消费明细

        /// <summary>
        /// 消费单的第一行
        /// </summary>
        public ConsumptionInformation Load(string ticketNum)
        {
            // Goes through TicketLines with a null shop, so there is no validity test and the line
            // with the lowest Id is returned.
            return TicketLines(ticketNum, null).FirstOrDefault();
        }

        public ConsumptionInformation LoadNew(string ticketNum, string shopCode)
        {
            return TicketLines(ticketNum, shopCode).FirstOrDefault();
        }

        /// <summary>
        /// 消费单中某一类型、某一商品的行
        /// </summary>
        public ConsumptionInformation Load(string ticketNum, string typeName, string goodsCode)
        {
            // Matches code, type and goods exactly, with no shop or validity test. If several
            // lines match, the lowest Id wins.
            return Lines(new HqlFilter("from ConsumptionInformation c where c.ConsumptionCode = :code and c.ConsumptionType = :type and c.ConsumeGoodsCode = :goods", "code", ticketNum, "type", typeName, "goods", goodsCode)).FirstOrDefault();
        }

        public ConsumptionInformation LoadConsumptionInformationPrice(string consumptioncode, string consumegoodscode)
        {
            return Lines(new HqlFilter("from ConsumptionInformation c where c.ConsumptionCode = :code and c.ConsumeGoodsCode = :goods", "code", consumptioncode, "goods", consumegoodscode)).FirstOrDefault();
        }

        /// <summary>
        /// 没有提成记录的行
        /// </summary>
        public IList<ConsumptionInformation> GetNoRoyaltyConsumptionInfoList(string consumptionCode)
        {
            // A line counts as having commission only if a ConsumptionRoyalty row matches both its
            // code and its ConsumptionOrder. For example, if commissions exist for orders 1 and 3,
            // the line with order 2 is returned. Validity is not checked.
            return Lines(new HqlFilter("from ConsumptionInformation c where c.ConsumptionCode = :code and not exists (from ConsumptionRoyalty r where r.ConsumptionCode = c.ConsumptionCode and r.ConsumptionOrder = c.ConsumptionOrder)", "code", consumptionCode));
        }

        public IList LoadConsumptionList(string ticketNum)
        {
            return (IList)TicketLines(ticketNum, null);
        }

        /// <summary>
        /// 有效消费单的行：empty when the ticket has been cancelled.
        /// </summary>
        public IList LoadValidConsumptionList(string ticketNum)
        {
            // Unlike LoadList and LoadConsumptionList, this adds ValidLine. Both a cancelled
            // original and its "-" mirror give an empty list.
            return (IList)Lines(new HqlFilter("from ConsumptionInformation c where c.ConsumptionCode = :code" + ValidLine, "code", ticketNum));
        }

        public IList LoadList(string consumptionCode)
        {
            return (IList)TicketLines(consumptionCode, null);
        }

        public IList LoadList1(string consumptionCode, string shopcode)
        {
            return (IList)TicketLines(consumptionCode, shopcode);
        }

        public IList<ConsumptionInformation> GetConsumptionInformationrByConsumptionCode(string code, string shopcode)
        {
            return TicketLines(code, shopcode);
        }

        public IList<ConsumptionInformation> GetConsumptionInformationList(string ticketNum)
        {
            return TicketLines(ticketNum, null);
        }

        public IList LoadConsumptionOne(int Id)
        {
            // The int Id is widened to long before it is bound as the parameter.
            return (IList)Lines(new HqlFilter("from ConsumptionInformation c where c.Id = :id", "id", (long)Id));
        }

        /// <summary>
        /// 会员某类消费的清单：one row per valid line (code, date, type, goods, number, sales), newest
        /// first; an empty type lists every type.
        /// </summary>
        public IList<string[]> LoadList(string consumptionType, string memberCode)
        {
            HqlFilter filter = new HqlFilter("from ConsumptionInformation c where c.MemberCode = :member" + ValidLine, "member", memberCode).And("c.ConsumptionType = :type", "type", consumptionType);
            // Rows are built in memory after loading. Ties on date fall back to the higher Id
            // first. Number and Sales drop trailing zeros, so 2.50 becomes "2.5" and 100.00
            // becomes "100". The date keeps minutes but not seconds.
            return Query<ConsumptionInformation>(filter.Text("order by c.ConsumptionDate desc, c.Id desc"), filter.Args)
                .Select(c => new[] { c.ConsumptionCode, c.ConsumptionDate.ToString("yyyy-MM-dd HH:mm"), c.ConsumptionType, c.ConsumeGoodsName, c.Number.ToString("0.##"), c.Sales.ToString("0.##") }).ToList();
        }

        public IList<ConsumptionInformation> ConsumptionInfoByDate(DateTime start, DateTime end)
        {
            // Same result as the two-argument SearchConsumption: valid lines of whole days, in any
            // shop, ordered by Id.
            return Lines(LinesBetween("", start, end));
        }

        /// <summary>
        /// 某一消费类型在某年某月的有效行
        /// </summary>
        public IList<ConsumptionInformation> ConsumptionInfoByDate(string _name, int _year, int _month, string _shopcode)
        {
            // Throws for a month outside 1 to 12. The range runs from day 1 to the month's last
            // day, and LinesBetween then moves the bound to the next month's first midnight. For
            // month 2 of a leap year, that is day 1 through day 29, with the bound at day 1 of
            // month 3.
            DateTime month = new DateTime(_year, _month, 1);
            return Lines(LinesBetween("", month, month.AddMonths(1).AddDays(-1)).And("c.ConsumptionType = :type", "type", _name).And("c.ShopCode = :shop", "shop", _shopcode));
        }

        public IList<ConsumptionInformation> SearchConsumption(DateTime start, DateTime end)
        {
            return Lines(LinesBetween("", start, end));
        }

        public IList<ConsumptionInformation> SearchConsumption(DateTime start, DateTime end, string shopcode)
        {
            return Lines(LinesBetween("", start, end).And("c.ShopCode = :shop", "shop", shopcode));
        }

        public IList<ConsumptionInformation> SearchConsumptionForGoodsAndUnitOnly(DateTime start, DateTime end)
        {
            return SearchConsumptionForGoodsAndUnitOnly(start, end, null);
        }

        public IList<ConsumptionInformation> SearchConsumptionForGoodsAndUnitOnly(DateTime start, DateTime end, string shopcode)
        {
            // Only lines typed 商品 or 项目 are kept. Other types, such as 充值, are left out.
            return Lines(LinesBetween("", start, end).And("c.ConsumptionType in (:types)", "types", new[] { "商品", "项目" }).And("c.ShopCode = :shop", "shop", shopcode));
        }

        /// <summary>
        /// 会员最近的一行消费
        /// </summary>
        public ConsumptionInformation GetConsumptionData(string memberCode, string shopCode)
        {
            // Asks for one row and casts, because GetConsumptionDatas returns a non-generic IList.
            return GetConsumptionDatas(memberCode, shopCode, 1).Cast<ConsumptionInformation>().FirstOrDefault();
        }

        /// <summary>
        /// 会员最近的 code 行有效消费，newest first
        /// </summary>
        public IList GetConsumptionDatas(string memberCode, string shopCode, int code)
        {
            // Filters by member and shop and keeps valid lines only.
            HqlFilter filter = new HqlFilter("from ConsumptionInformation c where c.MemberCode = :member" + ValidLine, "member", memberCode).And("c.ShopCode = :shop", "shop", shopCode);
            // Every matching line is loaded and then cut to code rows in memory. A code of 0 or
            // less gives an empty list.
            return (IList)Query<ConsumptionInformation>(filter.Text("order by c.ConsumptionDate desc, c.Id desc"), filter.Args).Take(code).ToList();
        }

        /// <summary>
        /// The HQL condition "times-card use s is valid" (neither a mirror nor cancelled).
        /// </summary>
        internal const string ValidUse = " and s.TicketNum not like '%-' and not exists (from MemberTimesCardServiceMatter x where x.TicketNum = concat(s.TicketNum, '-'))";

        /// <summary>
        /// 会员最近的 code 次次卡消费，newest first
        /// </summary>
        public IList GetTimesCardConsumptionDatas(string memberCode, string shopCode, int code)
        {
            HqlFilter filter = new HqlFilter("from MemberTimesCardServiceMatter s where s.MemberNum = :member" + ValidUse, "member", memberCode).And("s.ShopCode = :shop", "shop", shopCode);
            // Newest AddDate first, with the higher Id winning ties. As with GetConsumptionDatas,
            // the cut to code rows happens after loading.
            return (IList)Query<MemberTimesCardServiceMatter>(filter.Text("order by s.AddDate desc, s.Id desc"), filter.Args).Take(code).ToList();
        }

        /// <summary>
        /// 会员某张消费单的行；the three-argument form keeps the lines of the given cards
        /// (comma-separated).
        /// </summary>
        public IList<ConsumptionInformation> getConsumptionInformation(string MemberCardCode, string ConsumptionId, string MemberCode)
        {
            // MemberCardCode goes through Codes, so "C1, 'C2'" keeps lines of cards C1 and C2. A
            // null or blank list makes Codes return null for the cards parameter.
            return Lines(new HqlFilter("from ConsumptionInformation c where c.ConsumptionCode = :code and c.MemberCode = :member", "code", ConsumptionId, "member", MemberCode).And("c.MemberCardCode in (:cards)", "cards", Codes(MemberCardCode)));
        }

        public IList<ConsumptionInformation> getConsumptionInformation(string ConsumptionId, string MemberCode)
        {
            // Passes null cards, which Codes turns into null.
            return getConsumptionInformation(null, ConsumptionId, MemberCode);
        }

        public ConsumptionInformation GetLastOne()
        {
            // The line with the highest Id in any shop, with no validity test.
            return QueryFirst<ConsumptionInformation>("from ConsumptionInformation order by Id desc");
        }

        /// <summary>
        /// 某一时间之后录入的行数
        /// </summary>
        public long GetCountForAfterAddDate(DateTime addDate)
        {
            // AddDate must be strictly later than the given value. Lines of every shop are
            // counted, and mirror lines count as well.
            return Query<long>("select count(*) from ConsumptionInformation where AddDate > :date", "date", addDate)[0];
        }

        public long GetConsumptionCount()
        {
            // Counts every line in the table, mirror lines included.
            return Query<long>("select count(*) from ConsumptionInformation")[0];
        }

        /// <summary>
        /// 消费单的金额合计
        /// </summary>
        public decimal GetConsumptionInformationByConsumptionCodeSum(string code, string shopcode)
        {
            // An in-memory sum of Sales over the ticket's lines, with no validity test. A code
            // with no lines gives 0.
            return TicketLines(code, shopcode).Sum(c => c.Sales);
        }

        /// <summary>
        /// 会员的有效消费单号
        /// </summary>
        public IList GetConsumptionCodeList(string memberCode, string shopCode)
        {
            // Distinct codes, so a ticket with several lines appears once. Cancelled and mirror
            // tickets are left out through ValidLine.
            HqlFilter filter = new HqlFilter("select distinct c.ConsumptionCode from ConsumptionInformation c where c.MemberCode = :member" + ValidLine, "member", memberCode).And("c.ShopCode = :shop", "shop", shopCode);
            // Codes are returned as strings, sorted by code text.
            return (IList)Query<string>(filter.Text("order by c.ConsumptionCode"), filter.Args);
        }

        public IList GetConsumptionCodeListAndConsumpTotal(string memberCode)
        {
            return GetConsumptionCodeListAndConsumpTotal(memberCode, null);
        }

        /// <summary>
        /// 会员每张有效消费单的 (单号, 金额合计)
        /// </summary>
        public IList GetConsumptionCodeListAndConsumpTotal(string memberCode, string shopCode)
        {
            HqlFilter filter = new HqlFilter("select c.ConsumptionCode, sum(c.Sales) from ConsumptionInformation c where c.MemberCode = :member" + ValidLine, "member", memberCode).And("c.ShopCode = :shop", "shop", shopCode);
            // Each element is an object[] holding the code and the sum of Sales over that ticket's
            // valid lines, grouped and sorted by code.
            return (IList)Query<object[]>(filter.Text("group by c.ConsumptionCode order by c.ConsumptionCode"), filter.Args);
        }

        /// <summary>
        /// 外卖（售出的）商品行 in the time range ("yyyy-MM-dd" days).
        /// </summary>
        public IList<ConsumptionInformation> GetTakeoutGoods(string shopCode, string startTime, string endTime)
        {
            // Both texts go through DateTime.Parse, which uses the current culture and throws on
            // text it cannot read. Any time of day is dropped by LinesBetween.
            return Lines(LinesBetween("", DateTime.Parse(startTime), DateTime.Parse(endTime)).And("c.ConsumptionType = :type", "type", "商品").And("c.ShopCode = :shop", "shop", shopCode));
        }

        /// <summary>
        /// 外卖商品行 sold at a discount of at most percent.
        /// </summary>
        public IList<ConsumptionInformation> GetTakeoutGoods(string shopCode, decimal percent)
        {
            // The lower bound is fixed at 0, so any discount from 0 up to percent matches.
            return GetTakeoutGoods(shopCode, 0, percent);
        }

        /// <summary>
        /// 外卖商品行 sold at a discount from percent through percentTwo.
        /// </summary>
        public IList<ConsumptionInformation> GetTakeoutGoods(string shopCode, decimal percent, decimal percentTwo)
        {
            // Min and Max make the argument order irrelevant: (0.9, 0.7) queries from 0.7 to 0.9,
            // with both ends included. No date limit applies.
            return Lines(new HqlFilter("from ConsumptionInformation c where c.ConsumptionType = :type and c.Discount >= :low and c.Discount <= :high" + ValidLine, "type", "商品", "low", Math.Min(percent, percentTwo), "high", Math.Max(percent, percentTwo)).And("c.ShopCode = :shop", "shop", shopCode));
        }

        #endregion

        #region 支付明细

        public IList<ConsumptionForPayMatter> GetConsumptionCurrentPayMatter(string ConsumptionCode, string shopcode)
        {
            // This overload and the ones below all read the same payment rows through Payments,
            // differing only in the code they are given.
            return Payments(ConsumptionCode, shopcode);
        }

        /// <summary>
        /// 补扣单的支付明细 (its payments are filed under the 补扣 code)
        /// </summary>
        public IList<ConsumptionForPayMatter> GetperformanceCompensationPayMatter(string BuKouCode, string shopcode)
        {
            return Payments(BuKouCode, shopcode);
        }

        /// <summary>
        /// 还款单的支付明细 (its payments are filed under the arrears ticket)
        /// </summary>
        public IList<ConsumptionForPayMatter> GetArrearageCurrentPayMatter(string ArrearageTicket, string shopcode)
        {
            return Payments(ArrearageTicket, shopcode);
        }

        public IList GetConsumptionPayMatterList(string ticketNum)
        {
            // A null shop means only the code selects rows.
            return (IList)Payments(ticketNum, null);
        }

        public ConsumptionForPayMatter GetConsumptionForPayMatter(string code)
        {
            // The payment with the lowest Id under the code.
            return Payments(code, null).FirstOrDefault();
        }

        public IList<ConsumptionForPayMatter> GetConsumptionForPayMatterNew(string code, string shopcode)
        {
            return Payments(code, shopcode);
        }

        /// <summary>
        /// 挂账：the part of the ticket left owing
        /// </summary>
        public IList<ConsumptionForPayMatter> GetConsumptionForPayMatterNewArr(string code, string shopcode)
        {
            // Keeps the payments whose PayTypeCode equals PayType.Arrearage.Code. The filtering
            // happens after all of the ticket's payments are loaded.
            return Payments(code, shopcode).Where(p => p.PayTypeCode == PayType.Arrearage.Code).ToList();
        }

        /// <summary>
        /// 充值单收到的钱：the payments other than from the card's stored value
        /// </summary>
        public IList<ConsumptionForPayMatter> GetConsumptionForPayMatterNewSubs(string code, string shopcode)
        {
            // Keeps the payments whose PayTypeCode differs from PayType.Cash.Code. This is the
            // complement of the set that getPayTypeCodeByConsumptionCode sums.
            return Payments(code, shopcode).Where(p => p.PayTypeCode != PayType.Cash.Code).ToList();
        }

        /// <summary>
        /// 消费单是否有欠款：true with the amount owing, else false with "0".
        /// </summary>
        public bool getPayTypeName(string consumptionCode, out string arrearageMoney)
        {
            // Reads the owing rows with a null shop.
            IList<ConsumptionForPayMatter> owing = GetConsumptionForPayMatterNewArr(consumptionCode, null);
            // With no owing rows, the sum is 0 and prints as "0". Trailing zeros are dropped, so
            // 12.50 becomes "12.5".
            arrearageMoney = owing.Sum(p => p.Money).ToString("0.##");
            // The result depends on whether any owing row exists, not on the amount, so a row of 0
            // still returns true.
            return owing.Count > 0;
        }

        /// <summary>
        /// 跨店消费单从会员卡储值中付的金额 (what the member's home shop takes off the card)
        /// </summary>
        public decimal getPayTypeCodeByConsumptionCode(string consumptionCode, string shopcode)
        {
            // Sums Money over the rows whose PayTypeCode equals PayType.Cash.Code. With no such
            // rows, the result is 0.
            return Payments(consumptionCode, shopcode).Where(p => p.PayTypeCode == PayType.Cash.Code).Sum(p => p.Money);
        }

        /// <summary>
        /// 跨店消费单的支付合计
        /// </summary>
        public decimal getPayTypeCodeByConsumptionCodeSum(string consumptionCode, string shopcode)
        {
            // Sums every payment of the ticket, whatever its type.
            return Payments(consumptionCode, shopcode).Sum(p => p.Money);
        }

        /// <summary>
        /// 充值单的金额 (0 when the code is no top-up)
        /// </summary>
        public decimal IsRecharge(string consumptionCode)
        {
            // Only lines typed 充值 add their Sales. Any other ticket, or an unknown code, gives 0.
            return TicketLines(consumptionCode, null).Where(c => c.ConsumptionType == "充值").Sum(c => c.Sales);
        }

        #endregion

        #region 提成与员工

        public IList<ConsumptionRoyalty> GetConsumptionRoyaltyModelList(string ticketNum)
        {
            // All commission rows of the ticket in any shop, ordered by Id.
            return Royalties(TicketRoyalty(ticketNum, null));
        }

        public IList GetConsumptionRoyaltyList(string ticketNum)
        {
            return (IList)Royalties(TicketRoyalty(ticketNum, null));
        }

        public IList GetConsumptionRoyaltyList(string ticketNum, string shopcode)
        {
            return (IList)Royalties(TicketRoyalty(ticketNum, shopcode));
        }

        /// <summary>
        /// 消费单某一行（序号、商品、类型）的提成
        /// </summary>
        public IList GetConsumptionRoyaltyList(string ticketNum, int consumptionOrder, string cGoodsCode, string ConsumptionType)
        {
            // Passes a null shop to the five-argument overload below.
            return GetConsumptionRoyaltyList(null, ticketNum, consumptionOrder, cGoodsCode, ConsumptionType);
        }

        public IList GetConsumptionRoyaltyList(string shopcode, string ticketNum, int consumptionOrder, string cGoodsCode, string ConsumptionType)
        {
            // The order number is compared as its decimal text, so 3 is matched against "3".
            return (IList)Royalties(TicketRoyalty(ticketNum, shopcode).And("r.ConsumptionOrder = :order", "order", consumptionOrder.ToString())
                .And("r.ConsumeGoodsCode = :goods", "goods", cGoodsCode).And("r.ConsumptionType = :type", "type", ConsumptionType));
        }

        public IList<ConsumptionRoyalty> LoadConsumptionRoyaltyList(string consumptionCode, string shopCode)
        {
            // Same query as GetConsumptionRoyaltyList with a shop, returned as a typed list.
            return Royalties(TicketRoyalty(consumptionCode, shopCode));
        }

        /// <summary>
        /// 会员某类消费的提成, optionally of one times card (the ticket line's goods code)
        /// </summary>
        public IList<ConsumptionRoyalty> LoadConsumptionRoyaltyList(string consumptionType, string memberCode, string ciKaNumber)
        {
            return LoadConsumptionRoyaltyListByShopCode(consumptionType, memberCode, ciKaNumber, null);
        }

        public IList<ConsumptionRoyalty> LoadConsumptionRoyaltyListByShopCode(string consumptionType, string memberCode, string ciKaNumber, string shopCode)
        {
            // A subquery of the codes of the member's lines, optionally only lines whose goods
            // code is the given times card.
            HqlFilter lines = new HqlFilter("select c.ConsumptionCode from ConsumptionInformation c where c.MemberCode = :member", "member", memberCode).And("c.ConsumeGoodsCode = :card", "card", ciKaNumber);
            // The subquery text is pasted into the outer query and its Args are passed along, so
            // its parameter names must not clash with type or shop. Validity here is judged on the
            // commission rows, not on the lines.
            return Royalties(new HqlFilter("from ConsumptionRoyalty r where r.ConsumptionCode in (" + lines.Text("") + ")" + Valid("r", "ConsumptionRoyalty"), lines.Args)
                .And("r.ConsumptionType = :type", "type", consumptionType).And("r.ShopCode = :shop", "shop", shopCode));
        }

        public ConsumptionRoyalty LoadRoyalty(string ConsumptionCode, string EmployeeCode, string shopcode)
        {
            // If the employee has several rows on the ticket, the one with the lowest Id is
            // returned.
            return Royalties(TicketRoyalty(ConsumptionCode, shopcode).And("r.EmployeeCode = :employee", "employee", EmployeeCode)).FirstOrDefault();
        }

        public ConsumptionRoyalty LoadRoyaltyConsumptionCode(string ConsumptionCode, string shopcode)
        {
            // The lowest-Id commission row of the ticket.
            return Royalties(TicketRoyalty(ConsumptionCode, shopcode)).FirstOrDefault();
        }

        /// <summary>
        /// 销售员：the ticket's, or the employee's, or both filters
        /// </summary>
        public IList<ConsumptionSaleEmployee> ConsumptionSaleEmployeeList(string employeeCode, string consumptionCode)
        {
            // "1 = 1" gives the optional conditions a where clause to attach to, even when neither
            // employee nor code is given.
            HqlFilter filter = new HqlFilter("from ConsumptionSaleEmployee e where 1 = 1").And("e.EmployeeCode = :employee", "employee", employeeCode).And("e.ConsumptionCode = :code", "code", consumptionCode);
            return Query<ConsumptionSaleEmployee>(filter.Text("order by e.Id"), filter.Args);
        }

        /// <summary>
        /// 开单员：(code, name) of the staff with commission on a ticket line
        /// </summary>
        public IList GetEmployeeList(string strConsumptionCode, string strConsumptionOrder, string shopcode)
        {
            // Distinct (EmployeeCode, EmployeeName) pairs returned as object[]. An employee listed
            // under two names appears twice.
            HqlFilter filter = new HqlFilter("select distinct r.EmployeeCode, r.EmployeeName from ConsumptionRoyalty r where r.ConsumptionCode = :code", "code", strConsumptionCode)
                .And("r.ConsumptionOrder = :order", "order", strConsumptionOrder).And("r.ShopCode = :shop", "shop", shopcode);
            return (IList)Query<object[]>(filter.Text("order by r.EmployeeCode"), filter.Args);
        }

        public IList GetArrearageEmployeeList(string strConsumptionCode, string shopcode)
        {
            // Passes a null order, so the list covers the whole ticket rather than one line.
            return GetEmployeeList(strConsumptionCode, null, shopcode);
        }

        /// <summary>
        /// 次卡服务员工：(code, name) of the staff who served a times-card ticket line
        /// </summary>
        public IList GetPOTimesCardServerEmployeeList(string strConsumptionCode, string strConsumptionOrder, string shopcode)
        {
            // The line's order is matched against ServiceStamp of the times-card service rows. The
            // pairs come back as object[], sorted by employee number.
            HqlFilter filter = new HqlFilter("select distinct s.EmployeeNum, s.EmployeeName from MemberTimesCardServiceMatter s where s.TicketNum = :code", "code", strConsumptionCode)
                .And("s.ServiceStamp = :order", "order", strConsumptionOrder).And("s.ShopCode = :shop", "shop", shopcode);
            return (IList)Query<object[]>(filter.Text("order by s.EmployeeNum"), filter.Args);
        }

        /// <summary>
        /// 沙龙业绩提成：every valid commission row, newest first
        /// </summary>
        public IList<ConsumptionRoyalty> GetELROLINRoyaltyInfo()
        {
            // "1 = 1" is there because Valid's text starts with " and ". Every shop and every date
            // is included.
            return Query<ConsumptionRoyalty>("from ConsumptionRoyalty r where 1 = 1" + Valid("r", "ConsumptionRoyalty") + " order by r.AddDate desc, r.Id desc");
        }

        public IList<RoyaltyKind> GetRoyaltykind(string shopCode)
        {
            // All commission kinds of one shop, ordered by Id.
            return Query<RoyaltyKind>("from RoyaltyKind where ShopCode = :shop order by Id", "shop", shopCode);
        }

        public IList<RoyaltyMatter> GetRoyaltyMatter(string shopCode)
        {
            // Sorted by Type, then StartMoney, then Id, so the rules of each type come in
            // ascending StartMoney.
            return Query<RoyaltyMatter>("from RoyaltyMatter where ShopCode = :shop order by Type, StartMoney, Id", "shop", shopCode);
        }

        /// <summary>
        /// 员工某月的总提成记录 (TheYear "2024", TheMonth "03")
        /// </summary>
        public IList<TotalRoyalty> GetTotalRoyalty(string month, string code, string year, string shopCode)
        {
            // Year and month are compared as exact strings, so "3" does not match a stored "03".
            HqlFilter filter = new HqlFilter("from TotalRoyalty t where t.TheYear = :year and t.TheMonth = :month", "year", year, "month", month)
                .And("t.EmployeeCode = :employee", "employee", code).And("t.ShopCode = :shop", "shop", shopCode);
            return Query<TotalRoyalty>(filter.Text("order by t.Id"), filter.Args);
        }

        #endregion

        #region 提成查询与合计

        /// <summary>
        /// Valid commission rows from start's day through end's day. bkType: null for every row,
        /// else "" for the ordinary rows only, or a 补扣 kind for the rows of that kind only; box:
        /// null, or goods rows of box goods (true) or of other goods (false).
        /// </summary>
        private IList<ConsumptionRoyalty> SearchRoyalty(DateTime start, DateTime end, string type, string employeeCode, string shopCode, string bkType, bool? box)
        {
            // Whole days, both ends included, as in LinesBetween, but on AddDate. Only valid
            // tickets' commission rows are kept.
            HqlFilter filter = new HqlFilter("from ConsumptionRoyalty r where r.AddDate >= :start and r.AddDate < :end" + Valid("r", "ConsumptionRoyalty"), "start", start.Date, "end", end.Date.AddDays(1))
                .And("r.ConsumptionType = :type", "type", type).And("r.EmployeeCode = :employee", "employee", employeeCode).And("r.ShopCode = :shop", "shop", shopCode);
            if (bkType != null)
            {
                // A non-empty bkType keeps names that start with it. An empty bkType keeps names
                // without 补扣. The "is null" test is needed because a null name makes "not like"
                // unknown in SQL, which would drop rows that have no name.
                filter = bkType.Length > 0 ? filter.And("r.ConsumptionName like :bk", "bk", bkType + "%")
                    : filter.And("(r.ConsumptionName is null or r.ConsumptionName not like :bk)", "bk", "%补扣%");
            }
            if (box != null)
            {
                // Either form forces ConsumptionType to 商品. true keeps goods marked IsBox, and
                // false keeps goods that are not.
                filter = filter.And("r.ConsumptionType = :goods and r.ConsumeGoodsCode " + (box.Value ? "" : "not ") + "in (select g.Code from GoodsInfo g where g.IsBox = true)", "goods", "商品");
            }
            return Royalties(filter);
        }

        /// <summary>
        /// The ordinary rows together with those of the 补扣 kind bkType (none when it is empty), by Id.
        /// </summary>
        private IList<ConsumptionRoyalty> SearchRoyaltyAndKind(DateTime start, DateTime end, string type, string employeeCode, string shopCode, string bkType, bool? box)
        {
            // Two separate queries: the ordinary rows first, then the rows of the given kind.
            IEnumerable<ConsumptionRoyalty> rows = SearchRoyalty(start, end, type, employeeCode, shopCode, "", box);
            if (!string.IsNullOrEmpty(bkType))
            {
                rows = rows.Concat(SearchRoyalty(start, end, type, employeeCode, shopCode, bkType, box));
            }
            // Sorting by Id merges the two result sets into one Id order.
            return rows.OrderBy(r => r.Id).ToList();
        }

        public IList<ConsumptionRoyalty> SearchConsumptionRoyalty(DateTime start, DateTime end, string type, string employeeCode)
        {
            // A null bkType applies no 补扣 test, so ordinary and 补扣 rows both come back.
            return SearchRoyalty(start, end, type, employeeCode, null, null, null);
        }

        public IList<ConsumptionRoyalty> SearchConsumptionRoyaltyAPP(DateTime start, DateTime end, string type, string employeeCode)
        {
            // Same query as SearchConsumptionRoyalty with four arguments.
            return SearchRoyalty(start, end, type, employeeCode, null, null, null);
        }

        /// <summary>
        /// isBK: the rows of the 补扣 kind BKType; else the ordinary rows.
        /// </summary>
        public IList<ConsumptionRoyalty> SearchConsumptionRoyalty(DateTime start, DateTime end, string type, string employeeCode, string shopCode, string BKType, bool isBK)
        {
            // isBK false gives the ordinary rows. isBK true with an empty BKType also gives the
            // ordinary rows, while isBK true with a null BKType skips the 补扣 test and gives every
            // row.
            return SearchRoyalty(start, end, type, employeeCode, shopCode, isBK ? BKType : "", null);
        }

        /// <summary>
        /// The ordinary rows together with those of the 补扣 kind BKType.
        /// </summary>
        public IList<ConsumptionRoyalty> SearchConsumptionRoyaltyAPP(DateTime start, DateTime end, string type, string employeeCode, string shopCode, string BKType)
        {
            return SearchRoyaltyAndKind(start, end, type, employeeCode, shopCode, BKType, null);
        }

        /// <summary>
        /// 套盒：goods rows of box goods
        /// </summary>
        public IList<ConsumptionRoyalty> SearchConsumptionRoyaltyTH(DateTime start, DateTime end, string type, string employeeCode, string shopCode, string BKType, bool isBK)
        {
            // Like the SearchConsumptionRoyalty overload with isBK, but only goods rows of box
            // goods.
            return SearchRoyalty(start, end, type, employeeCode, shopCode, isBK ? BKType : "", true);
        }

        public IList<ConsumptionRoyalty> SearchConsumptionRoyaltyTHAPP(DateTime start, DateTime end, string type, string employeeCode, string shopCode, string BKType)
        {
            // Ordinary box-goods rows plus box-goods rows of the BKType kind.
            return SearchRoyaltyAndKind(start, end, type, employeeCode, shopCode, BKType, true);
        }

        /// <summary>
        /// 商品：goods rows of goods that are no box
        /// </summary>
        public IList<ConsumptionRoyalty> SearchConsumptionRoyaltySP(DateTime start, DateTime end, string type, string employeeCode, string shopCode, string BKType, bool isBK)
        {
            // Like the SearchConsumptionRoyalty overload with isBK, but only goods rows of goods
            // that are not boxes.
            return SearchRoyalty(start, end, type, employeeCode, shopCode, isBK ? BKType : "", false);
        }

        public IList<ConsumptionRoyalty> SearchConsumptionRoyaltySPAPP(DateTime start, DateTime end, string type, string employeeCode, string shopCode, string BKType)
        {
            // Ordinary rows of goods that are not boxes, plus such rows of the BKType kind.
            return SearchRoyaltyAndKind(start, end, type, employeeCode, shopCode, BKType, false);
        }

        /// <summary>
        /// 提成加减：the rows of the 补扣 kind BKType
        /// </summary>
        public IList<ConsumptionRoyalty> SearchConsumptionRoyalty_RoyaltyAddAndSub(DateTime start, DateTime end, string BKType, string employeeCode)
        {
            // ?? "" turns a null kind into the ordinary-rows filter, so a null BKType returns rows
            // without 补扣 rather than every row.
            return SearchRoyalty(start, end, null, employeeCode, null, BKType ?? "", null);
        }

        public IList<ConsumptionRoyalty> SearchConsumptionRoyalty_RoyaltyAddAndSubAPP(DateTime start, DateTime end, string BKType, string employeeCode)
        {
            return SearchConsumptionRoyalty_RoyaltyAddAndSub(start, end, BKType, employeeCode);
        }

        /// <summary>
        /// This overload takes employeeCode before BKType, the reverse of the four-argument form.
        /// Both parameters are strings, so swapped arguments still compile.
        /// </summary>
        public IList<ConsumptionRoyalty> SearchConsumptionRoyalty_RoyaltyAddAndSub(DateTime start, DateTime end, string employeeCode, string BKType, string shopCode)
        {
            // The same null handling as above, with an added shop filter.
            return SearchRoyalty(start, end, null, employeeCode, shopCode, BKType ?? "", null);
        }

        public IList<ConsumptionRoyalty> SearchConsumptionRoyalty_RoyaltyAddAndSubAPP(DateTime start, DateTime end, string employeeCode, string BKType, string shopCode)
        {
            return SearchConsumptionRoyalty_RoyaltyAddAndSub(start, end, employeeCode, BKType, shopCode);
        }

        /// <summary>
        /// Commission money of the rows added in [start, end), of one consumption type and employee
        /// when given; a cancelled ticket's mirror rows take it back.
        /// </summary>
        private decimal RoyaltySum(DateTime start, DateTime end, string[] types, string employeeCode, string shopCode)
        {
            // No validity test is applied here, so mirror rows are summed too. The bounds are used
            // as given, start included and end excluded. A null types array or employee code
            // leaves that condition out of every caller below.
            HqlFilter filter = new HqlFilter("select sum(r.MoneyOfRoyalty) from ConsumptionRoyalty r where r.AddDate >= :start and r.AddDate < :end", "start", start, "end", end)
                .And("r.ConsumptionType in (:types)", "types", types).And("r.EmployeeCode = :employee", "employee", employeeCode).And("r.ShopCode = :shop", "shop", shopCode);
            // sum over no rows yields null, which becomes 0.
            return Query<decimal?>(filter.Text(""), filter.Args)[0] ?? 0;
        }

        private decimal MonthRoyalty(string month, string code, string year, string shopCode, params string[] types)
        {
            // Year and month are parsed with int.Parse, so "03" gives 3. Unreadable text throws
            // FormatException, and a month outside 1 to 12 throws from the DateTime constructor.
            DateTime first = new DateTime(int.Parse(year), int.Parse(month), 1);
            return RoyaltySum(first, first.AddMonths(1), types, code, shopCode);
        }

        public decimal GetRoyaltyTotalOfSingle(DateTime start, DateTime end)
        {
            // Whole days: the end date moves to the next midnight.
            return RoyaltySum(start.Date, end.Date.AddDays(1), null, null, null);
        }

        public decimal GetLaatRoyalty(DateTime startTime, DateTime endTime)
        {
            // Unlike GetRoyaltyTotalOfSingle, the times pass through unchanged. Rows added at
            // exactly endTime are excluded.
            return RoyaltySum(startTime, endTime, null, null, null);
        }

        public decimal GetRoyaltyTotalOfSegment(int year, int month)
        {
            // From the first of the month to the first of the next month, excluded.
            return RoyaltySum(new DateTime(year, month, 1), new DateTime(year, month, 1).AddMonths(1), null, null, null);
        }

        /// <summary>
        /// 员工从起始月到结束月（含）的提成合计
        /// </summary>
        public decimal GetRoyaltyTotalOfSegment1(int startYear, int startMonth, int endYear, int endMonth, string employeeCode)
        {
            return GetRoyaltyTotalOfSegment1(startYear, startMonth, endYear, endMonth, employeeCode, null);
        }

        public decimal GetRoyaltyTotalOfSegment1(int startYear, int startMonth, int endYear, int endMonth, string employeeCode, string shopCode)
        {
            // From the first of the start month to the first of the month after the end month. For
            // example, month 11 through month 2 of the next year gives four months. An end month
            // before the start month gives an empty range and 0.
            return RoyaltySum(new DateTime(startYear, startMonth, 1), new DateTime(endYear, endMonth, 1).AddMonths(1), null, employeeCode, shopCode);
        }

        /// <summary>
        /// 项目提成 (items and times-card services) of an employee in a month
        /// </summary>
        public decimal GetRoyaltyUnit(string month, string code, string year)
        {
            // Two types are summed together in one query.
            return MonthRoyalty(month, code, year, null, "项目", "次卡服务");
        }

        public decimal GetRoyaltyUnit(string month, string code, string year, string shopCode)
        {
            return MonthRoyalty(month, code, year, shopCode, "项目", "次卡服务");
        }

        public decimal GetRoyaltySaleGoods(string month, string code, string year)
        {
            // Only rows typed 商品 count.
            return MonthRoyalty(month, code, year, null, "商品");
        }

        public decimal GetRoyaltySaleGoods(string month, string code, string year, string shopCode)
        {
            return MonthRoyalty(month, code, year, shopCode, "商品");
        }

        public decimal GetRoyaltyTimesCard(string month, string code, string year)
        {
            // Only rows typed 办次卡 count.
            return MonthRoyalty(month, code, year, null, "办次卡");
        }

        public decimal GetRoyaltyTimesCard(string month, string code, string year, string shopCode)
        {
            return MonthRoyalty(month, code, year, shopCode, "办次卡");
        }

        public decimal GetRoyaltySaving(string month, string code, string year)
        {
            // Only rows typed 充值 count.
            return MonthRoyalty(month, code, year, null, "充值");
        }

        public decimal GetRoyaltySaving(string month, string code, string year, string shopCode)
        {
            return MonthRoyalty(month, code, year, shopCode, "充值");
        }

        public decimal GetMemberCardRoyalty(string month, string code, string year)
        {
            // Only rows typed 办会员卡 count.
            return MonthRoyalty(month, code, year, null, "办会员卡");
        }

        public decimal GetMemberCardRoyalty(string month, string code, string year, string shopCode)
        {
            return MonthRoyalty(month, code, year, shopCode, "办会员卡");
        }

        #endregion

        /// <summary>
        /// 跨店消费单号对照：the local code of another shop's ticket
        /// </summary>
        public CrossConsumptionCode LoadCrossConsumptionCode(string ConsumptionCode, string shopcode)
        {
            // If several rows match code and shop, the one with the highest Id is returned.
            return QueryFirst<CrossConsumptionCode>("from CrossConsumptionCode where ConsumptionCode = :code and ShopCode = :shop order by Id desc", "code", ConsumptionCode, "shop", shopcode);
        }
    }
}
