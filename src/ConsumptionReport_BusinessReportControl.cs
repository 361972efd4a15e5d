/*
 * Computes business report figures for a date range by passing requests to a
 * ConsumptionReport_BusinessReportDAL, together with filter state the caller has set on this
 * object. Callers set StartDate and EndDate, and where needed OperatorCode, UnitTypeCode and
 * ShopCode, before querying. Each query method reads those fields at call time, so changing a
 * property between calls changes the next result. Which filters reach the DAL differs by method:
 * some pass operator and department, some only the dates. Private helpers build raw SQL over
 * tbConsumptionInformation and its joined tables, build a date, operator and type WHERE clause
 * over that SQL's column aliases, and run scalar queries that return 0 on error.
 */
using System;
using System.Collections.Generic;
using System.Text;
using XManager.Common;
using XManager.DAL;
using NHibernate;
using XManager.Model;
using System.Data;
using System.Collections;
using NHibernate.Criterion;
using System.Data.SqlClient;


namespace XManager.Logic
{
    /// <summary>
    /// 营业统计报表
    /// </summary>
    public class ConsumptionReport_BusinessReportControl : LogicBase
    {
        /// <summary>
        /// Opened in both constructors and closed in the finalizer. The methods shown either go
        /// through the DAL or open their own session or connection.
        /// </summary>
        private ISession _session;
        /// <summary>
        /// One DAL per control, built with its parameterless constructor regardless of the
        /// connection target passed to the base class.
        /// </summary>
        private ConsumptionReport_BusinessReportDAL _consumptionReport_BusinessReportDAL = new ConsumptionReport_BusinessReportDAL();
        /// <summary>
        /// Range start. It stays DateTime.MinValue until StartDate is set, and every date-bounded
        /// query reads it at call time.
        /// </summary>
        private DateTime _startDate;
        /// <summary>
        /// Range end, read at call time in the same way as _startDate.
        /// </summary>
        private DateTime _endDate;
        /// <summary>
        /// Null until set. GetValue1 fills it from the loaded shop information when it is null or
        /// blank, and the value then stays for later calls.
        /// </summary>
        private string _shopCode;
        /// <summary>
        /// 部门编号
        /// </summary>
        private string _unitTypeCode = "";
        /// <summary>
        /// 操作员
        /// </summary>
        private string _operatorCode = "";

        public ConsumptionReport_BusinessReportControl()
        {
            // Opens the session kept in _session for the object's lifetime.
            _session = OpenSession();
        }
        public ConsumptionReport_BusinessReportControl(ConnectionTargetType connectionTarget)
            : base(connectionTarget)
        {
            // Same as the default constructor, except that LogicBase receives the connection
            // target before the session is opened.
            _session = OpenSession();
        }

        # region 属性
        /// <summary>
        /// 部门编号
        /// </summary>
        public string UnitTypeCode
        {
            get { return _unitTypeCode; }
            // No validation. GetCondition reads Length, so an empty string, not null, is the value
            // that clears this filter.
            set { _unitTypeCode = value; }
        }

        /// <summary>
        /// 操作员
        /// </summary>
        public string OperatorCode
        {
            get { return _operatorCode; }
            // Same rule as UnitTypeCode: clear the filter with an empty string.
            set { _operatorCode = value; }
        }

        /// <summary>
        /// 开始时间
        /// </summary>
        public DateTime StartDate
        {
            get { return _startDate; }
            // Set this before any query. GetCondition writes it only to the minute, so seconds are
            // dropped.
            set { _startDate = value; }
        }
        /// <summary>
        /// 结束时间
        /// </summary>
        public DateTime EndDate
        {
            get { return _endDate; }
            // Upper bound. GetCondition compares with a strict less-than, so a record stamped
            // exactly at this minute is left out.
            set { _endDate = value; }
        }

        /// <summary>
        /// 门店编号
        /// </summary>
        public string ShopCode
        {
            get { return _shopCode; }
            // Among the methods shown, only GetValue1 reads this field; the public query methods
            // take a shop code as a parameter instead.
            set { _shopCode = value; }
        }
        #endregion

        /// <summary>
        /// 获取废票的总金额
        /// </summary>
        /// <returns>废票总金额</returns>
        public decimal GetMoneyForBusinessOut(string type)
        {
            // Passes type, the date range and the operator code, but not the unit type code.
            return _consumptionReport_BusinessReportDAL.GetMoneyForBusinessOut(type, _startDate, _endDate, _operatorCode);
        }

