// Stand-in for the coupon web service helper (XManager.WebService.SaveCouponInfoHelp) that stores
// coupons (a JSON list) on the server. The stand-in keeps each list it accepts in
// SaveCouponInfoHelp.Saved and answers true; a text that is not a JSON list is refused (false).
using System;
using System.Collections.Generic;

namespace XManager.WebService
{
    /// <summary>
    /// 优惠券服务
    /// </summary>
    public class SaveCouponInfoHelp
    {
        private static readonly List<string> _saved = new List<string>();

        public static IList<string> Saved
        {
            get { lock (_saved) { return _saved.ToArray(); } }
        }

        internal static void Reset()
        {
            lock (_saved)
            {
                _saved.Clear();
            }
        }

        /// <summary>
        /// 保存优惠券信息
        /// </summary>
        public bool SaveCouponInfoList(string couponJson)
        {
            if (!WebServiceJson.IsArray(couponJson))
            {
                return false;
            }
            lock (_saved)
            {
                _saved.Add(couponJson);
            }
            return true;
        }
    }
}
