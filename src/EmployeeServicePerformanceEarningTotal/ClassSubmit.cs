/*
 * Builds full sales and service tickets for one consumption code by querying
 * ServicePerformanceControl. FullyConsumptionTicket keeps a consumption code and shop code from
 * construction, and each Load method refills its three lists and returns the same instance so
 * calls can be chained. Each Load method first replaces the consumption list with a query for one
 * sale category. Except for LoadConsumptionFully, the payment-type and royalty lists are fetched
 * only when that list is non-empty. FullyServiceMatterTicket keeps only the consumption code; its
 * shop code and performance filter are passed on each load, and its list stays null until the
 * first load.
 */
using System.Collections.Generic;
using XManager.Model.EmployeeServicePerformanceEarningTotal;
namespace XManager.Logic.EmployeeServicePerformanceEarningTotal
{
    /// <summary>
    /// 完整销售小票
    /// </summary>
    public class FullyConsumptionTicket
    {
        /// <summary>
        /// Each ticket object creates its own ServicePerformanceControl, and every Load method
        /// below runs its queries through this one instance.
        /// </summary>
        private ServicePerformanceControl service = new ServicePerformanceControl();
        /// <summary>
        /// 消费票号
        /// </summary>
        private string _consumptionCode;

        /// <summary>
        /// 构造完整销售小票
        /// </summary>
        /// <param name="consumptionCode">消费票号</param>
        public FullyConsumptionTicket(string consumptionCode,string ShopCode)
        {
            // Both codes are stored as given and passed unchanged to every query, so changing
            // ConsumptionCode or ShopCode before a Load call changes what that call reads.
            this._consumptionCode = consumptionCode;
            this._shopcode = ShopCode;
        }

        #region 属性

        /// <summary>
        /// 消费票号
        /// </summary>
        public string ConsumptionCode
        {
            get
            {
                return _consumptionCode;
            }
            set
            {
                _consumptionCode = value;
            }
        }

        /// <summary>
        /// 门店编码
        /// </summary>
        private string _shopcode;
        public string ShopCode
        {
            get
            {
                return _shopcode;
            }
            set
            {
                _shopcode = value;
            }
        }

        /// <summary>
        /// 消费内容列表
        /// </summary>
        private IList<CompumptionPart> _consumptionList = new List<CompumptionPart>();
        /// <summary>
        /// Every Load method assigns a new list here, so a list taken from this property before a
        /// Load call is not updated by that call.
        /// </summary>
        public IList<CompumptionPart> ConsumptionList
        {
            get { return _consumptionList; }
            set { _consumptionList = value; }
        }

        /// <summary>
        /// 付款方式列表
        /// </summary>
        private IList<ConsumptioniPayTypePart> _payTypeList = new List<ConsumptioniPayTypePart>();
        /// <summary>
        /// Starts as an empty list. It is replaced only by a Load call that reaches the
        /// payment-type query.
        /// </summary>
        public IList<ConsumptioniPayTypePart> PayTypeList
        {
            get { return _payTypeList; }
            set { _payTypeList = value; }
        }

        /// <summary>
        /// 提成列表
        /// </summary>
        private IList<ConsumptionRoyaltPart> _royaltyList = new List<ConsumptionRoyaltPart>();
        /// <summary>
        /// Which query fills this list depends on the Load method. Goods, recharge, times-card,
        /// member-card and box sales use the general sale royalty query, items use their own query,
        /// and the arrears methods pass a category string.
        /// </summary>
        public IList<ConsumptionRoyaltPart> RoyaltyList
        {
            get { return _royaltyList; }
            set { _royaltyList = value; }
        }
        #endregion

        #region 方法

