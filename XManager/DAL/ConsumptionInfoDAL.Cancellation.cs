using System;
using System.Collections.Generic;
using System.Linq;
using NHibernate;
using XManager.Common;
using XManager.DAL.LogicDelegate;
using XManager.Model;

namespace XManager.DAL
{
    public partial class ConsumptionInfoDAL
    {
        /// <summary>
        /// 撤单：voids a whole ticket in one transaction. The lists hold what the ticket wrote, as
        /// loaded back (lines, commissions, payments, times-card services, stock notes, the times
        /// cards and items it sold, its debt, deposit, gift and points records), and the rows it
        /// changed as they are now (member data, card, stock rows, times cards and items it used,
        /// monthly commission totals). Then:
        /// - lines, commissions, payments, services and stock notes get mirror rows under the ticket
        ///   code followed by "-" with their amounts negated, so the reports leave the ticket out;
        /// - the member's points, arrears, gifts and stored value and the card balance go back as
        ///   ConsumptionControl moved them (none without member data; a top-up's money leaves the
        ///   card again); the visit count drops when the member has no other valid ticket that day;
        /// - stock rows get the quantities back; items and cards used get their times back, an item's
        ///   balance value by the caller's rule;
        /// - times cards sold with the ticket are deleted with their items, as are the debt with its
        ///   details, the deposit, gift and points records;
        /// - the commission totals lose the ticket's achievement and commission.
        /// Returns false, writing nothing, when the ticket is unknown or already cancelled.
        /// </summary>
        public bool BillCancellation(MemberData memberData, MemberCardInfo memberCard, IList<ConsumptionInformation> cancellationConsumption,
            IList<ConsumptionRoyalty> cancellationRoyalty,
            IList<ConsumptionForPayMatter> cancellationPayMatter,
            SubscriptionInfo cancellationSubscription,
            ArrearageInfo cancellationArrearage,
            IList<ArrearageInfoDetail> cancellationArrearageDetail,
            IList<MemberTimesCard> cancellationTimesCard,
            IList<MemberTimesCardItem> cancellationTimesCardItem,
            IList<GoodsStorageInfo> cancellationStorage,
            IList<GoodsChangeNoteRegister> cancellationStorageChange,
            IList<TotalRoyalty> cancellationTotalRoyaltyList, IList<MemberTimesCardServiceMatter> cancellationToTimesCardServiceMatter, LargessInfo largessInfo, IList<MemberIntegralDetailInfo> memberIntegralDetailInfoList, GetTimesCardItemBalanceValueHandle getTimesCardItemBalanceValueHandle)
        {
            IList<ConsumptionInformation> lines = cancellationConsumption ?? new List<ConsumptionInformation>();
            IList<ConsumptionRoyalty> royalties = cancellationRoyalty ?? new List<ConsumptionRoyalty>();
            IList<ConsumptionForPayMatter> payments = cancellationPayMatter ?? new List<ConsumptionForPayMatter>();
            IList<MemberTimesCardServiceMatter> services = cancellationToTimesCardServiceMatter ?? new List<MemberTimesCardServiceMatter>();
            string code = lines.Select(c => c.ConsumptionCode).Concat(payments.Select(p => p.ConsumptionCode)).Concat(royalties.Select(r => r.ConsumptionCode))
                .Concat(services.Select(s => s.TicketNum)).FirstOrDefault(c => !string.IsNullOrEmpty(c));
            if (code == null || code.EndsWith("-"))
            {
                return false;
            }
            string back = code + "-";
            DateTime now = DateTime.Now;
            try
            {
                using (ISession session = OpenSession())
                using (ITransaction transaction = session.BeginTransaction())
                {
                    if (session.CreateQuery("select count(*) from ConsumptionInformation where ConsumptionCode = :back").SetParameter("back", back).UniqueResult<long>()
                        + session.CreateQuery("select count(*) from ConsumptionForPayMatter where ConsumptionCode = :back").SetParameter("back", back).UniqueResult<long>()
                        + session.CreateQuery("select count(*) from MemberTimesCardServiceMatter where TicketNum = :back").SetParameter("back", back).UniqueResult<long>() > 0)
                    {
                        return false;
                    }
                    foreach (ConsumptionInformation line in lines)
                    {
                        session.Save(Mirror(line, m => { m.ConsumptionCode = back; m.Sales = -m.Sales; m.Number = -m.Number; m.GetAppoint = -m.GetAppoint; m.AddDate = now; }));
                    }
                    foreach (ConsumptionRoyalty royalty in royalties)
                    {
                        session.Save(Mirror(royalty, m => { m.ConsumptionCode = back; m.Price = -m.Price; m.MoneyOfRoyalty = -m.MoneyOfRoyalty; m.AddDate = now; }));
                    }
                    foreach (ConsumptionForPayMatter payment in payments)
                    {
                        session.Save(Mirror(payment, m => { m.ConsumptionCode = back; m.Money = -m.Money; m.AddDate = now; }));
                    }
                    foreach (MemberTimesCardServiceMatter service in services)
                    {
                        session.Save(Mirror(service, m => { m.TicketNum = service.TicketNum + "-"; m.UnitSales = -m.UnitSales; m.AddDate = now; }));
                    }
                    session.Flush();

                    if (memberData != null)
                    {
                        memberData.Integal -= lines.Sum(c => c.GetAppoint);
                    }
                    foreach (ConsumptionForPayMatter payment in memberData == null ? new List<ConsumptionForPayMatter>() : payments)
                    {
                        if (payment.PayTypeCode == PayType.Arrearage.Code)
                        {
                            memberData.Arrearage -= payment.Money;
                        }
                        if (payment.PayTypeCode == PayType.Largess.Code)
                        {
                            memberData.LargessSum -= payment.Money;
                        }
                        if (payment.PayTypeCode == PayType.Cash.Code)
                        {
                            memberData.ConsumptionSum += payment.Money;
                            if (memberCard != null)
                            {
                                memberCard.CardBalance += payment.Money;
                            }
                        }
                        if (payment.PayTypeCode == PayType.Subscription.Code)
                        {
                            memberData.ConsumptionSum -= payment.Money;
                        }
                    }
                    if (memberCard != null)
                    {
                        memberCard.CardBalance -= lines.Where(c => c.ConsumptionType == "充值" && c.MemberCardCode == memberCard.Code).Sum(c => c.Sales);
                        session.Merge(memberCard);
                    }
                    if (memberData != null)
                    {
                        ConsumptionInformation first = lines.FirstOrDefault();
                        if (first != null && memberData.ComeOnNum > 0 && session.CreateQuery("select count(*) from ConsumptionInformation c where c.MemberCode = :member and c.ConsumptionDate >= :day and c.ConsumptionDate < :next" + ValidLine)
                            .SetParameter("member", memberData.MemberCode).SetParameter("day", first.ConsumptionDate.Date).SetParameter("next", first.ConsumptionDate.Date.AddDays(1)).UniqueResult<long>() == 0)
                        {
                            memberData.ComeOnNum--;
                        }
                        session.Merge(memberData);
                    }

                    IList<GoodsStorageInfo> stock = cancellationStorage ?? new List<GoodsStorageInfo>();
                    foreach (GoodsChangeNoteRegister note in cancellationStorageChange ?? new List<GoodsChangeNoteRegister>())
                    {
                        GoodsStorageInfo row = stock.FirstOrDefault(s => s.GoodsCode == note.GoodsCode && s.HouseCode == note.HouseCode && s.ShopCode == note.ShopCode)
                            ?? session.CreateQuery("from GoodsStorageInfo where GoodsCode = :goods and HouseCode = :house and ShopCode = :shop order by Id").SetParameter("goods", note.GoodsCode)
                                .SetParameter("house", note.HouseCode).SetParameter("shop", note.ShopCode).SetMaxResults(1).UniqueResult<GoodsStorageInfo>();
                        if (row != null)
                        {
                            row.StorageNum -= note.ChangeNum;
                            session.Merge(row);
                        }
                        session.Save(Mirror(note, m => { m.ConsumptionCode = back; m.ChangeNum = -m.ChangeNum; m.Total = -m.Total; m.StorageNum = row == null ? m.StorageNum : row.StorageNum; m.AddDate = now; }));
                    }

                    IList<MemberTimesCard> cards = cancellationTimesCard ?? new List<MemberTimesCard>();
                    HashSet<string> sold = new HashSet<string>(cards.Where(t => t.ConsumptionCode == code).Select(t => t.Code));
                    foreach (MemberTimesCardItem item in cancellationTimesCardItem ?? new List<MemberTimesCardItem>())
                    {
                        if (item.ConsumptionCode == code || sold.Contains(item.TimesCardCode))
                        {
                            Delete(session, item);
                            continue;
                        }
                        if (item.AllTimes != 100000)
                        {
                            item.ResidualTimes += services.Count(s => s.TimesCardCode == item.TimesCardCode && s.UnitCode == item.UnitTypeCode);
                        }
                        if (getTimesCardItemBalanceValueHandle != null)
                        {
                            item.BalanceValue = getTimesCardItemBalanceValueHandle(item);
                        }
                        session.Merge(item);
                    }
                    foreach (MemberTimesCard card in cards)
                    {
                        if (sold.Contains(card.Code))
                        {
                            Delete(session, card);
                        }
                        else
                        {
                            if (card.AllTimes != 0)
                            {
                                card.ResidualTimes += services.Count(s => s.TimesCardCode == card.Code);
                            }
                            session.Merge(card);
                        }
                    }

                    foreach (TotalRoyalty total in cancellationTotalRoyaltyList ?? new List<TotalRoyalty>())
                    {
                        foreach (ConsumptionRoyalty royalty in royalties.Where(r => r.EmployeeCode == total.EmployeeCode))
                        {
                            Subtract(total, royalty);
                        }
                        session.Merge(total);
                    }

                    foreach (object record in new object[] { cancellationArrearage, cancellationSubscription, largessInfo }
                        .Concat(cancellationArrearageDetail ?? new List<ArrearageInfoDetail>()).Concat(memberIntegralDetailInfoList ?? new List<MemberIntegralDetailInfo>()))
                    {
                        if (record != null)
                        {
                            Delete(session, record);
                        }
                    }
                    transaction.Commit();
                }
                return true;
            }
            catch (Exception e)
            {
                XLog.WriteError("撤单失败：" + code, e);
                return false;
            }
        }

