/*
 * Loads member points records through an HqlFilter built from optional criteria, and inserts a
 * single record through XControl_Writer.
 */
using System;
using System.Collections.Generic;
using XManager.Model;

namespace XManager.DAL
{
    /// <summary>
    /// 客户积分记录数据访问
    /// </summary>
    public class MemberIntegralDetailInfoDAL : DALBase
    {
        /// <summary>
        /// 积分记录：each filter applies when given; the dates are whole days ("yyyy-MM-dd"), both
        /// included. Newest first.
        /// </summary>
        public IList<MemberIntegralDetailInfo> LoadAll(string Ticket, string ShopCode, string MemberCode, string StartDate, string EndDate)
        {
            // The "1 = 1" gives every later And clause an existing where to append to. The
            // (object)null casts give both branches of each ?: one type. DateTime.Parse throws
            // FormatException on text it cannot read. The end day becomes the next midnight with
            // <, so end day D includes all of D.
            HqlFilter filter = new HqlFilter("from MemberIntegralDetailInfo d where 1 = 1")
                .And("d.Ticket = :ticket", "ticket", Ticket)
                .And("d.ShopCode = :shop", "shop", ShopCode)
                .And("d.MemberCode = :member", "member", MemberCode)
                .And("d.AddDate >= :start", "start", string.IsNullOrEmpty(StartDate) ? (object)null : DateTime.Parse(StartDate).Date)
                .And("d.AddDate < :end", "end", string.IsNullOrEmpty(EndDate) ? (object)null : DateTime.Parse(EndDate).Date.AddDays(1));
            return Query<MemberIntegralDetailInfo>(filter.Text("order by d.AddDate desc, d.Id desc"), filter.Args);
        }

        public bool Save(MemberIntegralDetailInfo memberIntegralDetailInfo)
        {
            // SaveAndCommit's bool is returned as is; nothing in this method catches a failure.
            return new XControl_Writer().AddInsertObject(memberIntegralDetailInfo).SaveAndCommit();
        }
    }
}
