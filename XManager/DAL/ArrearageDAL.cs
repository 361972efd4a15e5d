using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using NHibernate;
using XManager.Common;
using XManager.Model;

namespace XManager.DAL
{
    /// <summary>
    /// 欠款数据访问. An arrears record (ArrearageInfo of any Kind but 还欠款) is what a member owes
    /// under a ticket: the sale's code, or a "qk" ticket for arrears entered by hand. A repayment is
    /// an ArrearageInfo of Kind 还欠款 under an "HQK" ticket, with its payments (ConsumptionForPayMatter
    /// under that code) and its lines (ArrearageInfoDetail: how much of which arrears ticket it
    /// repays). MemberData.Arrearage is what the member owes in all, as the sale keeps it; a ticket
    /// still owes its TheMoney less the repayment lines on it. "Valid" leaves out cancelled records
    /// (a ticket ending in "-", and the ticket it mirrors). Lists are oldest first.
    /// </summary>
    public class ArrearageDAL : RecordDAL
    {
        public const string Repay = "还欠款";
        private const string Fill = "充值";
        private const string Valid = " and a.Ticket not like '%-' and not exists (from ArrearageInfo x where x.Ticket = concat(a.Ticket, '-'))";
        private const string Owing = " and (a.Kind is null or a.Kind <> :repay)";
        private const string StillOwed = " and a.TheMoney > (select coalesce(sum(d.Money), 0) from ArrearageInfoDetail d where d.ConsumptionCode = a.Ticket"
            + " and d.Ticket in (select r.Ticket from ArrearageInfo r where r.Kind = :repay))";
        private const string SaleCancelled = "exists (from ConsumptionForPayMatter x where x.ConsumptionCode = concat(d.ConsumptionCode, '-'))";

        private IList<ArrearageInfo> Records(HqlFilter filter, bool newestFirst = false)
        {
            return Query<ArrearageInfo>(filter.Text(newestFirst ? "order by a.AddDate desc, a.Id desc" : "order by a.AddDate, a.Id"), filter.Args);
        }

        /// <summary>
        /// Valid arrears records meeting the condition more (with its parameters).
        /// </summary>
        private static HqlFilter Owed(string more, params object[] args)
        {
            return new HqlFilter("from ArrearageInfo a where 1 = 1" + Owing + Valid + more, new object[] { "repay", Repay }.Concat(args).ToArray());
        }

        /// <summary>
        /// The member's valid arrears records (and the condition more).
        /// </summary>
        private static HqlFilter Arrears(string memberCode, string more = "")
        {
            return Owed(" and a.MemberCode = :member" + more, "member", memberCode);
        }

        private static HqlFilter ByTicket(string ticket)
        {
            return new HqlFilter("from ArrearageInfo a where a.Ticket = :ticket", "ticket", ticket);
        }

        private IList<ArrearageInfoDetail> Details(string where, params object[] args)
        {
            return Query<ArrearageInfoDetail>("from ArrearageInfoDetail d where " + where + " order by d.AddDate, d.Id", args);
        }

        private int Count(HqlFilter filter)
        {
            return Convert.ToInt32(Query<long>("select count(a.Id) " + filter.Text(""), filter.Args)[0]);
        }

        #region 欠款单与还款

        /// <summary>
        /// 历史欠款单：the arrears record (a new "qk" ticket when it has none), its payments and lines
        /// under its ticket and the card as given, in one transaction; the member owes TheMoney
        /// more. Returns the ticket, or "" when nothing was written.
        /// </summary>
        public string Save(ArrearageInfo arrearage, MemberData memberData, IList<ConsumptionForPayMatter> payDailylist)
        {
            return Save(arrearage, memberData, payDailylist, null, null);
        }

        public string Save(ArrearageInfo arrearage, MemberData memberData, IList<ConsumptionForPayMatter> payDailylist, MemberCardInfo memberCard, List<ArrearageInfoDetail> arreInfoList)
        {
            if (string.IsNullOrEmpty(arrearage.Ticket))
            {
                arrearage.Ticket = NextTicket("qk", 3, "Ticket", "ArrearageInfo");
            }
            if (arrearage.AddDate == DateTime.MinValue)
            {
                arrearage.AddDate = DateTime.Now;
            }
            if (memberData != null)
            {
                memberData.Arrearage += arrearage.TheMoney;
            }
            bool saved = TryWrite("欠款单保存失败：" + arrearage.Ticket, session =>
            {
                session.Save(arrearage);
                SavePayments(session, arrearage.Ticket, payDailylist);
                SaveLines(session, arrearage, arreInfoList);
                Put(session, memberCard);
                Put(session, memberData);
            });
            if (!saved && memberData != null)
            {
                memberData.Arrearage -= arrearage.TheMoney;
            }
            return saved ? arrearage.Ticket : "";
        }

