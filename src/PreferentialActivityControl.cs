/*
 * Gives the logic layer access to preferential activity settings by forwarding shop-scoped loads
 * and saves to a PreferentialActivityDAL owned by each instance. Results come back exactly as the
 * DAL returns them, and no validation happens here. No constructor taking a ConnectionTargetType
 * is declared, so construction always goes through LogicBase's parameterless path.
 */
using System;
using System.Collections.Generic;
using XManager.Common;
using XManager.DAL;
using XManager.Model;
using System.Collections;
namespace XManager.Logic
{
    public class PreferentialActivityControl : LogicBase
    {
        /// <summary>
        /// Built in the field initializer, so each control gets its own DAL.
        /// </summary>
        PreferentialActivityDAL _preferentialActivityDAL = new PreferentialActivityDAL();

        protected override Type TargetType
        {
            get { return typeof(PreferentialActivity); }
        }

        /// <summary>
        /// 根据门店名读取优惠活动设置
        /// </summary>
        /// <param name="shopCode"></param>
        /// <returns></returns>
        public IList<PreferentialActivity> LoadByShopCode(string shopCode)
        {
            return _preferentialActivityDAL.LoadByShopCode(shopCode);
        }

        /// <summary>
        /// 根据门店名读取优惠活动设置
        /// </summary>
        /// <param name="shopCode"></param>
        /// <returns></returns>
        public IList<PreferentialActivity> LoadByShopCodeNoByDelete(string shopCode)
        {
            return _preferentialActivityDAL.LoadByShopCodeNoByDelete(shopCode);
        }
        /// <summary>
        /// 根据优惠活动CODE读取优惠活动设置
        /// </summary>
        /// <param name="code"></param>
        /// <param name="shopCode"></param>
        /// <returns></returns>
        public PreferentialActivity LoadByCode(string code, string shopCode)
        {
            return _preferentialActivityDAL.LoadByCode(code, shopCode);
        }

        /// <summary>
        /// 保存一个优惠活动
        /// </summary>
        /// <param name="preferentialActivity"></param>
        /// <returns></returns>
        public bool SaveActivity(PreferentialActivity preferentialActivity)
        {
            return _preferentialActivityDAL.SaveActivity(preferentialActivity);
        }
    }
}
