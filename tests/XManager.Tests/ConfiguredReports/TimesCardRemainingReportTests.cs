/*
 * The constructor runs once per test and seeds one member's times cards, boxes and service rows at
 * day offsets from D; each test then checks one list of the remaining-times report as of D. Rows
 * flattens object[] rows into '|'-joined strings with dates cut to MMdd, so expected values need
 * no time of day. Tickets does the same for service rows by ticket. Uses dated after D are left
 * out of the counts, which is why the used and left columns differ from the stored ones.
 */
using System;
using System.Collections;
using System.Linq;
using Xunit;
using XManager.Logic;
using XManager.Logic.ManageReport;
using XManager.Model;

namespace XManager.Tests.ConfiguredReports
{
    /// <summary>
    /// Member M1's cards, reported as of day D (ten days ago): ck00001 (限制 10) used U1 on T1 and
    /// T2 before D and on T3 after it, T4 was cancelled, and U2 had one use before it was entered;
    /// ck00002 is a gift card (used on T13), ck00003 ended before D, ck00004 is unlimited (限制 30), ck00005 an
    /// optional-item card (限制 50), ck00006 and ck00007 hold a limited and an unlimited box, and
    /// ck00008 was made after D.
    /// </summary>
    public class TimesCardRemainingReportTests : DatabaseTest
    {
        /// <summary>
        /// Both values are computed from today, so expected dates are built from them rather than
        /// written out. Far, 300 days past D, keeps those cards valid on D.
        /// </summary>
        private static readonly DateTime D = DateTime.Today.AddDays(-10), Far = D.AddDays(300);
        private readonly frm次卡剩余项目统计Control _report = new frm次卡剩余项目统计Control();

        public TimesCardRemainingReportTests()
        {
            StartShop();
            TimesCardControl times = new TimesCardControl();
            foreach (var (code, restrict, dept) in new[] { ("K10", 10, "D1"), ("K30", 30, "D2"), ("K50", 50, "D1") })
            {
                times.Save(new CustomizationTimesCardInfo { Code = code, Name = "卡" + code, RestrictCode = restrict, UnitTypeCode = dept, ShopCode = "S001" });
            }
            new GoodsControl().Save(new GoodsInfo { Code = "H1", Name = "礼盒", IsBox = true, TypeCode = "D1", ShopCode = "S001" });
            new GoodsControl().Save(new GoodsInfo { Code = "H2", Name = "年盒", IsBox = true, TypeCode = "D2", ShopCode = "S001" });
            // The arguments are type, limit code, the day made relative to D, end date, source,
            // the card's own all and left times, and then items as (unit, all, left).
            Card("K10", 10, -30, Far, "前台", 0, 0, ("U1", 10, 7), ("U2", 5, 4));
            Card("K10", 10, -30, Far, "赠送项目", 0, 0, ("U1", 4, 3));
            Card("K10", 10, -30, D.AddDays(-10), "前台", 0, 0, ("U2", 3, 3));
            Card("K30", 30, -30, Far, "前台", 0, 0);
            Card("K50", 50, -30, Far, "前台", 10, 6);
            Card("", 0, -30, Far, "前台", 0, 0, ("H1", 6, 4));
            Card("", 0, -30, Far, "前台", 0, 0, ("H2", 100000, 100000));
            Card("K10", 10, 1, Far, "前台", 0, 0, ("U1", 10, 10));
            foreach (var (card, unit, ticket, day) in new[] { ("ck00001", "U1", "T1", -5), ("ck00001", "U1", "T2", 0), ("ck00001", "U1", "T3", 2), ("ck00001", "U1", "T4", -3), ("ck00001", "U1", "T4-", -3),
                ("ck00004", "U3", "T5", -1), ("ck00004", "U3", "T6", 2), ("ck00005", "U1", "T7", -2), ("ck00005", "U2", "T8", -1), ("ck00005", "U1", "T9", 3),
                ("ck00006", "H1", "T10", -1), ("ck00006", "H1", "T11", 1), ("ck00007", "H2", "T12", -4), ("ck00002", "U1", "T13", -1) })
            {
                // ServiceTime is 10:00 on the offset day. Offset 0 is D itself, and T2 there is
                // counted as a use by D.
                times.Save(new MemberTimesCardServiceMatter { TimesCardCode = card, UnitCode = unit, TicketNum = ticket, ServiceTime = D.AddDays(day).AddHours(10), AddDate = D.AddDays(day), MemberNum = "M1", ShopCode = "S001", MemberShopCode = "S001" });
            }
        }

        private static void Card(string type, int restrict, int madeDay, DateTime end, string source, int all, int left, params (string Unit, int All, int Left)[] items)
        {
            MemberTimesCard card = new MemberTimesCard { MemberCode = "M1", MemberName = "会员M1", CardTypeCode = type, CardTypeName = "卡" + type, RestrictCode = restrict, AllTimes = all, ResidualTimes = left, AddDate = D.AddDays(madeDay), StartDate = D.AddDays(madeDay), EndDate = end, Source = source, ShopCode = "S001" };
            new MemberCardControl().CreatTimesCard(card, null, null, null, items.Select(i => new MemberTimesCardItem { UnitTypeCode = i.Unit, UnitTypeName = "项目" + i.Unit, AllTimes = i.All, ResidualTimes = i.Left, CardTypeCode = "", ShopCode = "S001" }).ToList(), null, 0);
        }

        private static string[] Rows(IList rows)
        {
            return rows.Cast<object[]>().Select(r => string.Join("|", r.Select(v => v is DateTime ? ((DateTime)v).ToString("MMdd") : v))).ToArray();
        }