        /// <summary>
        /// 获取商品完整销售小票
        /// </summary>
        /// <param name="customType">销售项目类型</param>
        /// <returns></returns>
        public FullyConsumptionTicket LoadSaleGoodsConsumptionFully(string customType)
        {
            // The item list is read first, and its count decides whether the other two queries
            // run. With zero rows, the payment-type and royalty lists are left as they were, so on
            // a reused instance they still hold an earlier load's results, or empty lists if
            // nothing was loaded before.
            _consumptionList = service.GetGoods(_consumptionCode, customType, _shopcode);
            if(_consumptionList.Count>0)
            {
                // Every Load method in this class reads payment types with this same call for the
                // ticket and shop. Only the item and royalty queries differ between them.
                _payTypeList = service.GetSaleConsumptioniPayTypePart(_consumptionCode, _shopcode);
                _royaltyList = service.GetSaleConsumptionRoyaltPart(_consumptionCode, _shopcode);
            }
            return this;
        }

        /// <summary>
        /// 获取欠款商品完整销售小票
        /// </summary>
        /// <param name="customType"></param>
        /// <returns></returns>
        public FullyConsumptionTicket LoadSaleArrearsGoodsConsumptionFully(string customType)
        {
            // For arrears tickets, the royalty query is the shared arrears query, and the category
            // string passed as its second argument selects the kind of sale.
            _consumptionList = service.GetArrearsGoods(_consumptionCode, customType, _shopcode);
            if (_consumptionList.Count > 0)
            {
                _payTypeList = service.GetSaleConsumptioniPayTypePart(_consumptionCode, _shopcode);
                _royaltyList = service.GetSaleArrearsRoyaltPart(_consumptionCode,"商品", _shopcode);
            }
            return this;
        }

        /// <summary>
        /// 获取欠款套盒完整销售小票
        /// </summary>
        /// <param name="customType"></param>
        /// <returns></returns>
        public FullyConsumptionTicket LoadSaleArrearsBoxConsumptionFully(string customType)
        {
            // Same pattern for boxes on arrears: box rows first, then payment types and arrears
            // royalty with the box category string, but only if rows were found.
            _consumptionList = service.GetArrearsBox(_consumptionCode, customType, _shopcode);
            if (_consumptionList.Count > 0)
            {
                _payTypeList = service.GetSaleConsumptioniPayTypePart(_consumptionCode, _shopcode);
                _royaltyList = service.GetSaleArrearsRoyaltPart(_consumptionCode, "套盒", _shopcode);
            }
            return this;
        }

        /// <summary>
        /// 获取欠款充值完整销售小票
        /// </summary>
        /// <param name="customType"></param>
        /// <returns></returns>
        public FullyConsumptionTicket LoadSaleTArrearsRechargeConsumptionFully(string customType)
        {
            // Recharge on arrears follows the same gate. The royalty query receives the recharge
            // category string.
            _consumptionList = service.GetArrearsFillCard(_consumptionCode, customType, _shopcode);
            if (_consumptionList.Count > 0)
            {
                _payTypeList = service.GetSaleConsumptioniPayTypePart(_consumptionCode, _shopcode);
                _royaltyList = service.GetSaleArrearsRoyaltPart(_consumptionCode, "充值", _shopcode);
            }
            return this;
        }

        /// <summary>
        /// 获取欠款次卡完整销售小票
        /// </summary>
        /// <param name="customType"></param>
        /// <returns></returns>
        public FullyConsumptionTicket LoadSaleTArrearsTimesCardConsumptionFully(string customType)
        {
            // Times cards on arrears use the same gate and pass their own category string to the
            // arrears royalty query.
            _consumptionList = service.GetArrearsTimesCard(_consumptionCode, customType, _shopcode);
            if (_consumptionList.Count > 0)
            {
                _payTypeList = service.GetSaleConsumptioniPayTypePart(_consumptionCode, _shopcode);
                _royaltyList = service.GetSaleArrearsRoyaltPart(_consumptionCode, "办次卡", _shopcode);
            }
            return this;
        }

        /// <summary>
        /// 获取欠款会员卡完整销售小票
        /// </summary>
        /// <param name="customType"></param>
        /// <returns></returns>
        public FullyConsumptionTicket LoadSaleArrearsMemberCardConsumptionFully(string customType)
        {
            // Member cards on arrears use the same gate, with the member-card category string for
            // royalty.
            _consumptionList = service.GetArrearsMemberCard(_consumptionCode, customType, _shopcode);
            if (_consumptionList.Count > 0)
            {
                _payTypeList = service.GetSaleConsumptioniPayTypePart(_consumptionCode, _shopcode);
                _royaltyList = service.GetSaleArrearsRoyaltPart(_consumptionCode, "办会员卡", _shopcode);
            }
            return this;
        }