        /// <summary>
        /// 获取废票的总金额根据指定门店
        /// </summary>
        /// <returns>废票总金额</returns>
        public decimal GetMoneyForBusinessOut(string type, string shopCode)
        {
            // Shop-specific form; the shop code goes right after type, before the dates, in the
            // DAL call.
            return _consumptionReport_BusinessReportDAL.GetMoneyForBusinessOut(type, shopCode, _startDate, _endDate, _operatorCode);
        }

        /// <summary>
        /// 消费合计
        /// 根据当前门店编号
        /// </summary>
        /// <param name="payTypeCode">支付方式编号</param>
        /// <returns>总消费</returns>
        public decimal GetConsumptionTotalByPayType1(string payTypeCode)
        {
            // Forwards the date range plus both filter fields, with the pay type code first.
            return _consumptionReport_BusinessReportDAL.GetConsumptionTotalByPayType1(payTypeCode, _startDate, _endDate, _operatorCode, _unitTypeCode);
        }

        /// <summary>
        /// 消费金额(根据当前门店编号)
        /// SUM(SALES)
        /// </summary>
        /// <param name="consumptionType">消费类型</param>
        /// <returns>消费总计</returns>
        public decimal GetConsumptionTotalByConsumptionType(string consumptionType)
        {
            // No shop argument; the operator and department filters come from the fields.
            return _consumptionReport_BusinessReportDAL.GetConsumptionTotalByConsumptionType(consumptionType, _startDate, _endDate, _operatorCode, _unitTypeCode);
        }

        /// <summary>
        /// 消费总计
        /// </summary>
        /// <param name="consumptionType">消费类型</param>
        /// <param name="shopCode">门店编号</param>
        /// <returns>消费总计</returns>
        public decimal GetConsumptionTotalByConsumptionType(string consumptionType, string shopCode)
        {
            // Adds a shop code after the consumption type; the remaining four arguments come from
            // fields.
            return _consumptionReport_BusinessReportDAL.GetConsumptionTotalByConsumptionType(consumptionType, shopCode, _startDate, _endDate, _operatorCode, _unitTypeCode);
        }
        /// <summary>
        /// 消费总计
        /// </summary>
        /// <param name="consumptionType">消费类型</param>
        /// <param name="shopCode">门店编号</param>
        /// <param name="isBox">是否盒售</param>
        public decimal GetConsumptionTotalByConsumptionTypeIsBox(string consumptionType, string shopCode, bool isBox)
        {
            // isBox is passed between shopCode and the date range, followed by the operator and
            // department fields.
            return _consumptionReport_BusinessReportDAL.GetConsumptionTotalByConsumptionTypeIsBox(consumptionType, shopCode, isBox, _startDate, _endDate, _operatorCode, _unitTypeCode);
        }
        /// <summary>
        /// 根据员工消费金额(根据当前门店编号)
        /// SUM(SALES)
        /// </summary>
        /// <param name="consumptionType">消费类型</param>
        /// <param name="shopCode">门店编号</param>
        /// <param name="EmployeeCode">员工编号</param>
        /// <returns>消费总计</returns>
        public decimal GetConsumptionTotalByConsumptionTypeByEmployeeCode(string consumptionType, string shopCode, string EmployeeCode)
        {
            // Employee-level total with the employee code as third argument, followed by the four
            // field values.
            return _consumptionReport_BusinessReportDAL.GetConsumptionTotalByConsumptionTypeByEmployeeCode(consumptionType, shopCode, EmployeeCode, _startDate, _endDate, _operatorCode, _unitTypeCode);
        }
        /// <summary>
        /// 根据员工消费成本价金额(根据当前门店编号)
        /// SUM(SALES)
        /// </summary>
        /// <param name="consumptionType">消费类型</param>
        /// <param name="shopCode">门店编号</param>
        /// <param name="EmployeeCode">员工编号</param>
        /// <returns>消费总计</returns>
        public decimal GetConsumptionTotalCostPriceByConsumptionTypeByEmployeeCode(string consumptionType, string shopCode, string EmployeeCode)
        {
            // Same filters as the employee total but routed to the DAL's cost-price query.
            return _consumptionReport_BusinessReportDAL.GetConsumptionTotalCostPriceByConsumptionTypeByEmployeeCode(consumptionType, shopCode, EmployeeCode, _startDate, _endDate, _operatorCode, _unitTypeCode);
        }
        /// <summary>
        /// 根据职务消费成本价金额(根据当前门店编号)
        /// SUM(SALES)
        /// </summary>
        /// <param name="consumptionType">消费类型</param>
        /// <param name="shopCode">门店编号</param>
        /// <param name="jobcode">职务</param>
        /// <returns>消费总计</returns>
        public decimal GetConsumptionTotalCostPriceByConsumptionTypeByJobcode(string consumptionType, string shopCode, string jobcode)
        {
            // Filters by job code instead of an employee code, with the same field values
            // appended.
            return _consumptionReport_BusinessReportDAL.GetConsumptionTotalCostPriceByConsumptionTypeByJobcode(consumptionType, shopCode, jobcode, _startDate, _endDate, _operatorCode, _unitTypeCode);
        }
        /// <summary>
        /// 消费次数 （根据当前门店编号）
        /// 单品卡 消费类型为 项目,商品,办次卡 
        /// 消费合计
        /// </summary>
        /// <param name="consumptionType">消费类型</param>
        /// <param name="shopCode">门店编号</param>
        /// <param name="EmployeeCode">员工编号</param>
        /// <returns>消费次数合计</returns>
        public decimal GetConsumptionTotalByConsumptionTypeCountByEmployeeCode(string consumptionType, string shopCode, string EmployeeCode)
        {
            // Returns a count typed as decimal; the filters match
            // GetConsumptionTotalByConsumptionTypeByEmployeeCode.
            return _consumptionReport_BusinessReportDAL.GetConsumptionTotalByConsumptionTypeCountByEmployeeCode(consumptionType, shopCode, EmployeeCode, _startDate, _endDate, _operatorCode, _unitTypeCode);
        }