        /// <summary>
        /// 还款，不带会员卡数据：as the overload with card data, without the card and without lines.
        /// </summary>
        public bool btsave(ArrearageInfo pusharrearage, IList<ConsumptionForPayMatter> list, MemberCardInfo membercardinfo, MemberData memberdate)
        {
            return btsave(pusharrearage, list, null, memberdate, false, null);
        }

        /// <summary>
        /// 还款：the repayment (Kind 还欠款, a new HQK ticket when it has none; when isExist, the
        /// stored repayment of that ticket is updated), its payments and lines under its ticket, in
        /// one transaction. The member owes what TheMoney grew by less; the payments move the member
        /// and card as a sale's do.
        /// </summary>
        public bool btsave(ArrearageInfo pusharrearage, IList<ConsumptionForPayMatter> list, MemberCardInfo membercardinfo, MemberData memberdate, bool isExist, IList<ArrearageInfoDetail> arrInfoDetailList)
        {
            if (string.IsNullOrEmpty(pusharrearage.Kind))
            {
                pusharrearage.Kind = Repay;
            }
            if (string.IsNullOrEmpty(pusharrearage.Ticket))
            {
                pusharrearage.Ticket = GetArrearageTicketNum1();
            }
            if (pusharrearage.AddDate == DateTime.MinValue)
            {
                pusharrearage.AddDate = DateTime.Now;
            }
            ArrearageInfo stored = isExist ? QueryFirst<ArrearageInfo>("from ArrearageInfo a where a.Ticket = :ticket and a.Kind = :repay order by a.Id", "ticket", pusharrearage.Ticket, "repay", Repay) : null;
            decimal repaid = pusharrearage.TheMoney - (stored == null ? 0 : stored.TheMoney);
            if (stored != null)
            {
                pusharrearage.Id = stored.Id;
                pusharrearage.SID = stored.SID;
            }
            Move(memberdate, membercardinfo, list, repaid, 1);
            bool saved = TryWrite("还款保存失败：" + pusharrearage.Ticket, session =>
            {
                if (stored != null)
                {
                    session.Merge(pusharrearage);
                }
                else
                {
                    session.Save(pusharrearage);
                }
                SavePayments(session, pusharrearage.Ticket, list);
                SaveLines(session, pusharrearage, arrInfoDetailList);
                Put(session, membercardinfo);
                Put(session, memberdate);
            });
            if (!saved)
            {
                Move(memberdate, membercardinfo, list, repaid, -1);
            }
            return saved;
        }

        private static void Move(MemberData memberData, MemberCardInfo memberCard, IList<ConsumptionForPayMatter> payments, decimal repaid, int sign)
        {
            if (memberData != null)
            {
                memberData.Arrearage -= repaid * sign;
            }
            ApplyPayments(memberData, memberCard, payments, sign);
        }

        private static void SaveLines(ISession session, ArrearageInfo arrearage, IEnumerable<ArrearageInfoDetail> lines)
        {
            foreach (ArrearageInfoDetail line in lines ?? new List<ArrearageInfoDetail>())
            {
                line.Ticket = arrearage.Ticket;
                if (line.AddDate == DateTime.MinValue)
                {
                    line.AddDate = arrearage.AddDate;
                }
                session.Save(line);
            }
        }

        /// <summary>
        /// 保存HQK下的补款明细 (in one transaction)
        /// </summary>
        public bool SaveArrearageInfoDetail(List<ArrearageInfoDetail> arreInfoList)
        {
            return TryWrite("欠款明细保存失败", session => arreInfoList.ForEach(line => session.Save(line)));
        }

        /// <summary>
        /// 下一个HQK单号: "HQK", the date and a two-digit number of the day (13 characters, as the
        /// reports cut arrears tickets).
        /// </summary>
        public string GetArrearageTicketNum()
        {
            return NextTicket("HQK", 2, "Ticket", "ArrearageInfo");
        }

        public string GetArrearageTicketNum1()
        {
            return GetArrearageTicketNum();
        }

        #endregion

        #region 归还期限

