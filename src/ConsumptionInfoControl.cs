/*
 * Sits between callers and ConsumptionInfoDAL for consumption slips, royalties, member cards and
 * times-card reports. Nearly every public method passes its arguments unchanged to one
 * ConsumptionInfoDAL object that the instance creates for itself, and returns that result as is. A
 * few methods build queries here instead. The member-card lookups assemble raw SQL, run it through
 * LoadListFroSQL from LogicBase, then load each card by HQL through LoadObjectFromHQL. The
 * times-card report builds one large SQL string the same way. Each string argument spliced into
 * that text passes through EscapeSql first, and GetRoyaltyMoney is the one calculation done
 * locally.
 */
using System;
using System.Collections.Generic;
using XManager.Model;
using XManager.DAL;
using XManager.DAL.LogicDelegate;
using System.Collections;
using XManager.Common;
using System.Linq;

namespace XManager.Logic
{
    /// <summary>
    /// 消费信息操作类
    /// </summary>
    public class ConsumptionInfoControl : LogicBase
    {
        /// <summary>
        /// 无参构造函数
        /// </summary>
        public ConsumptionInfoControl()
            : base()
        {

        }

        /// <summary>
        /// 构造函数 参数为类型
        /// </summary>
        /// <param name="connectionTarget">枚举类型 1内网正式 2外网正式 3测试</param>
        public ConsumptionInfoControl(ConnectionTargetType connectionTarget)
            : base(connectionTarget)
        {

        }
        //消费信息对象
        private ConsumptionInfoDAL _consumptionInfoDAL = new ConsumptionInfoDAL();
        //提成信息对象
        private XManager.DAL.RoyaltyKindDAL _royaltyKindControl;