        /// <summary>
        /// 消费次数 （根据当前门店编号）
        /// 单品卡 消费类型为 项目,商品,办次卡 
        /// 消费合计
        /// </summary>
        /// <param name="consumptionType">消费类型</param>
        /// <param name="shopCode">门店编号</param>
        /// <returns>消费次数合计</returns>
        public decimal GetConsumptionTotalByConsumptionTypeCount(string consumptionType, string shopCode)
        {
            // Shop-level count with the same four field values appended.
            return _consumptionReport_BusinessReportDAL.GetConsumptionTotalByConsumptionTypeCount(consumptionType, shopCode, _startDate, _endDate, _operatorCode, _unitTypeCode);
        }


        public decimal GetConsumptionTotalByConsumptionTypeCountByJobCode(string consumptionType, string shopCode, string jobcode)
        {
            // Job-code count, returned as decimal like the other counts.
            return _consumptionReport_BusinessReportDAL.GetConsumptionTotalByConsumptionTypeCountByJobCode(consumptionType, shopCode, jobcode, _startDate, _endDate, _operatorCode, _unitTypeCode);
        }


        /// <summary>
        /// 购卡提成
        /// </summary>
        public decimal GetSubscriptionTotal()
        {
            // Uses the range, operator and department fields, with no shop argument.
            return _consumptionReport_BusinessReportDAL.GetSubscriptionTotal(_startDate, _endDate, _operatorCode, _unitTypeCode);
        }

        /// <summary>
        /// 购卡提成根据当前门店编号
        /// </summary>
        public decimal GetSubscriptionTotal(string shopCode)
        {
            // Shop code first, then the same four field values.
            return _consumptionReport_BusinessReportDAL.GetSubscriptionTotal(shopCode, _startDate, _endDate, _operatorCode, _unitTypeCode);
        }

        /// <summary>
        /// 续费提成
        /// </summary>
        public decimal GetResubscriptionTotal()
        {
            // Passes the same four field values as GetSubscriptionTotal.
            return _consumptionReport_BusinessReportDAL.GetResubscriptionTotal(_startDate, _endDate, _operatorCode, _unitTypeCode);
        }

        public decimal GetResubscriptionTotal(string shopCode)
        {
            // Unlike the parameterless overload, only the shop and dates reach the DAL, so
            // OperatorCode and UnitTypeCode have no effect here.
            return _consumptionReport_BusinessReportDAL.GetResubscriptionTotal(shopCode, _startDate, _endDate);
        }

        public decimal GetResubscriptionBankCardTotal(string shopCode)
        {
            // Shop and dates only, with no operator or department filter.
            return _consumptionReport_BusinessReportDAL.GetResubscriptionBankCardTotal(shopCode, _startDate, _endDate);
        }
        public decimal GetResubscriptionBankCardTotal(string shopCode, string payTypeCode)
        {
            // Adds a pay type code between the shop code and the dates.
            return _consumptionReport_BusinessReportDAL.GetResubscriptionBankCardTotal(shopCode, payTypeCode, _startDate, _endDate);
        }
        /// <summary>
        /// 充值总计
        ///
        /// </summary>
        public decimal GetRepaymentTotal()
        {
            // Range plus the operator and department fields.
            return _consumptionReport_BusinessReportDAL.GetRepaymentTotal(_startDate, _endDate, _operatorCode, _unitTypeCode);
        }