        /// <summary>
        /// 获取欠款项目完整销售小票
        /// </summary>
        /// <param name="customType"></param>
        /// <returns></returns>
        public FullyConsumptionTicket LoadSaleArrearsUnitConsumptionFully(string customType)
        {
            // Reads item rows on arrears through the sale query. The method below differs only in
            // reading them through the service query; both pass the same category string for
            // royalty.
            _consumptionList = service.GetArrearsUnit(_consumptionCode, customType, _shopcode);
            if (_consumptionList.Count > 0)
            {
                _payTypeList = service.GetSaleConsumptioniPayTypePart(_consumptionCode, _shopcode);
                _royaltyList = service.GetSaleArrearsRoyaltPart(_consumptionCode, "项目", _shopcode);
            }
            return this;
        }

        /// <summary>
        /// 获取欠款项目完整销售小票
        /// </summary>
        /// <param name="customType"></param>
        /// <returns></returns>
        public FullyConsumptionTicket LoadServiceArrearsUnitConsumptionFully(string customType)
        {
            // Only the item query differs from LoadSaleArrearsUnitConsumptionFully. Payment types
            // and arrears royalty, with the same category string, are read the same way.
            _consumptionList = service.GetServiceArrearsUnit(_consumptionCode, customType, _shopcode);
            if (_consumptionList.Count > 0)
            {
                _payTypeList = service.GetSaleConsumptioniPayTypePart(_consumptionCode, _shopcode);
                _royaltyList = service.GetSaleArrearsRoyaltPart(_consumptionCode, "项目", _shopcode);
            }
            return this;
        }
        /// <summary>
        /// 获取项目完整销售小票
        /// </summary>
        /// <param name="customType"></param>
        /// <returns></returns>
        public FullyConsumptionTicket LoadSaleUnitConsumptionFully(string customType)
        {
            // Item sales use a royalty query of their own rather than the general sale royalty
            // query used for goods.
            _consumptionList = service.GetUnit(_consumptionCode, customType, _shopcode);
            if (_consumptionList.Count > 0)
            {
                _payTypeList = service.GetSaleConsumptioniPayTypePart(_consumptionCode, _shopcode);
                _royaltyList = service.GetUnitSaleConsumptionRoyaltPart(_consumptionCode, _shopcode);
            }
            return this;
        }

        /// <summary>
        /// 获取充值完整销售小票
        /// </summary>
        /// <param name="customType"></param>
        /// <returns></returns>
        public FullyConsumptionTicket LoadSaleRechargeConsumptionFully(string customType)
        {
            // Recharge tickets read royalty with the general sale royalty query, the same one
            // goods tickets use.
            _consumptionList = service.GetRecharge(_consumptionCode, customType, _shopcode);
            if (_consumptionList.Count > 0)
            {
                _payTypeList = service.GetSaleConsumptioniPayTypePart(_consumptionCode, _shopcode);
                _royaltyList = service.GetSaleConsumptionRoyaltPart(_consumptionCode, _shopcode);
            }
            return this;
        }

        /// <summary>
        /// 获取次卡完整销售小票
        /// </summary>
        /// <param name="customType"></param>
        /// <returns></returns>
        public FullyConsumptionTicket LoadSaleTimesCardConsumptionFully(string customType)
        {
            // Times-card tickets follow the goods pattern: rows first, then payment types and
            // general sale royalty only when rows exist.
            _consumptionList = service.GetTimeCard(_consumptionCode, customType, _shopcode);
            if (_consumptionList.Count > 0)
            {
                _payTypeList = service.GetSaleConsumptioniPayTypePart(_consumptionCode, _shopcode);
                _royaltyList = service.GetSaleConsumptionRoyaltPart(_consumptionCode, _shopcode);
            }
            return this;
        }