        /// <summary>
        /// Overrides the base class member so it yields the ConsumptionInformation type. The value
        /// is fixed and does not depend on which constructor built the instance.
        /// </summary>
        protected override Type TargetType
        {
            get { return typeof(ConsumptionInformation); }
        }

        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private static string EscapeSql(string value)
        {
            // Doubles every single quote so a value can sit inside a quoted SQL or HQL literal
            // without closing it early: a'b becomes a''b, and a string with no quotes comes back
            // equal. A null input returns null, which string concatenation later inserts as
            // nothing, giving an empty literal ''. Only quotes are handled, so every caller still
            // wraps the result in quotes itself.
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// 撤单操作
        /// </summary>
        /// <param name="cancellationConsumption"></param>
        /// <param name="cancellationRoyalty"></param>
        /// <param name="cancellationPayMatter"></param>
        /// <returns></returns>
        public bool BillCancellation(MemberData memberData, MemberCardInfo memberCard, IList<ConsumptionInformation> cancellationConsumption,
            IList<ConsumptionRoyalty> cancellationRoyalty,
            IList<ConsumptionForPayMatter> cancellationPayMatter,
            SubscriptionInfo cancellationSubscription,
            ArrearageInfo cancellationArrearage,
            IList<ArrearageInfoDetail> cancellationArrearageDetail,
            IList<MemberTimesCard> cancellationTimesCard,
            IList<MemberTimesCardItem> cancellationTimesCardItem,
            IList<GoodsStorageInfo> cancellationStorage,
            IList<GoodsChangeNoteRegister> cancellationStorageChange,
            IList<TotalRoyalty> cancellationTotalRoyaltyList, IList<MemberTimesCardServiceMatter> cancellationToTimesCardServiceMatter, LargessInfo largessInfo, IList<XManager.Model.MemberIntegralDetailInfo> memberIntegralDetailInfoList, GetTimesCardItemBalanceValueHandle getTimesCardItemBalanceValueHandle)
        {
            // All work goes to _consumptionInfoDAL, which its field initializer creates with no
            // arguments for every instance. The connectionTarget given to the second constructor
            // therefore reaches only LogicBase, not this DAL object. All seventeen arguments go
            // through in the same order and the DAL's bool comes back unchanged. The
            // GetTimesCardItemBalanceValueHandle delegate is handed over without being called, so
            // invoking it is left to the DAL.
            return _consumptionInfoDAL.BillCancellation(memberData, memberCard, cancellationConsumption, cancellationRoyalty, cancellationPayMatter, cancellationSubscription, cancellationArrearage, cancellationArrearageDetail, cancellationTimesCard, cancellationTimesCardItem, cancellationStorage, cancellationStorageChange, cancellationTotalRoyaltyList, cancellationToTimesCardServiceMatter, largessInfo, memberIntegralDetailInfoList, getTimesCardItemBalanceValueHandle);
        }


        /// <summary>
        /// 加载消费信息类 
        /// </summary>
        /// <param name="ticketNum"></param>
        /// <returns></returns>
        public ConsumptionInformation Load(string ticketNum)
        {
            // Looks the slip up by ticket number alone, with no shop filter; LoadNew below adds
            // the shop code as a second key. Whatever the DAL returns, including null, reaches the
            // caller unchanged.
            return _consumptionInfoDAL.Load(ticketNum);
        }
        /// <summary>
        /// 加载消费信息类根据单号和分店编号
        /// </summary>
        /// <param name="ticketNum">单号</param>
        /// <param name="shopCode">分店编号</param>
        /// <returns></returns>
        public ConsumptionInformation LoadNew(string ticketNum, string shopCode)
        {
            // Same single-slip lookup as Load but narrowed by shopCode. The two strings go to the
            // DAL in the order ticketNum then shopCode, and swapping them still compiles.
            return _consumptionInfoDAL.LoadNew(ticketNum, shopCode);
        }
        /// <summary>
        /// Overload of Load that adds a type name and a goods code as further keys. The three
        /// strings are forwarded in declared order and the single result is returned as the DAL
        /// gives it.
        /// </summary>
        public ConsumptionInformation Load(string ticketNum, string typeName, string goodsCode)
        {
            return _consumptionInfoDAL.Load(ticketNum, typeName, goodsCode);
        }

        /// <summary>
        /// 获取没有提成的消费信息集合
        /// </summary>
        /// <param name="consumptionCode">消费单号</param>
        /// <returns></returns>
        public IList<ConsumptionInformation> GetNoRoyaltyConsumptionInfoList(string consumptionCode)
        {
            // Forwards the slip code only. Which lines count as having no royalty is decided by
            // the DAL query, not here, and the typed list comes back unchanged.
            return _consumptionInfoDAL.GetNoRoyaltyConsumptionInfoList(consumptionCode);
        }

        /// <summary>
        /// 通过消费单号查询出消费单详细
        /// </summary>
        /// <param name="ConsumptionCode"></param>
        /// <returns></returns>
        public IList<ConsumptionForPayMatter> GetConsumptionCurrentPayMatter(string ConsumptionCode, string shopcode)
        {
            // Shop-scoped lookup of pay-matter rows for one slip code. Argument order is
            // ConsumptionCode then shopcode, exactly as passed to the DAL.
            return _consumptionInfoDAL.GetConsumptionCurrentPayMatter(ConsumptionCode, shopcode);
        }

        /// <summary>
        /// 通过部扣号查询出消费单详细
        /// </summary>
        /// <param name="BuKouCode"></param>
        /// <param name="shopcode"></param>
        /// <returns></returns>
        public IList<ConsumptionForPayMatter> GetperformanceCompensationPayMatter(string BuKouCode, string shopcode)
        {
            // Same shape as GetConsumptionCurrentPayMatter, but keyed on a BuKou code instead of a
            // slip code. Both strings are forwarded without checks.
            return _consumptionInfoDAL.GetperformanceCompensationPayMatter(BuKouCode, shopcode);
        }

        /// <summary>
        /// 通过挂账单号查询出消费单详细
        /// </summary>
        /// <param name="ArrearageTicket"></param>
        /// <returns></returns>
        public IList<ConsumptionForPayMatter> GetArrearageCurrentPayMatter(string ArrearageTicket, string shopcode)
        {
            // Third of the parallel pay-matter lookups, keyed on an arrearage ticket and a shop
            // code. The rows come back as ConsumptionForPayMatter, like the two methods above.
            return _consumptionInfoDAL.GetArrearageCurrentPayMatter(ArrearageTicket, shopcode);
        }

        /// <summary>
        /// 通过单号查询消费单
        /// </summary>
        /// <param name="ticketNum">单号</param>
        /// <returns></returns>
        public IList LoadConsumptionList(string ticketNum)
        {
            // Returns a non-generic IList, so callers must cast each element themselves; this
            // method does not fix or check the element type.
            return _consumptionInfoDAL.LoadConsumptionList(ticketNum);
        }
        /// <summary>
        /// 根据起始日期查询
        /// </summary>
        /// <param name="start"></param>
        /// <param name="end"></param>
        /// <returns></returns>
        public IList<ConsumptionInformation> ConsumptionInfoByDate(DateTime start, DateTime end)
        {
            // Both DateTime values reach the DAL with their time parts intact. No rounding to
            // whole days happens here, unlike NgetMemberCardCode further down, which cuts times
            // off with .Date.
            return _consumptionInfoDAL.ConsumptionInfoByDate(start, end);
        }

        /// <summary>
        /// 通过单号查询消费单
        /// </summary>
        /// <param name="ticketNum">单号</param>
        /// <returns></returns>
        public IList LoadValidConsumptionList(string ticketNum)
        {
            // Counterpart of LoadConsumptionList(ticketNum) with the same argument. This layer
            // adds no filtering of its own, so any difference between the two lists comes from the
            // DAL method chosen.
            return _consumptionInfoDAL.LoadValidConsumptionList(ticketNum);
        }
        /// <summary>
        /// 加载清单
        /// </summary>
        /// <param name="consumptionType"></param>
        /// <param name="memberCode"></param>
        /// <returns></returns>
        public IList<string[]> LoadList(string consumptionType, string memberCode)
        {
            // Each element is a string array as the DAL builds it. This method neither names nor
            // reorders the columns, so readers must index the arrays the way the DAL fills them.
            return _consumptionInfoDAL.LoadList(consumptionType, memberCode);
        }

        /// <summary>
        /// 加载清单
        /// </summary>
        /// <param name="consumptionCode"></param>
        /// <returns></returns>
        public IList LoadList(string consumptionCode)
        {
            // Single-argument overload returning a non-generic IList. The compiler picks it by
            // argument count over LoadList(consumptionType, memberCode), which returns string
            // arrays instead.
            return _consumptionInfoDAL.LoadList(consumptionCode);
        }

        /// <summary>
        /// 批量加载清单
        /// </summary>
        /// <param name="consumptionCode">流水号</param>
        /// <param name="shopcode">分店号</param>
        /// <returns></returns>
        public IList LoadList1(string consumptionCode, string shopcode)
        {
            // Shop-scoped variant of LoadList(consumptionCode) with the same non-generic return;
            // shopcode goes to the DAL as the second argument.
            return _consumptionInfoDAL.LoadList1(consumptionCode, shopcode);
        }

        /// <summary>
        /// Returns IList&lt;ConsumptionInformation&gt; for a slip code and shop, whereas LoadList1
        /// with the same two keys returns a non-generic list.
        /// </summary>
        public IList<ConsumptionInformation> GetConsumptionInformationrByConsumptionCode(string code, string shopcode)
        {
            return _consumptionInfoDAL.GetConsumptionInformationrByConsumptionCode(code, shopcode);
        }

        /// <summary>
        /// 加载会员消费记录列表
        /// </summary>
        /// <param name="consumptionType"></param>
        /// <param name="memberCode"></param>
        /// <returns></returns>
        public IList<ConsumptionInfoDAL.STRMemberConsumptionHistory> LoadConsumptionList(string consumptionType, string memberCode, string shopCode)
        {
            // Three-string overload. The compiler tells it apart by argument count from the
            // two-string form below and by type from the DateTime form further down, so passing a
            // shop code is what selects the shop-scoped history.
            return _consumptionInfoDAL.LoadConsumptionList(consumptionType, memberCode, shopCode);
        }

        /// <summary>
        /// 加载会员充卡记录
        /// </summary>
        /// <param name="consumptionType"></param>
        /// <param name="memberCode"></param>
        /// <param name="shopCode"></param>
        /// <returns></returns>
        public IList<ConsumptionInfoDAL.STRMemberConsumptionHistory> LoadInitMemberCardList(string consumptionType, string memberCode, string shopCode)
        {
            // Shares the STRMemberConsumptionHistory row type with LoadConsumptionList, so code
            // written against one result type accepts the other. Arguments go through in the order
            // type, member, shop.
            return _consumptionInfoDAL.LoadInitMemberCardList(consumptionType, memberCode, shopCode);
        }

        /// <summary>
        /// 加载会员消费记录列表
        /// </summary>
        /// <param name="consumptionType"></param>
        /// <param name="memberCode"></param>
        /// <returns></returns>
        public IList<ConsumptionInfoDAL.STRMemberConsumptionHistory> LoadConsumptionList(string consumptionType, string memberCode)
        {
            // Unscoped history: no shop code reaches the DAL, so the rows are limited only by
            // consumption type and member code.
            return _consumptionInfoDAL.LoadConsumptionList(consumptionType, memberCode);
        }

        /// <summary>
        /// 加载会员消费提成记录列表
        /// </summary>
        /// <param name="consumptionType"></param>
        /// <param name="memberCode"></param>
        /// <returns></returns>
        public IList<ConsumptionRoyalty> LoadConsumptionRoyaltyList(string consumptionType, string memberCode, string ciKaNumber)
        {
            // Forwards the three keys in order. ciKaNumber becomes the third DAL argument with no
            // check for empty or null.
            return _consumptionInfoDAL.LoadConsumptionRoyaltyList(consumptionType, memberCode, ciKaNumber);
        }

        /// <summary>
        /// 加载会员消费提成记录列表
        /// </summary>
        /// <param name="consumptionType"></param>
        /// <param name="memberCode"></param>
        /// <returns></returns>
        public IList<ConsumptionRoyalty> LoadConsumptionRoyaltyListByShopCode(string consumptionType, string memberCode, string ciKaNumber, string shopCode
        )
        {
            // Adds shopCode as a fourth argument. A separate two-string LoadConsumptionRoyaltyList
            // lower down takes a slip code and shop code instead, so the method name alone does
            // not fix which keys are used.
            return _consumptionInfoDAL.LoadConsumptionRoyaltyListByShopCode(consumptionType, memberCode, ciKaNumber, shopCode);
        }

        /// <summary>
        /// 获取消费提成对象列表
        /// </summary>
        /// <param name="ticketNum">消费单号</param>
        /// <returns></returns>
        public IList<ConsumptionRoyalty> GetConsumptionRoyaltyModelList(string ticketNum)
        {
            // Typed counterpart of GetConsumptionRoyaltyList(ticketNum), which returns a
            // non-generic IList for the same ticket number.
            return _consumptionInfoDAL.GetConsumptionRoyaltyModelList(ticketNum);
        }

        /// <summary>
        /// 获取消费对象列表
        /// </summary>
        /// <param name="ticketNum">消费单号</param>
        /// <returns></returns>
        public IList<ConsumptionInformation> GetConsumptionInformationList(string ticketNum)
        {
            // Typed list of consumption lines for a ticket number. No shop filter is applied at
            // this layer.
            return _consumptionInfoDAL.GetConsumptionInformationList(ticketNum);
        }

        /// <summary>
        /// 获取消费提成
        /// </summary>
        /// <param name="ticketNum"></param>
        /// <returns></returns>
        public IList GetConsumptionRoyaltyList(string ticketNum)
        {
            // Non-generic result for a ticket number; each element has to be cast by the caller.
            return _consumptionInfoDAL.GetConsumptionRoyaltyList(ticketNum);
        }

        /// <summary>
        /// 获取消费提成
        /// </summary>
        /// <param name="ticketNum"></param>
        /// <returns></returns>
        public IList GetConsumptionRoyaltyList(string ticketNum, string shopcode)
        {
            // Adds shopcode to the lookup. Both forms exist side by side and are chosen by
            // argument count, so a call with a ticket number alone is not shop-scoped.
            return _consumptionInfoDAL.GetConsumptionRoyaltyList(ticketNum, shopcode);
        }

        /// <summary>
        /// 获取消费详细（代金券相关）
        /// </summary>
        /// <param name="code">消费单号</param>
        /// <returns></returns>
        public ConsumptionForPayMatter GetConsumptionForPayMatter(string code)
        {
            // Returns a single object rather than a list. If a slip has several pay-matter rows,
            // which one comes back is up to the DAL; GetConsumptionForPayMatterNew returns a list
            // instead.
            return _consumptionInfoDAL.GetConsumptionForPayMatter(code);
        }

        /// <summary>
        /// 通过单号查询消费详细
        /// </summary>
        /// <param name="code"></param>
        /// <param name="shopcode"></param>
        /// <returns></returns>
        public IList<ConsumptionForPayMatter> GetConsumptionForPayMatterNew(string code, string shopcode)
        {
            // List form scoped by shop, returning every pay-matter row the DAL matches for the
            // code.
            return _consumptionInfoDAL.GetConsumptionForPayMatterNew(code, shopcode);
        }

        /// <summary>
        /// 挂账查询
        /// </summary>
        /// <param name="code"></param>
        /// <param name="shopcode"></param>
        /// <returns></returns>
        public IList<ConsumptionForPayMatter> GetConsumptionForPayMatterNewArr(string code, string shopcode)
        {
            // Same arguments as GetConsumptionForPayMatterNew. The Arr suffix selects a different
            // DAL query, and its list is passed through unchanged.
            return _consumptionInfoDAL.GetConsumptionForPayMatterNewArr(code, shopcode);
        }

        /// <summary>
        /// 充值报表显示充值信息
        /// </summary>
        /// <param name="code"></param>
        /// <param name="shopcode"></param>
        /// <returns></returns>
        public IList<ConsumptionForPayMatter> GetConsumptionForPayMatterNewSubs(string code, string shopcode)
        {
            // Subs variant on the same pair of keys; code and shopcode are forwarded in that
            // order.
            return _consumptionInfoDAL.GetConsumptionForPayMatterNewSubs(code, shopcode);
        }

        /// <summary>
        /// 获取消费提成（按消费单号，序号和项目编码）
        /// </summary>
        /// <param name="ticketNum">消费单号</param>
        /// <param name="consumptionOrder">序号</param>
        /// <param name="cGoodsCode">项目号</param>
        /// <returns></returns>
        public IList GetConsumptionRoyaltyList(string ticketNum, int consumptionOrder, string cGoodsCode, string ConsumptionType
)
        {
            // Narrows royalties to one line of a slip through consumptionOrder and the goods code,
            // with ConsumptionType as the fourth DAL argument. No range check is made on
            // consumptionOrder here.
            return _consumptionInfoDAL.GetConsumptionRoyaltyList(ticketNum, consumptionOrder, cGoodsCode, ConsumptionType);
        }
        /// <summary>
        /// This overload puts shopcode first, ahead of ticketNum. Both are strings, so swapping
        /// them compiles without warning, and callers must keep this order.
        /// </summary>
        public IList GetConsumptionRoyaltyList(string shopcode, string ticketNum, int consumptionOrder, string cGoodsCode, string ConsumptionType
)
        {
            return _consumptionInfoDAL.GetConsumptionRoyaltyList(shopcode, ticketNum, consumptionOrder, cGoodsCode, ConsumptionType);
        }
        /// <summary>
        /// 获取所有会员的消费总金额和消费单号
        /// </summary>
        /// <returns>消费单号和消费总金额的列表</returns>
        public IList GetConsumptionCodeListAndConsumpTotal(string memberCode)
        {
            // Forwards memberCode alone, with no shop filter. The overload below narrows the same
            // DAL query by shop.
            return _consumptionInfoDAL.GetConsumptionCodeListAndConsumpTotal(memberCode);
        }

        /// <summary>
        /// 获取会员的消费总金额和消费单号
        /// </summary>
        /// <param name="memberCode">会员编码</param>
        /// <returns>消费单号和消费总金额的列表</returns>
        public IList GetConsumptionCodeListAndConsumpTotal(string memberCode, string shopCode)
        {
            // Shop-scoped form. It returns a non-generic list pairing slip codes with totals, in
            // whatever row layout the DAL builds.
            return _consumptionInfoDAL.GetConsumptionCodeListAndConsumpTotal(memberCode, shopCode);
        }

        /// <summary>
        /// 获取会员的消费单号
        /// </summary>
        /// <param name="memberCode">会员编码</param>
        /// <param name="shopCode">分店编码</param>
        /// <returns></returns>
        public IList GetConsumptionCodeList(string memberCode, string shopCode)
        {
            // Returns slip codes only, without totals, for the same member and shop keys as the
            // overload above.
            return _consumptionInfoDAL.GetConsumptionCodeList(memberCode, shopCode);
        }

        /// <summary>
        /// 获取消费详细
        /// </summary>
        /// <param name="ticketNum"></param>
        /// <returns></returns>
        public IList GetConsumptionPayMatterList(string ticketNum)
        {
            // Non-generic list of pay-matter rows for one ticket number, not shop-scoped.
            return _consumptionInfoDAL.GetConsumptionPayMatterList(ticketNum);
        }

        /// <summary>
        /// 加载会员消费地区统计
        /// </summary>
        /// <param name="memberCode"></param>
        /// <param name="dtConsumptionStartDate"></param>
        /// <param name="dtConsumptionEndDate"></param>
        /// <returns></returns>
        public IList<ConsumptionInfoDAL.STRConsumptionRegion1> LoadConsumptionList(string memberCode, DateTime dtConsumptionStartDate, DateTime dtConsumptionEndDate)
        {
            // Region-statistics overload. Its two DateTime parameters, not its name, set it apart
            // from the history overloads of LoadConsumptionList, and it returns the
            // STRConsumptionRegion1 row type instead.
            return _consumptionInfoDAL.LoadConsumptionList(memberCode, dtConsumptionStartDate, dtConsumptionEndDate);
        }

        /// <summary>
        /// 查询消费提成
        /// </summary>
        /// <param name="start">开始日期</param>
        /// <param name="end">结束日期</param>
        /// <param name="type">类型</param>
        /// <param name="employeeCode">员工编码</param>
        /// <returns></returns>
        public IList<ConsumptionRoyalty> SearchConsumptionRoyalty(DateTime start, DateTime end, string type, string employeeCode)
        {
            // Forwards the date range, royalty type and employee code unchanged. The time parts of
            // start and end are not trimmed here.
            return _consumptionInfoDAL.SearchConsumptionRoyalty(start, end, type, employeeCode);
        }

        /// <summary>
        /// 查询消费提成（APP）
        /// </summary>
        /// <param name="start">开始日期</param>
        /// <param name="end">结束日期</param>
        /// <param name="type">类型</param>
        /// <param name="employeeCode">员工编码</param>
        /// <returns></returns>
        public IList<ConsumptionRoyalty> SearchConsumptionRoyaltyAPP(DateTime start, DateTime end, string type, string employeeCode)
        {
            // APP counterpart with identical parameters. Within this class the sole difference
            // from SearchConsumptionRoyalty is the DAL method it calls.
            return _consumptionInfoDAL.SearchConsumptionRoyaltyAPP(start, end, type, employeeCode);
        }

        /// <summary>
        /// 查询消费提成（根据分店）
        /// </summary>
        /// <param name="start">开始日期</param>
        /// <param name="end">结束日期</param>
        /// <param name="type">类型</param>
        /// <param name="employeeCode">员工编码</param>
        /// <param name="shopCode">分店编码</param>
        /// <param name="BKType">补扣类型</param>
        /// <param name="isBK">是否补扣</param>
        /// <returns></returns>
        public IList<ConsumptionRoyalty> SearchConsumptionRoyalty(DateTime start, DateTime end, string type, string employeeCode, string shopCode, string BKType, bool isBK)
        {
            // Adds shopCode, BKType and isBK. The string order here is employeeCode, shopCode,
            // BKType, while the five-argument RoyaltyAddAndSub overloads below put BKType before
            // shopCode.
            return _consumptionInfoDAL.SearchConsumptionRoyalty(start, end, type, employeeCode, shopCode, BKType, isBK);
        }

        /// <summary>
        /// 查询消费提成（APP，根据分店）
        /// </summary>
        /// <param name="start">开始日期</param>
        /// <param name="end">结束日期</param>
        /// <param name="type">类型</param>
        /// <param name="employeeCode">员工编码</param>
        /// <param name="shopCode">分店编码</param>
        /// <param name="BKType">补扣类型</param>
        /// <returns></returns>
        public IList<ConsumptionRoyalty> SearchConsumptionRoyaltyAPP(DateTime start, DateTime end, string type, string employeeCode, string shopCode, string BKType)
        {
            // APP form without isBK; the remaining six arguments keep the same order as the
            // non-APP overload above.
            return _consumptionInfoDAL.SearchConsumptionRoyaltyAPP(start, end, type, employeeCode, shopCode, BKType);
        }

        /// <summary>
        /// TH variant with the same seven parameters as the shop overload of
        /// SearchConsumptionRoyalty. The arguments reach SearchConsumptionRoyaltyTH in unchanged
        /// order.
        /// </summary>
        public IList<ConsumptionRoyalty> SearchConsumptionRoyaltyTH(DateTime start, DateTime end, string type, string employeeCode, string shopCode, string BKType, bool isBK)
        {
            return _consumptionInfoDAL.SearchConsumptionRoyaltyTH(start, end, type, employeeCode, shopCode, BKType, isBK);
        }

        /// <summary>
        /// APP form of the TH query. It has no isBK flag, and the six arguments are forwarded in
        /// order.
        /// </summary>
        public IList<ConsumptionRoyalty> SearchConsumptionRoyaltyTHAPP(DateTime start, DateTime end, string type, string employeeCode, string shopCode, string BKType)
        {
            return _consumptionInfoDAL.SearchConsumptionRoyaltyTHAPP(start, end, type, employeeCode, shopCode, BKType);
        }

        /// <summary>
        /// SP variant with the same seven-parameter shape, so moving a call between the base, TH
        /// and SP queries changes only the method name.
        /// </summary>
        public IList<ConsumptionRoyalty> SearchConsumptionRoyaltySP(DateTime start, DateTime end, string type, string employeeCode, string shopCode, string BKType, bool isBK)
        {
            return _consumptionInfoDAL.SearchConsumptionRoyaltySP(start, end, type, employeeCode, shopCode, BKType, isBK);
        }

        /// <summary>
        /// APP form of the SP query. Like the other APP forms it takes no isBK flag.
        /// </summary>
        public IList<ConsumptionRoyalty> SearchConsumptionRoyaltySPAPP(DateTime start, DateTime end, string type, string employeeCode, string shopCode, string BKType)
        {
            return _consumptionInfoDAL.SearchConsumptionRoyaltySPAPP(start, end, type, employeeCode, shopCode, BKType);
        }

        /// <summary>
        /// 查询消费单对应的赠送次卡
        /// </summary>
        /// <param name="consumpCode">消费单号</param>
        /// <returns></returns>
        public MemberTimesCard TimesCardIsPresenter(string consumpCode)
        {
            // Returns the DAL's MemberTimesCard for the slip as is. A caller checking whether the
            // slip carried a gift must test the result itself, since nothing is checked here.
            return _consumptionInfoDAL.TimesCardIsPresenter(consumpCode);
        }

        /// <summary>
        /// 查询消费单对应的赠送会员卡
        /// </summary>
        /// <param name="consumpCode">消费单号</param>
        /// <returns></returns>
        public MemberCardInfo MemberCardIsPresenter(string consumpCode)
        {
            // Member-card counterpart of TimesCardIsPresenter, keyed on the same slip code and
            // returned unchanged.
            return _consumptionInfoDAL.MemberCardIsPresenter(consumpCode);
        }

        /// <summary>
        /// Shop-scoped overload that also takes serviceStamp, an int forwarded with no range check.
        /// </summary>
        public MemberTimesCard TimesCardIsPresenter(string consumpCode, string shopCode, int serviceStamp)
        {
            return _consumptionInfoDAL.TimesCardIsPresenter(consumpCode, shopCode, serviceStamp);
        }

        /// <summary>
        /// Looks up the times card tied to a gifted member card for the slip and shop. Both strings
        /// are forwarded in declared order.
        /// </summary>
        public MemberTimesCard TimesCardForMemberCardIsPresenter(string consumpCode, string shopCode)
        {
            return _consumptionInfoDAL.TimesCardForMemberCardIsPresenter(consumpCode, shopCode);
        }

        public MemberCardInfo MemberCardIsPresenter(string consumpCode, string shopCode)
        {
            // Shop-scoped form of MemberCardIsPresenter. The slip code comes first, the shop code
            // second.
            return _consumptionInfoDAL.MemberCardIsPresenter(consumpCode, shopCode);
        }

        /// <summary>
        /// 查询提成加减
        /// </summary>
        /// <param name="start">开始日期</param>
        /// <param name="end">结束日期</param>
        /// <param name="BKType">补扣类型</param>
        /// <param name="employeeCode">员工编码</param>
        /// <returns></returns>
        public IList<ConsumptionRoyalty> SearchConsumptionRoyalty_RoyaltyAddAndSub(DateTime start, DateTime end, string BKType, string employeeCode)
        {
            // In this overload BKType comes before employeeCode, the reverse of their order in the
            // five-argument overload below. Both are strings, so a swap still compiles.
            return _consumptionInfoDAL.SearchConsumptionRoyalty_RoyaltyAddAndSub(start, end, BKType, employeeCode);
        }

        /// <summary>
        /// APP form using the same four-argument order as the overload just above.
        /// </summary>
        public IList<ConsumptionRoyalty> SearchConsumptionRoyalty_RoyaltyAddAndSubAPP(DateTime start, DateTime end, string BKType, string employeeCode)
        {
            return _consumptionInfoDAL.SearchConsumptionRoyalty_RoyaltyAddAndSubAPP(start, end, BKType, employeeCode);
        }

        /// <summary>
        /// Five-argument overload ordered employeeCode, BKType, shopCode, and the DAL receives them
        /// in exactly this order.
        /// </summary>
        public IList<ConsumptionRoyalty> SearchConsumptionRoyalty_RoyaltyAddAndSub(DateTime start, DateTime end, string employeeCode, string BKType, string shopCode)
        {
            return _consumptionInfoDAL.SearchConsumptionRoyalty_RoyaltyAddAndSub(start, end, employeeCode, BKType, shopCode);
        }

        /// <summary>
        /// APP form of the five-argument overload, with the same argument order.
        /// </summary>
        public IList<ConsumptionRoyalty> SearchConsumptionRoyalty_RoyaltyAddAndSubAPP(DateTime start, DateTime end, string employeeCode, string BKType, string shopCode)
        {
            return _consumptionInfoDAL.SearchConsumptionRoyalty_RoyaltyAddAndSubAPP(start, end, employeeCode, BKType, shopCode);
        }

        /// <summary>
        /// 获取时间段内的提成总额
        /// </summary>
        /// <param name="start"></param>
        /// <param name="end"></param>
        /// <returns></returns>
        public decimal GetRoyaltyTotalOfSingle(DateTime start, DateTime end)
        {
            // Returns the DAL's decimal total for the range. This layer applies no rounding.
            return _consumptionInfoDAL.GetRoyaltyTotalOfSingle(start, end);
        }

        /// <summary>
        /// 获取某年某月的提成总额
        /// </summary>
        /// <param name="year"></param>
        /// <param name="month"></param>
        /// <returns></returns>
        public decimal GetRoyaltyTotalOfSegment(int year, int month)
        {
            // Year and month go through as ints with no validation, so a month outside 1 to 12
            // reaches the DAL unchanged.
            return _consumptionInfoDAL.GetRoyaltyTotalOfSegment(year, month);
        }

        public decimal GetRoyaltyTotalOfSegment1(int startYear, int startMonth, int endYear, int endMonth, string employeeCode)
        {
            // Span form taking a start and an end year-month pair plus an employee code. The four
            // ints are forwarded as startYear, startMonth, endYear, endMonth.
            return _consumptionInfoDAL.GetRoyaltyTotalOfSegment1(startYear, startMonth, endYear, endMonth, employeeCode);
        }

        public decimal GetRoyaltyTotalOfSegment1(int startYear, int startMonth, int endYear, int endMonth, string employeeCode, string shopCode)
        {
            // Same span with shopCode appended as the final argument.
            return _consumptionInfoDAL.GetRoyaltyTotalOfSegment1(startYear, startMonth, endYear, endMonth, employeeCode, shopCode);
        }

        /// <summary>
        /// 获取项目提成
        /// </summary>
        /// <param name="month"></param>
        /// <param name="code"></param>
        /// <param name="year"></param>
        /// <returns></returns>
        public decimal GetRoyaltyUnit(string month, string code, string year)
        {
            // Month comes first and year last, both as strings. Passing them the other way round
            // compiles, but then the year lands where the month is expected.
            return _consumptionInfoDAL.GetRoyaltyUnit(month, code, year);
        }

        public decimal GetRoyaltyUnit(string month, string code, string year, string shopCode)
        {
            // Shop-scoped form with the same month, code, year order and shopCode last.
            return _consumptionInfoDAL.GetRoyaltyUnit(month, code, year, shopCode);
        }

        /// <summary>
        /// 获取商品销售提成
        /// </summary>
        /// <param name="month"></param>
        /// <param name="code"></param>
        /// <param name="year"></param>
        /// <returns></returns>
        public decimal GetRoyaltySaleGoods(string month, string code, string year)
        {
            // Goods-sale royalty using the same month, code, year string order as GetRoyaltyUnit.
            return _consumptionInfoDAL.GetRoyaltySaleGoods(month, code, year);
        }

        public decimal GetRoyaltySaleGoods(string month, string code, string year, string shopCode)
        {
            // Shop-scoped goods-sale royalty, with shopCode appended last.
            return _consumptionInfoDAL.GetRoyaltySaleGoods(month, code, year, shopCode);
        }

        public decimal GetLaatRoyalty(DateTime startTime, DateTime endTime)
        {
            // Royalty figure for a DateTime range, returned exactly as the DAL computes it.
            return _consumptionInfoDAL.GetLaatRoyalty(startTime, endTime);
        }

        /// <summary>
        /// 根据金额按商品提成区间计算提成
        /// </summary>
        /// <param name="tol">总金额</param>
        /// <returns></returns>
        public decimal GetRoyaltyMoney(decimal tol)
        {
            // A fresh RoyaltyKindDAL is created on every call and stored in the field, replacing
            // any earlier one. No other member of this class reads the field.
            _royaltyKindControl = new XManager.DAL.RoyaltyKindDAL();
            // Loads the brackets for the category named by this fixed string. The list order from
            // the DAL decides which bracket wins when ranges overlap.
            IList<RoyaltyMatter> matterList = _royaltyKindControl.LoadRoyaltyMatterList("商品");
            // No brackets at all means no commission: a null or empty list returns 0 before any
            // calculation.
            if (matterList == null || matterList.Count == 0)
            {
                return 0;
            }
            // Starting at 0 means an amount that falls in no bracket also yields 0, for example
            // one below every StartMoney.
            decimal royalty = 0;
            foreach (RoyaltyMatter matter in matterList)
            {
                // Both bounds are inclusive. With brackets 0–1000 and 1000–5000, an amount of
                // exactly 1000 matches whichever is listed first, since the loop stops at the
                // first hit.
                if (tol >= matter.StartMoney && tol <= matter.EndMoney)
                {
                    // RoyaltyRatio is a percentage of the whole amount, not a marginal rate: 1500
                    // in a bracket with ratio 5 gives 1500 * 5 / 100 = 75. Decimal arithmetic
                    // keeps the fraction, so 333 at ratio 3 gives 9.99.
                    royalty = tol * matter.RoyaltyRatio / 100;
                    // Stopping at the first match keeps a later overlapping bracket from
                    // overwriting the result.
                    break;
                }
            }
            return royalty;
        }

        /// <summary>
        /// 获取次卡提成
        /// </summary>
        /// <param name="month"></param>
        /// <param name="code"></param>
        /// <param name="year"></param>
        /// <returns></returns>
        public decimal GetRoyaltyTimesCard(string month, string code, string year)
        {
            // Times-card royalty, using the same month, code, year string order as the other
            // royalty getters.
            return _consumptionInfoDAL.GetRoyaltyTimesCard(month, code, year);
        }

        public decimal GetRoyaltyTimesCard(string month, string code, string year, string shopCode)
        {
            // Shop-scoped times-card royalty, with shopCode appended last.
            return _consumptionInfoDAL.GetRoyaltyTimesCard(month, code, year, shopCode);
        }

        /// <summary>
        /// 获取充值提成
        /// </summary>
        /// <param name="month"></param>
        /// <param name="code"></param>
        /// <param name="year"></param>
        /// <returns></returns>
        public decimal GetRoyaltySaving(string month, string code, string year)
        {
            // Top-up royalty, with month, code and year forwarded as strings in that order.
            return _consumptionInfoDAL.GetRoyaltySaving(month, code, year);
        }

        public decimal GetRoyaltySaving(string month, string code, string year, string shopCode)
        {
            // Shop-scoped top-up royalty, with shopCode appended last.
            return _consumptionInfoDAL.GetRoyaltySaving(month, code, year, shopCode);
        }

        /// <summary>
        /// 获取会员卡提成
        /// </summary>
        /// <param name="month"></param>
        /// <param name="code"></param>
        /// <param name="year"></param>
        /// <returns></returns>
        public decimal GetMemberCardRoyalty(string month, string code, string year)
        {
            // Member-card royalty, using the same month, code, year argument order.
            return _consumptionInfoDAL.GetMemberCardRoyalty(month, code, year);
        }

        public decimal GetMemberCardRoyalty(string month, string code, string year, string shopCode)
        {
            // Shop-scoped member-card royalty, with shopCode appended last.
            return _consumptionInfoDAL.GetMemberCardRoyalty(month, code, year, shopCode);
        }

        /// <summary>
        /// 获取提成类别
        /// </summary>
        /// <param name="shopCode">分店编码</param>
        /// <returns></returns>
        public IList<RoyaltyKind> GetRoyaltykind(string shopCode)
        {
            // Royalty categories for one shop, read through ConsumptionInfoDAL. GetRoyaltyMoney
            // does not use this method; it loads its brackets through RoyaltyKindDAL.
            return _consumptionInfoDAL.GetRoyaltykind(shopCode);
        }

        /// <summary>
        /// 获取总提成
        /// </summary>
        /// <param name="month"></param>
        /// <param name="code"></param>
        /// <param name="year"></param>
        /// <param name="shopCode"></param>
        /// <returns></returns>
        public IList<TotalRoyalty> GetTotalRoyalty(string month, string code, string year, string shopCode)
        {
            // Unlike the decimal getters above, returns a list of TotalRoyalty rows for the month,
            // code, year and shop keys.
            return _consumptionInfoDAL.GetTotalRoyalty(month, code, year, shopCode);
        }

        /// <summary>
        /// 获取提成区间
        /// </summary>
        /// <param name="shopCode">分店编码</param>
        /// <returns></returns>
        public IList<RoyaltyMatter> GetRoyaltyMatter(string shopCode)
        {
            // Shop-scoped brackets read through ConsumptionInfoDAL. GetRoyaltyMoney loads brackets
            // by category instead and passes no shop code.
            return _consumptionInfoDAL.GetRoyaltyMatter(shopCode);
        }

        /// <summary>
        /// 查询单据，可按开始日期，结束日期，流水号，付款方式查询
        /// 付款方式是“提成算”不查询
        /// 按消费内容钻取，消费账单
        /// </summary>
        /// <param name="ticketNum">流水号 </param>
        /// <param name="start">开始日期</param>
        /// <param name="end">结束日期</param>
        /// <param name="type">付款方式</param>
        /// <param name="DepartmentCode">部门</param>
        /// <returns></returns>
        public IList<ConsumptionInfoDAL.STRConsumptionAndPay> SearchConsumption(string ticketNum, DateTime start, DateTime end, string type, string DepartmentCode)
        {
            // Forwards ticket number, range, pay type and department. The filtering in the summary
            // is done by the DAL query, not by this method.
            return _consumptionInfoDAL.SearchConsumption(ticketNum, start, end, type, DepartmentCode);
        }

        /// <summary>
        /// 查询单据，可按开始日期，结束日期，流水号，付款方式查询
        /// 付款方式是“提成算”不查询
        /// 按消费内容钻取，消费账单
        /// 根据分店查询
        /// </summary>
        /// <param name="ticketNum">流水号 </param>
        /// <param name="start">开始日期</param>
        /// <param name="end">结束日期</param>
        /// <param name="type">付款方式</param>
        /// <param name="shopCode">分店编码</param>
        /// <param name="DepartmentCode">部门</param>
        /// <returns></returns>
        public IList<ConsumptionInfoDAL.STRConsumptionAndPay> SearchConsumption(string ticketNum, DateTime start, DateTime end, string type, string shopCode, string DepartmentCode)
        {
            // The six-argument form puts shopCode before DepartmentCode. Both are strings, so
            // their position is what tells them apart.
            return _consumptionInfoDAL.SearchConsumption(ticketNum, start, end, type, shopCode, DepartmentCode);
        }

        /// <summary>
        /// 查询单据，可按开始日期，结束日期
        /// </summary>
        /// <param name="start">开始日期</param>
        /// <param name="end">结束日期</param>
        /// <returns></returns>
        public IList<ConsumptionInformation> SearchConsumptionForGoodsAndUnitOnly(DateTime start, DateTime end)
        {
            // Forwards the two dates with their time parts. Which lines count as goods or unit
            // lines is settled in the DAL.
            return _consumptionInfoDAL.SearchConsumptionForGoodsAndUnitOnly(start, end);
        }

        /// <summary>
        /// 查询单据，可按开始日期，结束日期
        /// </summary>
        /// <param name="start">开始日期</param>
        /// <param name="end">结束日期</param>
        /// <param name="shopcode">分店编码</param>
        /// <returns></returns>
        public IList<ConsumptionInformation> SearchConsumptionForGoodsAndUnitOnly(DateTime start, DateTime end, string shopcode)
        {
            // Shop-scoped form of the goods-and-unit search, with shopcode passed as the third
            // argument.
            return _consumptionInfoDAL.SearchConsumptionForGoodsAndUnitOnly(start, end, shopcode);
        }

        /// <summary>
        /// 查询一条单据，可按id
        /// </summary>
        /// <param name="Id">id</param>
        /// <returns></returns>
        public IList LoadConsumptionOne(int Id)
        {
            // Takes the numeric row id rather than a ticket number, and returns a non-generic list
            // even though one row is looked up.
            return _consumptionInfoDAL.LoadConsumptionOne(Id);
        }

        /// <summary>
        /// 查询次卡使用记录
        /// </summary>
        /// <param name="start"></param>
        /// <param name="end"></param>
        /// <returns></returns>
        public IList<MemberTimesCardServiceMatter> GetTimesCardServiceMatter(DateTime start, DateTime end)
        {
            // Times-card usage over a date range across all shops. The dates keep their time
            // parts.
            return _consumptionInfoDAL.GetTimesCardServiceMatter(start, end);
        }

        /// <summary>
        /// 查询次卡使用记录（根据分店）
        /// </summary>
        /// <param name="start"></param>
        /// <param name="end"></param>
        /// <param name="shopcode"></param>
        /// <returns></returns>
        public IList<MemberTimesCardServiceMatter> GetTimesCardServiceMatter(DateTime start, DateTime end, string shopcode)
        {
            // Same range narrowed by shop code, passed as the third argument.
            return _consumptionInfoDAL.GetTimesCardServiceMatter(start, end, shopcode);
        }

        /// <summary>
        /// 查询次卡使用记录（根据分店、流水号）
        /// </summary>
        /// <param name="ticketNum"></param>
        /// <param name="shopcode"></param>
        /// <returns></returns>
        public IList<MemberTimesCardServiceMatter> GetTimesCardServiceMatter(string ticketNum, string shopcode)
        {
            // This (string, string) overload keys on ticket number and shop instead of dates. The
            // compiler separates it from the others by parameter types.
            return _consumptionInfoDAL.GetTimesCardServiceMatter(ticketNum, shopcode);
        }

        /// <summary>
        /// 通过充值日期查询消费
        /// </summary>
        /// <param name="date"></param>
        /// <returns></returns>
        public IList<ConsumptionInfoDAL.StatisticsMemberCardBalance> ConsumptionForPayMatterByDate(DateTime date, string shopcode)
        {
            // Takes one date plus a shop. Rows come back as StatisticsMemberCardBalance, a type
            // declared inside ConsumptionInfoDAL.
            return _consumptionInfoDAL.ConsumptionForPayMatterByDate(date, shopcode);
        }
        /// <summary>
        /// 递归方法
        /// </summary>
        /// <param name="MemberCardCode"></param>
        /// <returns></returns>
        public string Recursion(string MemberCardCode)
        {
            // Returns the string that the DAL's Recursion gives for the card code. Any recursion
            // happens in the DAL; this method makes one call.
            return _consumptionInfoDAL.Recursion(MemberCardCode);
        }

        /// <summary>
        /// 充卡查询
        /// </summary>
        /// <param name="date">日期</param>
        /// <param name="shopcode">分店编码</param>
        /// <returns></returns>
        public IList<ConsumptionInformation> SeachFillCardByDate(DateTime date, string shopcode)
        {
            // Top-up slips for one date and shop, returned as ConsumptionInformation entities.
            return _consumptionInfoDAL.SeachFillCardByDate(date, shopcode);
        }

        /// <summary>
        /// 会卡退卡查询
        /// </summary>
        /// <param name="date">日期</param>
        /// <param name="shopcode">分店编码</param>
        /// <returns></returns>
        public IList<Refundment> SeachRefundmentByDate(DateTime date, string shopcode)
        {
            // Card refunds for one date and shop, returned as Refundment entities rather than
            // consumption rows.
            return _consumptionInfoDAL.SeachRefundmentByDate(date, shopcode);
        }

        /// <summary>
        /// 根据具体的开始和结束日期查询出相应的消费信息
        /// </summary>
        /// <param name="start"></param>
        /// <param name="end"></param>
        /// <returns></returns>
        public IList<ConsumptionInformation> SearchConsumption(DateTime start, DateTime end)
        {
            // This two-DateTime overload of SearchConsumption returns ConsumptionInformation
            // entities. The overloads taking a ticket number return STRConsumptionAndPay rows
            // instead.
            return _consumptionInfoDAL.SearchConsumption(start, end);
        }

        /// <summary>
        /// 根据具体的开始和结束日期查询出相应的消费信息
        /// </summary>
        /// <param name="start"></param>
        /// <param name="end"></param>
        /// <param name="shopcode">分店编码</param>
        /// <returns></returns>
        public IList<ConsumptionInformation> SearchConsumption(DateTime start, DateTime end, string shopcode)
        {
            // Shop-scoped form of the date search, with shopcode as the third argument.
            return _consumptionInfoDAL.SearchConsumption(start, end, shopcode);
        }

        /// <summary>
        /// 撤销提成
        /// </summary>
        /// <param name="ticketNum">消费单号</param>
        /// <param name="royaltyList">删除后剩余的提成集合</param>
        /// <returns></returns>
        public bool ResetRoyalty(string ticketNum, IList<ConsumptionRoyalty> royaltyList, int consumptionOrder, IList<TotalRoyalty> _totalRoyalty)
        {
            // Hands over the remaining royalty list and the total royalty list together with the
            // slip line number. Only references are passed, so the DAL works on the caller's own
            // lists, and its bool is the sole success signal.
            return _consumptionInfoDAL.ResetRoyalty(ticketNum, royaltyList, consumptionOrder, _totalRoyalty);
        }

        public IList getMemberCardCode(string memberCode, DateTime start, DateTime end)
        {
            // Public lookup through the DAL. The private NgetMemberCardCode below builds its own
            // SQL and adds a department filter instead.
            return _consumptionInfoDAL.getMemberCardCode(memberCode, start, end);
        }

        /// <summary>
        /// 获取会员卡列表
        /// </summary>
        /// <param name="memberCode"></param>
        /// <param name="start"></param>
        /// <param name="end"></param>
        /// <returns></returns>
        public IList<MemberCardInfo> GetMemberCardList(string memberCode, DateTime start, DateTime end)
        {
            // Returns the DAL's card list for a member and range, unchanged.
            return _consumptionInfoDAL.GetMemberCardList(memberCode, start, end);
        }


        /// <summary>
        /// 获取会员卡列表
        /// </summary>
        /// <param name="memberCode"></param>
        /// <param name="start"></param>
        /// <param name="end"></param>
        /// <param name="shopCode"></param>
        /// <returns></returns>
        public IList<MemberCardInfo> GetMemberCardList(string memberCode, DateTime start, DateTime end, string shopCode)
        {
            // The DAL result is held in a local and returned without change.
            IList<MemberCardInfo> m_list = _consumptionInfoDAL.GetMemberCardList(memberCode, start, end, shopCode);
            return m_list;

        }

        /// <summary>
        /// 获取会员的消费卡编码集合
        /// </summary>
        /// <param name="memberCode"></param>
        /// <param name="start"></param>
        /// <param name="end"></param>
        /// <param name="department"></param>
        /// <returns></returns>
        private IList NgetMemberCardCode(string memberCode, DateTime start, DateTime end, string department)
        {
            // Assembles raw SQL that lists the distinct card codes used on slips in the date
            // range, optionally for one member and limited to departments. It then runs the SQL
            // through LoadListFroSQL from the base class.
            string strSql = "";
            string departstr = "";
            string c_department = "";
            // An empty department string turns the department filter off. A null one is not equal
            // to "" and would reach Split, so callers pass "" for no filter.
            if (department != "")
            {
                // A comma-separated value such as "A, B" splits into "A" and " B"; Trim below
                // removes the stray space.
                string[] s_dep = department.Split(',');
                foreach (string s in s_dep)
                {
                    // Each part becomes a substring test on departmentforcardcode, escaped for
                    // quotes. For "A, B" this builds " charindex('A',departmentforcardcode)>0 or
                    // charindex('B',departmentforcardcode)>0 or ". charindex matches anywhere in
                    // the column, so A also matches a value containing AB.
                    c_department += " charindex('" + EscapeSql(s.Trim()) + "',departmentforcardcode)>0 or ";
                }
                // Split always yields at least one part, so once department is non-empty this text
                // is non-empty too. The check guards the Substring call below.
                if (c_department != "")
                {
                    // Dropping the last three characters removes the final "or " and leaves ">0 ".
                    // The tests are thus joined by OR inside the parentheses and ANDed with the
                    // rest of the WHERE clause.
                    departstr = " and (" + c_department.Substring(0, c_department.Length - 3) + ")";
                }
            }
            // Only the exact empty memberCode means every member. A null goes to the else branch,
            // where EscapeSql returns null and concatenation inserts nothing, giving
            // t.memberCode=''.
            if (memberCode == "")
                strSql = "select distinct(t.MemberCardCode) from tbConsumptionInformation as t inner join tbmembercardinfo as c on c.membercode=t.membercode and c.shopcode=t.shopcode  and c.code=t.membercardcode inner join mMemberCardLevelSetup as l on l.code= c.membercardtypecode and l.shopcode=c.shopcode where t.ConsumptionDate between '" + start.Date.ToString("yyyy-MM-dd") + "' and '" + end.Date.AddDays(1).ToString("yyyy-MM-dd") + "' and t.memberCardCode!='' " + departstr;
            else
                strSql = "select distinct(t.MemberCardCode) from tbConsumptionInformation as t inner join tbmembercardinfo as c on c.membercode=t.membercode and c.shopcode=t.shopcode  and c.code=t.membercardcode inner join mMemberCardLevelSetup as l on l.code= c.membercardtypecode and l.shopcode=c.shopcode where t.ConsumptionDate between '" + start.Date.ToString("yyyy-MM-dd") + "' and '" + end.Date.AddDays(1).ToString("yyyy-MM-dd") + "' and t.memberCode='" + EscapeSql(memberCode) + "' and t.memberCardCode!='' " + departstr;
            // Dates are cut to whole days with .Date and written as yyyy-MM-dd. BETWEEN is
            // inclusive at both ends, so an end on day D admits slips up to midnight at the start
            // of day D+1. Rows with an empty memberCardCode are excluded, and the joins keep only
            // cards with a level setup in the same shop.
            return LoadListFroSQL(strSql);
        }

        /// <summary>
        /// 获取会员卡列表
        /// </summary>
        /// <param name="memberCode"></param>
        /// <param name="start"></param>
        /// <param name="end"></param>
        /// <param name="department"></param>
        /// <returns></returns>
        public IList<MemberCardInfo> NGetMemberCardList(string memberCode, DateTime start, DateTime end, string department)
        {
            // Works in two steps. The SQL above collects distinct card codes, then each code is
            // loaded as a MemberCardInfo entity by HQL, one query per code.
            IList cardCode = NgetMemberCardCode(memberCode, start, end, department);
            IList<MemberCardInfo> _list = new List<MemberCardInfo>();
            // A null code list returns null, not an empty list, so callers must handle both null
            // and an empty result.
            if (cardCode == null)
            {
                return null;
            }
            MemberCardInfo mc_info;
            string hql;
            // foreach casts each element to string, so the list from LoadListFroSQL must hold
            // strings or the loop throws.
            foreach (string code in cardCode)
            {
                // DeleteState=0 keeps only undeleted cards. The code comes from the database but
                // is still escaped before it is spliced into the HQL literal.
                hql = "from XManager.Model.MemberCardInfo where Code='" + EscapeSql(code) + "' and DeleteState=0";
                // LoadObjectFromHQL comes from LogicBase. The as-cast below turns anything that is
                // not a MemberCardInfo, including null, into an entry that is skipped.
                object obj = LoadObjectFromHQL(hql);
                mc_info = obj as MemberCardInfo;
                // Missing or deleted cards are dropped without notice, so the result can be
                // shorter than the code list. Its order follows the code list.
                if (mc_info != null)
                    _list.Add(mc_info);

            }
            return _list;
        }

        /// <summary>
        /// 获取会员卡列表
        /// </summary>
        /// <param name="memberCode"></param>
        /// <param name="start"></param>
        /// <param name="end"></param>
        /// <param name="shopCode"></param>
        /// <param name="department"></param>
        /// <returns></returns>
        public IList<MemberCardInfo> NGetMemberCardList(string memberCode, DateTime start, DateTime end, string shopCode, string department)
        {
            // The shop code is not passed to the SQL step, which still gathers codes across all
            // shops for the range. The shop filter is applied only in the HQL below.
            IList cardCode = NgetMemberCardCode(memberCode, start, end, department);
            IList<MemberCardInfo> _list = new List<MemberCardInfo>();
            // Same null rule as the other overload: a null code list gives null.
            if (cardCode == null)
            {
                return null;
            }
            MemberCardInfo mc_info;
            string hql;
            foreach (string code in cardCode)
            {
                // Adds ShopCode to the HQL filter, escaped the same way. A code whose card sits in
                // another shop yields no entity and is skipped.
                hql = "from XManager.Model.MemberCardInfo where Code='" + EscapeSql(code) + "' and DeleteState=0 and ShopCode='" + EscapeSql(shopCode) + "'";
                object obj = LoadObjectFromHQL(hql);
                mc_info = obj as MemberCardInfo;
                // Only cards that were found are added, so the list can be empty even when codes
                // were found.
                if (mc_info != null)
                    _list.Add(mc_info);

            }
            return _list;
        }
        /// <summary>
        /// 得到一张会员卡下的消费列表 
        /// </summary>
        /// <param name="cardCode">会员卡号</param>
        /// <param name="start"></param>
        /// <param name="end"></param>
        /// <returns></returns>
        public IList<ConsumptionInformation> GetMemberCardConsumptionList(string cardCode, DateTime start, DateTime end)
        {
            // Consumption lines of one card over a range; the dates keep their time parts at this
            // layer.
            return _consumptionInfoDAL.GetMemberCardConsumptionList(cardCode, start, end);
        }

        /// <summary>
        /// 得到会员计次卡的消费明细
        /// </summary>
        /// <param name="startDate"></param>
        /// <param name="endDate"></param>
        /// <param name="shopCode"></param>
        /// <param name="memberCardType"></param>
        /// <param name="consumptionType"></param>
        /// <param name="memberCode"></param>
        /// <returns></returns>
        public IList NewGetMemberCardConsumptionDatial(DateTime startDate, DateTime endDate, string shopCode, string memberCardType, string consumptionType, string memberCode)
        {
            // Six filters are forwarded in order, with shopCode third, right after the two dates.
            return _consumptionInfoDAL.NewGetMemberCardConsumptionDatial(startDate, endDate, shopCode, memberCardType, consumptionType, memberCode);
        }

        /// <summary>
        /// 得到会员卡消费情况
        /// </summary>
        /// <param name="MemberCode">会员编码</param>
        /// <param name="ShopCode">分店编码</param>
        /// <param name="start">起始日期</param>
        /// <param name="end">结束日期</param>
        /// <param name="MemberCardTypeCode">卡类型编码</param>
        /// <param name="Department">部门</param>
        public IList GetMemberCardConsumptionReport(string MemberCode, string ShopCode, DateTime start, DateTime end, string MemberCardTypeCode, string Department)
        {
            // Card consumption report. The six arguments go to the DAL in declared order, with
            // Department last.
            return _consumptionInfoDAL.GetMemberCardConsumptionReport(MemberCode, ShopCode, start, end, MemberCardTypeCode, Department);
        }

        /// <summary>
        /// 得到会员卡消费情况
        /// </summary>
        /// <param name="MemberCode">会员编码</param>
        /// <param name="ShopCode">分店编码</param>
        /// <param name="start">起始日期</param>
        /// <param name="end">结束日期</param>
        /// <param name="MemberCardTypeCode">卡类型编码</param>
        /// <param name="Department">部门</param>
        public IList GetMemberCardConsumptionReport1(string MemberCode, string ShopCode, DateTime start, DateTime end, string MemberCardTypeCode, string ConsumptionType, string Department)
        {
            // Report1 inserts ConsumptionType just before Department. Both are strings, so the
            // positions must match the DAL signature.
            return _consumptionInfoDAL.GetMemberCardConsumptionReport1(MemberCode, ShopCode, start, end, MemberCardTypeCode, ConsumptionType, Department);
        }

        /// <summary>
        /// 得到会员卡消费情况（包括消费类型）
        /// </summary>
        /// <param name="MemberCode">会员编码</param>
        /// <param name="ShopCode">分店编码</param>
        /// <param name="start">起始日期</param>
        /// <param name="end">结束日期</param>
        /// <param name="MemberCardTypeCode">卡类型编码</param>
        /// <param name="Department">部门</param>
        public IList GetMemberCardConsumptionReport2(string MemberCode, string ShopCode, DateTime start, DateTime end, string MemberCardTypeCode, string ConsumptionType, string Department, bool containesLargessCardType, bool containesNotLargessCardType)
        {
            // The two bools for gifted and non-gifted card types come last, in that order. Passing
            // them swapped compiles and quietly changes the result.
            return _consumptionInfoDAL.GetMemberCardConsumptionReport2(MemberCode, ShopCode, start, end, MemberCardTypeCode, ConsumptionType, Department, containesLargessCardType, containesNotLargessCardType);
        }

        public IList GetMemberCardBuyTimesReport(string MemberCode, string ShopCode, DateTime start, DateTime end, string MemberCardTypeCode, string Department)
        {
            // Purchase-count report that takes the same six arguments as
            // GetMemberCardConsumptionReport, in the same order.
            return _consumptionInfoDAL.GetMemberCardBuyTimesReport(MemberCode, ShopCode, start, end, MemberCardTypeCode, Department);
        }

        /// <summary>
        /// 得到会员次卡消费情况
        /// </summary>
        /// <param name="MemberCode">会员编码</param>
        /// <param name="ShopCode">分店编码</param>
        /// <param name="start">起始日期</param>
        /// <param name="end">结束日期</param>
        /// <param name="Department">部门</param>
        public IList GetMemberTimesCardConsumptionReport(string MemberCode, string ShopCode, DateTime start, DateTime end, string Department)
        {
            // Builds one raw SQL report of times-card usage per member, card type and service
            // item, run through LoadListFroSQL. ShopCode and MemberCode are overwritten with their
            // SQL fragments, so below this point they no longer hold the plain codes.
            string strShop = "";
            string strMember = "";
            string memberCode = "";
            string shopCode = "";
            // innerShop defaults to the always-true 1=1, so the many "where " + innerShop pieces
            // stay valid SQL when no shop is given.
            string innerShop = "1=1";
            // Only the empty string turns the shop filter off.
            if (ShopCode != "")
            {
                // Escaped once and reused in three fragments: innerShop for the inner
                // service-matter subqueries, strShop for alias b in the outer query, and the
                // overwritten ShopCode for alias a.
                shopCode = EscapeSql(ShopCode);
                innerShop = "shopcode='" + shopCode + "'";
                strShop = " and b.shopcode='" + shopCode + "'";
                ShopCode = " and a.shopcode='" + shopCode + "'";
            }
            // The member filter tests membercode on alias b but membernum on alias a, the column
            // names of the two tables involved.
            if (MemberCode != "")
            {
                strMember = " and b.membercode='" + EscapeSql(MemberCode) + "'";
                MemberCode = " and a.membernum='" + EscapeSql(MemberCode) + "'";
            }

            // Department works as in NgetMemberCardCode, but the tests run against a.UnitTypeCode.
            // An empty string leaves strTimesCard empty and adds no condition.
            string strTimesCard = "";
            if (Department != "")
            {
                string[] s_dep = Department.Split(',');
                foreach (string s in s_dep)
                {
                    // Each trimmed, escaped part adds a charindex test ending in " or ". For
                    // example "X,Y" gives charindex('X',a.UnitTypeCode)>0 or
                    // charindex('Y',a.UnitTypeCode)>0 or .
                    strTimesCard += "charindex('" + EscapeSql(s.Trim()) + "',a.UnitTypeCode)>0 or ";
                }
                if (strTimesCard != "")
                {
                    // Dropping three characters removes the trailing "or ". The fragment has no
                    // leading space, so the text placed before it must end in a space.
                    strTimesCard = "and (" + strTimesCard.Substring(0, strTimesCard.Length - 3) + ")";
                }
            }


            // Two SELECTs are joined by UNION. The inner derived table keeps service-matter rows
            // whose ticket appears once, plus rows of multi-row tickets grouped by ticket and id.
            // The first branch covers cards whose tbMemberTimesCard.alltimes is 0 and whose item
            // Alltimes is not 0, pricing use as price * count. The second covers cards with
            // non-zero alltimes whose item Alltimes equals 100000. Dates form a half-open range,
            // adddate >= start and < end plus one day.
            string strSql = "select a.membernum,a.membername, a.cardtypename, unitname, (price * num) sumprice ,"
                + " num,Residualtimes,enddate from (select a.membernum,a.membername, b.cardtypename, unitname,a.price "
                + " ,count(a.price) as num"
                + " ,a.timescardcode,isnull(d.UnitTypeCode,(select TypeCode from tbGoodsInfo  where tbGoodsInfo.code=c.UnitTypeCode)) as UnitTypeCode"
                + " from(select ticketnum,servicestamp,unitname,membernum,membername,entitycardcode,servicetime,timescardcode,adddate,shopcode,unitcode,price,membershopcode from tbMemberTimesCardServiceMatter where " + innerShop + " "
                + " and ticketnum in (select ticketnum from tbMemberTimesCardServiceMatter where " + innerShop + " group by ticketnum having count(ticketnum) = 1)"
            + "union select ticketnum,servicestamp,unitname,membernum,membername,entitycardcode,servicetime,timescardcode,adddate,shopcode,unitcode,price,membershopcode"
            + " from (select * from tbMemberTimesCardServiceMatter  where " + innerShop + " "
            + " and  id in(select id from tbMemberTimesCardServiceMatter where ticketnum in (select ticketnum from tbMemberTimesCardServiceMatter where  " + innerShop + " group by ticketnum having count(ticketnum) > 1)"
            + " and " + innerShop + " group by ticketnum,id))"
            + " a group by ticketnum,servicestamp,unitname,membernum,membername,"
            + " entitycardcode,servicetime,timescardcode,adddate,shopcode,unitcode,price,membershopcode)" +
            " as  a,tbMemberTimesCard as b, tbMemberTimesCardItem as c,tbCustomizationTimesCardInfo as d "
            + " where b.Code=c.TimesCardCode and a.adddate>='" + start.ToString("yyyy-MM-dd") + "'"
            + " and a.adddate<'" + end.AddDays(1).ToString("yyyy-MM-dd") + "' "
            + "and a.ticketnum not in (select distinct substring(ticketnum,0,len(ticketnum)) as ticketnum from tbMemberTimesCardServiceMatter where right(ticketnum,1)='-' ) and right(a.ticketnum,1)!='-' " + //计次卡消费统计不显示退的单据，否则次数不对
            " and  a.shopcode=membershopcode and b.code=a.timescardcode and a.membernum=b.membercode and b.CardTypeCode=d.Code " +
            " and  b.alltimes=0  and c.Alltimes!=0" + ShopCode + MemberCode + " and a.shopcode=c.shopcode and a.shopcode=b.shopcode and a.unitcode=c.unittypecode " +
            " group by membernum,a.membername, b.cardtypename, unitname,a.timescardcode,d.UnitTypeCode,c.UnitTypeCode,a.price ) as a,tbMemberTimesCardItem b " +
            "where a.membernum=b.membercode and a.cardtypename=b.cardtypename and a.unitname=b.unittypename and alltimes!=100000 " + strTimesCard +
            "  and a.timescardcode=b.timescardcode" + strShop + strMember +
            "  union select a.membernum,a.membername, a.cardtypename, unitname,sumprice  ,num,Residualtimes,enddate from "
                + "(select a.membernum,a.membername, b.cardtypename, unitname,sum(b.sales/b.Alltimes) sumprice "
                + ",count(a.price) as num"
                + " ,a.timescardcode,isnull(d.UnitTypeCode,(select TypeCode from tbGoodsInfo  where tbGoodsInfo.code=c.UnitTypeCode)) as UnitTypeCode"
                + " from(select ticketnum,servicestamp,unitname,membernum,membername,entitycardcode,servicetime,timescardcode,adddate,shopcode,unitcode,price,membershopcode from tbMemberTimesCardServiceMatter where " + innerShop + " "
                + " and ticketnum in (select ticketnum from tbMemberTimesCardServiceMatter where " + innerShop + " group by ticketnum having count(ticketnum) = 1)"
            + "union select ticketnum,servicestamp,unitname,membernum,membername,entitycardcode,servicetime,timescardcode,adddate,shopcode,unitcode,price,membershopcode"
            + " from (select * from tbMemberTimesCardServiceMatter  where " + innerShop + " "
            + " and  id in(select id from tbMemberTimesCardServiceMatter where ticketnum in (select ticketnum from tbMemberTimesCardServiceMatter where  " + innerShop + " group by ticketnum having count(ticketnum) > 1)"
            + " and " + innerShop + " group by ticketnum,id))"
            + " a group by ticketnum,servicestamp,unitname,membernum,membername,entitycardcode,servicetime,timescardcode,adddate,shopcode,unitcode,price,membershopcode)" +
            " as  a,tbMemberTimesCard as b, tbMemberTimesCardItem as c,tbCustomizationTimesCardInfo as d "
            + " where b.Code= c.TimesCardCode and a.adddate >= '" + start.ToString("yyyy-MM-dd") + "' "
            + " and a.adddate < '" + end.AddDays(1).ToString("yyyy-MM-dd") + "' "
            + "and a.ticketnum not in (select distinct substring(ticketnum,0,len(ticketnum)) as ticketnum from tbMemberTimesCardServiceMatter where right(ticketnum,1)='-' ) and right(a.ticketnum,1)!='-' " + //计次卡消费统计不显示退的单据，否则次数不对
            " and a.shopcode=membershopcode and b.code=a.timescardcode and a.membernum=b.membercode  and b.CardTypeCode=d.Code and b.alltimes!=0 and c.Alltimes=100000 " + ShopCode + MemberCode +
            " and a.shopcode=c.shopcode and a.shopcode=b.shopcode and a.unitcode=c.unittypecode" +
            " group by membernum,a.membername, b.cardtypename, unitname,a.timescardcode,d.UnitTypeCode,c.UnitTypeCode,b.sales,b.Alltimes " +
            ") as a,tbMemberTimesCard b " +
            "where a.membernum=b.membercode and a.cardtypename=b.cardtypename and b.alltimes !=0 " + strTimesCard + " " + strShop + strMember + " ";

            // A ticket ending in '-' is excluded, and so is its base ticket: in T-SQL,
            // substring(t,0,len(t)) returns the first len-1 characters, so T7- also removes T7.
            // The second branch sums sales/Alltimes per use, so sales 600 over 10 with 3 uses
            // gives 180. UNION also drops rows that are duplicated between the branches.
            return LoadListFroSQL(strSql);
        }
        /// <summary>
        /// 得到会员次卡消费情况（包含隐藏的，包含赠送）
        /// </summary>
        /// <param name="MemberCode">会员编码</param>
        /// <param name="ShopCode">分店编码</param>
        /// <param name="start">起始日期</param>
        /// <param name="end">结束日期</param>
        /// <param name="Department">部门</param>
        public IList GetMemberTimesCardConsumptionReport(string MemberCode, string ShopCode, DateTime start, DateTime end, string Department, int isbox, int isLargess)
        {
            // The ints isbox and isLargess select this DAL overload, which runs its own query. It
            // does not share the SQL assembled in the overload above.
            return _consumptionInfoDAL.GetMemberTimesCardConsumptionReport(MemberCode, ShopCode, start, end, Department, isbox, isLargess);
        }

        /// <summary>
        /// 得到会员总金额消费情况
        /// </summary>
        /// <param name="MemberCode">会员编码</param>
        /// <param name="ShopCode">分店编码</param>
        /// <param name="start">起始日期</param>
        /// <param name="end">结束日期</param>
        /// <param name="Department">部门</param>
        public IList GetMemberTotalConsumptionReport(string MemberCode, string ShopCode, DateTime start, DateTime end, string Department)
        {
            // Total-amount report forwarded in the same five-argument order as the times-card
            // report overload above.
            return _consumptionInfoDAL.GetMemberTotalConsumptionReport(MemberCode, ShopCode, start, end, Department);
        }


        /// <summary>
        /// 得到会员消费排行榜（具体的每个部门的会员消费。）
        /// </summary>
        /// <param name="start">起始日期</param>
        /// <param name="end">结束日期</param>
        /// <param name="ShopCode">分店编码</param>
        public IList<ConsumptionInfoDAL.TopRecord> GetTopRecord(DateTime start, DateTime end, string ShopCode)
        {
            // Ranking over a range and shop. The time parts of start and end are passed through as
            // given.
            return _consumptionInfoDAL.GetTopRecord(start, end, ShopCode);
        }

        /// <summary>
        /// 得到会员消费排行榜（具体的每个部门的会员消费。）
        /// </summary>
        /// <param name="start">起始日期</param>
        /// <param name="end">结束日期</param>
        /// <param name="ShopCode">分店编码</param>
        /// <param name="depart">部门</param>
        public IList<ConsumptionInfoDAL.TopRecord> GetTopRecord(DateTime start, DateTime end, string ShopCode, string depart)
        {
            // Adds a department filter as the fourth argument.
            return _consumptionInfoDAL.GetTopRecord(start, end, ShopCode, depart);
        }

        /// <summary>
        /// 得到会员消费排行榜（具体的每个部门的会员消费。）
        /// </summary>
        /// <param name="start">起始日期</param>
        /// <param name="end">结束日期</param>
        /// <param name="ShopCode">分店编码</param>
        /// <param name="depart">部门</param>
        /// <param name="consumpType">消费类型</param>
        public IList<ConsumptionInfoDAL.TopRecord> GetTopRecord(DateTime start, DateTime end, string ShopCode, string depart, string consumpType)
        {
            // Adds a consumption type as the fifth argument after the department.
            return _consumptionInfoDAL.GetTopRecord(start, end, ShopCode, depart, consumpType);
        }

        /// <summary>
        /// 得到项目销售统计
        /// </summary>
        /// <param name="start">起始日期</param>
        /// <param name="end">结束日期</param>
        /// <param name="goods">项目编码</param>
        /// <param name="ticket">单号</param>
        /// <returns></returns>
        public IList<XManager.DAL.ConsumptionInfoDAL.YSSaleGoods> ListYSSaleGoods(DateTime start, DateTime end, string goods,string ticket)
        {
            // The goods code and ticket number go last, in that order, after the date range.
            return _consumptionInfoDAL.ListYSSaleGoods(start, end, goods,ticket);
        }

        /// <summary>
        /// 得到项目销售统计（所属分点）
        /// </summary>
        /// <param name="start">开始日期</param>
        /// <param name="end">结束日期</param>
        /// <param name="goods">项目编码</param>
        /// <param name="goodsType">项目类别</param>
        /// <param name="goodsBrand">项目品牌</param>
        /// <returns></returns>
        public IList<XManager.DAL.ConsumptionInfoDAL.YSSaleGoods> ListSaleGoodsInfo(DateTime start, DateTime end, string goods, string goodsType, string goodsBrand,string employee)
        {
            // Six-argument form with employee last. The seven-argument overload below inserts
            // shopCode before employee.
            return _consumptionInfoDAL.ListSaleGoodsInfo(start, end, goods, goodsType, goodsBrand,employee);
        }

        /// <summary>
        /// 得到项目销售统计（销售分点）
        /// </summary>
        /// <param name="start">开始日期</param>
        /// <param name="end">结束日期</param>
        /// <param name="goods">项目编码</param>
        /// <param name="goodsType">项目类别</param>
        /// <param name="goodsBrand">项目品牌</param>
        /// <param name="shopCode">分店</param>
        /// <returns></returns>
        public IList<XManager.DAL.ConsumptionInfoDAL.YSSaleGoods> ListSaleGoodsInfo(DateTime start, DateTime end, string goods,
                                                                                string goodsType, string goodsBrand, string shopCode,string employee)
        {
            // shopCode sits sixth and employee seventh. A call written for the six-argument form
            // therefore cannot just gain a trailing shop code.
            return _consumptionInfoDAL.ListSaleGoodsInfo(start, end, goods, goodsType, goodsBrand, shopCode,employee);
        }

        /// <summary>
        /// 查询外卖商品
        /// </summary>
        /// <param name="shopCode">分店编码</param>
        /// <param name="startTime">开始日期</param>
        /// <param name="endTime">结束日期</param>
        /// <returns></returns>
        public IList<ConsumptionInformation> GetTakeoutGoods(string shopCode, string startTime, string endTime)
        {
            // Here the dates are strings that this layer does not parse; their format is whatever
            // the DAL query expects.
            return _consumptionInfoDAL.GetTakeoutGoods(shopCode, startTime, endTime);
        }

        /// <summary>
        ///  查询外卖商品
        /// </summary>
        /// <param name="shopCode">分店编码</param>
        /// <param name="percent">百分比</param>
        /// <returns></returns>
        public IList<ConsumptionInformation> GetTakeoutGoods(string shopCode, decimal percent)
        {
            // This overload swaps the date strings for one decimal percent and forwards it with no
            // range check.
            return _consumptionInfoDAL.GetTakeoutGoods(shopCode, percent);
        }

        /// <summary>
        ///  查询外卖商品
        /// </summary>
        /// <param name="shopCode">分店编码</param>
        /// <param name="percent">百分比</param>
        /// <returns></returns>
        public IList<ConsumptionInformation> GetTakeoutGoods(string shopCode, decimal percent, decimal percentTwo)
        {
            // Two decimal percents are forwarded in order, percent then percentTwo.
            return _consumptionInfoDAL.GetTakeoutGoods(shopCode, percent, percentTwo);
        }

        /// <summary>
        /// 沙龙业绩提成报表
        /// </summary>
        /// <returns></returns>
        public IList<ConsumptionRoyalty> GetELROLINRoyaltyInfo()
        {
            // Takes no arguments, so any date or shop filtering comes from the DAL itself.
            return _consumptionInfoDAL.GetELROLINRoyaltyInfo();
        }
        /// <summary>
        /// 得到该会员卡消费记录总数
        /// </summary>
        /// <param name="memberCardCode">会员卡号</param>
        /// <returns></returns>
        public int getDisMemberCardConsumption(string memberCardCode)
        {
            // Returns the DAL's int count for the card unchanged.
            return _consumptionInfoDAL.getDisMemberCardConsumption(memberCardCode);
        }
        /// <summary>
        /// 查询该会员卡消费次
        /// </summary>
        /// <param name="memberCardCode"></param>
        /// <returns></returns>
        public int getMemberCardConsumption(string memberCardCode)
        {
            // Second int count for the same card code, taken from a different DAL method.
            return _consumptionInfoDAL.getMemberCardConsumption(memberCardCode);
        }
        /// <summary>
        /// 会员补卡查询
        /// </summary>
        /// <param name="memberCode"></param>
        /// <returns></returns>
        public IList GetFillCardMoney(string memberCode)
        {
            // Non-generic list for one member code, with no shop filter.
            return _consumptionInfoDAL.GetFillCardMoney(memberCode);
        }

        /// <summary>
        /// 通过消费单号查询付款类型
        /// </summary>
        /// <param name="consumptionCode"></param>
        /// <returns></returns>
        public bool getPayTypeName(string consumptionCode, out string arrearageMoney)
        {
            // arrearageMoney is assigned by the DAL call. As an out parameter it is always set
            // when this method returns normally, whatever the bool says.
            return _consumptionInfoDAL.getPayTypeName(consumptionCode, out arrearageMoney);
        }
        /// <summary>
        /// 跨分店消費單流水錄入邏輯提取
        /// </summary>
        /// <param name="consumptionCode"></param>
        /// <returns></returns>
        public decimal getPayTypeCodeByConsumptionCode(string consumptionCode, string shopcode)
        {
            // Returns a decimal, not a code string, for the slip and shop as the DAL computes it.
            return _consumptionInfoDAL.getPayTypeCodeByConsumptionCode(consumptionCode, shopcode);
        }
        /// <summary>
        /// 跨分店消費單流水錄入邏輯提取
        /// </summary>
        /// <param name="consumptionCode"></param>
        /// <returns></returns>
        public decimal getPayTypeCodeByConsumptionCodeSum(string consumptionCode, string shopcode)
        {
            // Sum form of the method above, taking the same two keys in the same order.
            return _consumptionInfoDAL.getPayTypeCodeByConsumptionCodeSum(consumptionCode, shopcode);
        }
        /// <summary>
        /// 通过消费单号查询是否有该充值单号
        /// </summary>
        /// <param name="consumptionCode">充值单号</param>
        /// <returns></returns>
        public decimal IsRecharge(string consumptionCode)
        {
            // Returns a decimal rather than a bool, so callers decide themselves which values
            // count as found.
            return _consumptionInfoDAL.IsRecharge(consumptionCode);
        }

        /// <summary>
        /// 查询次数数量
        /// </summary>
        /// <param name="ticketNum"></param>
        /// <returns></returns>
        public int GetTimesCardChangeInfoNum(string ticketNum)
        {
            // Int count for a ticket number, unchanged from the DAL.
            return _consumptionInfoDAL.GetTimesCardChangeInfoNum(ticketNum);
        }

        /// <summary>
        /// 跨分店查询次数数量
        /// </summary>
        /// <param name="timesCardCode"></param>
        /// <param name="shopCode"></param>
        /// <param name="consumptionDate"></param>
        /// <returns></returns>
        public int GetCrossTimesCardChangeInfoNum(string timesCardCode, string shopCode, string consumptionDate)
        {
            // consumptionDate is a string passed unparsed, after the times-card code and shop
            // code.
            return _consumptionInfoDAL.GetCrossTimesCardChangeInfoNum(timesCardCode, shopCode, consumptionDate);
        }

        /// <summary>
        /// 获取挂账总计
        /// </summary>
        /// <param name="memberCode"></param>
        /// <returns></returns>
        public IList GetArrearageNumTotal(string memberCode)
        {
            // Non-generic totals for one member, not shop-scoped.
            return _consumptionInfoDAL.GetArrearageNumTotal(memberCode);
        }

        /// <summary>
        /// 获取挂账总计（分店）
        /// </summary>
        /// <param name="memberCode"></param>
        /// <param name="shopCode"></param>
        /// <returns></returns>
        public IList GetArrearageNumTotal(string memberCode, string shopCode)
        {
            // Shop-scoped arrearage totals, with shopCode second.
            return _consumptionInfoDAL.GetArrearageNumTotal(memberCode, shopCode);
        }

        /// <summary>
        /// 查询消费信息
        /// </summary>
        /// <param name="memberCode"></param>
        /// <param name="shopCode"></param>
        /// <returns></returns>
        public ConsumptionInformation GetConsumptionData(string memberCode, string shopCode)
        {
            // Returns one entity for member and shop, or whatever the DAL yields when none exists.
            return _consumptionInfoDAL.GetConsumptionData(memberCode, shopCode);
        }

        /// <summary>
        /// 查询会员消费信息
        /// </summary>
        /// <param name="memberCode"></param>
        /// <param name="shopCode"></param>
        /// <param name="code">记录条数</param>
        /// <returns></returns>
        public IList GetConsumptionDatas(string memberCode, string shopCode, int code)
        {
            // The int named code is forwarded as the third argument, with no check for zero or
            // negative values.
            return _consumptionInfoDAL.GetConsumptionDatas(memberCode, shopCode, code);
        }

        /// <summary>
        /// 查询次卡消费信息
        /// </summary>
        /// <param name="memberCode"></param>
        /// <param name="shopCode"></param>
        /// <param name="code"></param>
        /// <returns></returns>
        public IList GetTimesCardConsumptionDatas(string memberCode, string shopCode, int code)
        {
            // Times-card form of GetConsumptionDatas, with the same three arguments in the same
            // order.
            return _consumptionInfoDAL.GetTimesCardConsumptionDatas(memberCode, shopCode, code);
        }

        /// <summary>
        /// 根据项目类型查询当前 年 月的消费情况
        /// </summary>
        /// <param name="_name"></param>
        /// <param name="_year"></param>
        /// <param name="_month"></param>
        /// <param name="_shopcode"></param>
        /// <returns></returns>
        public IList<ConsumptionInformation> ConsumptionInfoByDate(string _name, int _year, int _month, string _shopcode)
        {
            // This overload takes a name, year, month and shop. Year and month are ints forwarded
            // without validation.
            return _consumptionInfoDAL.ConsumptionInfoByDate(_name, _year, _month, _shopcode);
        }

        /// <summary>
        /// 保存
        /// </summary>
        /// <param name="target"></param>
        public void Save(object target)
        {
            // Accepts any object. No check against TargetType is made here before the DAL saves
            // it.
            _consumptionInfoDAL.Save(target);
        }

        /// <summary>
        /// 更新
        /// </summary>
        /// <param name="target"></param>
        public void Update(object target)
        {
            // Update is forwarded untyped, like Save.
            _consumptionInfoDAL.Update(target);
        }

        /// <summary>
        /// 保存或更新
        /// </summary>
        /// <param name="target"></param>
        public void SaveOrUpdate(object target)
        {
            // SaveOrUpdate is forwarded untyped; the choice between insert and update is made by
            // the DAL.
            _consumptionInfoDAL.SaveOrUpdate(target);
        }

        /// <summary>
        /// 会员消费清单查询多张卡
        /// </summary>
        /// <param name="MemberCardCode"></param>
        /// <param name="ConsumptionId"></param>
        /// <param name="MemberCode"></param>
        /// <returns></returns>
        public IList<ConsumptionInformation> getConsumptionInformation(string MemberCardCode, string ConsumptionId, string MemberCode)
        {
            // Three-string overload with the card code first. The two-string overload below has no
            // card code and starts with the consumption id.
            return _consumptionInfoDAL.getConsumptionInformation(MemberCardCode, ConsumptionId, MemberCode);
        }

        //会员消费清单查询一张卡
        public IList<ConsumptionInformation> getConsumptionInformation(string ConsumptionId, string MemberCode)
        {
            // Two-string overload; the consumption id comes first and the member code second.
            return _consumptionInfoDAL.getConsumptionInformation(ConsumptionId, MemberCode);
        }

        /// <summary>
        /// 查找出数据库中最后添加的消费信息
        /// </summary>
        /// <returns></returns>
        public ConsumptionInformation GetLastOne()
        {
            // No arguments. Which row counts as last added is decided by the DAL query.
            return _consumptionInfoDAL.GetLastOne();
        }

        /// <summary>
        /// 项目利润报表
        /// </summary>
        /// <param name="shopcode">分店编码</param>
        /// <param name="startDate">开始日期</param>
        /// <param name="endDate">结束日期</param>
        /// <returns></returns>
        public IList GetUnitProfitInfo(string shopcode, string startDate, string endDate)
        {
            // Shop comes first and the two dates are strings passed unparsed.
            return _consumptionInfoDAL.GetUnitProfitInfo(shopcode, startDate, endDate);
        }

        /// <summary>
        /// 在会员卡消费代码中 查询是否使用优惠卡消费
        /// </summary>
        /// <param name="MemberCardCode"></param>
        /// <param name="ConsumptionCode"></param>
        /// <returns></returns>
        public bool GetIfHaveFillCardRecord(string MemberCardCode, string ConsumptionCode)
        {
            // Returns the DAL's bool for the card code and slip code, in that order.
            return _consumptionInfoDAL.GetIfHaveFillCardRecord(MemberCardCode, ConsumptionCode);
        }


        /// <summary>
        /// 查询分部门分类型的消费信息
        /// </summary>
        /// <param name="paytypename">消费类型</param>
        /// <param name="employeecode">主任编码或分店编码</param>
        /// <param name="ordertype">交易单类型等于主任还是分店</param>
        /// <param name="start">开始日期</param>
        /// <param name="end">结束日期</param>
        /// <param name="consumptiontype">消费单类型</param>
        /// <returns></returns>
        public IList MLCJABCOrderReport(string paytypename, string employeecode, string ordertype, DateTime start, DateTime end, string consumptiontype)
        {
            // Six-argument report with the pay type name first and the consumption type last.
            return _consumptionInfoDAL.MLCJABCOrderReport(paytypename, employeecode, ordertype, start, end, consumptiontype);
        }
        public IList MLCJABCOrderReport(string ordertype, DateTime start, DateTime end, string consumptiontype)
        {
            // Four-argument overload without pay type or employee code; ordertype comes first.
            return _consumptionInfoDAL.MLCJABCOrderReport(ordertype, start, end, consumptiontype);
        }

        /// <summary>
        /// 查询分部门分类型的消费信息
        /// </summary>
        /// <param name="paytypename">消费类型</param>
        /// <param name="employeecode">主任编码或分店编码</param>
        /// <param name="ordertype">交易单类型等于主任还是分店</param>
        /// <param name="start">开始日期</param>
        /// <param name="end">结束日期</param>
        /// <param name="consumptiontype">消费单类型</param>
        /// <param name="UnitSeriesCode">项目系部</param>
        /// <returns></returns>
        public IList MLCJABCOrderReport(string paytypename, string employeecode, string ordertype, DateTime start, DateTime end, string consumptiontype, string UnitSeriesCode)
        {
            // Adds UnitSeriesCode as a seventh argument after the six of the first overload.
            return _consumptionInfoDAL.MLCJABCOrderReport(paytypename, employeecode, ordertype, start, end, consumptiontype, UnitSeriesCode);
        }

        /// <summary>
        /// 查询分部门分性别的金额消费信息
        /// </summary>
        /// <param name="sex">性别</param>
        /// <param name="employeecode">主任编码或分店编码</param>
        /// <param name="start">开始日期</param>
        /// <param name="end">结束日期</param>
        /// <returns></returns>
        public IList GALNETIAManFemaleMoneyOrderReport(string sex, string employeecode, DateTime start, DateTime end)
        {
            // Money report split by sex, with employeecode second and the date range last.
            return _consumptionInfoDAL.GALNETIAManFemaleMoneyOrderReport(sex, employeecode, start, end);
        }
        public IList GALNETIAManFemaleMoneyOrderReport(string sex, DateTime start, DateTime end)
        {
            // Overload without employeecode, so no person or shop narrows the query at this layer.
            return _consumptionInfoDAL.GALNETIAManFemaleMoneyOrderReport(sex, start, end);
        }

        /// <summary>
        /// 查询分部门分性别的数量消费信息
        /// </summary>
        /// <param name="sex">性别</param>
        /// <param name="employeecode">主任编码或分店编码</param>
        /// <param name="start">开始日期</param>
        /// <param name="end">结束日期</param>
        /// <returns></returns>
        public IList GALNETIAManFemaleQuantityOrderReport(string sex, string employeecode, DateTime start, DateTime end)
        {
            // Quantity counterpart of the money report, with the same argument order.
            return _consumptionInfoDAL.GALNETIAManFemaleQuantityOrderReport(sex, employeecode, start, end);
        }
        public IList GALNETIAManFemaleQuantityOrderReport(string sex, DateTime start, DateTime end)
        {
            // Overload without employeecode, matching the money report's three-argument form.
            return _consumptionInfoDAL.GALNETIAManFemaleQuantityOrderReport(sex, start, end);
        }

        /// <summary>
        /// 查询分部门按金额统计各人员点单情况
        /// </summary>
        /// <param name="UnitSeriesCode">项目系部</param>
        /// <param name="employeecode">主任编码或分店编码</param>
        /// <param name="start">开始日期</param>
        /// <param name="end">结束日期</param>
        /// <returns></returns>
        public IList GALNETIAManTROrderReport(string UnitSeriesCode, string employeecode, DateTime start, DateTime end)
        {
            // UnitSeriesCode comes first, then employeecode, then the range.
            return _consumptionInfoDAL.GALNETIAManTROrderReport(UnitSeriesCode, employeecode, start, end);
        }
        public IList GALNETIAManTROrderReport(string UnitSeriesCode, DateTime start, DateTime end)
        {
            // Overload without employeecode.
            return _consumptionInfoDAL.GALNETIAManTROrderReport(UnitSeriesCode, start, end);
        }

        /// <summary>
        /// 查询分部门按数量统计各人员点单情况
        /// </summary>
        /// <param name="UnitSeriesCode">项目系部</param>
        /// <param name="employeecode">主任编码或分店编码</param>
        /// <param name="start">开始日期</param>
        /// <param name="end">结束日期</param>
        /// <returns></returns>
        public IList GALNETIAManTRQuantityOrderReport(string UnitSeriesCode, string employeecode, DateTime start, DateTime end)
        {
            // Quantity counterpart with the same order as the money form.
            return _consumptionInfoDAL.GALNETIAManTRQuantityOrderReport(UnitSeriesCode, employeecode, start, end);
        }
        public IList GALNETIAManTRQuantityOrderReport(string UnitSeriesCode, DateTime start, DateTime end)
        {
            // Overload without employeecode.
            return _consumptionInfoDAL.GALNETIAManTRQuantityOrderReport(UnitSeriesCode, start, end);
        }


        /// <summary>
        /// 会员项目报表
        /// </summary>
        /// <param name="Start">开始时间</param>
        /// <param name="End">结束时间</param>
        /// <param name="membercode">会员编码</param>
        /// <param name="departmentcode">部门编码</param>
        /// <param name="shop">实体类</param>
        /// <param name="proj">项目实体类</param>
        /// <param name="utpe">项目类型实体类</param>
        /// <returns></returns>
        public IList GetProjectList(DateTime Start, DateTime End, string membercode, string departmentcode, XManager.Model.ShopInfo shop, XManager.Model.UnitInfo proj, XManager.Model.UnitType utpe)
        {
            // The shop, item and item-type objects are passed as references with no null checks,
            // after the range and the member and department codes.
            return _consumptionInfoDAL.GetProjectList(Start, End, membercode, departmentcode, shop, proj, utpe);
        }

        /// <summary>
        /// 来消费账单
        /// </summary>
        /// <param name="Start">开始时间</param>
        /// <param name="End">结束时间</param>
        /// <param name="department">部门</param>
        /// <param name="timesCardCode">次卡编码</param>
        /// <param name="employeeCode">员工编码</param>
        /// <param name="shopCode">分店编码</param>
        /// <returns></returns>
        public IList ConsumptionList(DateTime Start, DateTime End, string department, string timesCardCode, string employeeCode, string shopCode)
        {
            // Six arguments, with the range first and shopCode last, forwarded in declared order.
            return _consumptionInfoDAL.ConsumptionList(Start, End, department, timesCardCode, employeeCode, shopCode);
        }

        /// <summary>
        /// 查找出指定的时间点之后多少消费信息，用于跨分店消费的区分
        /// </summary>
        /// <returns></returns>
        public long GetCountForAfterAddDate(DateTime addDate)
        {
            // Returns a long count from the DAL. addDate keeps its time part at this layer.
            return _consumptionInfoDAL.GetCountForAfterAddDate(addDate);
        }

        /// <summary>
        /// 查找出消费信息总数
        /// </summary>
        /// <returns></returns>
        public long GetConsumptionCount()
        {
            // Total count as a long, with no filters added here.
            return _consumptionInfoDAL.GetConsumptionCount();
        }

        /// <summary>
        /// 查询消费账单
        /// </summary>
        /// <param name="ConsumptionCode">流水号</param>
        /// <param name="shopcode">分店编码</param>
        /// <returns></returns>
        public CrossConsumptionCode LoadCrossConsumptionCode(string ConsumptionCode, string shopcode)
        {
            // Single CrossConsumptionCode for a slip code and shop, returned unchanged.
            return _consumptionInfoDAL.LoadCrossConsumptionCode(ConsumptionCode, shopcode);
        }

        /// <summary>
        /// 查询
        /// </summary>
        /// <param name="ConsumptionCode"></param>
        /// <returns></returns>
        public ConsumptionRoyalty LoadRoyalty(string ConsumptionCode, string EmployeeCode, string shopcode)
        {
            // One royalty row for a slip code, employee and shop, in that argument order.
            return _consumptionInfoDAL.LoadRoyalty(ConsumptionCode, EmployeeCode, shopcode);
        }

        /// <summary>
        /// 查询销售统计单号
        /// </summary>
        /// <param name="ConsumptionCode">流水号</param>
        /// <returns></returns>
        public ConsumptionRoyalty LoadRoyaltyConsumptionCode(string ConsumptionCode, string shopcode)
        {
            // One royalty row for a slip code and shop, with no employee key.
            return _consumptionInfoDAL.LoadRoyaltyConsumptionCode(ConsumptionCode, shopcode);
        }

        /// <summary>
        /// 根据消费单号查询消费价格
        /// </summary>
        /// <param name="consumptioncode"></param>
        /// <returns></returns>
        public ConsumptionInformation LoadConsumptionInformationPrice(string consumptioncode, string consumegoodscode)
        {
            // The slip code comes first and the goods code second.
            return _consumptionInfoDAL.LoadConsumptionInformationPrice(consumptioncode, consumegoodscode);
        }

        /// <summary>
        /// 根据消费单号查询人员提成
        /// </summary>
        /// <param name="consumptionCode"></param>
        /// <returns></returns>
        public IList<ConsumptionSaleEmployee> ConsumptionSaleEmployeeList(string employeeCode, string consumptionCode)
        {
            // Note the employee code comes first and the slip code second, the reverse of the
            // order in the summary text.
            return _consumptionInfoDAL.ConsumptionSaleEmployeeList(employeeCode, consumptionCode);
        }

        /// <summary>
        /// 查询提成
        /// </summary>
        /// <param name="consumptionCode"></param>
        /// <returns></returns>
        public IList<ConsumptionRoyalty> LoadConsumptionRoyaltyList(string consumptionCode, string shopCode)
        {
            // This two-string overload keys on slip code and shop. The three-string
            // LoadConsumptionRoyaltyList above uses type, member and card number instead.
            return _consumptionInfoDAL.LoadConsumptionRoyaltyList(consumptionCode, shopCode);
        }

        /// <summary>
        /// 查找出消费信息总额
        /// </summary>
        /// <returns></returns>
        public decimal GetConsumptionInformationByConsumptionCodeSum(string code, string shopcode)
        {
            // Returns a decimal sum for a slip code and shop, as the DAL computes it.
            return _consumptionInfoDAL.GetConsumptionInformationByConsumptionCodeSum(code, shopcode);
        }

        /// <summary>
        /// 通过流水单号加载开单员
        /// </summary>
        /// <param name="strConsumptionCode">消费单号</param>
        /// <returns></returns>
        public IList GetEmployeeList(string strConsumptionCode, string strConsumptionOrder, string shopcode)
        {
            // strConsumptionOrder is a string here, unlike the int consumptionOrder used by
            // GetConsumptionRoyaltyList.
            return _consumptionInfoDAL.GetEmployeeList(strConsumptionCode, strConsumptionOrder, shopcode);
        }

        /// <summary>
        /// 通过流水单号加载开单员
        /// </summary>
        /// <param name="strConsumptionCode"></param>
        /// <param name="shopcode"></param>
        /// <returns></returns>
        public IList GetArrearageEmployeeList(string strConsumptionCode, string shopcode)
        {
            // Arrearage form with no order argument, only slip code and shop.
            return _consumptionInfoDAL.GetArrearageEmployeeList(strConsumptionCode, shopcode);
        }

        public IList GetPOTimesCardServerEmployeeList(string strConsumptionCode, string strConsumptionOrder, string shopcode)
        {
            // Same three strings as GetEmployeeList, forwarded in the same order to a different
            // DAL method.
            return _consumptionInfoDAL.GetPOTimesCardServerEmployeeList(strConsumptionCode, strConsumptionOrder, shopcode);
        }

    }
}
