/*
 * Finds sale lines that can be voided, lists goods already voided, and carries out the void,
 * forwarding each call to VoidGoodsDAL. Both constructors also open an NHibernate session through
 * the base class and keep it in a field. VoidGoods passes the void records and the matching
 * storage records to the DAL together and returns its bool.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using NHibernate;
using XManager.Model;
using XManager.Common;
using XManager.DAL;
using NHibernate.Criterion;
namespace XManager.Logic
{
    /// <summary>
    /// 作废商品
    /// </summary>
    public class VoidGoodsControl :LogicBase
    {
        private ISession _session;

        public VoidGoodsControl()
            : base()
        {
            _session = OpenSession();
        }
        public VoidGoodsControl(ConnectionTargetType connectionTarget)
            : base(connectionTarget)
        {
            _session = OpenSession();
        }

        /// <summary>
        /// This field is declared after the constructors, but its initializer runs before either
        /// constructor body. The DAL therefore already exists when OpenSession is called.
        /// </summary>
        private VoidGoodsDAL _voidGoodsDAL = new VoidGoodsDAL();

        protected override Type TargetType
        {
            get { return typeof(ConsumptionInformation); }
        }
        /// <summary>
        /// 查询可作废商品
        /// </summary>
        public IList<ConsumptionInformation> SearchConsumptionForVoidGoods(string ticketNum, DateTime start, DateTime end, string shopCode)
        {
            return _voidGoodsDAL.SearchConsumptionForVoidGoods(ticketNum, start, end, shopCode);
        }

        /// <summary>
        /// 查询已经作废的商品
        /// </summary>
        public IList<VoidGoodsInformation> SearchVoidGoods(string ticketNum, DateTime start, DateTime end, string shopCode)
        {
            // Searches by ticket within a date range; the overload below leaves out the dates.
            return _voidGoodsDAL.SearchVoidGoods(ticketNum, start, end, shopCode);
        }

        /// <summary>
        /// 查询已经作废的商品
        /// </summary>
        public IList<VoidGoodsInformation> SearchVoidGoods(string ticketNum, string shopCode)
        {
            return _voidGoodsDAL.SearchVoidGoods(ticketNum, shopCode);
        }

        public bool VoidGoods(IList<VoidGoodsInformation> cancellationVoidGoods, IList<GoodsStorageInfo> cancellationStorage)
        {
            return _voidGoodsDAL.VoidGoods(cancellationVoidGoods, cancellationStorage);
        }

        public string GetVoidGoodsCode()
        {
            return _voidGoodsDAL.GetVoidGoodsCode();
        }

    }
}