        /// <summary>
        /// 获取会员卡完整销售小票
        /// </summary>
        /// <param name="customType"></param>
        /// <returns></returns>
        public FullyConsumptionTicket LoadSaleMemberCardConsumptionFully(string customType)
        {
            // Member-card tickets follow the same pattern as times cards.
            _consumptionList = service.GetMemberCard(_consumptionCode, customType, _shopcode);
            if (_consumptionList.Count > 0)
            {
                _payTypeList = service.GetSaleConsumptioniPayTypePart(_consumptionCode, _shopcode);
                _royaltyList = service.GetSaleConsumptionRoyaltPart(_consumptionCode, _shopcode);
            }
            return this;
        }

        /// <summary>
        /// 获取套盒完整销售小票
        /// </summary>
        /// <param name="customType"></param>
        /// <returns></returns>
        public FullyConsumptionTicket LoadSaleBoxConsumptionFully(string customType)
        {
            // Box tickets follow the same pattern. Only the row query is box-specific.
            _consumptionList = service.GetBox(_consumptionCode, customType, _shopcode);
            if (_consumptionList.Count > 0)
            {
                _payTypeList = service.GetSaleConsumptioniPayTypePart(_consumptionCode, _shopcode);
                _royaltyList = service.GetSaleConsumptionRoyaltPart(_consumptionCode, _shopcode);
            }
            return this;
        }

        /// <summary>
        /// 获取消费完整小票
        /// </summary>
        /// <param name="customType"></param>
        /// <returns></returns>
        public FullyConsumptionTicket LoadConsumptionFully(string customType)
        {
            // There is no row-count gate here, so all three lists are always replaced, even when
            // no service rows are found.
            _consumptionList = service.GetServiceUnit(_consumptionCode,customType,_shopcode);
            _payTypeList = service.GetSaleConsumptioniPayTypePart(_consumptionCode, _shopcode);
            _royaltyList = service.GetConsumptionRoyaltPart(_consumptionCode,_shopcode);
            return this;
        }

        #endregion
    }

    /// <summary>
    /// 完整服务项目小票
    /// </summary>
    public class FullyServiceMatterTicket
    {
        /// <summary>
        /// Each service-matter ticket has its own ServicePerformanceControl instance.
        /// </summary>
        ServicePerformanceControl service = new ServicePerformanceControl();
        /// <summary>
        /// 消费票号
        /// </summary>
        private string _consumptionCode;

        /// <summary>
        /// 服务项目列表
        /// </summary>
        private IList<ServiceMatterPart> _serviceMatterList;

        /// <summary>
        /// 构造服务项目小票
        /// </summary>
        /// <param name="consumptionCode">消费票号</param>
        public FullyServiceMatterTicket(string consumptionCode)
        {
            // Only the consumption code is stored. The shop code is not kept and must be given to
            // each LoadServiceMatterFully call.
            this._consumptionCode = consumptionCode;
        }

        #region 属性

        /// <summary>
        /// 消费票号
        /// </summary>
        public string ConsumptionCode
        {
            get
            {
                return _consumptionCode;
            }
            set
            {
                _consumptionCode = value;
            }
        }

        /// <summary>
        /// 服务项目列表
        /// </summary>
        public IList<ServiceMatterPart> ServiceMatterList
        {
            // Returns null until LoadServiceMatterFully has run or a list has been set.
            get
            {
                return _serviceMatterList;
            }
            set
            {
                _serviceMatterList = value;
            }
        }

        #endregion

        #region 方法

        /// <summary>
        /// 获取服务项目完整小票
        /// </summary>
        /// <param name="serviceperformance">是否包含业绩(All、Y、N)</param>
        /// <returns></returns>
        public FullyServiceMatterTicket LoadServiceMatterFully(string serviceperformance,string shopcode)
        {
            // The performance filter and shop code are passed to the query as given, and the
            // result replaces the whole list. Returning this lets the call be chained from the
            // constructor.
            _serviceMatterList = service.GetServiceMatter(_consumptionCode,serviceperformance,shopcode);
            return this;
        }
        #endregion
    }
}
