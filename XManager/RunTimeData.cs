using XManager.Model;

namespace XManager
{
    /// <summary>
    /// 运行时数据：the shop, operator and settings of the running program. The caller sets them
    /// at start-up (after reading the local shop and logging the operator in); the logic only
    /// reads them.
    /// </summary>
    public class RunTimeData
    {
        private static readonly RunTimeData _instance = new RunTimeData();

        public static RunTimeData Instance
        {
            get { return _instance; }
        }

        /// <summary>本地门店</summary>
        public ShopInfo LocalShop { get; set; }

        /// <summary>当前操作员</summary>
        public EmployeeInfo CurrentOperator { get; set; }

        /// <summary>本店提成方式</summary>
        public RoyaltyKind RoyaltyKind { get; set; }

        /// <summary>是否 ELROLIN 客户端</summary>
        public bool IsELROLINClient { get; set; }
    }
}
