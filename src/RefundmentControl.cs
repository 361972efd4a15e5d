/*
 * Serves refund lookups for the refund display window by forwarding the query to a RefundmentDAL
 * owned by each instance. The untyped IList it returns is passed back as is.
 */
using System;
using System.Collections.Generic;
using XManager.Common;
using XManager.DAL;
using XManager.Model;
using System.Collections;

namespace XManager.Logic
{
    public class RefundmentControl : LogicBase
    {
        RefundmentDAL _refundmentDAL = new RefundmentDAL();

        protected override Type TargetType
        {
            get { return typeof(Refundment); }
        }
        #region 附加功能【退款显示窗口】

        /// <summary>
        /// 得到退款查询信息
        /// </summary>
        /// <param name="start"></param>
        /// <param name="end"></param>
        /// <param name="cardCode"></param>
        /// <param name="memberCode"></param>
        /// <param name="shopCode"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        public IList GetRefundmentInfo(DateTime start, DateTime end,
            string cardCode, string memberCode, string shopCode, string type)
        {
            return _refundmentDAL.GetRefundmentInfo(start, end, cardCode, memberCode, shopCode, type);
        }

        #endregion
    }
}
