/*
 * Reads and saves SaleAndServiceCulationContainItems rows by forwarding both calls to one DAL
 * instance. The read takes four strings, and the save takes a whole list at once and returns the
 * DAL's bool.
 */
using System;
using System.Collections.Generic;
using NHibernate;
using XManager.DAL;
using XManager.Common;
using XManager.Model;
using System.Collections;

namespace XManager.Logic
{
    /// <summary>
    /// 按销售方式和服务方式计算提成控制类
    /// </summary>
    public class SaleAndServiceCulationContainItemsControl : LogicBase
    {
        /// <summary>
        /// With no access modifier this field is private; it is created without the connection
        /// target passed to the second constructor.
        /// </summary>
        SaleAndServiceCulationContainItemsDAL _SaleAndServiceCulationContainItemsDAL = new SaleAndServiceCulationContainItemsDAL();

        protected override Type TargetType
        {
            get { return typeof(SaleAndServiceCulationContainItems); }
        }
        public SaleAndServiceCulationContainItemsControl()
            {}

        public SaleAndServiceCulationContainItemsControl(ConnectionTargetType connectionTarget)
            : base(connectionTarget)
        {}
        /// <summary>
        /// 获取提成项目
        /// </summary>
        /// <param name="strCode"></param>
        /// <param name="strType"></param>
        /// <param name="strItem"></param>
        /// <param name="ShopCode"></param>
        /// <returns></returns>
        public IList<SaleAndServiceCulationContainItems> GetSalesItemList(string strCode, string strType, string strItem, string ShopCode)
        {
            // All four strings go to the DAL in this order: code, type, item, shop code.
            return _SaleAndServiceCulationContainItemsDAL.GetSalesItemList(strCode,strType,strItem,ShopCode);
        }
        /// <summary>
        /// 保存列表
        /// </summary>
        /// <param name="Emp"></param>
        /// <returns></returns>
        public bool SaveList(IList<SaleAndServiceCulationContainItems> Emp)
        {
            // The list is handed over whole, and the single bool is the only report of the
            // outcome.
            return _SaleAndServiceCulationContainItemsDAL.SaveList(Emp);
        }

    }
}
