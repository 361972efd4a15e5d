/*
 * Logic-layer wrapper for AppUnitInfo records: each query and the save go straight to one
 * AppUnitDAL field, so all filtering by shop or code happens inside the DAL.
 */
using System;
using System.Collections.Generic;
using XManager.DAL;
using XManager.Model;

namespace XManager.Logic
{
    /// <summary>
    /// 扫码关注X25活动发放优惠券
    /// </summary>
    public class AppUnitControl : LogicBase
    {

        protected override Type TargetType
        {
            get
            {
                return typeof(AppUnitInfo);
            }
        }
        AppUnitDAL _appUnitDAL = new AppUnitDAL();

        /// <summary>
        /// 查询优惠券是否发放过
        /// </summary>
        /// <param name="shopCode">门店编码</param>
        /// <returns></returns>
        public IList<AppUnitInfo> LoadByShopCode(string shopCode)
        {
            // Returns whatever list the DAL produces for the shop code; nothing here checks it for
            // null or empty.
            return _appUnitDAL.LoadByShopCode(shopCode);
        }
        /// <summary>
        /// 查询优惠券是否发放过
        /// </summary>
        /// <param name="shopCode">门店编码</param>
        /// <returns></returns>
        public IList<AppUnitInfo> LoadByShopCodeNoByDelete(string shopCode)
        {
            // Same shop-code lookup, routed to a separate DAL query; both methods share one
            // summary, so any difference lies only in what each DAL method selects.
            return _appUnitDAL.LoadByShopCodeNoByDelete(shopCode);
        }

        /// <summary>
        /// 根据code查询
        /// </summary>
        /// <param name="code">会员card</param>
        /// <param name="shopCode">门店编码</param>
        /// <returns></returns>
        public AppUnitInfo LoadByCode(string code, string shopCode)
        {
            // Both values are passed on unchanged in the order (code, shopCode); no default shop
            // is supplied here.
            return _appUnitDAL.LoadByCode(code, shopCode);
        }

        /// <summary>
        /// 扫码送优惠券save
        /// </summary>
        /// <param name="appUnitInfo"></param>
        /// <returns></returns>
        public bool SaveActivity(AppUnitInfo appUnitInfo) 
        {
            // The bool comes straight from the DAL's save, with no extra checks.
            return _appUnitDAL.SaveActivity(appUnitInfo);
        }
    }
}
