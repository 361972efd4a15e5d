using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using NHibernate;
using XManager.Model;

namespace XManager.DAL
{
    /// <summary>
    /// 赠送数据访问. A gift is a LargessInfo under a "zs" ticket (zs, the date and a number of the
    /// day) with what it gave: a times card and its items, goods from stock, money onto a card, a
    /// voucher. Each Save_ writes the gift and what it gave in one transaction, adds the gift's
    /// Money to the member's LargessSum (as a sale's 赠送 payments do) and returns the ticket, or ""
    /// when nothing was written. Rows the caller changed (stock, cards) are saved as given. Lists are
    /// oldest first.
    /// </summary>
    public class LargessDAL : RecordDAL
    {
        private const string Voucher = "代金券";

        private IList<LargessInfo> Gifts(HqlFilter filter)
        {
            return Query<LargessInfo>(filter.Text("order by l.AddDate, l.Id"), filter.Args);
        }

        private static HqlFilter Where(string condition = "1 = 1", params object[] args)
        {
            return new HqlFilter("from LargessInfo l where " + condition, args);
        }

        private static HqlFilter Between(DateTime start, DateTime end)
        {
            return Where("l.AddDate >= :start and l.AddDate < :end", "start", start.Date, "end", end.Date.AddDays(1));
        }

        private decimal Total(HqlFilter filter)
        {
            return Convert.ToDecimal(Query<object>("select sum(l.Money) " + filter.Text(""), filter.Args)[0] ?? 0m);
        }

        #region 查询

        /// <summary>
        /// 按关联单号（次卡号或消费单号）读取赠送记录
        /// </summary>
        public LargessInfo LoadByLinkCode(string linkCode, string shopcode)
        {
            return Gifts(Where("l.LinkTicket = :link", "link", linkCode).And("l.ShopCode = :shop", "shop", shopcode)).FirstOrDefault();
        }

        public LargessInfo LoadByLinkCode(string linkCode)
        {
            return LoadByLinkCode(linkCode, null);
        }

        /// <summary>
        /// 赠送到会员卡上的总额
        /// </summary>
        public decimal GetMemberCardLargessTotal(string memberCardCode)
        {
            return Total(Where("l.MemberCardCode = :card", "card", memberCardCode));
        }

        /// <summary>
        /// 随消费单赠送的总额
        /// </summary>
        public decimal GetMemberCardLargessTotal(string ConsumptionCode, string shopCode)
        {
            return Total(Where("l.LinkTicket = :ticket", "ticket", ConsumptionCode).And("l.ShopCode = :shop", "shop", shopCode));
        }

        /// <summary>
        /// 下一个赠送单（代金券）编号
        /// </summary>
        public string GetLargessTicket()
        {
            return NextTicket("zs", 3, "Ticket", "LargessInfo");
        }

        public IList GetListByMember(string memberCode)
        {
            return (IList)Gifts(Where("l.MemberCode = :member", "member", memberCode));
        }

        public IList GetListByMemberAndShopCode(string memberCode, string shopCode)
        {
            return (IList)Gifts(Where("l.MemberCode = :member", "member", memberCode).And("l.ShopCode = :shop", "shop", shopCode));
        }

        public LargessInfo GetByTicketnum(string ticketNum)
        {
            return Gifts(Where("l.Ticket = :ticket", "ticket", ticketNum)).FirstOrDefault();
        }

        public IList<LargessInfo> GetLargess(DateTime start, DateTime end)
        {
            return Gifts(Between(start, end));
        }

        public IList<LargessInfo> GetLargess(DateTime start, DateTime end, string shopcode)
        {
            return Gifts(Between(start, end).And("l.ShopCode = :shop", "shop", shopcode));
        }

        public IList GetLargess(DateTime start, DateTime end, string memberCode, string shopcode)
        {
            return GetLargess(start, end, memberCode, shopcode, null, null, null, null);
        }

        /// <summary>
        /// Gifts of the period; each filter applies when given: the type, the ticket (Seri, contains),
        /// the member's name (contains) and the employee.
        /// </summary>
        public IList GetLargess(DateTime start, DateTime end, string memberCode, string shopcode, string zsType, string Seri, string name, string employeeCode)
        {
            return (IList)Gifts(Between(start, end).And("l.MemberCode = :member", "member", memberCode).And("l.ShopCode = :shop", "shop", shopcode)
                .And("l.LargessType = :type", "type", zsType).AndLike("l.Ticket like :ticket", "ticket", Seri).AndLike("l.MemberName like :name", "name", name)
                .And("l.EmployeeCode = :employee", "employee", employeeCode));
        }

        public IList GetLargessFromVouchers(DateTime start, DateTime end, string memberCode, string shopcode)
        {
            return GetLargess(start, end, memberCode, shopcode, Voucher, null, null, null);
        }

        public IList<LargessInfo> loadByMemberCode(string largesstype, string code)
        {
            return Gifts(Where("l.MemberCode = :member", "member", code).And("l.LargessType = :type", "type", largesstype));
        }

        #endregion

        #region 赠送

        /// <summary>
        /// 赠送次卡：the card (the gift's LinkTicket when it has none), its items and link row.
        /// </summary>
        public string Save_LargessTimesCard(MemberData memberData, MemberTimesCard timesCard, IList<MemberTimesCardItem> timesCardItemList, LargessInfo largessInfo, IList<MemberCardInfo> largessCardList, r_MemberTimesCard r_memtimescard)
        {
            return Gift(memberData, largessInfo, largessCardList, session =>
            {
                TimesCard(session, largessInfo, timesCard, timesCardItemList);
                Put(session, r_memtimescard);
            });
        }