        /// <summary>
        /// 充值总计(根据当前门店编号)ShopCode
        ///
        /// </summary>
        public decimal GetRepaymentTotal(string shopCode)
        {
            // Shop code first, then the range and both filter fields.
            return _consumptionReport_BusinessReportDAL.GetRepaymentTotal(shopCode, _startDate, _endDate, _operatorCode, _unitTypeCode);
        }


        /// <summary>
        /// 办卡金额
        /// </summary>
        public decimal GetTransactCardAndFillCardMoney(string shopCode, string strType)
        {
            // strType is forwarded as given; the operator and department fields are not passed.
            return _consumptionReport_BusinessReportDAL.GetTransactCardAndFillCardMoney(shopCode, strType, _startDate, _endDate);
        }

        /// <summary>
        /// 办卡金额 按员工分类
        /// </summary>
        public decimal GetTransactCardAndFillCardMoney(string shopCode, string strType, string EmployeeCode)
        {
            // The employee code goes after strType and before the dates.
            return _consumptionReport_BusinessReportDAL.GetTransactCardAndFillCardMoney(shopCode, strType, EmployeeCode, _startDate, _endDate);
        }

        public decimal GetTransactCardAndFillCardMoneyByJobCode(string shopCode, string strType, string JobCode)
        {
            // Job-code form of the same amount; only the dates come from fields.
            return _consumptionReport_BusinessReportDAL.GetTransactCardAndFillCardMoneyByJobCode(shopCode, strType, JobCode, _startDate, _endDate);
        }

        /// <summary>
        /// 办卡次数
        /// </summary>
        public int GetTransactCardAndFillCardCount(string shopCode, string strType)
        {
            // Returns int, whereas the job-code count below returns decimal.
            return _consumptionReport_BusinessReportDAL.GetTransactCardAndFillCardCount(shopCode, strType, _startDate, _endDate);
        }

        /// <summary>
        /// 办卡次数 按员工分类
        /// </summary>
        public int GetTransactCardAndFillCardCount(string shopCode, string strType, string EmployeeCode)
        {
            // Employee code between strType and the dates, as in the amount overload.
            return _consumptionReport_BusinessReportDAL.GetTransactCardAndFillCardCount(shopCode, strType, EmployeeCode, _startDate, _endDate);
        }

        public decimal GetTransactCardAndFillCardCountByJobCode(string shopCode, string strType, string JobCode)
        {
            // Dates are the only field values used.
            return _consumptionReport_BusinessReportDAL.GetTransactCardAndFillCardCountByJobCode(shopCode, strType, JobCode, _startDate, _endDate);
        }

        /// <summary>
        /// 取消消费卡
        /// </summary>
        public decimal GetCancellationRepaymentTotal()
        {
            // Range plus the operator and department filters.
            return _consumptionReport_BusinessReportDAL.GetCancellationRepaymentTotal(_startDate, _endDate, _operatorCode, _unitTypeCode);
        }


        /// <summary>
        /// 取消消费卡(根据当前门店编号)ShopCode
        /// </summary>
        public decimal GetCancellationRepaymentTotal(string shopCode)
        {
            // Shop code first, then the range and both filter fields.
            return _consumptionReport_BusinessReportDAL.GetCancellationRepaymentTotal(shopCode, _startDate, _endDate, _operatorCode, _unitTypeCode);
        }


        /// <summary>
        /// 赠送总计(赠送消费金额)
        /// </summary>
        public decimal GetLargessTotal()
        {
            // Passes the operator code but not the unit type code.
            return _consumptionReport_BusinessReportDAL.GetLargessTotal(_startDate, _endDate, _operatorCode);
        }


        /// <summary>
        /// 赠送总计(赠送消费金额)(根据当前门店编号)ShopCode
        /// </summary>
        public decimal GetLargessTotal(string shopCode)
        {
            // Shop code first; the unit type code is again not passed.
            return _consumptionReport_BusinessReportDAL.GetLargessTotal(shopCode, _startDate, _endDate, _operatorCode);
        }

        /// <summary>
        /// 赠送积分总计
        /// </summary>
        public int GetIntergal(string shopCode)
        {
            // Returns an int; only the shop code and dates reach the DAL.
            return _consumptionReport_BusinessReportDAL.GetIntergal(shopCode, _startDate, _endDate);
        }

        /// <summary>
        /// 以支付方式统计总计
        /// </summary>
        public decimal GetConsumptionTotalByPayType(string payTypeCode)
        {
            // Argument order differs from the other totals: pay type, operator, unit type, then
            // the two dates.
            return _consumptionReport_BusinessReportDAL.GetConsumptionTotalByPayType(payTypeCode, _operatorCode, _unitTypeCode, _startDate, _endDate);
        }


