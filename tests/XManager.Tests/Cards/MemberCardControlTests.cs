/*
 * Exercises MemberCardControl on member cards, times cards and their items, service records,
 * refunds and consumption rows. A few TimesCardControl and GoodsControl calls either seed data or
 * read back side effects. Most tests seed rows through CardRows and assert the codes, counts or
 * sums each query yields. Two tests instead create cards through the control and check codes
 * derived from the new row Id. A trailing "-" on a ticket number marks a cancelling service row,
 * and different reports are expected to treat it differently.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Xunit;
using XManager.Logic;
using XManager.Model;
using static XManager.Tests.Cards.CardRows;

namespace XManager.Tests.Cards
{
    public class MemberCardControlTests : DatabaseTest
    {
        /// <summary>
        /// Same conversion as in the entity card tests: each element must be a MemberCardInfo or a
        /// MemberTimesCard.
        /// </summary>
        private static string[] Codes(IEnumerable cards)
        {
            return cards.Cast<object>().Select(c => c is MemberCardInfo ? ((MemberCardInfo)c).Code : ((MemberTimesCard)c).Code).ToArray();
        }

        [Fact]
        public void MemberCardsAreFoundByMemberAndEntityCardAndInvalidOnesLeftOut()
        {
            Member("M1", "张三");
            // hyk1 holds a balance and hyk2 expired yesterday. After the Updates below, hyk3 is
            // flagged deleted and hyk4 out of use. zs1 and zs2 are gift levels 997 and 999.
            Card("hyk1", "M1", balance: 200m);
            Card("hyk2", "M1", daysLeft: -1);
            MemberCardInfo deleted = Card("hyk3", "M1"), lost = Card("hyk4", "M1");
            deleted.DeleteState = true;
            lost.IsCardOutage = true;
            MemberCardControl control = new MemberCardControl();
            control.Update(deleted);
            control.Update(lost);
            Card("zs1", "M1", "997");
            Card("zs2", "M1", "999");

            // Only hyk1 and hyk4 are listed. The expired, deleted and gift-level cards are left
            // out, but the out-of-use flag alone does not exclude hyk4.
            Assert.Equal(new[] { "hyk1", "hyk4" }, Codes(control.LoadMemberCardListByMember("M1", "S001")));
            // Including expired cards brings back hyk2 only; the deleted hyk3 stays out.
            Assert.Equal(new[] { "hyk1", "hyk2", "hyk4" }, Codes(control.LoadMemberCardListByMemberForValidAndInvalid("M1", "S001")));
            Assert.Equal(4, control.LoadMemberCardListByMemberExistLargess("M1", "S001").Count);
            // With these flag values, the expected gift card is zs1 (level 997) rather than zs2.
            Assert.Equal("zs1", control.LoadLargessCard("M1", "S001", true, false).Code);
            // Both gift cards come back carrying the entity card code given in the call, EM9, not
            // the EM1 they were stored with.
            Assert.Equal(new[] { "EM9", "EM9" }, control.LoadLargessCardList("M1", "S001", "EM9").Select(c => c.EntityCardCode));
            // This list drops the out-of-use hyk4 and keeps both gift cards, the reverse of the
            // member list above.
            Assert.Equal(new[] { "hyk1", "zs1", "zs2" }, Codes(control.LoadMemberCardByEntityCardForValidCardForIsCardOutage("EM1")));
            Assert.Equal(5, control.LoadMemberCardByEntityCardForContainExpiredCard("EM1").Count);
            // Four cards are counted for EM1. The out-of-use count of 1 matches hyk4, the only
            // card with that flag.
            Assert.Equal(new[] { 4, 1 }, new[] { control.GetMemberCardCount("EM1"), control.GetMemberCardCountForIsCardOutage("EM1") });
            Assert.True(control.IsSameEntityCardCodeForMemberCard("EM1", "S001"));
            Assert.False(control.IsSameEntityCardCodeForTimesCard("EM1", "S001"));
            // The deleted hyk3 is not returned by the plain shop lookup. The bill cancellation
            // variant does return it, still marked deleted.
            Assert.Null(control.LoadMemberCardFromShop("hyk3", "S001"));
            Assert.True(control.LoadMemberCardFromShopByBillCancellation("hyk3", "S001").DeleteState);
            Assert.False(control.GetMemberCardState("hyk2"));
            // The Id comes from a lookup rather than from a stored object, so this line checks
            // that LoadMemberCard and GetMemberCardInfoById agree on the same row.
            Assert.Equal("hyk1", control.GetMemberCardInfoById((int)control.LoadMemberCard("M1", "hyk1", "S001").Id).Code);
            // Only hyk1 has a balance above zero, and its member M1 appears exactly once.
            Assert.Equal(new object[] { "M1" }, control.LoadMemberCodeForBalanceMoreThenZero("S001").Cast<object>());
            Assert.Equal("张三", control.OneMemberInfo("EM1", "S001").Name);
        }

        [Fact]
        public void EntityCardHistoryIsTheHistoryOfItsMembers()
        {
            Member("M1", "张三");
            Member("M2", "李四");
            // M1 owes 30 and M2 owes 40; the lookup by EM1 must return only the 30.
            Store(new ArrearageInfo { MemberCode = "M1", ShopCode = "S001", TheMoney = 30m, AddDate = DateTime.Now });
            Store(new ArrearageInfo { MemberCode = "M2", ShopCode = "S001", TheMoney = 40m, AddDate = DateTime.Now });
            // No ck1 times card is stored in this test, yet the service row is still expected in
            // the lookup by entity card EM1.
            Service("ck1", "M1", "U1", "T1", DateTime.Now);
            MemberCardInfo card = Card("hyk1", "M1");
            card.SavingNum = 3;
            MemberCardControl control = new MemberCardControl();
            control.Update(card);
            // The log is written through MemberCardControl and read back by member code through
            // TimesCardControl.
            control.SaveChangeOpenCardDateLog(new CardModifiedLog { MemberCode = "M1", Opertaion = "次卡项目调整", ShopCode = "S001" });

            Assert.Equal(30m, control.LoadArrearageInfoByEntityCode("EM1", "S001").Cast<ArrearageInfo>().Single().TheMoney);
            Assert.Equal("T1", control.LoadMemberTimesCardServiceMatterByEntityCardCode("EM1", "S001").Cast<MemberTimesCardServiceMatter>().Single().TicketNum);
            Assert.Empty(control.LoadRefundmentByEntityCode("EM1", "S001"));
            Assert.True(control.GetMemberUpCard("hyk1"));
            Assert.Single(new TimesCardControl().LoadCardModifiedLog("M1"));
        }

        [Fact]
        public void InitMemberCardStoresMemberDataCardAndGiftCardsWithCodes()
        {
            // Code starts empty. InitMemberCard is expected to set it from the new Id: Id 12 would
            // give hyk00012 for the card, and a gift with Id 12 would give zs00012.
            MemberCardInfo card = new MemberCardInfo { Code = "", MemberCode = "M1", ShopCode = "S001", MemberCardTypeCode = "001", CardState = true, NullificationDate = DateTime.Today.AddYears(1), TransactCardDate = DateTime.Now };
            MemberCardInfo gift = new MemberCardInfo { MemberCode = "M1", ShopCode = "S001", MemberCardTypeCode = "999", CardState = true, NullificationDate = DateTime.Today.AddYears(1) };
            MemberCardControl control = new MemberCardControl();

            control.InitMemberCard(new MemberData { MemberCode = "M1", ShopCode = "S001", EntityCardCode = "E1" }, card, new List<MemberCardInfo> { gift });

            // The Ids are read from the objects passed in, after the call. The custom format keeps
            // the letters as a prefix and pads the Id to five digits.
            Assert.Equal(new[] { card.Id.ToString("hyk00000"), gift.Id.ToString("zs00000") }, Codes(control.GetMemberCards("M1", "S001")));
            // The shop is found from entity card E1, which exists only in the MemberData passed to
            // InitMemberCard.
            Assert.Equal("S001", control.GetShopCodeFromEntityCard("E1"));
        }

        [Fact]
        public void TimesCardIsCreatedWithItemsAndRebuiltWithALog()
        {
            MemberTimesCard card = new MemberTimesCard { Code = "", MemberCode = "M1", ShopCode = "S001", EntityCardCode = "E1", CardState = true, EndDate = DateTime.Today.AddMonths(6), Source = "前台" };
            List<MemberTimesCardItem> items = new List<MemberTimesCardItem>
            {
                new MemberTimesCardItem { UnitTypeCode = "U1", ShopCode = "S001", AllTimes = 10, ResidualTimes = 10 },
                new MemberTimesCardItem { UnitTypeCode = "U2", ShopCode = "S001", AllTimes = 5, ResidualTimes = 4 }
            };
            MemberCardControl control = new MemberCardControl();

            // First call: no cards to update, no item Ids to remove and no logs, but two new
            // items. The price function gives each item ResidualTimes × 20.
            string code = control.CreatTimesCard(card, null, null, null, items, item => item.ResidualTimes * 20m, 2);

            Assert.Equal(card.Id.ToString("ck00000"), code);
            Assert.Equal(new[] { 10, 4 }, control.LoadTimesCardMatter(code, "S001").Cast<MemberTimesCardItem>().Select(i => i.ResidualTimes));
            // 280 equals 10 × 20 + 4 × 20, the price function applied to the remaining times of
            // the two items.
            Assert.Equal(280m, control.MemberTimesCardMultiItemTotal(code, "S001"));
            Assert.True(control.IfMemberTimesCardMulti(code, "S001"));

            card.ResidualTimes = 3;
            CardModifiedLog log = new CardModifiedLog { MemberCode = "M1", Opertaion = "次卡项目调整", ShopCode = "S001" };
            // Second call: it passes the card to update (now with 3 times left), the Id of the U2
            // item to remove, one log and no new items. Afterwards only U1 remains.
            control.CreatTimesCard(card, new ArrayList { card }, new List<long> { items[1].Id }, new List<CardModifiedLog> { log }, new List<MemberTimesCardItem>(), null, 0);

            Assert.Equal("U1", control.GetMemberTimesCardItemByCardCode(code, "S001").Single().UnitTypeCode);
            Assert.Equal(3, control.LoadTimesCard(code, "S001").ResidualTimes);
            Assert.Single(new TimesCardControl().LoadCardModifiedLog("M1"));
        }

        [Fact]
        public void TimesCardsAreFoundByMemberEntityCardTypeAndNameAndExpiredOnesLeftOut()
        {
            // Mobile 138, together with the card type name 卡K01, is what LoadTimesCardByName
            // matches below.
            Member("M1", "张三", "138");
            TimesCard("ck1", "M1", 10, 2);
            TimesCard("ck2", "M1", 10, 5, daysLeft: -1, type: "K02");
            TimesCard("ck3", "M1", 0, 0, type: "K03");
            Item("ck3", "U1", 3, 3);
            Item("ck3", "U2", 2, 0);
            MemberCardControl control = new MemberCardControl();

            Assert.Equal(new[] { "ck1", "ck3" }, Codes(control.LoadMemberTimesCardListByMember("M1", "S001")));
            Assert.Equal(3, control.LoadMemberTimesCardListByMemberForValidAndInvalid("M1", "S001").Count);
            // The card types are passed as one string of quoted, comma-separated codes, and the
            // result includes the expired ck2.
            Assert.Equal(new[] { "ck1", "ck2" }, Codes(control.LoadMemberTimesCardListByCardTypeCode("'K01','K02'", "S001")));
            // CheckTimesCard returns nothing for the expired ck2, while CheckTimesCard1 still
            // returns it with 5 times left.
            Assert.Null(control.CheckTimesCard("ck2", "S001"));
            Assert.Equal(5, control.CheckTimesCard1("ck2", "S001").ResidualTimes);
            Assert.Equal("ck1", control.LoadTimesCardByName("卡K01", "138").Code);
            // ck3 is the only card with item rows, and only its U1 item has times left.
            Assert.Equal(new[] { "ck3" }, Codes(control.LoadTimesCardForMultiUnitCard("EM1", "S001")));
            Assert.Single(control.LoadTimesCardMatterByEntityCodeForHaveResidualTimes("EM1"));
            Assert.Equal(2, control.GetMemberTimesCardCount("EM1"));
            Assert.Equal("张三", control.OnetimesInfo("EM1", "S001").Name);
            Assert.Equal(new object[] { "M1" }, control.LoadMemberCodeForMemberHaveTimesCard("S001").Cast<object>());

            // daysLeft is the distance from today to DateTime.MaxValue.Date, so EndDate falls on
            // 9999-12-31. With 999999 times, this card's item is expected to read as 无限制.
            TimesCard("ck4", "M1", 999999, 999999, daysLeft: (DateTime.MaxValue.Date - DateTime.Today).Days);
            Item("ck4", "U1", 999999, 999999);
            IList<XManager.DAL.LoadAllTimesCard> rows = control.LoadAllTimesCardInfo("EM1");
            // rows[0] is ck3's U1 item: its date is formatted yyyy-MM-dd and its counts are
            // strings. rows[2] is the ck4 item.
            Assert.Equal(new[] { "ck3", "项目U1", DateTime.Today.AddDays(30).ToString("yyyy-MM-dd"), "3", "3" }, new[] { rows[0].CardType, rows[0].UnitTypeName, rows[0].EndDate, rows[0].AllTimes, rows[0].ResidualTimes });
            Assert.Equal(new[] { "无限制", "无限制", "无限制" }, new[] { rows[2].EndDate, rows[2].AllTimes, rows[2].ResidualTimes });
            // A bare LoadAllTimesCard with end date 9999-12-31 and AllTimes 100000 is also
            // expected to report 无限制, with no query involved.
            Assert.Equal("无限制", new LoadAllTimesCard { EndDate = "9999-12-31", AllTimes = "100000" }.AllTimes);
        }

        [Fact]
        public void DayReportsSplitServiceItemsFromBoxGoodsAndListRefunds()
        {
            // G1 is a box good; T2, the service on G1, is expected only in the box report.
            new GoodsControl().Save(new GoodsInfo { Code = "G1", Name = "套盒", ShopCode = "S001", IsBox = true });
            TimesCard("ck1", "M1", 10, 8);
            DateTime day = DateTime.Today.AddDays(-1);
            Service("ck1", "M1", "U1", "T1", day.AddHours(10), 60m);
            Service("ck1", "M1", "G1", "T2", day.AddHours(11), 40m);
            Service("ck1", "M1", "U1", "T3", day.AddHours(12));
            // T3- repeats T3's number with a trailing dash. The item report keeps T3 and leaves
            // out T3-.
            Service("ck1", "M1", "U1", "T3-", day.AddHours(13));
            Store(new Refundment { CardCode = "hyk1", ShopCode = "S001", AddDate = day.AddHours(9) });
            MemberCardControl control = new MemberCardControl();

            Assert.Equal(new[] { "T1", "T3" }, control.GetTimesCardItem(day, "S001").Cast<MemberTimesCardServiceMatter>().Select(m => m.TicketNum));
            Assert.Equal("T2", control.GetBoxItem(day, "S001").Cast<MemberTimesCardServiceMatter>().Single().TicketNum);
            object[] row = (object[])control.GetTimesCardInfo(day, "S001").Cast<object>().Single();
            // One row for ck1: count 3L and sum 150m, which is T1 60 + T2 40 + T3 50, with T3- not
            // counted. The count is a long, and the object comparison would fail against an int 3.
            Assert.Equal(new object[] { "ck1", 3L, 150m }, new[] { row[0], row[2], row[3] });
            // The refund at 09:00 falls inside a range that starts and ends on the same day; the
            // following day finds nothing.
            Assert.Single(control.GetRefundment(day, day, "S001"));
            Assert.Empty(control.GetRefundment(day.AddDays(1), day.AddDays(1), "S001"));
        }

        [Fact]
        public void RefundAndCancelChecksSeeServicesRefundsAndLaterTopUps()
        {
            // ck2's only service has a ticket ending in "-", and ck2 is expected to count as
            // unused.
            TimesCard("ck1", "M1", 10, 8);
            TimesCard("ck2", "M1", 10, 10);
            Service("ck2", "M1", "U1", "T9-", DateTime.Now);
            // hyk1 was refunded four days ago, consumed (X1) three days ago and topped up (X2) two
            // days ago.
            Store(new ConsumptionInformation { ConsumptionCode = "X1", MemberCardCode = "hyk1", ShopCode = "S001", ConsumptionType = "消费", AddDate = DateTime.Now.AddDays(-3) });
            Store(new ConsumptionInformation { ConsumptionCode = "X2", MemberCardCode = "hyk1", ShopCode = "S001", ConsumptionType = "充值", AddDate = DateTime.Now.AddDays(-2) });
            Store(new Refundment { CardCode = "hyk1", ShopCode = "S001", AddDate = DateTime.Now.AddDays(-4) });
            Service("ck1", "M1", "U1", "T1", DateTime.Now);
            MemberCardControl control = new MemberCardControl();

            Assert.True(control.GetTimesCardServiceMatter("ck1", "S001"));
            Assert.True(control.CheckMemberTimesCardUsed("ck1"));
            Assert.False(control.CheckMemberTimesCardUsed("ck2"));
            Assert.True(control.CheckMemberCardUsed("hyk1"));
            // One refund exists, but none after the top-up two days ago, which gives 1 and 0.
            Assert.Equal(new[] { 1, 0 }, new[] { control.GetMemberCardRefundment("hyk1", "S001"), control.GetRefundmentAfterFillCard("hyk1", "S001") });
            // Starting from X1, the later top-up X2 is found; starting from X2, nothing later is
            // found.
            Assert.Equal("X2", control.GetDisConsumptionAfterFillCard("X1", "hyk1", "S001").Cast<ConsumptionInformation>().Single().ConsumptionCode);
            Assert.Empty(control.GetDisConsumptionAfterFillCard("X2", "hyk1", "S001"));
        }
    }
}