        /// <summary>
        /// 赠送商品：the stock rows as the caller changed them, the stock note (under the gift's
        /// ticket when it has none) and, for goods kept on a times card, the card and its items.
        /// </summary>
        public string Save_LargessGoods(MemberData memberData, IList<GoodsStorageInfo> goodsStorageList, GoodsChangeNoteRegister goodsStoreageChange, MemberTimesCard memberTimesCard, IList<MemberTimesCardItem> memberTimesCardItemList, LargessInfo largessInfo, IList<MemberCardInfo> largessCardList)
        {
            return Gift(memberData, largessInfo, largessCardList, session =>
            {
                foreach (GoodsStorageInfo row in goodsStorageList ?? new List<GoodsStorageInfo>())
                {
                    Put(session, row);
                }
                if (goodsStoreageChange != null)
                {
                    goodsStoreageChange.ConsumptionCode = string.IsNullOrEmpty(goodsStoreageChange.ConsumptionCode) ? largessInfo.Ticket : goodsStoreageChange.ConsumptionCode;
                    Put(session, goodsStoreageChange);
                }
                TimesCard(session, largessInfo, memberTimesCard, memberTimesCardItemList);
            });
        }

        public string Save_LargessGoods(MemberData memberData, LargessInfo largessInfo)
        {
            return Gift(memberData, largessInfo, null, null);
        }

        /// <summary>
        /// 赠送计次：the item on the times card.
        /// </summary>
        public string Save_LargessUnit(MemberData memberData, MemberTimesCard timesCard, MemberTimesCardItem timesCardItem, LargessInfo largessInfo, IList<MemberCardInfo> largessCardList)
        {
            return Gift(memberData, largessInfo, largessCardList, session => TimesCard(session, largessInfo, timesCard, timesCardItem == null ? null : new[] { timesCardItem }));
        }

        /// <summary>
        /// 赠送金额：the gift's Money goes onto memberCard's balance.
        /// </summary>
        public string Save_LargessMoney(MemberData memberData, MemberCardInfo memberCard, LargessInfo largessInfo, IList<MemberCardInfo> largessCardList)
        {
            if (memberCard != null)
            {
                largessInfo.MemberCardCode = string.IsNullOrEmpty(largessInfo.MemberCardCode) ? memberCard.Code : largessInfo.MemberCardCode;
                memberCard.CardBalance += largessInfo.Money;
            }
            string ticket = Gift(memberData, largessInfo, largessCardList, session => Put(session, memberCard));
            if (ticket == "" && memberCard != null)
            {
                memberCard.CardBalance -= largessInfo.Money;
            }
            return ticket;
        }

        /// <summary>
        /// 赠送代金券：the voucher's number is the gift's ticket.
        /// </summary>
        public string Save_LargessVocher(MemberData memberData, LargessInfo largessInfo)
        {
            if (string.IsNullOrEmpty(largessInfo.LargessType))
            {
                largessInfo.LargessType = Voucher;
            }
            return Gift(memberData, largessInfo, null, null);
        }

        /// <summary>
        /// 保存库存变动：the note's Ticket, or "" when it could not be written.
        /// </summary>
        public string Save_GoodsChange(GoodsChangeNoteRegister GoodsChange)
        {
            return TryWrite("库存变动保存失败", session => session.Save(GoodsChange)) ? GoodsChange.Ticket ?? "" : "";
        }

        private string Gift(MemberData memberData, LargessInfo largessInfo, IList<MemberCardInfo> largessCardList, Action<ISession> gave)
        {
            if (string.IsNullOrEmpty(largessInfo.Ticket))
            {
                largessInfo.Ticket = GetLargessTicket();
            }
            if (largessInfo.AddDate == DateTime.MinValue)
            {
                largessInfo.AddDate = DateTime.Now;
            }
            if (memberData != null)
            {
                memberData.LargessSum += largessInfo.Money;
            }
            bool saved = TryWrite("赠送保存失败：" + largessInfo.Ticket, session =>
            {
                if (gave != null)
                {
                    gave(session);
                }
                foreach (MemberCardInfo card in largessCardList ?? new List<MemberCardInfo>())
                {
                    Put(session, card);
                }
                session.Save(largessInfo);
                Put(session, memberData);
            });
            if (!saved && memberData != null)
            {
                memberData.LargessSum -= largessInfo.Money;
            }
            return saved ? largessInfo.Ticket : "";
        }

        private static void TimesCard(ISession session, LargessInfo largessInfo, MemberTimesCard timesCard, IEnumerable<MemberTimesCardItem> items)
        {
            if (timesCard != null)
            {
                Put(session, timesCard);
                if (string.IsNullOrEmpty(largessInfo.LinkTicket))
                {
                    largessInfo.LinkTicket = timesCard.Code;
                }
            }
            foreach (MemberTimesCardItem item in items ?? new List<MemberTimesCardItem>())
            {
                if (string.IsNullOrEmpty(item.TimesCardCode) && timesCard != null)
                {
                    item.TimesCardCode = timesCard.Code;
                }
                Put(session, item);
            }
        }

        #endregion
    }
}
