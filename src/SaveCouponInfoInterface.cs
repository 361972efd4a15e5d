/*
 * Forwards coupon JSON to a SaveCouponInfoHelp from the web service layer and returns its success
 * flag.
 */
using XManager.WebService;

namespace XManager.Logic
{
    public class SaveCouponInfoInterface
    {
        /// <summary>
        /// 保存优惠券信息
        /// </summary>
        /// <param name="couponJson"></param>
        /// <returns></returns>
        public bool SaveCouponInfoList(string couponJson)
        {
            return new SaveCouponInfoHelp().SaveCouponInfoList(couponJson);
        }
    }
}