        private static string[] Tickets(IList rows)
        {
            return rows.Cast<MemberTimesCardServiceMatter>().Select(m => m.TicketNum).ToArray();
        }

        [Fact]
        public void LimitedCardTotalsCountPerItemAsOfTheDayWithTheirFilters()
        {
            // Columns are item, name, cards, total, used and left. For U1, ck00001 has 10 times
            // and T1 and T2 fall by D, so 2 are used and 10 − 2 = 8 are left even though 7 is
            // stored, since T3 comes after D. U2's one use is the one had before the card was
            // entered.
            Assert.Equal(new[] { "U1|项目U1|1|10|2|8", "U2|项目U2|1|5|1|4" }, Rows(_report.限次卡剩余项目统计_总次数列表("S001", D, " ", false, false)));
            // With both flags set, the gift card ck00002 and the ended ck00003 join in: U1 totals
            // 10 + 4 = 14 with T13 as a third use, and U2 totals 5 + 3 = 8.
            Assert.Equal(new[] { "U1|项目U1|2|14|3|11", "U2|项目U2|2|8|1|7" }, Rows(_report.限次卡剩余项目统计_总次数列表("S001", D, "D1", true, true)));
            // K10 cards are department D1, and D2 holds only the unlimited K30, so no limited row
            // is left.
            Assert.Empty(_report.限次卡剩余项目统计_总次数列表("S001", D, "D2", true, true));
        }

        [Fact]
        public void LimitedCardDetailListsEachCardsItems()
        {
            string f = Far.ToString("MMdd"), ended = D.AddDays(-10).ToString("MMdd");
            // ck00003 is listed although it ended before D. The gift card is left out without the
            // flag, and ck00008, made after D, does not appear.
            Assert.Equal(new[] { "ck00001|M1|会员M1|卡K10|U1|项目U1|10|2|8|" + f, "ck00001|M1|会员M1|卡K10|U2|项目U2|5|1|4|" + f, "ck00003|M1|会员M1|卡K10|U2|项目U2|3|0|3|" + ended },
                Rows(_report.限次卡剩余项目统计_卡项目明细列表(D, "S001", false)));
            Assert.Equal(4, _report.限次卡剩余项目统计_卡项目明细列表(D, "S001", true).Count);
        }

        [Fact]
        public void CardConsumptionDetailListsTheUsesBeforeTheDayOfEachKindOfCard()
        {
            Assert.Equal(new[] { "T1", "T2" }, Tickets((IList)_report.Load限次卡消费明细List(D, "S001", false, false)));
            Assert.Equal(new[] { "T1", "T13", "T2" }, Tickets((IList)_report.Load限次卡消费明细List(D, "S001", true, false)));
            Assert.Equal(new[] { "T5" }, Tickets((IList)_report.Load不限次卡消费明细List(D, "S001", false, false)));
            Assert.Equal(new[] { "T7", "T8" }, Tickets((IList)_report.Load自选项目卡消费明细List(D, "S001", false, false)));
            Assert.Equal(new[] { "T10" }, Tickets((IList)_report.Load限次套盒消费明细List(D, "S001", false)));
            Assert.Equal(new[] { "T12" }, Tickets((IList)_report.Load不限次套盒消费明细List(D, "S001", false)));
        }

        [Fact]
        public void UnlimitedAndOptionalItemCardsShowTheirUsesAndWhatIsLeft()
        {
            string f = Far.ToString("MMdd");
            Assert.Equal(new[] { "ck00004|M1|会员M1|卡K30|" + D.AddDays(-30).ToString("MMdd") + "|" + f + "|1" }, Rows(_report.Load次卡剩余项目统计_不限次卡剩余统计List("S001", D, "", false, false)));
            Assert.Empty(_report.Load次卡剩余项目统计_不限次卡剩余统计List("S001", D, "D1", false, false));
            // Used counts T7 and T8 by D plus the one use had before entry, 2 + 1 = 3, so 10 − 3 =
            // 7 are left; T9 comes after D.
            Assert.Equal(new[] { "ck00005|M1|会员M1|卡K50|10|3|7|" + f }, Rows(_report.Load次卡剩余项目统计_自选项目卡剩余统计List("S001", D, null, false, false)));
        }

        [Fact]
        public void BoxItemsShowTheirUsesAndWhatIsLeft()
        {
            // H1 is department D1: 6 times, with T10 used by D, so 6 − 1 = 5 are left; T11 comes
            // after D.
            Assert.Equal(new[] { "H1|礼盒|1|6|1|5" }, Rows(_report.Load次卡剩余项目统计_限次套盒卡剩余项目统计List("S001", D, "D1", false, false)));
            Assert.Empty(_report.Load次卡剩余项目统计_限次套盒卡剩余项目统计List("S001", D, "D2", false, false));
            Assert.Equal(new[] { "ck00007|M1|会员M1|H2|年盒|" + Far.ToString("MMdd") + "|1" }, Rows(_report.Load次卡剩余项目统计_不限次套盒卡剩余项目统计List("S001", D, "", false, false)));
        }

        [Fact]
        public void UsesHadBeforeACardWasEnteredAreCountedPerItemOrCard()
        {
            // The limit codes are passed as one quoted, comma-separated string. Uses had before
            // entry are counted per item for limited cards and per card, with an empty item, for
            // the optional-item card.
            string[] rows = Rows(_report.Load次卡剩余项目统计_初始化时的消费次数List("'10','20','50'", "S001"));
            Assert.Equal(6, rows.Length);
            Assert.Equal(new[] { "ck00001|U2|1", "ck00005||1" }, rows.Where(r => !r.EndsWith("|0")));
        }
    }
}
