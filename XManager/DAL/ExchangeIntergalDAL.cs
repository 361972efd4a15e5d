using System;
using System.Collections.Generic;
using XManager.Model;

namespace XManager.DAL
{
    /// <summary>
    /// 积分兑换数据访问. A redemption takes its Integral points off the member's Integal and is kept
    /// under a "dh" ticket (dh, the date and a number of the day), with a points record of minus that
    /// many points so the points records agree. Lists are newest first.
    /// </summary>
    public class ExchangeIntergalDAL : RecordDAL
    {
        public IList<ExchangeIntergal> LoadListByMember(string memberCode)
        {
            return Query<ExchangeIntergal>("from ExchangeIntergal e where e.MemberCode = :member order by e.AddDate desc, e.Id desc", "member", memberCode);
        }

        /// <summary>
        /// Each filter applies when given; the dates are whole days ("yyyy-MM-dd"), both included.
        /// </summary>
        public IList<ExchangeIntergal> LoadAll(string ShopCode, string Ticket, string MemberCode, string StartDate, string EndDate)
        {
            HqlFilter filter = new HqlFilter("from ExchangeIntergal e where 1 = 1")
                .And("e.ShopCode = :shop", "shop", ShopCode)
                .And("e.Ticket = :ticket", "ticket", Ticket)
                .And("e.MemberCode = :member", "member", MemberCode)
                .And("e.AddDate >= :start", "start", string.IsNullOrEmpty(StartDate) ? (object)null : DateTime.Parse(StartDate).Date)
                .And("e.AddDate < :end", "end", string.IsNullOrEmpty(EndDate) ? (object)null : DateTime.Parse(EndDate).Date.AddDays(1));
            return Query<ExchangeIntergal>(filter.Text("order by e.AddDate desc, e.Id desc"), filter.Args);
        }

        /// <summary>
        /// 兑换积分: false, writing nothing, when the points are not positive or more than the
        /// member has.
        /// </summary>
        public bool Save(ExchangeIntergal exchange, MemberData memberData)
        {
            if (memberData == null || exchange.Integral <= 0 || exchange.Integral > memberData.Integal)
            {
                return false;
            }
            if (string.IsNullOrEmpty(exchange.Ticket))
            {
                exchange.Ticket = NextTicket("dh", 3, "Ticket", "ExchangeIntergal");
            }
            if (exchange.AddDate == DateTime.MinValue)
            {
                exchange.AddDate = DateTime.Now;
            }
            memberData.Integal -= exchange.Integral;
            MemberIntegralDetailInfo record = new MemberIntegralDetailInfo
            {
                Ticket = exchange.Ticket, MemberCode = exchange.MemberCode, MemberName = exchange.MemberName, Integral = -exchange.Integral,
                Memo = "积分兑换", ShopCode = exchange.ShopCode, AddDate = exchange.AddDate,
            };
            bool saved = TryWrite("积分兑换保存失败：" + exchange.Ticket, session =>
            {
                session.Save(exchange);
                session.Save(record);
                Put(session, memberData);
            });
            if (!saved)
            {
                memberData.Integal += exchange.Integral;
            }
            return saved;
        }
    }
}