        /// <summary>
        /// 以支付方式统计总计
        /// </summary>
        public decimal GetConsumptionTotalByPayType(string payTypeCode, string shopCode)
        {
            // Shop code goes after the pay type; the rest keeps the same order.
            return _consumptionReport_BusinessReportDAL.GetConsumptionTotalByPayType(payTypeCode, shopCode, _operatorCode, _unitTypeCode, _startDate, _endDate);
        }


        public IList<ConsumptionForPayMatter> GetConsumptionTotalByPayTypeModelList(string payTypeCode, string shopCode)
        {
            // Returns the individual ConsumptionForPayMatter rows for the same filters instead of
            // their sum.
            return _consumptionReport_BusinessReportDAL.GetConsumptionTotalByPayTypeModelList(payTypeCode, shopCode, _operatorCode, _unitTypeCode, _startDate, _endDate);
        }


        /// <summary>
        /// 以支付方式统计总计
        /// </summary>
        public decimal GetConsumptionTotalByPayType_Subscription(string payTypeCode)
        {
            // Subscription counterpart, with pay type, operator, unit type and then the dates.
            return _consumptionReport_BusinessReportDAL.GetConsumptionTotalByPayType_Subscription(payTypeCode, _operatorCode, _unitTypeCode, _startDate, _endDate);
        }


        /// <summary>
        /// 以支付方式统计总计
        /// </summary>
        public decimal GetConsumptionTotalByPayType_Subscription(string payTypeCode, string shopCode)
        {
            // Shop code after the pay type, as in GetConsumptionTotalByPayType.
            return _consumptionReport_BusinessReportDAL.GetConsumptionTotalByPayType_Subscription(payTypeCode, shopCode, _operatorCode, _unitTypeCode, _startDate, _endDate);
        }


        public IList<ConsumptionForPayMatter> GetConsumptionTotalByPayType_SubscriptionModelList(string payTypeCode, string shopCode)
        {
            // Row list for the subscription totals, with the same argument order.
            return _consumptionReport_BusinessReportDAL.GetConsumptionTotalByPayType_SubscriptionModelList(payTypeCode, shopCode, _operatorCode, _unitTypeCode, _startDate, _endDate);
        }


        /// <summary>
        /// 以支付方式统计总计
        /// </summary>
        public decimal GetConsumptionTotalByPayType_Refundment(string payTypeCode)
        {
            // Refundment counterpart, with pay type, operator, unit type and then the dates.
            return _consumptionReport_BusinessReportDAL.GetConsumptionTotalByPayType_Refundment(payTypeCode, _operatorCode, _unitTypeCode, _startDate, _endDate);
        }


        /// <summary>
        /// 以支付方式统计总计
        /// </summary>
        public decimal GetConsumptionTotalByPayType_Refundment(string payTypeCode, string shopCode)
        {
            // Shop code after the pay type, following the same order.
            return _consumptionReport_BusinessReportDAL.GetConsumptionTotalByPayType_Refundment(payTypeCode, shopCode, _operatorCode, _unitTypeCode, _startDate, _endDate);
        }


        public IList<ConsumptionForPayMatter> GetConsumptionTotalByPayType_RefundmentModelList(string payTypeCode, string shopCode)
        {
            // Row list for the refundment totals, with the same argument order.
            return _consumptionReport_BusinessReportDAL.GetConsumptionTotalByPayType_RefundmentModelList(payTypeCode, shopCode, _operatorCode, _unitTypeCode, _startDate, _endDate);
        }
        public IList<ConsumptionForPayMatter> GetValueForConsumptionTotalByPayTypeModelList(string sqlStr)
        {
            // Forwards the SQL text unchanged to the DAL; none of the filter fields are applied to
            // it.
            return _consumptionReport_BusinessReportDAL.GetValueForConsumptionTotalByPayTypeModelList(sqlStr);
        }

        public string GetConsumptionView2()
        {
            // Returns a string from the DAL with no filter fields passed.
            return _consumptionReport_BusinessReportDAL.GetConsumptionView2();
        }

        public string GetConsumptionView2(string shopCode)
        {
            // Passes only the shop code to the DAL.
            return _consumptionReport_BusinessReportDAL.GetConsumptionView2(shopCode);
        }

        public string GetConsumptionView3(string shopCode)
        {
            // Passes only the shop code to the DAL's View3 method.
            return _consumptionReport_BusinessReportDAL.GetConsumptionView3(shopCode);

        }

