/*
 * Supplies a service performance run with its inputs and stores its outputs. Ticket codes for a
 * period come from TicketCodes, ArrearsCodes or GetServiceCode. For each ticket, Lines or
 * ArrearsLines give the lines of one kind with Sales as a fraction of the ticket, and RoyaltyParts
 * and GetServiceMatter give the credited employees. The card, item and goods lookups complete the
 * picture. Results are written with SaveResult and SaveEarningResult and later summed per employee
 * and category code. Their amounts are stored as text and parsed by Amount, and text dates become
 * a half-open range through From and Until.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using XManager.Model;
using XManager.Model.EmployeeServicePerformanceEarningTotal;

namespace XManager.DAL
{
    /// <summary>
    /// 服务业绩数据访问：the performance categories, the ticket parts a performance run reads and its
    /// stored results. A ticket's lines of one kind (ConsumptionType 商品, 项目, 套盒, 充值, 办次卡,
    /// 办会员卡) come back as parts whose Sales is the line's share of the ticket total; goods, items
    /// and boxes only when the category covers them (SaleAndServiceCulationContainItems of the
    /// category code, 销售 or 服务, by kind). An arrears repayment ticket ("qk…") is read from its
    /// commission rows, one part per line repaid, dated by AddDate. Dates given as text cover whole
    /// days, both ends included; cancelled tickets and their mirrors ("…-") are left out.
    /// </summary>
    public class ServicePerformanceDAL : DALBase
    {
        private const string Sale = "销售";
        private const string Service = "服务";
        /// <summary>
        /// Only these three kinds are limited to the items a category covers. 充值 and the card kinds
        /// are taken whole.
        /// </summary>
        private static readonly string[] CoveredKinds = { "商品", "项目", "套盒" };
        /// <summary>
        /// A subquery of covered item codes. It binds :kind and :shop from the enclosing query, so
        /// both must be set there too, and a null :shop matches every shop. Deleted cover entries
        /// are ignored.
        /// </summary>
        private const string CoveredItems = "select i.ItemCode from SaleAndServiceCulationContainItems i where i.Code = :calculation and i.Type = :type and i.Item = :kind and i.DeleteState = false and (i.ShopCode = :shop or :shop is null)";

        private static string Blank(string value)
        {
            // Turns an empty shop code into null, so the "(... = :shop or :shop is null)"
            // conditions treat it as any shop.
            return string.IsNullOrEmpty(value) ? null : value;
        }

        internal static DateTime From(string date)
        {
            // DateTime.Parse uses the current culture and throws FormatException on text it cannot
            // read. The time part is dropped.
            return DateTime.Parse(date).Date;
        }

        internal static DateTime Until(string date)
        {
            // Returns the midnight after the end day, for use with <. A line timed at 23:59 on the
            // end day falls below it and is counted; the next day's midnight is not.
            return DateTime.Parse(date).Date.AddDays(1);
        }

        /// <summary>
        /// A quoted SQL list such as "'A01','B02'" (or "''") as its values.
        /// </summary>
        internal static List<string> Unquote(string list)
        {
            // Example: "'A01','B02'" gives A01 and B02, and "'a''b'" gives a'b. An unquoted value
            // is kept as written after trimming, and null gives a list with one empty entry.
            return (list ?? "").Split(',').Select(s => s.Trim()).Select(s => s.Length >= 2 && s[0] == '\'' && s[s.Length - 1] == '\'' ? s.Substring(1, s.Length - 2).Replace("''", "'") : s).ToList();
        }

        internal static decimal Amount(string text)
        {
            decimal value;
            // Text that does not parse, including null, counts as 0, so a bad row lowers a sum
            // instead of failing it. Parsing uses the current culture.
            return decimal.TryParse(text, out value) ? value : 0;
        }

        /// <summary>
        /// Codes of valid tickets with lines of the kind in the period, where the employee (and
        /// position) has a commission row, when given.
        /// </summary>
        internal IList TicketCodes(string kind, string start, string end, string employee, string position, string shop)
        {
            // Distinct is needed because one ticket has many lines of a kind.
            // ConsumptionInfoDAL.ValidLine is appended to keep only valid lines.
            HqlFilter filter = new HqlFilter("select distinct c.ConsumptionCode from ConsumptionInformation c where c.ConsumptionType = :kind and c.ConsumptionDate >= :start and c.ConsumptionDate < :end" + ConsumptionInfoDAL.ValidLine,
                "kind", kind, "start", From(start), "end", Until(end)).And("c.ShopCode = :shop", "shop", shop);
            return Query<string>(WithEmployee(filter, "c", employee, position).Text("order by c.ConsumptionCode"), filter.Args).ToList();
        }

        /// <summary>
        /// Codes of valid arrears repayment tickets of the period repaying lines of the kind.
        /// </summary>
        internal IList ArrearsCodes(string kind, string start, string end, string employee, string position, string shop)
        {
            // Repayment tickets are found among commission rows whose code starts with qk, dated
            // by AddDate. Their ConsumptionType names the kind of the line repaid, not the ticket.
            HqlFilter filter = new HqlFilter("select distinct r.ConsumptionCode from ConsumptionRoyalty r where r.ConsumptionCode like 'qk%' and r.ConsumptionType = :kind and r.AddDate >= :start and r.AddDate < :end" + ConsumptionInfoDAL.Valid("r", "ConsumptionRoyalty"),
                "kind", kind, "start", From(start), "end", Until(end)).And("r.ShopCode = :shop", "shop", shop);
            return Query<string>(WithEmployee(filter, "r", employee, position).Text("order by r.ConsumptionCode"), filter.Args).ToList();
        }

        private static HqlFilter WithEmployee(HqlFilter filter, string alias, string employee, string position)
        {
            // The two exists tests are independent. An employee on one commission row and a
            // position on another row of the same ticket still qualify; they need not be the same
            // row.
            return filter.And("exists (from ConsumptionRoyalty e where e.ConsumptionCode = " + alias + ".ConsumptionCode and e.EmployeeCode = :employee)", "employee", employee)
                .And("exists (from ConsumptionRoyalty j where j.ConsumptionCode = " + alias + ".ConsumptionCode and j.JobCode = :position)", "position", position);
        }

        /// <summary>
        /// A ticket's lines of one kind with their share of the ticket's total (none when it is 0).
        /// </summary>
        internal IList<CompumptionPart> Lines(string code, string kind, string calculation, string type, string shop)
        {
            string hql = "from ConsumptionInformation c where c.ConsumptionCode = :code and c.ConsumptionType = :kind and (c.ShopCode = :shop or :shop is null)";
            List<object> args = new List<object> { "code", code, "kind", kind, "shop", Blank(shop) };
            // For covered kinds, the line's goods code must appear in the category's cover list
            // for the given side (销售 or 服务).
            if (CoveredKinds.Contains(kind))
            {
                hql += " and c.ConsumeGoodsCode in (" + CoveredItems + ")";
                // The subquery reuses the kind and shop already bound for the outer query, so only
                // the category code and the side are added.
                args.AddRange(new object[] { "calculation", calculation ?? "", "type", type });
            }
            IList<ConsumptionInformation> lines = Query<ConsumptionInformation>(hql + " order by c.Id", args.ToArray());
            // The total covers every line on the ticket, of all kinds. On a ticket with a 60 商品
            // line and a 40 项目 line, the 商品 part gets Sales 0.6. The sum query is skipped when no
            // line matched, and a null sum counts as 0.
            decimal total = lines.Count == 0 ? 0 : Query<decimal?>("select sum(c.Sales) from ConsumptionInformation c where c.ConsumptionCode = :code and (c.ShopCode = :shop or :shop is null)", "code", code, "shop", Blank(shop))[0] ?? 0;
            // A zero total returns an empty list instead of dividing by zero. Price keeps the line
            // amount, and Number is formatted with no decimals.
            return total == 0 ? new List<CompumptionPart>() : lines.Select(c => new CompumptionPart
            {
                ConsumptionCode = c.ConsumptionCode, ConsumeGoodsCode = c.ConsumeGoodsCode, ConsumeGoodsName = c.ConsumeGoodsName, ConsumptionOrder = c.ConsumptionOrder,
                MemberCardCode = c.MemberCardCode ?? "", Sales = c.Sales / total, Price = c.Sales, Number = c.Number.ToString("0"), Addtime = c.ConsumptionDate,
            }).ToList();
        }

        /// <summary>
        /// The lines of the kind an arrears repayment ticket repays, from its commission rows, with
        /// their share of all lines it repays.
        /// </summary>
        internal IList<CompumptionPart> ArrearsLines(string code, string kind, string calculation, string type, string shop)
        {
            IList<ConsumptionRoyalty> rows = Query<ConsumptionRoyalty>("from ConsumptionRoyalty r where r.ConsumptionCode = :code and (r.ShopCode = :shop or :shop is null) order by r.Id", "code", code, "shop", Blank(shop));
            // A repaid line has one commission row per credited employee. Grouping by goods code
            // and line order keeps the lowest-Id row of each group, so each line counts once.
            List<ConsumptionRoyalty> lines = rows.GroupBy(r => new { r.ConsumeGoodsCode, r.ConsumptionOrder }).Select(g => g.First()).ToList();
            // The total spans every repaid line of all kinds, before the kind filter. Lines of 100
            // 商品 and 300 项目 make the 商品 share 0.25.
            decimal total = lines.Sum(r => r.Price);
            HashSet<string> covered = null;
            if (CoveredKinds.Contains(kind))
            {
                // The cover list is loaded once into a set for the filter below. For other kinds,
                // covered stays null and every line of the kind passes.
                covered = new HashSet<string>(Query<string>(CoveredItems, "calculation", calculation ?? "", "type", type, "kind", kind, "shop", Blank(shop)));
            }
            // A zero total gives an empty list. Each part's share and Price come from the
            // commission row's Price, Number is always "1" and the member card is blank.
            return total == 0 ? new List<CompumptionPart>() : lines.Where(r => r.ConsumptionType == kind && (covered == null || covered.Contains(r.ConsumeGoodsCode))).Select(r => new CompumptionPart
            {
                ConsumptionCode = r.ConsumptionCode, ConsumeGoodsCode = r.ConsumeGoodsCode, ConsumeGoodsName = r.ConsumptionName, ConsumptionOrder = r.ConsumptionOrder,
                MemberCardCode = "", Sales = r.Price / total, Price = r.Price, Number = "1", Addtime = r.AddDate,
            }).ToList();
        }

        internal IList<ConsumptionRoyaltPart> RoyaltyParts(string code, string shop, params string[] kinds)
        {
            // An empty kinds array is bound as null rather than as an empty list.
            HqlFilter filter = new HqlFilter("from ConsumptionRoyalty r where r.ConsumptionCode = :code", "code", code).And("r.ShopCode = :shop", "shop", shop).And("r.ConsumptionType in (:kinds)", "kinds", kinds.Length == 0 ? null : kinds);
            // TurnOrAppoint 1 maps to 点排, and any other value, including 0, maps to 轮排.
            return Query<ConsumptionRoyalty>(filter.Text("order by r.Id"), filter.Args)
                .Select(r => new ConsumptionRoyaltPart { ConsumeGoodsCode = r.ConsumeGoodsCode, ConsumptionOrder = r.ConsumptionOrder, EmployeeCode = r.EmployeeCode, IsAppoint = r.TurnOrAppoint == 1 ? "点排" : "轮排" }).ToList();
        }

        #region 业绩类别

        public IList<ServicePerformance> GetServicePerformance()
        {
            return Query<ServicePerformance>("from ServicePerformance p order by p.Code, p.Id");
        }

        public ServicePerformance GetServicePerformanceByCode(string code)
        {
            // When several rows share a code, the lowest Id is returned.
            return QueryFirst<ServicePerformance>("from ServicePerformance p where p.Code = :code order by p.Id", "code", code);
        }

        public ServicePerformance GetServicePerformanceByName(string name)
        {
            return QueryFirst<ServicePerformance>("from ServicePerformance p where p.Name = :name order by p.Id", "name", name);
        }

        #endregion

        #region 单据

        /// <summary>
        /// 消费单：tickets with service (项目) lines.
        /// </summary>
        public IList GetConsumptionCode(string startDate, string endData, string employeecode)
        {
            return TicketCodes("项目", startDate, endData, employeecode, null, null);
        }

        /// <summary>
        /// 次卡、套盒服务单：tickets of the period's times-card and box services (by the employee).
        /// </summary>
        public IList GetServiceCode(string startData, string endDate, string employeecode)
        {
            // Times-card services are dated by ServiceTime. A ticket number ending in "-" is a
            // mirror and is left out.
            HqlFilter filter = new HqlFilter("select distinct m.TicketNum from MemberTimesCardServiceMatter m where m.ServiceTime >= :start and m.ServiceTime < :end and m.TicketNum not like '%-'", "start", From(startData), "end", Until(endDate))
                .And("m.EmployeeNum = :employee", "employee", employeecode);
            return Query<string>(filter.Text("order by m.TicketNum"), filter.Args).ToList();
        }

        public IList GetConsumptionInfo(string consumptioncode, string unitCode)
        {
            return Query<ConsumptionInformation>("from ConsumptionInformation c where c.ConsumptionCode = :code and c.ConsumeGoodsCode = :unit order by c.Id", "code", consumptioncode, "unit", unitCode).ToList();
        }

        public IList GetConsumptionUnitInfo(string consumptioncode, string unitCode, string consumptionorder)
        {
            return Query<ConsumptionInformation>("from ConsumptionInformation c where c.ConsumptionCode = :code and c.ConsumeGoodsCode = :unit and c.ConsumptionOrder = :order order by c.Id", "code", consumptioncode, "unit", unitCode, "order", consumptionorder).ToList();
        }

        public decimal GetSales(string consumptioncode, string unitCode, string consumptionorder)
        {
            // Sums Sales over the matching lines, giving 0 when none match.
            return GetConsumptionUnitInfo(consumptioncode, unitCode, consumptionorder).Cast<ConsumptionInformation>().Sum(c => c.Sales);
        }

        public IList<ConsumptioniPayTypePart> GetSaleConsumptioniPayTypePart(string consumptioncode, string ShopCode)
        {
            HqlFilter filter = new HqlFilter("from ConsumptionForPayMatter p where p.ConsumptionCode = :code", "code", consumptioncode).And("p.ShopCode = :shop", "shop", ShopCode);
            return Query<ConsumptionForPayMatter>(filter.Text("order by p.Id"), filter.Args).Select(p => new ConsumptioniPayTypePart { PayTypeCode = p.PayTypeCode, PayTypeName = p.PayTypeName, Money = p.Money }).ToList();
        }

        public IList<ConsumptioniPayTypePart> GetConsumptioniPayTypePart(string consumptioncode)
        {
            // Passes null as the shop.
            return GetSaleConsumptioniPayTypePart(consumptioncode, null);
        }

        public IList GetPayMoney(string consumptioncode)
        {
            // Raw SQL against the table. Each result row holds the three selected columns rather
            // than a mapped entity.
            return QuerySQL("select paytypecode, paytypename, money from tbConsumptionForPayMatter where consumptioncode = :code order by Id", "code", consumptioncode);
        }

        public IList GetServiceEmployee(string consumptioncode, string consumegoodscode)
        {
            // One code is returned per commission row, so an employee credited twice on the goods
            // appears twice.
            return Query<string>("select r.EmployeeCode from ConsumptionRoyalty r where r.ConsumptionCode = :code and r.ConsumeGoodsCode = :goods order by r.Id", "code", consumptioncode, "goods", consumegoodscode).ToList();
        }

        #endregion

        #region 提成人员

        /// <summary>
        /// 项目销售的提成人员：those credited on the ticket's service (项目) lines.
        /// </summary>
        public IList<ConsumptionRoyaltPart> GetUnitSaleConsumptionRoyaltPart(string consumptioncode, string ShopCode)
        {
            return RoyaltyParts(consumptioncode, ShopCode, "项目");
        }

        public IList<ConsumptionRoyaltPart> GetSaleConsumptionRoyaltPart(string consumptioncode, string ShopCode)
        {
            // With no kinds given, commission rows of every kind on the ticket are requested.
            return RoyaltyParts(consumptioncode, ShopCode);
        }

        /// <summary>
        /// 还欠款的提成人员：those credited on the repayment ticket for lines of the kind customType.
        /// </summary>
        public IList<ConsumptionRoyaltPart> GetSaleArrearsRoyaltPart(string consumptioncode, string customType, string ShopCode)
        {
            return RoyaltyParts(consumptioncode, ShopCode, customType);
        }

        public IList<ConsumptionRoyaltPart> GetConsumptionRoyaltPart(string consumptioncode, string ShopCode)
        {
            return RoyaltyParts(consumptioncode, ShopCode, "项目");
        }

        public IList<ConsumptionRoyaltPart> GetFillSaleConsumptionRoyaltPart(string consumptioncode)
        {
            // Recharge commission rows, passed no shop code.
            return RoyaltyParts(consumptioncode, null, "充值");
        }

        #endregion

        #region 消费内容

        public IList<CompumptionPart> GetGoods(string consumptioncode, string customType, string ShopCode)
        {
            // customType is the performance category code matched against the cover list. Goods
            // are always checked against the 销售 side.
            return Lines(consumptioncode, "商品", customType, Sale, ShopCode);
        }

        public IList<CompumptionPart> GetBox(string consumptioncode, string customType, string ShopCode)
        {
            return Lines(consumptioncode, "套盒", customType, Sale, ShopCode);
        }

        public IList<CompumptionPart> GetUnit(string consumptioncode, string customType, string ShopCode)
        {
            return Lines(consumptioncode, "项目", customType, Sale, ShopCode);
        }

        public IList<CompumptionPart> GetServiceUnit(string consumptioncode, string customType, string ShopCode)
        {
            // Same kind as GetUnit, but checked against the category's 服务 cover list.
            return Lines(consumptioncode, "项目", customType, Service, ShopCode);
        }

        public IList<CompumptionPart> GetMemberCard(string consumptioncode, string customType, string ShopCode)
        {
            // Card kinds are not in CoveredKinds, so customType has no effect and every such line
            // of the ticket is returned.
            return Lines(consumptioncode, "办会员卡", customType, Sale, ShopCode);
        }

        public IList<CompumptionPart> GetTimeCard(string consumptioncode, string customType, string ShopCode)
        {
            return Lines(consumptioncode, "办次卡", customType, Sale, ShopCode);
        }

        public IList<CompumptionPart> GetRecharge(string consumptioncode, string customType, string ShopCode)
        {
            return Lines(consumptioncode, "充值", customType, Sale, ShopCode);
        }

        public IList<CompumptionPart> GetArrearsGoods(string consumptioncode, string customType, string ShopCode)
        {
            return ArrearsLines(consumptioncode, "商品", customType, Sale, ShopCode);
        }

        public IList<CompumptionPart> GetArrearsBox(string consumptioncode, string customType, string ShopCode)
        {
            return ArrearsLines(consumptioncode, "套盒", customType, Sale, ShopCode);
        }

        public IList<CompumptionPart> GetArrearsFillCard(string consumptioncode, string customType, string ShopCode)
        {
            return ArrearsLines(consumptioncode, "充值", customType, Sale, ShopCode);
        }

        public IList<CompumptionPart> GetArrearsTimesCard(string consumptioncode, string customType, string ShopCode)
        {
            return ArrearsLines(consumptioncode, "办次卡", customType, Sale, ShopCode);
        }

        public IList<CompumptionPart> GetArrearsMemberCard(string consumptioncode, string customType, string ShopCode)
        {
            return ArrearsLines(consumptioncode, "办会员卡", customType, Sale, ShopCode);
        }

        public IList<CompumptionPart> GetArrearsUnit(string consumptioncode, string customType, string ShopCode)
        {
            return ArrearsLines(consumptioncode, "项目", customType, Sale, ShopCode);
        }

        public IList<CompumptionPart> GetServiceArrearsUnit(string consumptioncode, string customType, string ShopCode)
        {
            // Repaid service items are checked against the category's 服务 cover list.
            return ArrearsLines(consumptioncode, "项目", customType, Service, ShopCode);
        }

        /// <summary>
        /// 次卡、套盒服务：the ticket's services of items the category covers (点排 when appointed).
        /// </summary>
        public IList<ServiceMatterPart> GetServiceMatter(string consumptioncode, string serviceperformance, string shopcode)
        {
            // Matters are limited to items the category covers on the 服务 side. Unlike
            // CoveredItems, the subquery has no shop condition, so any shop's cover entries count.
            HqlFilter filter = new HqlFilter("from MemberTimesCardServiceMatter m where m.TicketNum = :code and m.UnitCode in (select i.ItemCode from SaleAndServiceCulationContainItems i where i.Code = :calculation and i.Type = '服务' and i.DeleteState = false)",
                "code", consumptioncode, "calculation", serviceperformance ?? "").And("m.ShopCode = :shop", "shop", shopcode);
            // Ordered by ServiceStamp, so services come in time order. IsAppoint "1" maps to 点排,
            // and anything else to 轮排.
            return Query<MemberTimesCardServiceMatter>(filter.Text("order by m.ServiceStamp, m.Id"), filter.Args).Select(m => new ServiceMatterPart
            {
                TicketNum = m.TicketNum, ServiceStamp = m.ServiceStamp, TimeCardCode = m.TimesCardCode, EmployeeCode = m.EmployeeNum, UnitCode = m.UnitCode, IsAppoint = m.IsAppoint == "1" ? "点排" : "轮排",
            }).ToList();
        }

        #endregion

        #region 卡、项目、商品

        /// <summary>
        /// 次卡 (none when deleted).
        /// </summary>
        public MemberTimesCard GetMemberTimesCard(string cardCode)
        {
            // Deleted cards are excluded. Among several active rows of one code, the lowest Id is
            // returned.
            return QueryFirst<MemberTimesCard>("from MemberTimesCard t where t.Code = :code and t.DeleteState = false order by t.Id", "code", cardCode);
        }

        public IList<MemberTimesCardItem> GetMemberTimesCardItem(string cardCode)
        {
            return Query<MemberTimesCardItem>("from MemberTimesCardItem i where i.TimesCardCode = :code and i.DeleteState = false order by i.Id", "code", cardCode);
        }

        /// <summary>
        /// 项目 (none when deleted).
        /// </summary>
        public UnitInfo GetUnitInfo(string code, string ShopCode)
        {
            // A blank shop code searches every shop.
            return QueryFirst<UnitInfo>("from UnitInfo u where u.Code = :code and u.DeleteState = false and (u.ShopCode = :shop or :shop is null) order by u.Id", "code", code, "shop", Blank(ShopCode));
        }

        public UnitInfo GetUnitInfo(string code)
        {
            return GetUnitInfo(code, null);
        }

        /// <summary>
        /// 商品或套盒 (none when deleted).
        /// </summary>
        public GoodsInfo GetGoodsInfo(string code, string ShopCode)
        {
            return QueryFirst<GoodsInfo>("from GoodsInfo g where g.Code = :code and g.DeleteState = false and (g.ShopCode = :shop or :shop is null) order by g.Id", "code", code, "shop", Blank(ShopCode));
        }

        public GoodsInfo GetGoodsInfo(string code)
        {
            return GetGoodsInfo(code, null);
        }

        /// <summary>
        /// 定制次卡：the first matter of the card type.
        /// </summary>
        public CustomizationTimesCardMatter GetCustomizationTimesCardMatter(string code)
        {
            // Only the lowest-Id matter of the card type is returned.
            return QueryFirst<CustomizationTimesCardMatter>("from CustomizationTimesCardMatter m where m.TimesCardCode = :code order by m.Id", "code", code);
        }

        #endregion

        #region 业绩与提成结果

        /// <summary>
        /// Clears the stored service performance rows.
        /// </summary>
        public void TruncateTabel()
        {
            // Deletes with no condition, so every category and employee is cleared.
            Execute("delete from PerformanceResult");
        }

        /// <summary>
        /// Clears the stored service commission rows.
        /// </summary>
        public void TruncateTabel1()
        {
            Execute("delete from EarningResult");
        }

        public IList<PerformanceResult> GetPerforMance()
        {
            // Copies the query result into a new List.
            return new List<PerformanceResult>(Query<PerformanceResult>("from PerformanceResult p order by p.Id"));
        }

        private IList<PerformanceResult> Performance(string employeecode, string typecode)
        {
            return Query<PerformanceResult>("from PerformanceResult p where p.服务员工编号 = :employee and p.类别编号 = :type order by p.Id", "employee", employeecode, "type", typecode);
        }

        /// <summary>
        /// 员工在类别中的业绩合计
        /// </summary>
        public decimal GetPerformance(string employeecode, string typecode)
        {
            // Amounts are stored as text. Amount parses each one, and unparsable ones add 0.
            return Performance(employeecode, typecode).Sum(p => Amount(p.职位业绩额));
        }

        public int GetPerformanceCount(string employeecode, string typecode)
        {
            return Performance(employeecode, typecode).Count;
        }

        /// <summary>
        /// 员工在类别中的提成合计
        /// </summary>
        public decimal GetEarning(string employeecode, string typecode)
        {
            // Uses the same text parsing as GetPerformance, and no ordering is needed for a sum.
            return Query<EarningResult>("from EarningResult e where e.服务员工编号 = :employee and e.类别编号 = :type", "employee", employeecode, "type", typecode).Sum(e => Amount(e.提成额));
        }

        public IList GetServiceEarningDetails(string typeCode, string employeeCode)
        {
            return Query<EarningResult>("from EarningResult e where e.类别编号 = :type and e.服务员工编号 = :employee order by e.Id", "type", typeCode, "employee", employeeCode).ToList();
        }

        /// <summary>
        /// The employee's rows of the category without the listed items (spUnit "'A','B'").
        /// </summary>
        private IList<PerformanceResult> Listed(string employeecode, string typecode, string spUnit, bool listed)
        {
            // Item codes match exactly, including case. Whitespace around each quoted entry is
            // trimmed.
            List<string> codes = Unquote(spUnit);
            // With listed false, rows whose item is outside the list are kept; with listed true,
            // only rows inside it. For spUnit "'A','B'" and rows for A, B and C, false keeps C and
            // true keeps A and B.
            return Performance(employeecode, typecode).Where(p => codes.Contains(p.项目编号) == listed).ToList();
        }

        public decimal GetPerformanceMoney(string employeecode, string typecode, string spUnit)
        {
            // Sums the rows outside the list. The NotspUnit variants below, despite their names,
            // use the rows inside it.
            return Listed(employeecode, typecode, spUnit, false).Sum(p => Amount(p.职位业绩额));
        }

        public int GetPerformanceMoneyNum(string employeecode, string typecode, string spUnit)
        {
            return Listed(employeecode, typecode, spUnit, false).Count;
        }

        /// <summary>
        /// The employee's rows of the category for the listed items only.
        /// </summary>
        public decimal GetPerformanceMoneyNotspUnit(string employeecode, string typecode, string spUnit)
        {
            return Listed(employeecode, typecode, spUnit, true).Sum(p => Amount(p.职位业绩额));
        }

        public int GetPerformanceMoneyNumNotspUnit(string employeecode, string typecode, string spUnit)
        {
            return Listed(employeecode, typecode, spUnit, true).Count;
        }

        /// <summary>
        /// 点钟 ("1") or 轮钟 ("0") services of the employee in the period.
        /// </summary>
        public int GetEmployeeTurnOrAppointNum(string employeecode, string startDate, string endDate, string type)
        {
            // A type of "1" counts rows with TurnOrAppoint 1, and any other value counts rows with
            // 0. Only 项目 and 次卡服务 rows are counted, dated by AddDate over whole days from start to
            // end.
            return (int)Query<long>("select count(*) from ConsumptionRoyalty r where r.EmployeeCode = :employee and r.ConsumptionType in ('项目', '次卡服务') and r.TurnOrAppoint = :type and r.AddDate >= :start and r.AddDate < :end" + ConsumptionInfoDAL.Valid("r", "ConsumptionRoyalty"),
                "employee", employeecode, "type", type == "1" ? 1 : 0, "start", From(startDate), "end", Until(endDate))[0];
        }

        public void SaveResult(IList<PerformanceResult> target)
        {
            // Written through XControl_Writer with AddInsertObject, not through the
            // insert-or-update path used by the setup DALs.
            new XControl_Writer().AddInsertObject(target).SaveAndCommit();
        }

        public void SaveEarningResult(IList<EarningResult> target)
        {
            new XControl_Writer().AddInsertObject(target).SaveAndCommit();
        }

        #endregion
    }
}
