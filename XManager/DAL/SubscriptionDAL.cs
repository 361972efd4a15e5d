using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using XManager.Model;

namespace XManager.DAL
{
    /// <summary>
    /// 订金（储值）数据访问. A deposit is a SubscriptionInfo under a ticket (the sale's code, or "dj",
    /// the date and a number of the day) with its payments under the same code; its Money is added to
    /// the member's Subscription. "Valid" records are neither deleted nor cancelled (a ticket ending
    /// in "-", and the one it mirrors). Lists are oldest first.
    /// </summary>
    public class SubscriptionDAL : RecordDAL
    {
        private const string Valid = " and s.DeleteState = false and s.Ticket not like '%-' and not exists (from SubscriptionInfo x where x.Ticket = concat(s.Ticket, '-'))";

        private IList<SubscriptionInfo> Records(HqlFilter filter)
        {
            return Query<SubscriptionInfo>(filter.Text("order by s.AddDate, s.Id"), filter.Args);
        }

        private static HqlFilter Valids(string condition, params object[] args)
        {
            return new HqlFilter("from SubscriptionInfo s where " + condition + Valid, args);
        }

        /// <summary>
        /// 收订金：the deposit (a new ticket when it has none) and its payments in one transaction; the
        /// member's Subscription grows by its Money. Returns the ticket, or "" when nothing was written.
        /// </summary>
        public string Save(SubscriptionInfo subscription, MemberData memberData, IList<ConsumptionForPayMatter> payDailylist)
        {
            if (string.IsNullOrEmpty(subscription.Ticket))
            {
                subscription.Ticket = NextTicket("dj", 3, "Ticket", "SubscriptionInfo");
            }
            if (subscription.AddDate == DateTime.MinValue)
            {
                subscription.AddDate = DateTime.Now;
            }
            if (memberData != null)
            {
                memberData.Subscription += subscription.Money;
            }
            bool saved = TryWrite("订金保存失败：" + subscription.Ticket, session =>
            {
                session.Save(subscription);
                SavePayments(session, subscription.Ticket, payDailylist);
                Put(session, memberData);
            });
            if (!saved && memberData != null)
            {
                memberData.Subscription -= subscription.Money;
            }
            return saved ? subscription.Ticket : "";
        }

        /// <summary>
        /// 某类储值的有效记录
        /// </summary>
        public IList LoadListByKind(string text)
        {
            return (IList)Records(Valids("s.Kind = :kind", "kind", text));
        }

        public IList GetListByMemberCode(string memberCode)
        {
            return (IList)Records(Valids("s.MemberCode = :member", "member", memberCode));
        }

        /// <summary>
        /// 会员某类储值中金额大于零的有效记录
        /// </summary>
        public IList GetListByMemberCode(string memberCode, string kind)
        {
            return (IList)Records(Valids("s.MemberCode = :member and s.Money > 0", "member", memberCode).And("s.Kind = :kind", "kind", kind));
        }

        public IList GetSubScriptionInfo(DateTime start, DateTime end, string memberCode, string shopcode)
        {
            return GetSubScriptionInfo(start, end, memberCode, shopcode, null);
        }

        /// <summary>
        /// 期间内的有效记录；each filter applies when given.
        /// </summary>
        public IList GetSubScriptionInfo(DateTime start, DateTime end, string memberCode, string shopcode, string kind)
        {
            return (IList)Records(Valids("s.AddDate >= :start and s.AddDate < :end", "start", start.Date, "end", end.Date.AddDays(1))
                .And("s.MemberCode = :member", "member", memberCode).And("s.ShopCode = :shop", "shop", shopcode).And("s.Kind = :kind", "kind", kind));
        }

        /// <summary>
        /// 会员在门店的全部记录，删除过和撤销过的也在内
        /// </summary>
        public IList GetListByMemberCodeAndShopCode(string memberCode, string shopCode)
        {
            return (IList)Records(new HqlFilter("from SubscriptionInfo s where s.MemberCode = :member and s.ShopCode = :shop", "member", memberCode, "shop", shopCode));
        }

        public SubscriptionInfo LoadByConsumptionCode(string consumptionCode)
        {
            return Records(new HqlFilter("from SubscriptionInfo s where s.Ticket = :ticket", "ticket", consumptionCode)).FirstOrDefault();
        }
    }
}