        private string GetConsumptionView4(string shopCode)
        {
            // Builds one row per consumption record per joined royalty record, so a consumption
            // with two royalty rows appears twice. GoodsTypeCode comes from the goods, unit or
            // custom times-card table depending on ConsumptionType, and any other type gets an
            // empty string through isnull. Sales is exposed as Money and ConsumptionDate as
            // AddDate, the aliases GetCondition filters on. Every join also matches on ShopCode,
            // and the inserted shop code has its quotes doubled first.
            string sql = string.Format(
@" select
    con.id,
    con.MemberCode,
    Royalty.EmployeeCode,
    con.ConsumptionType,
    con.CostPrice,
    e.jobcode,
    con.OperatorCode,
    Goods.BrandName,
    con.GetAppoint as GetAppoint,
    con.ConsumptionDate as AddDate,
    isnull(" + "  " +
                    @"(case con.ConsumptionType
         when '商品' then
            Goods.TypeCode
        when '项目' then
            Unit.UnitTypeCode
        when '办次卡' then
            customCard.UnitTypeCode
        end),'') as GoodsTypeCode,
    con.Sales as Money
  from
     tbConsumptionInformation as con
    left join tbGoodsInfo as Goods on
        ( con.ConsumeGoodsCode = Goods.Code and con.ConsumptionType='商品' and con.ShopCode=Goods.ShopCode )
    left join tbUnitInfo as Unit on
         (con.ConsumeGoodsCode = Unit.Code and con.ConsumptionType='项目' and con.ShopCode=Unit.ShopCode  )
    left join tbMemberTimesCard as TimesCard on
        con.ConsumeGoodsCode = TimesCard.Code and con.ConsumeGoodsname = TimesCard.cardtypename and con.ShopCode=TimesCard.ShopCode  " + "  " +
                  @"  left join tbCustomizationTimesCardInfo as customCard on
        TimesCard.CardTypeCode = customCard.Code and con.ShopCode=customCard.ShopCode
    left join tbConsumptionRoyalty as Royalty on (con.ConsumptionCode=Royalty.ConsumptionCode)
    left join tbEmployeeInfo as e on e.employeenum=Royalty.employeecode
    where con.ShopCode='{0}'", EscapeSql(shopCode));

            return sql;
        }
        private string GetConsumptionViewIsBox(string shopCode, bool isBox)
        {
            // Both branches build the same select and joins; only the final Goods.IsBox test
            // differs.
            string sql = "";
            // The IsBox test sits in the WHERE clause on the left-joined goods table. Rows with no
            // goods match have a NULL IsBox and drop out in both branches, so only 商品 rows that
            // matched a goods record remain.
            if (isBox)
            {
                sql = string.Format(
    @" select
    con.id,
    con.MemberCode,
    con.ConsumptionType,
    con.OperatorCode,
    Goods.BrandName,
    con.GetAppoint as GetAppoint,
    con.ConsumptionDate as AddDate,
    isnull(" + "  " +
                    @"(case ConsumptionType
         when '商品' then
            Goods.TypeCode
        when '项目' then
            Unit.UnitTypeCode
        when '办次卡' then
            customCard.UnitTypeCode
        end),'') as GoodsTypeCode,
    con.Sales as Money
  from
     tbConsumptionInformation as con
    left join tbGoodsInfo as Goods on
        ( con.ConsumeGoodsCode = Goods.Code and con.ConsumptionType='商品' and con.ShopCode=Goods.ShopCode )
    left join tbUnitInfo as Unit on
         (con.ConsumeGoodsCode = Unit.Code and con.ConsumptionType='项目' and con.ShopCode=Unit.ShopCode  )
    left join tbMemberTimesCard as TimesCard on
        con.ConsumeGoodsCode = TimesCard.Code and con.ConsumeGoodsname = TimesCard.cardtypename and con.ShopCode=TimesCard.ShopCode " + "  " +
                      @" left join tbCustomizationTimesCardInfo as customCard on
        TimesCard.CardTypeCode = customCard.Code and con.ShopCode=customCard.ShopCode
  where con.ShopCode='{0}' and Goods.IsBox=1 ", EscapeSql(shopCode));
            }
            else
            {
                sql = string.Format(
    @" select
    con.id,
    con.MemberCode,
    con.ConsumptionType,
    con.OperatorCode,
    Goods.BrandName,
    con.GetAppoint as GetAppoint,
    con.ConsumptionDate as AddDate,
    isnull(" + "  " +
                    @"(case ConsumptionType
         when '商品' then
            Goods.TypeCode
        when '项目' then
            Unit.UnitTypeCode
        when '办次卡' then
            customCard.UnitTypeCode
        end),'') as GoodsTypeCode,
    con.Sales as Money
  from
     tbConsumptionInformation as con
    left join tbGoodsInfo as Goods on
        ( con.ConsumeGoodsCode = Goods.Code and con.ConsumptionType='商品' and con.ShopCode=Goods.ShopCode )
    left join tbUnitInfo as Unit on
         (con.ConsumeGoodsCode = Unit.Code and con.ConsumptionType='项目' and con.ShopCode=Unit.ShopCode  )
    left join tbMemberTimesCard as TimesCard on
        con.ConsumeGoodsCode = TimesCard.Code and con.ConsumeGoodsname = TimesCard.cardtypename and con.ShopCode=TimesCard.ShopCode " + "  " +
                      @" left join tbCustomizationTimesCardInfo as customCard on
        TimesCard.CardTypeCode = customCard.Code and con.ShopCode=customCard.ShopCode
  where con.ShopCode='{0}' and Goods.IsBox=0 ", EscapeSql(shopCode));
            }
            return sql;
        }

        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        private static string EscapeSql(string value)
        {
            // Doubles each single quote so the value can sit inside a quoted SQL literal; for
            // example ab'c becomes ab''c. Null stays null, which string.Format then inserts as an
            // empty string.
            return value == null ? null : value.Replace("'", "''");
        }