        /// <summary>
        /// 归还期限 of what the member owes, counted from today: the days of the ArrearagePrice with
        /// the smallest Price not below the arrears (or the largest Price); DateTime.MinValue when
        /// nothing is owed.
        /// </summary>
        public DateTime GeteArrearageDate(MemberData memberdata, List<ArrearagePrice> lap)
        {
            return Due(memberdata, lap, DateTime.Today);
        }

        /// <summary>
        /// 重新计算全部期限: counted from the member's oldest arrears ticket still owing.
        /// </summary>
        public DateTime GeteArrearageDateResetAll(MemberData memberdata, List<ArrearagePrice> lap)
        {
            return Due(memberdata, lap, StillOwing(memberdata, "").Select(a => a.AddDate.Date).DefaultIfEmpty(DateTime.Today).First());
        }

        /// <summary>
        /// 补款后: counted from the member's newest arrears ticket still owing.
        /// </summary>
        public DateTime GeteArrearageDateForStillOwed(MemberData memberdata, List<ArrearagePrice> lap)
        {
            return Due(memberdata, lap, StillOwing(memberdata, "").Select(a => a.AddDate.Date).DefaultIfEmpty(DateTime.Today).Last());
        }

        /// <summary>
        /// 撤单后: as after a repayment, leaving out arrears tickets that have been cancelled.
        /// </summary>
        public DateTime GeteArrearageDateStillOwedCancellation(MemberData memberdata, List<ArrearagePrice> lap)
        {
            return Due(memberdata, lap, StillOwing(memberdata, " and not exists (from ConsumptionForPayMatter x where x.ConsumptionCode = concat(a.Ticket, '-'))")
                .Select(a => a.AddDate.Date).DefaultIfEmpty(DateTime.Today).Last());
        }

        private IList<ArrearageInfo> StillOwing(MemberData memberData, string more)
        {
            return Records(Arrears(memberData.MemberCode, StillOwed + more).And("a.ShopCode = :shop", "shop", memberData.ShopCode));
        }

        private static DateTime Due(MemberData memberData, List<ArrearagePrice> lap, DateTime from)
        {
            if (memberData.Arrearage <= 0)
            {
                return DateTime.MinValue;
            }
            IList<ArrearagePrice> prices = lap ?? new List<ArrearagePrice>();
            ArrearagePrice price = prices.Where(p => p.Price >= memberData.Arrearage).OrderBy(p => p.Price).FirstOrDefault() ?? prices.OrderByDescending(p => p.Price).FirstOrDefault();
            return price == null ? from : from.AddDays(price.Days);
        }

        #endregion

        #region 查询

        /// <summary>
        /// 会员的欠款清单 (valid arrears records)
        /// </summary>
        public IList GetListByMemberCode(string memberCode)
        {
            return (IList)Records(Arrears(memberCode));
        }

        public IList GetListByMemberCodeAndShopCode(string memberCode, string shopCode)
        {
            return (IList)Records(Arrears(memberCode).And("a.ShopCode = :shop", "shop", shopCode));
        }

        public IList GetListByMemberCode(string memberCode, string kind)
        {
            return (IList)Records(Arrears(memberCode).And("a.Kind = :kind", "kind", kind));
        }

        /// <summary>
        /// 会员仍欠着的欠款单 in the shop
        /// </summary>
        public IList<ArrearageInfo> GetArrearageConsumInfo(string membercode, string shopcode)
        {
            return Records(Arrears(membercode, StillOwed).And("a.ShopCode = :shop", "shop", shopcode));
        }

        public ArrearageInfo LoadByConsumptionCode(string consumptionCode)
        {
            return Records(ByTicket(consumptionCode)).FirstOrDefault();
        }

        public ArrearageInfo LoadByConsumptionCodeByShopCode(string consumptionCode, string shopCode)
        {
            return Records(ByTicket(consumptionCode).And("a.ShopCode = :shop", "shop", shopCode)).FirstOrDefault();
        }

        public ArrearageInfo GetArrageInfo(string ticket)
        {
            return LoadByConsumptionCode(ticket);
        }

        public ArrearageInfo SerOneArrearage(string markenumber)
        {
            return LoadByConsumptionCode(markenumber);
        }

        /// <summary>
        /// 期间内门店的有效欠款记录
        /// </summary>
        public IList<ArrearageInfo> GetArrearageInfo(DateTime start, DateTime end, string shopcode)
        {
            return Records(Owed(" and a.AddDate >= :start and a.AddDate < :end", "start", start.Date, "end", end.Date.AddDays(1)).And("a.ShopCode = :shop", "shop", shopcode));
        }

