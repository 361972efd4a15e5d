/*
 * Lists refunds from the Refundment table for a date range, narrowed by card, member, shop and
 * type, in time order.
 */
using System;
using System.Collections;
using XManager.Model;

namespace XManager.DAL
{
    /// <summary>
    /// 退款数据访问
    /// </summary>
    public class RefundmentDAL : DALBase
    {
        /// <summary>
        /// 退款查询：refunds of the period, oldest first; each filter applies when given.
        /// </summary>
        public IList GetRefundmentInfo(DateTime start, DateTime end, string cardCode, string memberCode, string shopCode, string type)
        {
            // The upper bound is midnight after the end day, so the whole end day counts: from the
            // 3rd to the 5th reads AddDate ≥ 3rd 00:00 and < 6th 00:00.
            HqlFilter filter = new HqlFilter("from Refundment r where r.AddDate >= :start and r.AddDate < :end", "start", start.Date, "end", end.Date.AddDays(1))
                .And("r.CardCode = :card", "card", cardCode).And("r.MemberCode = :member", "member", memberCode).And("r.ShopCode = :shop", "shop", shopCode).And("r.Type = :type", "type", type);
            // Sorting by Id after AddDate keeps refunds with the same timestamp in a fixed order.
            return (IList)Query<Refundment>(filter.Text("order by r.AddDate, r.Id"), filter.Args);
        }
    }
}