        private string GetCondition()
        {
            // Default form: applies both the operator and the goods type filter when their fields
            // are non-empty.
            return GetCondition(true, true);
        }

        private string GetCondition(bool isaddoperator, bool unitType)
        {
            // Starts with where, so the result is meant to follow a source whose columns include
            // AddDate, OperatorCode and GoodsTypeCode, as the selects built above provide.
            StringBuilder sb = new StringBuilder(" where ");
            sb.Append(" AddDate > '");
            // Written only to the minute: a start of 08:30:59 becomes 08:30. The strict
            // greater-than then excludes a record at exactly 08:30:00 but includes one at
            // 08:30:30.
            sb.Append(_startDate.ToString("yyyy-MM-dd HH:mm"));
            sb.Append("'");
            sb.Append(" and ");
            // Strict less-than, so with bounds of 00:00 and 00:00 the next day, records at exactly
            // either bound are left out.
            sb.Append(" AddDate < '");
            sb.Append(_endDate.ToString("yyyy-MM-dd HH:mm"));
            sb.Append("'");

            // The flag lets a caller skip the operator filter even when OperatorCode is set.
            if (isaddoperator && _operatorCode.Length > 0)
            {
                sb.Append(" and ");
                sb.Append(" OperatorCode = '");
                sb.Append(EscapeSql(_operatorCode));
                sb.Append("'");
            }
            // The flag works the same way for the goods type filter, which is compared against the
            // GoodsTypeCode alias from the CASE expression.
            if (unitType && _unitTypeCode.Length > 0)
            {
                sb.Append(" and ");
                sb.Append(" GoodsTypeCode = '");
                sb.Append(EscapeSql(_unitTypeCode));
                sb.Append("'");
            }

            sb.Append("");

            return sb.ToString();
        }

        /// <summary>
        /// 获取根据sqlStr值
        /// </summary>
        /// <param name="sqlStr">sql语句</param>
        /// <returns>值</returns>
        private decimal GetValue1(string sqlStr)
        {
            // When no shop is set, falls back to the shop code from ShopInfoControl and stores it
            // in _shopCode, so later calls reuse it.
            if (_shopCode == null || _shopCode.Trim().Length == 0)
            {
                _shopCode = new ShopInfoControl().Load().ShopCode;
            }

            decimal result = 0;
            SqlConnection conn;

            // The connection string is chosen per shop through UserConfig, and the query runs on a
            // plain SqlConnection rather than an NHibernate session.
            conn = new SqlConnection(UserConfig.GetConstring(_shopCode));
            SqlCommand sqlCommand = new SqlCommand(sqlStr, conn);
            try
            {

                conn.Open();
                // Casts the scalar straight to decimal. A DBNull or non-decimal result throws, is
                // caught below, and yields 0.
                result = (decimal)sqlCommand.ExecuteScalar();
            }
            catch (Exception ex)
            {
                XLog.WriteError("失败", ex);
                // The finally block still runs after this return, so the connection and command
                // are released on the error path as well.
                return 0;
            }
            finally
            {
                // Closes only when the connection is open, since Open may have thrown; Dispose
                // follows in either case.
                if (conn.State == ConnectionState.Open)
                {
                    conn.Close();
                }
                sqlCommand.Dispose();
                conn.Dispose();
            }
            return result;
        }