        /// <summary>
        /// 撤销提成：the ticket line's commission rows become royaltyList (what is left of them: rows
        /// no longer in it are deleted, new ones inserted) and the monthly totals are saved, in one
        /// transaction.
        /// </summary>
        public bool ResetRoyalty(string ticketNum, IList<ConsumptionRoyalty> royaltyList, int consumptionOrder, IList<TotalRoyalty> _totalRoyalty)
        {
            XControl_Writer writer = new XControl_Writer();
            foreach (ConsumptionRoyalty old in Royalties(TicketRoyalty(ticketNum, null).And("r.ConsumptionOrder = :order", "order", consumptionOrder.ToString())))
            {
                if (royaltyList == null || !royaltyList.Any(r => r.Id == old.Id))
                {
                    writer.AddDeleteObject(old);
                }
            }
            return writer.AddInsertOrUpdateObject(royaltyList).AddInsertOrUpdateObject(_totalRoyalty).SaveAndCommit();
        }

        /// <summary>
        /// A copy of the row as a new row (every column but the key and sync id), changed by change.
        /// </summary>
        private static T Mirror<T>(T row, Action<T> change) where T : BasicInfo, new()
        {
            T copy = new T();
            foreach (System.Reflection.PropertyInfo property in typeof(T).GetProperties())
            {
                if (property.CanWrite && property.Name != "Id" && property.Name != "SID")
                {
                    property.SetValue(copy, property.GetValue(row));
                }
            }
            change(copy);
            return copy;
        }

        private static void Delete(ISession session, object row)
        {
            session.Delete(session.Contains(row) ? row : session.Merge(row));
        }

        /// <summary>
        /// Takes a commission row's achievement and money off the total its consumption type counts in.
        /// </summary>
        private static void Subtract(TotalRoyalty total, ConsumptionRoyalty royalty)
        {
            switch (royalty.ConsumptionType)
            {
                case "商品":
                    total.SellGoodsTotal -= royalty.Price;
                    total.SellGoodsRoyalty -= royalty.MoneyOfRoyalty;
                    break;
                case "办次卡":
                    total.SellTimesCardTotal -= royalty.Price;
                    total.SellTimesCardRoyalty -= royalty.MoneyOfRoyalty;
                    break;
                case "办会员卡":
                case "充值":
                    total.SavingTotal -= royalty.Price;
                    total.SavingRoyalty -= royalty.MoneyOfRoyalty;
                    break;
                default:
                    total.UnitTotal -= royalty.Price;
                    total.UnitRoyalty -= royalty.MoneyOfRoyalty;
                    break;
            }
        }
    }
}