        /// <summary>
        /// 卡上仍欠着的欠款单数，充值单的除外
        /// </summary>
        public int GetArreageByMemberCard(string memberCardCode)
        {
            return Count(Owed(StillOwed + " and a.Ticket in (select c.ConsumptionCode from ConsumptionInformation c where c.MemberCardCode = :card)"
                + " and a.Ticket not in (select f.ConsumptionCode from ConsumptionInformation f where f.ConsumptionType = :fill)", "card", memberCardCode, "fill", Fill));
        }

        /// <summary>
        /// 卡上充值单仍欠着的欠款单数
        /// </summary>
        public int GetArreageOfAfterFillCard(string memberCardCode)
        {
            return Count(Owed(StillOwed + " and a.Ticket in (select f.ConsumptionCode from ConsumptionInformation f where f.MemberCardCode = :card and f.ConsumptionType = :fill)",
                "card", memberCardCode, "fill", Fill));
        }

        /// <summary>
        /// 会员最新的有效欠款记录
        /// </summary>
        public ArrearageInfo GetArrearageLast(string memberCode, string shopCode)
        {
            return Records(Arrears(memberCode).And("a.ShopCode = :shop", "shop", shopCode), true).FirstOrDefault();
        }

        /// <summary>
        /// 会员最后一次还款
        /// </summary>
        public ArrearageInfo GetLastHQK(string membercode)
        {
            return Records(new HqlFilter("from ArrearageInfo a where a.MemberCode = :member and a.Kind = :repay", "member", membercode, "repay", Repay), true).FirstOrDefault();
        }

        /// <summary>
        /// 该消费单在门店是否有欠款支付
        /// </summary>
        public bool CheckConsumptionArrearage(string ticketCode, string shopCode)
        {
            return Query<long>("select count(p.Id) from ConsumptionForPayMatter p where p.ConsumptionCode = :ticket and p.ShopCode = :shop and p.PayTypeCode = :owing",
                "ticket", ticketCode, "shop", shopCode, "owing", PayType.Arrearage.Code)[0] > 0;
        }

        /// <summary>
        /// 该单的欠款记录是否属于别的门店
        /// </summary>
        public bool CheckArrearageInfo(string ticketCode, string shopCode)
        {
            return Count(ByTicket(ticketCode).And("a.ShopCode <> :shop", "shop", shopCode)) > 0;
        }

        /// <summary>
        /// 明细查看：the shop's valid records of every kind, in the period when isusedate.
        /// </summary>
        public IList SerchArrearageInfo(DateTime Stardate, DateTime Enddate, string shopcode, bool isusedate)
        {
            HqlFilter filter = new HqlFilter("from ArrearageInfo a where 1 = 1" + Valid).And("a.ShopCode = :shop", "shop", shopcode);
            if (isusedate)
            {
                filter.And("a.AddDate >= :start", "start", Stardate.Date).And("a.AddDate < :end", "end", Enddate.Date.AddDays(1));
            }
            return (IList)Records(filter);
        }

        public IList<ArrearageInfo> SerchArrearageInfo(DateTime Stardate, DateTime Enddate)
        {
            return Records(new HqlFilter("from ArrearageInfo a where a.AddDate >= :start and a.AddDate < :end" + Valid, "start", Stardate.Date, "end", Enddate.Date.AddDays(1)));
        }

        /// <summary>
        /// 按单号查询：every record whose ticket contains the number.
        /// </summary>
        public IList<ArrearageInfo> SerchArrearageInfo(string TicketNum)
        {
            return Records(new HqlFilter("from ArrearageInfo a where 1 = 1").AndLike("a.Ticket like :ticket", "ticket", TicketNum));
        }

        public IList<ArrearageInfo> SerchArrearageInfoByMemberCode(string memberCode)
        {
            return Records(new HqlFilter("from ArrearageInfo a where a.MemberCode = :member" + Valid, "member", memberCode));
        }

        public IList<ArrearageInfo> SerchArrearageInfoByMemberCodeAndTicket(string memberCode, string ticket)
        {
            return Records(ByTicket(ticket).And("a.MemberCode = :member", "member", memberCode));
        }