        /// <summary>
        /// 获取根据sqlStr值
        /// </summary>
        /// <param name="sqlStr">sql语句</param>
        /// <returns>值</returns>
        private decimal GetValue(string sqlStr)
        {
            decimal result = 0;
            try
            {
                ISession session = OpenSession();
                // Opens a fresh session with a 7200-second timeout and treats the first element of
                // the result list as the scalar.
                IList list = session.CreateSQLQuery(sqlStr).SetTimeout(7200).List();
                // An empty result throws here and falls into the catch, which returns 0.
                object value = list[0];

                if (value != null)
                {
                    // Parses the value's string form, so any numeric column type works; a null
                    // value leaves the result at 0.
                    result = decimal.Parse(value.ToString());
                }
                session.Close();
                return result;
            }
            catch (Exception ex)
            {
                // Logs the error and returns result. That is 0 unless the parse had already
                // succeeded and a later step such as Close threw.
                XLog.WriteError("失败", ex);
                return result;
            }
        }

        ~ConsumptionReport_BusinessReportControl()
        {
            // Closes the session opened in the constructor when the garbage collector finalizes
            // the object.
            _session.Close();
        }


        protected override Type TargetType
        {
            // Reports YearMonthAndDayReport to LogicBase as this control's entity type.
            get { return typeof(YearMonthAndDayReport); }
        }


        /// <summary>
        /// 退货金额
        /// </summary>
        public decimal GetRefundmentForSellGoodsAndUnit()
        {
            // Dates only; the operator and department fields are not used.
            return _consumptionReport_BusinessReportDAL.GetRefundmentForSellGoodsAndUnit(_startDate, _endDate);
        }


        /// <summary>
        /// 退货金额
        /// </summary>
        public decimal GetRefundmentForSellGoodsAndUnit(string shopCode)
        {
            // Shop code first, then the dates.
            return _consumptionReport_BusinessReportDAL.GetRefundmentForSellGoodsAndUnit(shopCode, _startDate, _endDate);
        }

        /// <summary>
        /// 退卡金额
        /// </summary>
        public decimal GetRefundmentForMemberCard()
        {
            // Passes the operator code along with the range.
            return _consumptionReport_BusinessReportDAL.GetRefundmentForMemberCard(_startDate, _endDate, _operatorCode);
        }


        /// <summary>
        /// 退卡金额
        /// </summary>
        public decimal GetRefundmentForMemberCard(string shopCode)
        {
            // Shop code first, then the range and operator code.
            return _consumptionReport_BusinessReportDAL.GetRefundmentForMemberCard(shopCode, _startDate, _endDate, _operatorCode);
        }

        /// <summary>
        /// 退次卡金额
        /// </summary>
        public decimal GetRefundmentForTimesCard()
        {
            // Range plus the operator code, with no unit type.
            return _consumptionReport_BusinessReportDAL.GetRefundmentForTimesCard(_startDate, _endDate, _operatorCode);
        }


        /// <summary>
        /// 退次卡金额
        /// </summary>
        public decimal GetRefundmentForTimesCard(string shopCode)
        {
            // Shop code first, then the range and operator code.
            return _consumptionReport_BusinessReportDAL.GetRefundmentForTimesCard(shopCode, _startDate, _endDate, _operatorCode);
        }

        /// <summary>
        /// 保存
        /// </summary>
        /// <param name="target">保存的对象</param>
        public void Save(object target)
        {
            // No checks here; the object goes straight to the DAL.
            _consumptionReport_BusinessReportDAL.Save(target);
        }


        /// <summary>
        /// 保存
        /// </summary>
        /// <param name="target">保存的对象</param>
        public void Update(object target)
        {
            // Calls the DAL's Update method with the object as given.
            _consumptionReport_BusinessReportDAL.Update(target);
        }


        /// <summary>
        /// 保存
        /// </summary>
        /// <param name="target">保存的对象</param>
        public void SaveOrUpdate(object target)
        {
            // Leaves the choice between insert and update to the DAL's SaveOrUpdate.
            _consumptionReport_BusinessReportDAL.SaveOrUpdate(target);
        }

        /// <summary>
        /// 废商品金额
        /// </summary>
        public decimal GetVoidGoodsInformation()
        {
            // Dates only.
            return _consumptionReport_BusinessReportDAL.GetVoidGoodsInformation(_startDate, _endDate);
        }

        /// <summary>
        /// 废商品金额
        /// </summary>
        /// <param name="shopCode">门店</param>
        public decimal GetVoidGoodsInformation(string shopCode)
        {
            // Shop code first, then the dates.
            return _consumptionReport_BusinessReportDAL.GetVoidGoodsInformation(shopCode, _startDate, _endDate);
        }

    }
}
