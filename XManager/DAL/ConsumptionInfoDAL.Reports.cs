/*
 * Builds member, card, times-card, sales and staff reports from consumption lines, payments,
 * commission rows and cards, as HQL text run through Query and QueryFirst. Most methods start from
 * a filter made by LinesBetween, CardLines, StaffRows or a new HqlFilter. They chain And
 * conditions, each with its own named parameter, then call Text with a group-by or order-by tail
 * and pass Args with it, so the query text and its parameters stay in step. Aggregate reports come
 * back as untyped lists of object arrays whose column order follows the select string.
 * SearchConsumption, ConsumptionForPayMatterByDate and GetUnitProfitInfo instead load rows and
 * combine them in memory, running one further query per ticket or item. Shorter overloads forward
 * to a fuller one and pass null for the filters they lack.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using XManager.Common;
using XManager.Model;

namespace XManager.DAL
{
    public partial class ConsumptionInfoDAL
    {
        #region 报表行

        /// <summary>
        /// 会员消费记录：one valid ticket line
        /// </summary>
        public class STRMemberConsumptionHistory
        {
            public string ConsumptionCode { get; set; }
            public DateTime ConsumptionDate { get; set; }
            public string ConsumptionType { get; set; }
            public string ConsumeGoodsCode { get; set; }
            public string ConsumeGoodsName { get; set; }
            public decimal Number { get; set; }
            public decimal Sales { get; set; }
            public string MemberCardCode { get; set; }
            public string ShopName { get; set; }
        }

        /// <summary>
        /// 会员消费地区统计：a member's valid tickets and money per shop
        /// </summary>
        public class STRConsumptionRegion1
        {
            public string ShopCode { get; set; }
            public string ShopName { get; set; }
            /// <summary>
            /// Counts distinct ticket codes, so a ticket with three lines at the shop adds one
            /// here.
            /// </summary>
            public long Count { get; set; }
            public decimal Sales { get; set; }
        }

        /// <summary>
        /// 消费单据：a valid ticket with its money and how it was paid
        /// </summary>
        public class STRConsumptionAndPay
        {
            public string ConsumptionCode { get; set; }
            public DateTime ConsumptionDate { get; set; }
            public string MemberCode { get; set; }
            public string MemberName { get; set; }
            public string ConsumeGoodsName { get; set; }
            /// <summary>
            /// Sum of the ticket's matching line sales. Money below sums every payment of the
            /// ticket, so the two values need not agree.
            /// </summary>
            public decimal Sales { get; set; }
            /// <summary>
            /// Names of all payments on the ticket, joined with commas, not only the pay type that
            /// was searched for.
            /// </summary>
            public string PayTypeName { get; set; }
            public decimal Money { get; set; }
        }

        /// <summary>
        /// 充值：a top-up of a card on the day, with what was paid
        /// </summary>
        public class StatisticsMemberCardBalance
        {
            public string ConsumptionCode { get; set; }
            public string MemberCardCode { get; set; }
            public string MemberCode { get; set; }
            public string MemberName { get; set; }
            /// <summary>
            /// The top-up's own amount. It is copied onto each payment row of that top-up, so a
            /// top-up paid two ways shows it twice.
            /// </summary>
            public decimal Sales { get; set; }
            public string PayTypeName { get; set; }
            public decimal Money { get; set; }
        }

        /// <summary>
        /// 会员消费排行：a member's valid tickets and money
        /// </summary>
        public class TopRecord
        {
            public string MemberCode { get; set; }
            public string MemberName { get; set; }
            /// <summary>
            /// Distinct tickets, not lines, for the member.
            /// </summary>
            public long Count { get; set; }
            public decimal Sales { get; set; }
        }

        /// <summary>
        /// 项目（商品）销售统计：one goods or item with the quantity and money sold
        /// </summary>
        public class YSSaleGoods
        {
            public string GoodsCode { get; set; }
            public string GoodsName { get; set; }
            /// <summary>
            /// Summed quantity from the decimal Number column of the grouped lines.
            /// </summary>
            public decimal Number { get; set; }
            public decimal Sales { get; set; }
        }

        #endregion

        #region 会员消费记录

        /// <summary>
        /// Shared by the LoadConsumptionList and LoadInitMemberCardList overloads that return
        /// lines. It runs the entity query built by the caller and copies the nine report fields of
        /// each line into a row object.
        /// </summary>
        private IList<STRMemberConsumptionHistory> History(HqlFilter filter)
        {
            // Id breaks ties between lines with the same ConsumptionDate, so lines of one ticket
            // keep a fixed newest-first order.
            return Query<ConsumptionInformation>(filter.Text("order by c.ConsumptionDate desc, c.Id desc"), filter.Args).Select(c => new STRMemberConsumptionHistory
            {
                ConsumptionCode = c.ConsumptionCode, ConsumptionDate = c.ConsumptionDate, ConsumptionType = c.ConsumptionType, ConsumeGoodsCode = c.ConsumeGoodsCode,
                ConsumeGoodsName = c.ConsumeGoodsName, Number = c.Number, Sales = c.Sales, MemberCardCode = c.MemberCardCode, ShopName = c.ShopName,
            }).ToList();
        }

        /// <summary>
        /// 会员消费记录 of one consumption type (every type when empty), newest first
        /// </summary>
        public IList<STRMemberConsumptionHistory> LoadConsumptionList(string consumptionType, string memberCode, string shopCode)
        {
            // The member condition and ValidLine are part of the base text. Type and shop are
            // added through And with their own parameters.
            return History(new HqlFilter("from ConsumptionInformation c where c.MemberCode = :member" + ValidLine, "member", memberCode)
                .And("c.ConsumptionType = :type", "type", consumptionType).And("c.ShopCode = :shop", "shop", shopCode));
        }

        /// <summary>
        /// Forwards with a null shop code.
        /// </summary>
        public IList<STRMemberConsumptionHistory> LoadConsumptionList(string consumptionType, string memberCode)
        {
            return LoadConsumptionList(consumptionType, memberCode, null);
        }

        /// <summary>
        /// 会员充卡记录：cards opened and topped up (办会员卡, 充值), or the one type given
        /// </summary>
        public IList<STRMemberConsumptionHistory> LoadInitMemberCardList(string consumptionType, string memberCode, string shopCode)
        {
            // A null or empty consumptionType binds :types to the two-element list, so both kinds
            // of line match. Otherwise the list holds only the given type, for example just 充值.
            return History(new HqlFilter("from ConsumptionInformation c where c.MemberCode = :member and c.ConsumptionType in (:types)" + ValidLine, "member", memberCode,
                "types", string.IsNullOrEmpty(consumptionType) ? new[] { "办会员卡", "充值" } : new[] { consumptionType }).And("c.ShopCode = :shop", "shop", shopCode));
        }

        /// <summary>
        /// Overload told apart by its DateTime parameters. It returns one row per shop instead of
        /// lines.
        /// </summary>
        public IList<STRConsumptionRegion1> LoadConsumptionList(string memberCode, DateTime dtConsumptionStartDate, DateTime dtConsumptionEndDate)
        {
            // Column order here (shop code, shop name, ticket count, sales) is the order the
            // mapping below reads r[0] to r[3] in.
            HqlFilter filter = LinesBetween("select c.ShopCode, max(c.ShopName), count(distinct c.ConsumptionCode), sum(c.Sales)", dtConsumptionStartDate, dtConsumptionEndDate).And("c.MemberCode = :member", "member", memberCode);
            // Convert.ToInt64 and Convert.ToDecimal accept whatever numeric type the aggregate
            // comes back as. A null sum becomes 0, because Convert.ToDecimal returns 0 for null.
            return Query<object[]>(filter.Text("group by c.ShopCode order by c.ShopCode"), filter.Args)
                .Select(r => new STRConsumptionRegion1 { ShopCode = (string)r[0], ShopName = (string)r[1], Count = Convert.ToInt64(r[2]), Sales = Convert.ToDecimal(r[3]) }).ToList();
        }

        /// <summary>
        /// 会员挂账总计：one row (tickets owing, money owing) of the member's valid tickets
        /// </summary>
        public IList GetArrearageNumTotal(string memberCode)
        {
            // Forwards with a null shop code.
            return GetArrearageNumTotal(memberCode, null);
        }

        public IList GetArrearageNumTotal(string memberCode, string shopCode)
        {
            // Counts tickets and sums money over payments of the arrearage pay type. The ticket
            // must have at least one line of the member. Valid("p", ...) adds the payment-side
            // validity condition.
            HqlFilter filter = new HqlFilter("select count(distinct p.ConsumptionCode), sum(p.Money) from ConsumptionForPayMatter p where p.PayTypeCode = :owing and p.ConsumptionCode in (select c.ConsumptionCode from ConsumptionInformation c where c.MemberCode = :member)"
                + Valid("p", "ConsumptionForPayMatter"), "owing", PayType.Arrearage.Code, "member", memberCode).And("p.ShopCode = :shop", "shop", shopCode);
            // No group-by tail, so the aggregate gives exactly one row. When nothing is owed, the
            // row holds a count of 0 and a null sum.
            return (IList)Query<object[]>(filter.Text(""), filter.Args);
        }

        #endregion

        #region 会员卡与次卡

        /// <summary>
        /// Base for every card report. It covers lines in the range that carry a card code,
        /// optionally narrowed to one member and one shop.
        /// </summary>
        private static HqlFilter CardLines(string select, DateTime start, DateTime end, string memberCode, string shopCode)
        {
            // Lines with an empty card code are left out. Under SQL comparison rules, a null card
            // code fails the <> test too.
            return LinesBetween(select, start, end, " and c.MemberCardCode <> ''").And("c.MemberCode = :member", "member", memberCode).And("c.ShopCode = :shop", "shop", shopCode);
        }

        /// <summary>
        /// 会员在期间内消费用过的卡号 (every member when memberCode is empty)
        /// </summary>
        public IList getMemberCardCode(string memberCode, DateTime start, DateTime end)
        {
            // Distinct card codes only. The shop is passed as null.
            HqlFilter filter = CardLines("select distinct c.MemberCardCode", start, end, memberCode, null);
            return (IList)Query<string>(filter.Text("order by c.MemberCardCode"), filter.Args);
        }

        /// <summary>
        /// Forwards with a null shop code.
        /// </summary>
        public IList<MemberCardInfo> GetMemberCardList(string memberCode, DateTime start, DateTime end)
        {
            return GetMemberCardList(memberCode, start, end, null);
        }

        /// <summary>
        /// 期间内消费用过的（未删除的）会员卡
        /// </summary>
        public IList<MemberCardInfo> GetMemberCardList(string memberCode, DateTime start, DateTime end, string shopCode)
        {
            // Inner filter of card codes used in the range, with no shop passed. It is embedded as
            // a subquery below.
            HqlFilter used = CardLines("select c.MemberCardCode", start, end, memberCode, null);
            // The inner filter's text and Args are reused as they are. The outer parameter is
            // named cardShop so it cannot collide with the :shop name used inside CardLines.
            // shopCode narrows the card's own ShopCode, not the shop of the lines.
            HqlFilter filter = new HqlFilter("from MemberCardInfo m where m.DeleteState = false and m.Code in (" + used.Text("") + ")", used.Args).And("m.ShopCode = :cardShop", "cardShop", shopCode);
            // Ordered by code, then Id, so duplicate codes come out in a fixed order.
            return Query<MemberCardInfo>(filter.Text("order by m.Code, m.Id"), filter.Args);
        }

        public IList<ConsumptionInformation> GetMemberCardConsumptionList(string cardCode, DateTime start, DateTime end)
        {
            // Returns whole line entities of one card in the range, through Lines.
            return Lines(LinesBetween("", start, end).And("c.MemberCardCode = :card", "card", cardCode));
        }

        /// <summary>
        /// 递归：the card and the cards it replaced, following OldCardCode, as "code,old,older"
        /// </summary>
        public string Recursion(string MemberCardCode)
        {
            // Codes visited so far. The loop reads it to stop on a cycle.
            List<string> codes = new List<string>();
            string code = MemberCardCode;
            // The walk ends on an empty code, on a code already seen, or on a card that does not
            // exist. For example, card A with OldCardCode B, and B pointing back to A, gives "A,B"
            // and stops.
            while (!string.IsNullOrEmpty(code) && !codes.Contains(code))
            {
                codes.Add(code);
                // If several cards share a code, the one with the lowest Id decides the next step.
                MemberCardInfo card = QueryFirst<MemberCardInfo>("from MemberCardInfo where Code = :code order by Id", "code", code);
                code = card == null ? null : card.OldCardCode;
            }
            return string.Join(",", codes);
        }

        /// <summary>
        /// 该会员卡的有效消费单数
        /// </summary>
        public int getDisMemberCardConsumption(string memberCardCode)
        {
            // Counts distinct tickets. A ticket with three valid lines on the card gives 1 here
            // but 3 in getMemberCardConsumption.
            return (int)Query<long>("select count(distinct c.ConsumptionCode) from ConsumptionInformation c where c.MemberCardCode = :card" + ValidLine, "card", memberCardCode)[0];
        }

        /// <summary>
        /// 该会员卡的有效消费行数
        /// </summary>
        public int getMemberCardConsumption(string memberCardCode)
        {
            return (int)Query<long>("select count(*) from ConsumptionInformation c where c.MemberCardCode = :card" + ValidLine, "card", memberCardCode)[0];
        }

        /// <summary>
        /// 该卡在这张消费单之后是否又充过值
        /// </summary>
        public bool GetIfHaveFillCardRecord(string MemberCardCode, string ConsumptionCode)
        {
            // Compares Ids against the highest line Id of the given ticket, and counts valid 充值
            // lines of the card after it. If the ticket has no lines, max is null, the comparison
            // matches nothing and the result is false.
            return Query<long>("select count(*) from ConsumptionInformation c where c.MemberCardCode = :card and c.ConsumptionType = :type and c.Id > (select max(t.Id) from ConsumptionInformation t where t.ConsumptionCode = :code)" + ValidLine,
                "card", MemberCardCode, "type", "充值", "code", ConsumptionCode)[0] > 0;
        }

        /// <summary>
        /// 会员各卡的充值合计 (card, money)
        /// </summary>
        public IList GetFillCardMoney(string memberCode)
        {
            // One row per card of the member: card code and the total of its valid 充值 lines.
            return (IList)Query<object[]>("select c.MemberCardCode, sum(c.Sales) from ConsumptionInformation c where c.MemberCode = :member and c.ConsumptionType = :type" + ValidLine + " group by c.MemberCardCode order by c.MemberCardCode",
                "member", memberCode, "type", "充值");
        }

        public IList<ConsumptionInformation> SeachFillCardByDate(DateTime date, string shopcode)
        {
            // Lines of type 充值 from LinesBetween with the same date as start and end, optionally
            // for one shop.
            return Lines(LinesBetween("", date, date).And("c.ConsumptionType = :type", "type", "充值").And("c.ShopCode = :shop", "shop", shopcode));
        }

        public IList<Refundment> SeachRefundmentByDate(DateTime date, string shopcode)
        {
            // Covers the whole calendar day of date: from midnight up to, but not including, the
            // next midnight. The time part of date is ignored.
            HqlFilter filter = new HqlFilter("from Refundment r where r.AddDate >= :day and r.AddDate < :next", "day", date.Date, "next", date.Date.AddDays(1)).And("r.ShopCode = :shop", "shop", shopcode);
            return Query<Refundment>(filter.Text("order by r.Id"), filter.Args);
        }

        /// <summary>
        /// 当天的充值：each top-up with its payments
        /// </summary>
        public IList<StatisticsMemberCardBalance> ConsumptionForPayMatterByDate(DateTime date, string shopcode)
        {
            // One row per payment of each top-up. A top-up with no payment rows adds nothing.
            List<StatisticsMemberCardBalance> rows = new List<StatisticsMemberCardBalance>();
            foreach (ConsumptionInformation fill in SeachFillCardByDate(date, shopcode))
            {
                // Runs one payment query per top-up line, so a day with many top-ups issues many
                // queries.
                foreach (ConsumptionForPayMatter payment in Payments(fill.ConsumptionCode, null))
                {
                    rows.Add(new StatisticsMemberCardBalance { ConsumptionCode = fill.ConsumptionCode, MemberCardCode = fill.MemberCardCode, MemberCode = fill.MemberCode, MemberName = fill.MemberName, Sales = fill.Sales, PayTypeName = payment.PayTypeName, Money = payment.Money });
                }
            }
            return rows;
        }

        /// <summary>
        /// 消费单赠送的次卡 (Source 赠送项目 or 赠送商品)
        /// </summary>
        public MemberTimesCard TimesCardIsPresenter(string consumpCode)
        {
            // Source must start with 赠送. When several times cards match, the one with the lowest
            // Id is returned.
            return QueryFirst<MemberTimesCard>("from MemberTimesCard t where t.ConsumptionCode = :code and t.Source like :gift order by t.Id", "code", consumpCode, "gift", "赠送%");
        }

        /// <summary>
        /// 消费单某一行（序号）赠送的次卡：the line's goods code is the card
        /// </summary>
        public MemberTimesCard TimesCardIsPresenter(string consumpCode, string shopCode, int serviceStamp)
        {
            // :code is bound once and used both outside and inside the subquery. serviceStamp is
            // passed as text, because the query compares it with ConsumptionOrder.
            return QueryFirst<MemberTimesCard>("from MemberTimesCard t where t.ConsumptionCode = :code and t.ShopCode = :shop and t.Source like :gift and t.Code in (select c.ConsumeGoodsCode from ConsumptionInformation c where c.ConsumptionCode = :code and c.ConsumptionOrder = :order) order by t.Id",
                "code", consumpCode, "shop", shopCode, "gift", "赠送%", "order", serviceStamp.ToString());
        }

        /// <summary>
        /// 办会员卡时赠送的次卡
        /// </summary>
        public MemberTimesCard TimesCardForMemberCardIsPresenter(string consumpCode, string shopCode)
        {
            // The exists test is on the whole ticket. Any ticket that has a 办会员卡 line qualifies,
            // whichever line the times card came from.
            return QueryFirst<MemberTimesCard>("from MemberTimesCard t where t.ConsumptionCode = :code and t.ShopCode = :shop and t.Source like :gift and exists (from ConsumptionInformation c where c.ConsumptionCode = :code and c.ConsumptionType = :type) order by t.Id",
                "code", consumpCode, "shop", shopCode, "gift", "赠送%", "type", "办会员卡");
        }

        /// <summary>
        /// Forwards with a null shop code.
        /// </summary>
        public MemberCardInfo MemberCardIsPresenter(string consumpCode)
        {
            return MemberCardIsPresenter(consumpCode, null);
        }

        /// <summary>
        /// 消费单赠送的会员卡：a card of the ticket's lines whose code marks a gift ("zs")
        /// </summary>
        public MemberCardInfo MemberCardIsPresenter(string consumpCode, string shopCode)
        {
            // zs may appear anywhere in the card code. Only cards used on some line of the ticket
            // are considered.
            HqlFilter filter = new HqlFilter("from MemberCardInfo m where m.Code like :gift and m.Code in (select c.MemberCardCode from ConsumptionInformation c where c.ConsumptionCode = :code)", "gift", "%zs%", "code", consumpCode)
                .And("m.ShopCode = :shop", "shop", shopCode);
            // Lowest Id wins when more than one card matches.
            return QueryFirst<MemberCardInfo>(filter.Text("order by m.Id"), filter.Args);
        }

        /// <summary>
        /// Forwards with a null shop code.
        /// </summary>
        public IList<MemberTimesCardServiceMatter> GetTimesCardServiceMatter(DateTime start, DateTime end)
        {
            return GetTimesCardServiceMatter(start, end, null);
        }

        /// <summary>
        /// 次卡使用记录 from start's day through end's day
        /// </summary>
        public IList<MemberTimesCardServiceMatter> GetTimesCardServiceMatter(DateTime start, DateTime end, string shopcode)
        {
            // Both ends are cut to their dates and the end is pushed one day later. A start at
            // 15:00 on day 1 and an end at 09:00 on day 3 give day 1 00:00 up to day 4 00:00.
            HqlFilter filter = new HqlFilter("from MemberTimesCardServiceMatter s where s.AddDate >= :start and s.AddDate < :end", "start", start.Date, "end", end.Date.AddDays(1)).And("s.ShopCode = :shop", "shop", shopcode);
            return Query<MemberTimesCardServiceMatter>(filter.Text("order by s.AddDate, s.Id"), filter.Args);
        }

        public IList<MemberTimesCardServiceMatter> GetTimesCardServiceMatter(string ticketNum, string shopcode)
        {
            // All service rows of one ticket number, in insertion (Id) order.
            HqlFilter filter = new HqlFilter("from MemberTimesCardServiceMatter s where s.TicketNum = :ticket", "ticket", ticketNum).And("s.ShopCode = :shop", "shop", shopcode);
            return Query<MemberTimesCardServiceMatter>(filter.Text("order by s.Id"), filter.Args);
        }

        /// <summary>
        /// 单据用掉的次数
        /// </summary>
        public int GetTimesCardChangeInfoNum(string ticketNum)
        {
            // Counts every service row of the ticket. It adds no ValidUse condition, unlike
            // GetCrossTimesCardChangeInfoNum.
            return (int)Query<long>("select count(*) from MemberTimesCardServiceMatter where TicketNum = :ticket", "ticket", ticketNum)[0];
        }

        /// <summary>
        /// 次卡某天在某店用掉的次数 (consumptionDate "yyyy-MM-dd")
        /// </summary>
        public int GetCrossTimesCardChangeInfoNum(string timesCardCode, string shopCode, string consumptionDate)
        {
            // DateTime.Parse throws on text it cannot read. Any time part is dropped, so the whole
            // day is counted.
            DateTime day = DateTime.Parse(consumptionDate).Date;
            return (int)Query<long>("select count(*) from MemberTimesCardServiceMatter s where s.TimesCardCode = :card and s.ShopCode = :shop and s.AddDate >= :day and s.AddDate < :next" + ValidUse,
                "card", timesCardCode, "shop", shopCode, "day", day, "next", day.AddDays(1))[0];
        }

        #endregion

        #region 会员卡、次卡消费报表

        /// <summary>
        /// Adds the name, card, card type, ticket count and sales columns after the caller's first
        /// column. It also narrows to cards of one card type and, through InDepartment, to a
        /// department.
        /// </summary>
        private static HqlFilter CardReport(string select, string MemberCode, string ShopCode, DateTime start, DateTime end, string MemberCardTypeCode, string Department)
        {
            // The caller's select must end where the comma-led columns begin. Each caller here
            // passes "select c.MemberCode".
            return InDepartment(CardLines(select + ", max(c.MemberName), c.MemberCardCode, max(c.MemberCardTypeName), count(distinct c.ConsumptionCode), sum(c.Sales)", start, end, MemberCode, ShopCode)
                .And("c.MemberCardCode in (select m.Code from MemberCardInfo m where m.MemberCardTypeCode = :cardType)", "cardType", MemberCardTypeCode), Department);
        }

        private IList CardRows(HqlFilter filter)
        {
            // The grouping by member and card matches the selected non-aggregate columns
            // (c.MemberCode and c.MemberCardCode), which is why CardReport callers start with
            // c.MemberCode.
            return (IList)Query<object[]>(filter.Text("group by c.MemberCode, c.MemberCardCode order by c.MemberCode, c.MemberCardCode"), filter.Args);
        }

        /// <summary>
        /// 会员卡消费情况：per member and card (member, name, card, card type, tickets, money)
        /// </summary>
        public IList GetMemberCardConsumptionReport(string MemberCode, string ShopCode, DateTime start, DateTime end, string MemberCardTypeCode, string Department)
        {
            return CardRows(CardReport("select c.MemberCode", MemberCode, ShopCode, start, end, MemberCardTypeCode, Department));
        }

        public IList GetMemberCardConsumptionReport1(string MemberCode, string ShopCode, DateTime start, DateTime end, string MemberCardTypeCode, string ConsumptionType, string Department)
        {
            // Same as GetMemberCardConsumptionReport, plus a consumption type condition.
            return CardRows(CardReport("select c.MemberCode", MemberCode, ShopCode, start, end, MemberCardTypeCode, Department).And("c.ConsumptionType = :type", "type", ConsumptionType));
        }

        /// <summary>
        /// As GetMemberCardConsumptionReport1, with gift cards (codes with "zs") and the others each
        /// in or out.
        /// </summary>
        public IList GetMemberCardConsumptionReport2(string MemberCode, string ShopCode, DateTime start, DateTime end, string MemberCardTypeCode, string ConsumptionType, string Department, bool containesLargessCardType, bool containesNotLargessCardType)
        {
            // Neither group of cards is wanted, so no query runs and an empty list is returned.
            if (!containesLargessCardType && !containesNotLargessCardType)
            {
                return new ArrayList();
            }
            HqlFilter filter = CardReport("select c.MemberCode", MemberCode, ShopCode, start, end, MemberCardTypeCode, Department).And("c.ConsumptionType = :type", "type", ConsumptionType);
            // Only when exactly one flag is set does the card code get restricted. Largess only
            // gives "like %zs%", the other only gives "not like %zs%", and both flags set adds
            // nothing.
            if (containesLargessCardType != containesNotLargessCardType)
            {
                filter = filter.And("c.MemberCardCode " + (containesLargessCardType ? "" : "not ") + "like :gift", "gift", "%zs%");
            }
            return CardRows(filter);
        }

        /// <summary>
        /// 会员卡购买次卡：times cards bought on a member card, per member and card
        /// </summary>
        public IList GetMemberCardBuyTimesReport(string MemberCode, string ShopCode, DateTime start, DateTime end, string MemberCardTypeCode, string Department)
        {
            // Fixes the consumption type to 办次卡.
            return CardRows(CardReport("select c.MemberCode", MemberCode, ShopCode, start, end, MemberCardTypeCode, Department).And("c.ConsumptionType = :type", "type", "办次卡"));
        }

        /// <summary>
        /// 会员卡消费明细：(ticket, date, member, name, card, card type, consumption type, goods,
        /// number, money) per valid line on a card
        /// </summary>
        public IList NewGetMemberCardConsumptionDatial(DateTime startDate, DateTime endDate, string shopCode, string memberCardType, string consumptionType, string memberCode)
        {
            // Ten columns per line, with no grouping. Each object array holds them in this select
            // order.
            HqlFilter filter = CardLines("select c.ConsumptionCode, c.ConsumptionDate, c.MemberCode, c.MemberName, c.MemberCardCode, c.MemberCardTypeName, c.ConsumptionType, c.ConsumeGoodsName, c.Number, c.Sales", startDate, endDate, memberCode, shopCode)
                .And("c.MemberCardCode in (select m.Code from MemberCardInfo m where m.MemberCardTypeCode = :cardType)", "cardType", memberCardType).And("c.ConsumptionType = :type", "type", consumptionType);
            // Chronological, with Id ordering lines that share a date.
            return (IList)Query<object[]>(filter.Text("order by c.ConsumptionDate, c.Id"), filter.Args);
        }

        /// <summary>
        /// 会员次卡消费情况：per member, card and item (member, name, card type, item, money, times,
        /// times left, end date). isbox 0 leaves box cards out, isLargess 0 leaves gift cards out.
        /// </summary>
        public IList GetMemberTimesCardConsumptionReport(string MemberCode, string ShopCode, DateTime start, DateTime end, string Department, int isbox, int isLargess)
        {
            // Joins each service row to its times card by code and by the card's shop equal to the
            // member's shop. Each joined row counts as one use in count(*).
            HqlFilter filter = new HqlFilter("select s.MemberNum, max(s.MemberName), t.CardTypeName, s.UnitName, sum(s.UnitSales), count(*), max(t.ResidualTimes), max(t.EndDate) from MemberTimesCardServiceMatter s, MemberTimesCard t "
                + "where t.Code = s.TimesCardCode and t.ShopCode = s.MemberShopCode and s.AddDate >= :start and s.AddDate < :end and s.TicketNum not like '%-' and not exists (from MemberTimesCardServiceMatter x where x.TicketNum = concat(s.TicketNum, '-'))",
                "start", start.Date, "end", end.Date.AddDays(1))
                .And("s.MemberNum = :member", "member", MemberCode).And("s.ShopCode = :shop", "shop", ShopCode)
                .And("s.UnitCode in (select u.Code from UnitInfo u where u.UnitTypeCode in (:dept))", "dept", Codes(Department));
            // Appended after the filter's conditions and before the grouping. isbox 0 leaves out
            // cards whose type code is a box goods. isLargess 0 keeps a null Source explicitly,
            // because NOT LIKE on null would drop the row.
            string tail = (isbox == 0 ? "and t.CardTypeCode not in (select g.Code from GoodsInfo g where g.IsBox = true) " : "") + (isLargess == 0 ? "and (t.Source is null or t.Source not like '赠送%') " : "");
            // t.Code is grouped but not selected, so one member can get separate rows for two
            // cards of the same type and item.
            return (IList)Query<object[]>(filter.Text(tail + "group by s.MemberNum, t.Code, t.CardTypeName, s.UnitName order by s.MemberNum, t.Code, s.UnitName"), filter.Args);
        }

        /// <summary>
        /// 会员总消费：per member (member, name, tickets, money)
        /// </summary>
        public IList GetMemberTotalConsumptionReport(string MemberCode, string ShopCode, DateTime start, DateTime end, string Department)
        {
            // Lines of all members in the range, optionally one member or shop, narrowed by
            // department.
            HqlFilter filter = InDepartment(LinesBetween("select c.MemberCode, max(c.MemberName), count(distinct c.ConsumptionCode), sum(c.Sales)", start, end)
                .And("c.MemberCode = :member", "member", MemberCode).And("c.ShopCode = :shop", "shop", ShopCode), Department);
            // The tail drops lines with an empty member code before grouping by member.
            return (IList)Query<object[]>(filter.Text("and c.MemberCode <> '' group by c.MemberCode order by c.MemberCode"), filter.Args);
        }

        #endregion

        #region 销售、排行、利润报表

        /// <summary>
        /// 消费单据 with their payments: by ticket code (part of it), pay type name and department;
        /// tickets paid by 提成算 are left out.
        /// </summary>
        public IList<STRConsumptionAndPay> SearchConsumption(string ticketNum, DateTime start, DateTime end, string type, string DepartmentCode)
        {
            // Forwards with a null shop code.
            return SearchConsumption(ticketNum, start, end, type, null, DepartmentCode);
        }

        public IList<STRConsumptionAndPay> SearchConsumption(string ticketNum, DateTime start, DateTime end, string type, string shopCode, string DepartmentCode)
        {
            // The ticket must have at least one payment named type and no payment named 提成算. Both
            // are tested on payment rows of the same ticket code.
            HqlFilter filter = InDepartment(LinesBetween("", start, end).AndLike("c.ConsumptionCode like :ticket", "ticket", ticketNum).And("c.ShopCode = :shop", "shop", shopCode), DepartmentCode)
                .And("c.ConsumptionCode in (select p.ConsumptionCode from ConsumptionForPayMatter p where p.PayTypeName = :pay)", "pay", type)
                .And("c.ConsumptionCode not in (select p.ConsumptionCode from ConsumptionForPayMatter p where p.PayTypeName = :royaltyPay)", "royaltyPay", "提成算");
            List<STRConsumptionAndPay> rows = new List<STRConsumptionAndPay>();
            // Lines are grouped in memory by ticket code. Groups come out in the order their first
            // line appears in the list from Lines.
            foreach (IGrouping<string, ConsumptionInformation> ticket in Lines(filter).GroupBy(c => c.ConsumptionCode))
            {
                // One payment query per ticket.
                IList<ConsumptionForPayMatter> payments = Payments(ticket.Key, null);
                // Date, member code and name are taken from the ticket's first line.
                ConsumptionInformation first = ticket.First();
                rows.Add(new STRConsumptionAndPay
                {
                    ConsumptionCode = ticket.Key, ConsumptionDate = first.ConsumptionDate, MemberCode = first.MemberCode, MemberName = first.MemberName,
                    ConsumeGoodsName = string.Join(",", ticket.Select(c => c.ConsumeGoodsName)), Sales = ticket.Sum(c => c.Sales),
                    PayTypeName = string.Join(",", payments.Select(p => p.PayTypeName)), Money = payments.Sum(p => p.Money),
                });
            }
            return rows;
        }

        private IList<TopRecord> Top(HqlFilter filter)
        {
            // Highest total first, member code breaking ties. Totals A 300, B 300 and C 500 give
            // C, A, B.
            return Query<object[]>(filter.Text("and c.MemberCode <> '' group by c.MemberCode order by sum(c.Sales) desc, c.MemberCode"), filter.Args)
                .Select(r => new TopRecord { MemberCode = (string)r[0], MemberName = (string)r[1], Count = Convert.ToInt64(r[2]), Sales = Convert.ToDecimal(r[3]) }).ToList();
        }

        /// <summary>
        /// 会员消费排行：members by money spent, most first
        /// </summary>
        public IList<TopRecord> GetTopRecord(DateTime start, DateTime end, string ShopCode)
        {
            // Forwards with no department and no consumption type.
            return GetTopRecord(start, end, ShopCode, null, null);
        }

        /// <summary>
        /// Forwards with no consumption type.
        /// </summary>
        public IList<TopRecord> GetTopRecord(DateTime start, DateTime end, string ShopCode, string depart)
        {
            return GetTopRecord(start, end, ShopCode, depart, null);
        }

        public IList<TopRecord> GetTopRecord(DateTime start, DateTime end, string ShopCode, string depart, string consumpType)
        {
            // Selects member, name, distinct tickets and sales, matching the r[0] to r[3] reads in
            // Top.
            return Top(InDepartment(LinesBetween("select c.MemberCode, max(c.MemberName), count(distinct c.ConsumptionCode), sum(c.Sales)", start, end)
                .And("c.ShopCode = :shop", "shop", ShopCode).And("c.ConsumptionType = :type", "type", consumpType), depart));
        }

        private IList<YSSaleGoods> SaleGoods(HqlFilter filter)
        {
            // Grouped by goods code only. max picks one name when the same code was sold under
            // different names.
            return Query<object[]>(filter.Text("group by c.ConsumeGoodsCode order by c.ConsumeGoodsCode"), filter.Args)
                .Select(r => new YSSaleGoods { GoodsCode = (string)r[0], GoodsName = (string)r[1], Number = Convert.ToDecimal(r[2]), Sales = Convert.ToDecimal(r[3]) }).ToList();
        }

        /// <summary>
        /// Column order read by SaleGoods: code, name, quantity, sales.
        /// </summary>
        private const string SaleGoodsColumns = "select c.ConsumeGoodsCode, max(c.ConsumeGoodsName), sum(c.Number), sum(c.Sales)";

        /// <summary>
        /// 项目销售统计：per goods or item, of one goods and one ticket when given
        /// </summary>
        public IList<YSSaleGoods> ListYSSaleGoods(DateTime start, DateTime end, string goods, string ticket)
        {
            // Optionally one goods code and one ticket code, with no consumption type condition.
            return SaleGoods(LinesBetween(SaleGoodsColumns, start, end).And("c.ConsumeGoodsCode = :goods", "goods", goods).And("c.ConsumptionCode = :ticket", "ticket", ticket));
        }

        public IList<YSSaleGoods> ListSaleGoodsInfo(DateTime start, DateTime end, string goods, string goodsType, string goodsBrand, string employee)
        {
            // Forwards with a null shop code.
            return ListSaleGoodsInfo(start, end, goods, goodsType, goodsBrand, null, employee);
        }

        /// <summary>
        /// 商品销售统计：goods sold per goods, by goods, goods type, brand, the selling shop and an
        /// employee with commission on the sale
        /// </summary>
        public IList<YSSaleGoods> ListSaleGoodsInfo(DateTime start, DateTime end, string goods, string goodsType, string goodsBrand, string shopCode, string employee)
        {
            // The employee test works on the ticket. Every 商品 line of a ticket counts once the
            // employee has any commission row on that ticket, whichever line that row belongs to.
            return SaleGoods(LinesBetween(SaleGoodsColumns, start, end).And("c.ConsumptionType = :type", "type", "商品").And("c.ConsumeGoodsCode = :goods", "goods", goods)
                .And("c.ConsumeGoodsCode in (select g.Code from GoodsInfo g where g.TypeCode = :goodsType)", "goodsType", goodsType)
                .And("c.ConsumeGoodsCode in (select g.Code from GoodsInfo g where g.BrandCode = :brand)", "brand", goodsBrand).And("c.ShopCode = :shop", "shop", shopCode)
                .And("c.ConsumptionCode in (select r.ConsumptionCode from ConsumptionRoyalty r where r.EmployeeCode = :employee)", "employee", employee));
        }

        /// <summary>
        /// 项目利润：per item (code, name, money, cost, commission, profit); the cost is the item's
        /// cost percent of the money ("%") or its fixed cost per unit.
        /// </summary>
        public IList GetUnitProfitInfo(string shopcode, string startDate, string endDate)
        {
            // The dates are strings, so DateTime.Parse throws on unreadable input. Only 项目 lines
            // are loaded.
            IList<ConsumptionInformation> lines = Lines(LinesBetween("", DateTime.Parse(startDate), DateTime.Parse(endDate)).And("c.ConsumptionType = :type", "type", "项目").And("c.ShopCode = :shop", "shop", shopcode));
            ArrayList rows = new ArrayList();
            foreach (IGrouping<string, ConsumptionInformation> item in lines.GroupBy(c => c.ConsumeGoodsCode))
            {
                // The item's cost settings are looked up in the shop of the group's first line,
                // even if the lines span several shops.
                UnitInfo unit = QueryFirst<UnitInfo>("from UnitInfo where Code = :code and ShopCode = :shop order by Id", "code", item.Key, "shop", item.First().ShopCode);
                decimal sales = item.Sum(c => c.Sales);
                // With CostType "%", sales 200 and CostNum 30 give cost 60. Otherwise 4 units
                // times CostNum 30 give 120. No UnitInfo means zero cost.
                decimal cost = unit == null ? 0 : unit.CostType == "%" ? sales * unit.CostNum / 100 : item.Sum(c => c.Number) * unit.CostNum;
                // Commission for this item, limited to the tickets its lines came from. A null sum
                // when no rows match becomes 0.
                decimal royalty = Query<decimal?>("select sum(r.MoneyOfRoyalty) from ConsumptionRoyalty r where r.ConsumeGoodsCode = :code and r.ConsumptionCode in (:tickets)",
                    "code", item.Key, "tickets", item.Select(c => c.ConsumptionCode).Distinct().ToArray())[0] ?? 0;
                // Profit is sales minus cost minus commission. With sales 200, cost 60 and
                // commission 20, profit is 120.
                rows.Add(new object[] { item.Key, item.First().ConsumeGoodsName, sales, cost, royalty, sales - cost - royalty });
            }
            return rows;
        }

        /// <summary>
        /// 会员项目报表：per member and item (member, name, item, item name, times, money)
        /// </summary>
        public IList GetProjectList(DateTime Start, DateTime End, string membercode, string departmentcode, ShopInfo shop, UnitInfo proj, UnitType utpe)
        {
            // A null shop, item or item type object passes a null value to the matching condition.
            HqlFilter filter = InDepartment(LinesBetween("select c.MemberCode, max(c.MemberName), c.ConsumeGoodsCode, max(c.ConsumeGoodsName), sum(c.Number), sum(c.Sales)", Start, End)
                .And("c.ConsumptionType = :type", "type", "项目").And("c.MemberCode = :member", "member", membercode).And("c.ShopCode = :shop", "shop", shop == null ? null : shop.ShopCode)
                .And("c.ConsumeGoodsCode = :unit", "unit", proj == null ? null : proj.Code)
                .And("c.ConsumeGoodsCode in (select u.Code from UnitInfo u where u.UnitTypeCode = :unitType)", "unitType", utpe == null ? null : utpe.Code), departmentcode);
            // One row per member and item, with summed Number as times and summed Sales as money.
            return (IList)Query<object[]>(filter.Text("group by c.MemberCode, c.ConsumeGoodsCode order by c.MemberCode, c.ConsumeGoodsCode"), filter.Args);
        }

        /// <summary>
        /// 来消费账单：the valid lines, by department, times card (the line's goods code), employee
        /// with commission on the ticket and shop
        /// </summary>
        public IList ConsumptionList(DateTime Start, DateTime End, string department, string timesCardCode, string employeeCode, string shopCode)
        {
            // Whole line entities, narrowed by times card code, shop, an employee with commission
            // on the ticket, and department.
            return (IList)Lines(InDepartment(LinesBetween("", Start, End).And("c.ConsumeGoodsCode = :card", "card", timesCardCode).And("c.ShopCode = :shop", "shop", shopCode)
                .And("c.ConsumptionCode in (select r.ConsumptionCode from ConsumptionRoyalty r where r.EmployeeCode = :employee)", "employee", employeeCode), department));
        }

        #endregion

        #region 分部门报表

        /// <summary>
        /// Valid commission rows added from start's day through end's day, for one employee or shop
        /// (主任编码或分店编码) when given.
        /// </summary>
        private static HqlFilter StaffRows(string select, string employeecode, DateTime start, DateTime end)
        {
            // start and end are cut to whole days, with the end moved one day later. Valid adds
            // the commission-row validity condition.
            return new HqlFilter(select + " from ConsumptionRoyalty r where r.AddDate >= :start and r.AddDate < :end" + Valid("r", "ConsumptionRoyalty"), "start", start.Date, "end", end.Date.AddDays(1))
                .And("(r.EmployeeCode = :staff or r.ShopCode = :staff)", "staff", employeecode);
        }

        private IList StaffReport(HqlFilter filter)
        {
            // Groups by employee code. Callers select the employee code first and aggregates after
            // it.
            return (IList)Query<object[]>(filter.Text("group by r.EmployeeCode order by r.EmployeeCode"), filter.Args);
        }

        /// <summary>
        /// 分部门分类型：ordertype 分店 gives per shop (shop, name, tickets, money) from the lines;
        /// otherwise per employee (主任) (employee, name, tickets, achievement) from the commission
        /// rows. employeecode picks the shop or employee, paytypename the tickets paid that way,
        /// UnitSeriesCode the items of that series.
        /// </summary>
        public IList MLCJABCOrderReport(string paytypename, string employeecode, string ordertype, DateTime start, DateTime end, string consumptiontype, string UnitSeriesCode)
        {
            // Written without a table alias so the same condition can be prefixed with "c." for
            // lines or "r." for commission rows.
            const string paid = "ConsumptionCode in (select p.ConsumptionCode from ConsumptionForPayMatter p where p.PayTypeName = :pay)";
            const string series = "ConsumeGoodsCode in (select u.Code from UnitInfo u where u.UnitSeriesCode = :series)";
            // Exact text comparison. Any other value, null included, takes the per-employee
            // branch.
            if (ordertype == "分店")
            {
                // In this branch employeecode is bound as the shop code of the lines.
                HqlFilter lines = LinesBetween("select c.ShopCode, max(c.ShopName), count(distinct c.ConsumptionCode), sum(c.Sales)", start, end).And("c.ShopCode = :shop", "shop", employeecode)
                    .And("c.ConsumptionType = :type", "type", consumptiontype).And("c." + paid, "pay", paytypename).And("c." + series, "series", UnitSeriesCode);
                return (IList)Query<object[]>(lines.Text("group by c.ShopCode order by c.ShopCode"), lines.Args);
            }
            // Per employee from commission rows, using the same type, pay type and series
            // conditions. Price is summed as the achievement.
            return StaffReport(StaffRows("select r.EmployeeCode, max(r.EmployeeName), count(distinct r.ConsumptionCode), sum(r.Price)", employeecode, start, end)
                .And("r.ConsumptionType = :type", "type", consumptiontype).And("r." + paid, "pay", paytypename).And("r." + series, "series", UnitSeriesCode));
        }

        public IList MLCJABCOrderReport(string paytypename, string employeecode, string ordertype, DateTime start, DateTime end, string consumptiontype)
        {
            // Forwards with no series.
            return MLCJABCOrderReport(paytypename, employeecode, ordertype, start, end, consumptiontype, null);
        }

        public IList MLCJABCOrderReport(string ordertype, DateTime start, DateTime end, string consumptiontype)
        {
            // Forwards with no pay type, employee or series.
            return MLCJABCOrderReport(null, null, ordertype, start, end, consumptiontype, null);
        }

        /// <summary>
        /// A commission row qualifies when some line of its ticket belongs to a member of the given
        /// sex, joined through MemberNum and MemberCode.
        /// </summary>
        private const string OfSex = "r.ConsumptionCode in (select c.ConsumptionCode from ConsumptionInformation c, MemberInfo m where m.MemberNum = c.MemberCode and m.Sex = :sex)";

        /// <summary>
        /// 分性别金额：per employee (employee, name, achievement) on tickets of members of the sex
        /// </summary>
        public IList GALNETIAManFemaleMoneyOrderReport(string sex, string employeecode, DateTime start, DateTime end)
        {
            // Sums Price per employee over the qualifying rows.
            return StaffReport(StaffRows("select r.EmployeeCode, max(r.EmployeeName), sum(r.Price)", employeecode, start, end).And(OfSex, "sex", sex));
        }

        public IList GALNETIAManFemaleMoneyOrderReport(string sex, DateTime start, DateTime end)
        {
            // Forwards with no employee or shop.
            return GALNETIAManFemaleMoneyOrderReport(sex, null, start, end);
        }

        /// <summary>
        /// 分性别数量：per employee (employee, name, commission rows)
        /// </summary>
        public IList GALNETIAManFemaleQuantityOrderReport(string sex, string employeecode, DateTime start, DateTime end)
        {
            // Counts commission rows per employee, not tickets.
            return StaffReport(StaffRows("select r.EmployeeCode, max(r.EmployeeName), count(*)", employeecode, start, end).And(OfSex, "sex", sex));
        }

        public IList GALNETIAManFemaleQuantityOrderReport(string sex, DateTime start, DateTime end)
        {
            // Forwards with no employee or shop.
            return GALNETIAManFemaleQuantityOrderReport(sex, null, start, end);
        }

        /// <summary>
        /// Keeps commission rows whose goods code is an item of the given series.
        /// </summary>
        private const string OfSeries = "r.ConsumeGoodsCode in (select u.Code from UnitInfo u where u.UnitSeriesCode = :series)";

        /// <summary>
        /// 各人员点单金额：per employee (employee, name, achievement) of the appointed (点排) rows,
        /// of the items of a series when given
        /// </summary>
        public IList GALNETIAManTROrderReport(string UnitSeriesCode, string employeecode, DateTime start, DateTime end)
        {
            // Only rows with TurnOrAppoint equal to 1 are summed.
            return StaffReport(StaffRows("select r.EmployeeCode, max(r.EmployeeName), sum(r.Price)", employeecode, start, end).And("r.TurnOrAppoint = :appoint", "appoint", 1).And(OfSeries, "series", UnitSeriesCode));
        }

        public IList GALNETIAManTROrderReport(string UnitSeriesCode, DateTime start, DateTime end)
        {
            // Forwards with no employee or shop.
            return GALNETIAManTROrderReport(UnitSeriesCode, null, start, end);
        }

        /// <summary>
        /// 各人员点单数量：per employee (employee, name, appointed rows)
        /// </summary>
        public IList GALNETIAManTRQuantityOrderReport(string UnitSeriesCode, string employeecode, DateTime start, DateTime end)
        {
            // Counts the rows with TurnOrAppoint 1 per employee.
            return StaffReport(StaffRows("select r.EmployeeCode, max(r.EmployeeName), count(*)", employeecode, start, end).And("r.TurnOrAppoint = :appoint", "appoint", 1).And(OfSeries, "series", UnitSeriesCode));
        }

        public IList GALNETIAManTRQuantityOrderReport(string UnitSeriesCode, DateTime start, DateTime end)
        {
            // Forwards with no employee or shop.
            return GALNETIAManTRQuantityOrderReport(UnitSeriesCode, null, start, end);
        }

        #endregion
    }
}
