/*
 * Logic-layer wrapper for AppPayInfo records that adds no rules of its own: SaveAppPay hands the
 * record to a private AppPayInfoDAL and returns that DAL's bool result unchanged.
 */
using System;
using XManager.DAL;
using XManager.Model;

namespace XManager.Logic
{
    /// <summary>
    /// 支付数据
    /// </summary>
    public class AppPayInfoControl : LogicBase
    {
        protected override Type TargetType
        {
            get
            {
                return typeof(XManager.Model.AppPayInfo);
            }
        }

        AppPayInfoDAL _appPayInfoDAL = new AppPayInfoDAL();
        /// <summary>
        /// 支付OR退款时记录交易单号
        /// </summary>
        /// <param name="pay"></param>
        /// <returns></returns>
        public bool SaveAppPay(AppPayInfo pay)
        {
            return _appPayInfoDAL.SaveAppPay(pay);
        }
    }
}