        public IList<ConsumptionForPayMatter> SerOnePayMatter(string markenumber)
        {
            return Query<ConsumptionForPayMatter>("from ConsumptionForPayMatter p where p.ConsumptionCode = :ticket order by p.Id", "ticket", markenumber);
        }

        public MemberData SerOnememberdate(string MemberCode)
        {
            return QueryFirst<MemberData>("from MemberData m where m.MemberCode = :member order by m.Id", "member", MemberCode);
        }

        public MemberCardInfo SerOnemembercardinfo(string code)
        {
            return QueryFirst<MemberCardInfo>("from MemberCardInfo c where c.Code = :code order by c.Id", "code", code);
        }

        /// <summary>
        /// 有欠款的会员
        /// </summary>
        public IList<MemberData> SerchArrearageMemberData()
        {
            return Query<MemberData>("from MemberData m where m.Arrearage > 0 order by m.MemberCode, m.Id");
        }

        /// <summary>
        /// 顾问报表——还款: rows (ticket, date, member code and name, money repaid, employee code and
        /// name, the employee's share) of the valid repayments in the period credited to the
        /// employee (业绩补扣 rows on the ticket); every employee when employee is empty.
        /// </summary>
        public IList GetCustomUReypayment(DateTime start, DateTime end, string employee, string shopcode)
        {
            return GetCustomUReypayment(start, end, employee, shopcode, null, false);
        }

        /// <summary>
        /// Kind filters the 补扣 kind of the share (0 normal or cancelled, 1 减免, 2 过户);
        /// IsDisplay also shows cancelled repayments.
        /// </summary>
        public IList GetCustomUReypayment(DateTime start, DateTime end, string employee, string shopcode, string Kind, bool IsDisplay)
        {
            HqlFilter filter = new HqlFilter("select a.Ticket, a.AddDate, a.MemberCode, a.MemberName, a.TheMoney, d.EmployeeCode, d.EmployeeName, d.Money from ArrearageInfo a, PremiumRoyaltyDeduction d"
                + " where d.ArrearageTicket = a.Ticket and a.Kind = :repay and a.AddDate >= :start and a.AddDate < :end" + (IsDisplay ? "" : Valid),
                "repay", Repay, "start", start.Date, "end", end.Date.AddDays(1))
                .And("d.EmployeeCode = :employee", "employee", employee).And("a.ShopCode = :shop", "shop", shopcode).And("d.ArrearageType = :kind", "kind", Kind);
            return (IList)Query<object[]>(filter.Text("order by a.AddDate, a.Id, d.Id"), filter.Args);
        }

        #endregion

        #region 欠款明细

        /// <summary>
        /// HQK的明细, those on cancelled sales left out
        /// </summary>
        public IList<ArrearageInfoDetail> GetArrearageConsumInfoDetail(string ticket)
        {
            return Details("d.Ticket = :ticket and not " + SaleCancelled, "ticket", ticket);
        }

        public IList<ArrearageInfoDetail> GetArrearageConsumInfoDetailAll(string ticket)
        {
            return Details("d.Ticket = :ticket", "ticket", ticket);
        }

        public IList<ArrearageInfoDetail> GetArrearageHistoryInfoDetailAllByMemberCode(string MemberCode)
        {
            return Details("d.MemberCode = :member", "member", MemberCode);
        }

        /// <summary>
        /// HQK的明细中，消费单已被撤销的
        /// </summary>
        public IList<ArrearageInfoDetail> GetArrearageConsumInfoDetailByHqkTicketInCancell(string HqkTicket)
        {
            return Details("d.Ticket = :ticket and " + SaleCancelled, "ticket", HqkTicket);
        }

        /// <summary>
        /// HQK的明细中，欠款单属于该会员的
        /// </summary>
        public IList<ArrearageInfoDetail> GetArrearageConsumInfoDetailByTicket(string Ticket)
        {
            return Details("d.Ticket = :ticket and exists (from ArrearageInfo a where a.Ticket = d.ConsumptionCode and a.MemberCode = d.MemberCode)", "ticket", Ticket);
        }

        /// <summary>
        /// 别的单据在该HQK所还的欠款单上的明细
        /// </summary>
        public IList<ArrearageInfoDetail> GetArrearageConsumInfoDetailByNotTicket(string Ticket)
        {
            return Details("d.Ticket <> :ticket and d.ConsumptionCode in (select x.ConsumptionCode from ArrearageInfoDetail x where x.Ticket = :ticket)", "ticket", Ticket);
        }

        #endregion
    }
}
