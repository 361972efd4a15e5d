/*
 * Computes the business report's figures: sums and counts over valid ticket lines, payments, given
 * points, income and expense, card refunds and voided goods, plus SQL text for the consumption
 * views. Lines builds the base HQL filter of lines in the window. OfType, OfEmployee and OfJob
 * narrow it further. Payments nests a Lines filter as a subquery, so payments are chosen by their
 * tickets' lines. Every scalar figure goes through Sum, which runs a one-row aggregate and turns
 * an empty result into 0. The overloads without a shop pass LocalShop, which is read again on each
 * call.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using XManager.Model;

namespace XManager.DAL
{
    /// <summary>
    /// 营业统计：totals over the window start..end (both included, times kept) of valid tickets
    /// (neither cancelled nor a cancellation). The forms without a shop read the local shop
    /// (RunTimeData.Instance.LocalShop). A filter given as "" or null does not apply: the operator
    /// is a line's OperatorCode, the department (部门) an item or goods category; a payment counts
    /// when its ticket has a line passing them. 购卡 is selling a member card (办会员卡), 续费 a top-up
    /// (充值); card tickets are those with either. Returns (退货) are goods or item lines with a
    /// negative amount.
    /// </summary>
    public class ConsumptionReport_BusinessReportDAL : DALBase
    {
        /// <summary>
        /// Both card consumption types, spliced into HQL as a literal list; GetRepaymentTotal,
        /// GetCancellationRepaymentTotal and CardTicket share it.
        /// </summary>
        private const string Cards = "('办会员卡', '充值')";
        /// <summary>
        /// Appended to a Payments filter, which aliases the payment as p. The inner lines d are not
        /// limited to the window, so a payment counts when its ticket has any card line at all,
        /// plus a line that passes the window and other filters.
        /// </summary>
        private const string CardTicket = " and p.ConsumptionCode in (select d.ConsumptionCode from ConsumptionInformation d where d.ConsumptionType in " + Cards + ")";
        /// <summary>
        /// Marks return tickets the same way. A ticket with one negative goods line and other
        /// positive lines still qualifies, and all its payments of the pay type then count.
        /// </summary>
        private const string ReturnTicket = " and p.ConsumptionCode in (select d.ConsumptionCode from ConsumptionInformation d where d.ConsumptionType in ('商品', '项目') and d.Sales < 0)";

        /// <summary>
        /// Null when no local shop is set. The shop filter then does not apply, so the shop-less
        /// overloads total every shop.
        /// </summary>
        private static string LocalShop
        {
            get { return RunTimeData.Instance.LocalShop == null ? null : RunTimeData.Instance.LocalShop.ShopCode; }
        }

        /// <summary>
        /// Runs a select of one aggregate and reads its single row. For count queries the value is
        /// a long, and Convert.ToDecimal makes it decimal, so callers cast back to int where they
        /// return counts.
        /// </summary>
        private decimal Sum(HqlFilter filter)
        {
            object value = Query<object>(filter.Text(""), filter.Args)[0];
            // SQL sum over no rows gives null. Here that becomes 0, so an empty window reports 0
            // instead of throwing.
            return value == null ? 0 : Convert.ToDecimal(value);
        }

        /// <summary>
        /// Valid lines of the window, shop, operator and department.
        /// </summary>
        private static HqlFilter Lines(string select, string shopCode, DateTime start, DateTime end, string operatorCode, string unitTypeCode, string more = "")
        {
            // The end is compared with <= and keeps its time. An end at 00:00 of a day therefore
            // takes only lines stamped exactly at that moment of that day, not the rest of it. The
            // extra text more goes in before the validity clause, so it must start with " and". A
            // department list goes through ConsumptionInfoDAL.Codes into the :dept parameter of
            // InDepartment.
            return new HqlFilter(select + " from ConsumptionInformation c where c.ConsumptionDate >= :start and c.ConsumptionDate <= :end" + more + ConsumptionInfoDAL.ValidLine, "start", start, "end", end)
                .And("c.ShopCode = :shop", "shop", shopCode).And("c.OperatorCode = :op", "op", operatorCode)
                .And(ConsumptionReportDAL.InDepartment, "dept", ConsumptionInfoDAL.Codes(unitTypeCode));
        }

        private static HqlFilter OfType(string select, string consumptionType, string shopCode, DateTime start, DateTime end, string operatorCode, string unitTypeCode)
        {
            // Exact match on the consumption type. Types such as 办会员卡, 充值 or 商品 are the stored
            // strings used across these queries.
            return Lines(select, shopCode, start, end, operatorCode, unitTypeCode).And("c.ConsumptionType = :type", "type", consumptionType);
        }

        private static HqlFilter OfEmployee(HqlFilter filter, string employeeCode)
        {
            // The match is per line: code and ConsumptionOrder must both agree. An employee with
            // commission on one line of a ticket therefore brings in only that line, not the whole
            // ticket.
            return filter.And("exists (from ConsumptionRoyalty r where r.ConsumptionCode = c.ConsumptionCode and r.ConsumptionOrder = c.ConsumptionOrder and r.EmployeeCode = :emp)", "emp", employeeCode);
        }

        private static HqlFilter OfJob(HqlFilter filter, string jobCode)
        {
            // Joins commission rows to EmployeeInfo through EmployeeNum. Because it is an exists
            // test, a line shared by two employees of the same job is still counted once.
            return filter.And("exists (from ConsumptionRoyalty r, EmployeeInfo e where r.ConsumptionCode = c.ConsumptionCode and r.ConsumptionOrder = c.ConsumptionOrder and e.EmployeeNum = r.EmployeeCode and e.JobCode = :job)", "job", jobCode);
        }

        /// <summary>
        /// Valid payments by the pay type (code) whose ticket has a line of the window, shop,
        /// operator and department.
        /// </summary>
        private static HqlFilter Payments(string select, string payTypeCode, string shopCode, string operatorCode, string unitTypeCode, DateTime start, DateTime end, string more)
        {
            // The date window and the shop, operator and department filters apply to the ticket's
            // lines, not to the payment. A payment added outside the window still counts when its
            // ticket has a line inside it. Each payment is counted once, however many lines match.
            HqlFilter lines = Lines("select c.ConsumptionCode", shopCode, start, end, operatorCode, unitTypeCode);
            // The filter arguments are name and value pairs. The subquery's pairs come first, and
            // the pay type pair is added after them for the outer clause.
            List<object> args = new List<object>(lines.Args);
            args.Add("pay");
            args.Add(payTypeCode);
            // lines.Text(")") closes the "in (" subquery, and more is added after it. So more must
            // refer to p and start with " and".
            return new HqlFilter(select + " from ConsumptionForPayMatter p where p.PayTypeCode = :pay and p.ConsumptionCode in (" + lines.Text(")") + more, args.ToArray());
        }

        private IList<ConsumptionForPayMatter> PaymentList(HqlFilter filter)
        {
            // With an empty select this is an entity query, so the rows come back as
            // ConsumptionForPayMatter objects in the order they were added.
            return Query<ConsumptionForPayMatter>(filter.Text("order by p.AddDate, p.Id"), filter.Args);
        }

        #region 消费类型

        public decimal GetConsumptionTotalByConsumptionType(string consumptionType, DateTime start, DateTime end, string operatorCode, string unitTypeCode)
        {
            return GetConsumptionTotalByConsumptionType(consumptionType, LocalShop, start, end, operatorCode, unitTypeCode);
        }

        /// <summary>
        /// 消费金额 of the lines of the consumption type.
        /// </summary>
        public decimal GetConsumptionTotalByConsumptionType(string consumptionType, string shopCode, DateTime start, DateTime end, string operatorCode, string unitTypeCode)
        {
            return Sum(OfType("select sum(c.Sales)", consumptionType, shopCode, start, end, operatorCode, unitTypeCode));
        }

        /// <summary>
        /// The same, of goods that are boxes (isBox) or are not.
        /// </summary>
        public decimal GetConsumptionTotalByConsumptionTypeIsBox(string consumptionType, string shopCode, bool isBox, DateTime start, DateTime end, string operatorCode, string unitTypeCode)
        {
            // Goods lines are matched through GoodsInfo.IsBox. Item lines have no GoodsInfo code,
            // so they never match either flag.
            return Sum(OfType("select sum(c.Sales)", consumptionType, shopCode, start, end, operatorCode, unitTypeCode).And("c.ConsumeGoodsCode in (select g.Code from GoodsInfo g where g.IsBox = :box)", "box", isBox));
        }

        /// <summary>
        /// The same, of the lines the employee has a commission row on.
        /// </summary>
        public decimal GetConsumptionTotalByConsumptionTypeByEmployeeCode(string consumptionType, string shopCode, string employeeCode, DateTime start, DateTime end, string operatorCode, string unitTypeCode)
        {
            return Sum(OfEmployee(OfType("select sum(c.Sales)", consumptionType, shopCode, start, end, operatorCode, unitTypeCode), employeeCode));
        }

        /// <summary>
        /// 成本 (the lines' CostPrice) of the lines of the employee, or of employees of the job.
        /// </summary>
        public decimal GetConsumptionTotalCostPriceByConsumptionTypeByEmployeeCode(string consumptionType, string shopCode, string employeeCode, DateTime start, DateTime end, string operatorCode, string unitTypeCode)
        {
            return Sum(OfEmployee(OfType("select sum(c.CostPrice)", consumptionType, shopCode, start, end, operatorCode, unitTypeCode), employeeCode));
        }

        public decimal GetConsumptionTotalCostPriceByConsumptionTypeByJobcode(string consumptionType, string shopCode, string jobcode, DateTime start, DateTime end, string operatorCode, string unitTypeCode)
        {
            return Sum(OfJob(OfType("select sum(c.CostPrice)", consumptionType, shopCode, start, end, operatorCode, unitTypeCode), jobcode));
        }

        /// <summary>
        /// 消费次数：the number of lines of the consumption type (of the employee, of the job).
        /// </summary>
        public decimal GetConsumptionTotalByConsumptionTypeCount(string consumptionType, string shopCode, DateTime start, DateTime end, string operatorCode, string unitTypeCode)
        {
            // count(*) counts lines, not tickets. A ticket with three goods lines adds 3 here.
            return Sum(OfType("select count(*)", consumptionType, shopCode, start, end, operatorCode, unitTypeCode));
        }

        public decimal GetConsumptionTotalByConsumptionTypeCountByEmployeeCode(string consumptionType, string shopCode, string employeeCode, DateTime start, DateTime end, string operatorCode, string unitTypeCode)
        {
            return Sum(OfEmployee(OfType("select count(*)", consumptionType, shopCode, start, end, operatorCode, unitTypeCode), employeeCode));
        }

        public decimal GetConsumptionTotalByConsumptionTypeCountByJobCode(string consumptionType, string shopCode, string jobcode, DateTime start, DateTime end, string operatorCode, string unitTypeCode)
        {
            return Sum(OfJob(OfType("select count(*)", consumptionType, shopCode, start, end, operatorCode, unitTypeCode), jobcode));
        }

        #endregion

        #region 卡

        /// <summary>
        /// 购卡：member cards sold.
        /// </summary>
        public decimal GetSubscriptionTotal(DateTime start, DateTime end, string operatorCode, string unitTypeCode)
        {
            return GetSubscriptionTotal(LocalShop, start, end, operatorCode, unitTypeCode);
        }

        public decimal GetSubscriptionTotal(string shopCode, DateTime start, DateTime end, string operatorCode, string unitTypeCode)
        {
            // The same as the consumption-type total with 办会员卡 as the type, so the department
            // filter still applies.
            return GetConsumptionTotalByConsumptionType("办会员卡", shopCode, start, end, operatorCode, unitTypeCode);
        }

        /// <summary>
        /// 续费：top-ups.
        /// </summary>
        public decimal GetResubscriptionTotal(DateTime start, DateTime end, string operatorCode, string unitTypeCode)
        {
            // Uses LocalShop and passes the operator and department on, unlike the overload below,
            // which passes null for both.
            return GetConsumptionTotalByConsumptionType("充值", LocalShop, start, end, operatorCode, unitTypeCode);
        }

        public decimal GetResubscriptionTotal(string shopCode, DateTime start, DateTime end)
        {
            return GetConsumptionTotalByConsumptionType("充值", shopCode, start, end, null, null);
        }

        /// <summary>
        /// 续费 paid by bank card (040), or by the pay type given.
        /// </summary>
        public decimal GetResubscriptionBankCardTotal(string shopCode, DateTime start, DateTime end)
        {
            return GetResubscriptionBankCardTotal(shopCode, "040", start, end);
        }

        public decimal GetResubscriptionBankCardTotal(string shopCode, string payTypeCode, DateTime start, DateTime end)
        {
            // Only the shop and window narrow the lines here; the operator and department are
            // passed as null. The payment also needs a 充值 line on its ticket.
            return Sum(Payments("select sum(p.Money)", payTypeCode, shopCode, null, null, start, end, " and p.ConsumptionCode in (select d.ConsumptionCode from ConsumptionInformation d where d.ConsumptionType = '充值')"));
        }

        /// <summary>
        /// 充值总计：money put on cards, sold (办会员卡) or topped up (充值).
        /// </summary>
        public decimal GetRepaymentTotal(DateTime start, DateTime end, string operatorCode, string unitTypeCode)
        {
            return GetRepaymentTotal(LocalShop, start, end, operatorCode, unitTypeCode);
        }

        public decimal GetRepaymentTotal(string shopCode, DateTime start, DateTime end, string operatorCode, string unitTypeCode)
        {
            // Card sales and top-ups are summed together. A ticket with a card sale of 300 and a
            // top-up of 200 adds 500.
            return Sum(Lines("select sum(c.Sales)", shopCode, start, end, operatorCode, unitTypeCode, " and c.ConsumptionType in " + Cards));
        }

        /// <summary>
        /// 取消：the money of card sales and top-ups cancelled in the window (their mirror lines).
        /// </summary>
        public decimal GetCancellationRepaymentTotal(DateTime start, DateTime end, string operatorCode, string unitTypeCode)
        {
            return GetCancellationRepaymentTotal(LocalShop, start, end, operatorCode, unitTypeCode);
        }

        public decimal GetCancellationRepaymentTotal(string shopCode, DateTime start, DateTime end, string operatorCode, string unitTypeCode)
        {
            // The validity clause is left out on purpose, because the mirror lines are the ones
            // wanted. BillCancellation copies ConsumptionDate unchanged into them and resets only
            // AddDate, so the window is matched on the original line's date. Mirror amounts are
            // negated, and -sum turns them back: a cancelled top-up of 500 has a mirror line of
            // -500 and reports 500.
            HqlFilter filter = new HqlFilter("select -sum(c.Sales) from ConsumptionInformation c where c.ConsumptionDate >= :start and c.ConsumptionDate <= :end and c.ConsumptionCode like :mirror and c.ConsumptionType in " + Cards,
                "start", start, "end", end, "mirror", "%-").And("c.ShopCode = :shop", "shop", shopCode).And("c.OperatorCode = :op", "op", operatorCode)
                .And(ConsumptionReportDAL.InDepartment, "dept", ConsumptionInfoDAL.Codes(unitTypeCode));
            return Sum(filter);
        }

        /// <summary>
        /// 办卡/充值 of the consumption type (strType: 办会员卡, 充值, 办次卡): money and tickets, of
        /// the employee's or the job's lines.
        /// </summary>
        public decimal GetTransactCardAndFillCardMoney(string shopCode, string strType, DateTime start, DateTime end)
        {
            return GetConsumptionTotalByConsumptionType(strType, shopCode, start, end, null, null);
        }

        public decimal GetTransactCardAndFillCardMoney(string shopCode, string strType, string employeeCode, DateTime start, DateTime end)
        {
            return GetConsumptionTotalByConsumptionTypeByEmployeeCode(strType, shopCode, employeeCode, start, end, null, null);
        }

        public decimal GetTransactCardAndFillCardMoneyByJobCode(string shopCode, string strType, string jobCode, DateTime start, DateTime end)
        {
            return Sum(OfJob(OfType("select sum(c.Sales)", strType, shopCode, start, end, null, null), jobCode));
        }

        public int GetTransactCardAndFillCardCount(string shopCode, string strType, DateTime start, DateTime end)
        {
            // Counts distinct ticket codes, so a ticket with two top-up lines counts once.
            return (int)Sum(OfType("select count(distinct c.ConsumptionCode)", strType, shopCode, start, end, null, null));
        }

        public int GetTransactCardAndFillCardCount(string shopCode, string strType, string employeeCode, DateTime start, DateTime end)
        {
            // Employee matching is per line, but the count is of distinct tickets. Two lines of
            // one ticket served by the employee make 1.
            return (int)Sum(OfEmployee(OfType("select count(distinct c.ConsumptionCode)", strType, shopCode, start, end, null, null), employeeCode));
        }

        public decimal GetTransactCardAndFillCardCountByJobCode(string shopCode, string strType, string jobCode, DateTime start, DateTime end)
        {
            return Sum(OfJob(OfType("select count(distinct c.ConsumptionCode)", strType, shopCode, start, end, null, null), jobCode));
        }

        #endregion

        #region 赠送 积分 支出

        /// <summary>
        /// 赠送：what tickets were paid by gift (pay type 050).
        /// </summary>
        public decimal GetLargessTotal(DateTime start, DateTime end, string operatorCode)
        {
            return GetLargessTotal(LocalShop, start, end, operatorCode);
        }

        public decimal GetLargessTotal(string shopCode, DateTime start, DateTime end, string operatorCode)
        {
            // The department is passed as null; only the operator narrows the tickets' lines.
            return Sum(Payments("select sum(p.Money)", "050", shopCode, operatorCode, null, start, end, ""));
        }

        /// <summary>
        /// 赠送积分：the points members were given in the window.
        /// </summary>
        public int GetIntergal(string shopCode, DateTime start, DateTime end)
        {
            // Only positive entries count, so point deductions are left out. The window is on
            // AddDate and the ticket filters do not apply. The (int) cast drops any fractional
            // part of the sum.
            return (int)Sum(new HqlFilter("select sum(i.Integral) from MemberIntegralDetailInfo i where i.Integral > 0 and i.AddDate >= :start and i.AddDate <= :end", "start", start, "end", end).And("i.ShopCode = :shop", "shop", shopCode));
        }

        /// <summary>
        /// 营业收支：the income or expense (Nature = type) recorded in the window.
        /// </summary>
        public decimal GetMoneyForBusinessOut(string type, DateTime start, DateTime end, string operatorCode)
        {
            return GetMoneyForBusinessOut(type, LocalShop, start, end, operatorCode);
        }

        public decimal GetMoneyForBusinessOut(string type, string shopCode, DateTime start, DateTime end, string operatorCode)
        {
            // Nature must equal type exactly. The window is on HappenDate, with both ends included
            // like the other queries here.
            return Sum(new HqlFilter("select sum(b.Money) from BusinessOutBalanceAndPay b where b.HappenDate >= :start and b.HappenDate <= :end", "start", start, "end", end)
                .And("b.Nature = :type", "type", type).And("b.ShopCode = :shop", "shop", shopCode).And("b.OperatorCode = :op", "op", operatorCode));
        }

        #endregion

        #region 支付方式

        /// <summary>
        /// 以支付方式：payments by the pay type on every ticket; _Subscription on card tickets;
        /// _Refundment on return tickets; the ModelList forms give the payments.
        /// </summary>
        public decimal GetConsumptionTotalByPayType1(string payTypeCode, DateTime start, DateTime end, string operatorCode, string unitTypeCode)
        {
            // Same result as the five-argument overload below; only the parameter order differs,
            // with the dates first here.
            return GetConsumptionTotalByPayType(payTypeCode, LocalShop, operatorCode, unitTypeCode, start, end);
        }

        public decimal GetConsumptionTotalByPayType(string payTypeCode, string operatorCode, string unitTypeCode, DateTime start, DateTime end)
        {
            return GetConsumptionTotalByPayType(payTypeCode, LocalShop, operatorCode, unitTypeCode, start, end);
        }

        public decimal GetConsumptionTotalByPayType(string payTypeCode, string shopCode, string operatorCode, string unitTypeCode, DateTime start, DateTime end)
        {
            return Sum(Payments("select sum(p.Money)", payTypeCode, shopCode, operatorCode, unitTypeCode, start, end, ""));
        }

        public IList<ConsumptionForPayMatter> GetConsumptionTotalByPayTypeModelList(string payTypeCode, string shopCode, string operatorCode, string unitTypeCode, DateTime start, DateTime end)
        {
            // The same filter as GetConsumptionTotalByPayType with an empty select, giving the
            // payment rows whose Money that total adds up.
            return PaymentList(Payments("", payTypeCode, shopCode, operatorCode, unitTypeCode, start, end, ""));
        }

        public decimal GetConsumptionTotalByPayType_Subscription(string payTypeCode, string operatorCode, string unitTypeCode, DateTime start, DateTime end)
        {
            return GetConsumptionTotalByPayType_Subscription(payTypeCode, LocalShop, operatorCode, unitTypeCode, start, end);
        }

        public decimal GetConsumptionTotalByPayType_Subscription(string payTypeCode, string shopCode, string operatorCode, string unitTypeCode, DateTime start, DateTime end)
        {
            // CardTicket narrows the payments to tickets carrying a 办会员卡 or 充值 line.
            return Sum(Payments("select sum(p.Money)", payTypeCode, shopCode, operatorCode, unitTypeCode, start, end, CardTicket));
        }

        public IList<ConsumptionForPayMatter> GetConsumptionTotalByPayType_SubscriptionModelList(string payTypeCode, string shopCode, string operatorCode, string unitTypeCode, DateTime start, DateTime end)
        {
            return PaymentList(Payments("", payTypeCode, shopCode, operatorCode, unitTypeCode, start, end, CardTicket));
        }

        public decimal GetConsumptionTotalByPayType_Refundment(string payTypeCode, string operatorCode, string unitTypeCode, DateTime start, DateTime end)
        {
            return GetConsumptionTotalByPayType_Refundment(payTypeCode, LocalShop, operatorCode, unitTypeCode, start, end);
        }

        public decimal GetConsumptionTotalByPayType_Refundment(string payTypeCode, string shopCode, string operatorCode, string unitTypeCode, DateTime start, DateTime end)
        {
            // ReturnTicket narrows the payments to tickets with a negative goods or item line.
            return Sum(Payments("select sum(p.Money)", payTypeCode, shopCode, operatorCode, unitTypeCode, start, end, ReturnTicket));
        }

        public IList<ConsumptionForPayMatter> GetConsumptionTotalByPayType_RefundmentModelList(string payTypeCode, string shopCode, string operatorCode, string unitTypeCode, DateTime start, DateTime end)
        {
            return PaymentList(Payments("", payTypeCode, shopCode, operatorCode, unitTypeCode, start, end, ReturnTicket));
        }

        /// <summary>
        /// Runs the caller's SQL, which returns payment rows (the columns of tbConsumptionForPayMatter).
        /// </summary>
        public IList<ConsumptionForPayMatter> GetValueForConsumptionTotalByPayTypeModelList(string sqlStr)
        {
            using (NHibernate.ISession session = OpenSession())
            {
                // AddEntity maps the result columns onto ConsumptionForPayMatter, so the SQL must
                // return that table's columns. List reads every row before the session is
                // disposed, so the objects come back detached.
                return session.CreateSQLQuery(sqlStr).AddEntity(typeof(ConsumptionForPayMatter)).List<ConsumptionForPayMatter>();
            }
        }

        #endregion

        #region 退货 退卡 废商品

        /// <summary>
        /// 退货：the money of goods and item lines returned (negative amounts).
        /// </summary>
        public decimal GetRefundmentForSellGoodsAndUnit(DateTime start, DateTime end)
        {
            return GetRefundmentForSellGoodsAndUnit(LocalShop, start, end);
        }

        public decimal GetRefundmentForSellGoodsAndUnit(string shopCode, DateTime start, DateTime end)
        {
            // Returned lines carry negative Sales, and -sum makes the total positive: lines of -80
            // and -20 report 100.
            return Sum(Lines("select -sum(c.Sales)", shopCode, start, end, null, null, " and c.ConsumptionType in ('商品', '项目') and c.Sales < 0"));
        }

        /// <summary>
        /// 退卡：refunds (Refundment) of member cards, or of times cards.
        /// </summary>
        public decimal GetRefundmentForMemberCard(DateTime start, DateTime end, string operatorCode)
        {
            return GetRefundmentForMemberCard(LocalShop, start, end, operatorCode);
        }

        public decimal GetRefundmentForMemberCard(string shopCode, DateTime start, DateTime end, string operatorCode)
        {
            return Refunds("MemberCardInfo", shopCode, start, end, operatorCode);
        }

        public decimal GetRefundmentForTimesCard(DateTime start, DateTime end, string operatorCode)
        {
            return GetRefundmentForTimesCard(LocalShop, start, end, operatorCode);
        }

        public decimal GetRefundmentForTimesCard(string shopCode, DateTime start, DateTime end, string operatorCode)
        {
            return Refunds("MemberTimesCard", shopCode, start, end, operatorCode);
        }

        private decimal Refunds(string card, string shopCode, DateTime start, DateTime end, string operatorCode)
        {
            // The card code decides the card kind. It is looked up among the codes of the entity
            // named, so the same Refundment table feeds both member card and times card refunds.
            return Sum(new HqlFilter("select sum(f.RefundmentMoney) from Refundment f where f.AddDate >= :start and f.AddDate <= :end and f.CardCode in (select k.Code from " + card + " k)", "start", start, "end", end)
                .And("f.ShopCode = :shop", "shop", shopCode).And("f.OperatorCode = :op", "op", operatorCode));
        }

        /// <summary>
        /// 废商品：the money of goods voided.
        /// </summary>
        public decimal GetVoidGoodsInformation(DateTime start, DateTime end)
        {
            return GetVoidGoodsInformation(LocalShop, start, end);
        }

        public decimal GetVoidGoodsInformation(string shopCode, DateTime start, DateTime end)
        {
            // Sums Money of voided goods by AddDate with both ends included. The operator and
            // department filters do not apply.
            return Sum(new HqlFilter("select sum(v.Money) from VoidGoodsInformation v where v.AddDate >= :start and v.AddDate <= :end", "start", start, "end", end).And("v.ShopCode = :shop", "shop", shopCode));
        }

        #endregion

        #region 视图

        /// <summary>
        /// 消费视图 (SQL text): one row per line with the columns the report conditions name — Id,
        /// MemberCode, ConsumptionType, OperatorCode, BrandName, GetAppoint, AddDate, GoodsTypeCode
        /// (the goods or item category), Money; of every shop, or of the shop given (quoted as a
        /// literal, its quotes doubled).
        /// </summary>
        public string GetConsumptionView2()
        {
            // An empty shop code adds no shop clause, so the view covers every shop.
            return View("", false);
        }

        public string GetConsumptionView2(string shopCode)
        {
            return View(shopCode, false);
        }

        /// <summary>
        /// The same with one row per line and commission row, adding EmployeeCode and JobCode, and
        /// the employee's part (the commission row's Price) as Money.
        /// </summary>
        public string GetConsumptionView3(string shopCode)
        {
            return View(shopCode, true);
        }

        /// <summary>
        /// Returns SQL text on the mapped tables, not HQL, for callers that wrap it as a view.
        /// </summary>
        private static string View(string shopCode, bool royalty)
        {
            // Goods and items are joined only for their own type and shop, and GoodsTypeCode falls
            // back to "". In the commission form the join to tbConsumptionRoyalty is inner, so
            // lines without commission rows drop out, and a line with two commission rows gives
            // two rows, each with its own Price. Mirror lines, and lines whose ticket has a
            // mirror, are left out. A shop code a'b becomes the literal 'a''b'.
            return "select con.Id, con.MemberCode, con.ConsumptionType, con.OperatorCode, Goods.BrandName, con.GetAppoint as GetAppoint, con.ConsumptionDate as AddDate,"
                + " isnull(case con.ConsumptionType when '商品' then Goods.TypeCode when '项目' then Unit.UnitTypeCode end, '') as GoodsTypeCode,"
                + (royalty ? " Royalty.EmployeeCode, e.JobCode, Royalty.Price as Money" : " con.Sales as Money")
                + " from tbConsumptionInformation as con"
                + " left join tbGoodsInfo as Goods on con.ConsumeGoodsCode = Goods.Code and con.ConsumptionType = '商品' and con.ShopCode = Goods.ShopCode"
                + " left join tbUnitInfo as Unit on con.ConsumeGoodsCode = Unit.Code and con.ConsumptionType = '项目' and con.ShopCode = Unit.ShopCode"
                + (royalty ? " join tbConsumptionRoyalty as Royalty on con.ConsumptionCode = Royalty.ConsumptionCode and con.ConsumptionOrder = Royalty.ConsumptionOrder"
                    + " left join tbEmployeeInfo as e on e.EmployeeNum = Royalty.EmployeeCode" : "")
                + " where con.ConsumptionCode not like '%-' and not exists (select 1 from tbConsumptionInformation x where x.ConsumptionCode = con.ConsumptionCode + '-')"
                + (string.IsNullOrEmpty(shopCode) ? "" : " and con.ShopCode = '" + shopCode.Replace("'", "''") + "'");
        }

        #endregion
    }
}
