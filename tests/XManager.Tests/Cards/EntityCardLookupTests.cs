/*
 * Checks MemberCardControl lookups that start from an entity card code, a member, a card type or a
 * consumption code, using rows stored through CardRows. Each test stores cards that differ from
 * one another in a single property: opening date, expiry, CardState, gift level 999, balance or
 * the valid-date flag. It then asserts which codes or counts each lookup returns. Lists are
 * compared in order, and every expected list follows the order in which the rows were stored.
 */
using System;
using System.Collections;
using System.Linq;
using Xunit;
using XManager.Logic;
using XManager.Model;
using static XManager.Tests.Cards.CardRows;

namespace XManager.Tests.Cards
{
    public class EntityCardLookupTests : DatabaseTest
    {
        /// <summary>
        /// Turns a mixed result list into card codes. Every element must be a MemberCardInfo or a
        /// MemberTimesCard; any other type fails the cast.
        /// </summary>
        private static string[] Codes(IEnumerable cards)
        {
            return cards.Cast<object>().Select(c => c is MemberCardInfo ? ((MemberCardInfo)c).Code : ((MemberTimesCard)c).Code).ToArray();
        }

        [Fact]
        public void MemberCardsOnAnEntityCardAreToldByStateLevelOpeningAndBalance()
        {
            Member("M1", "张三");
            MemberCardControl control = new MemberCardControl();
            // hyk1 is the only card with a balance. After the Updates below, hyk2 is opened
            // tomorrow, vip1 is level 002 with ValidDateCard, and hyk5 has CardState false. zs1 is
            // gift level 999 and hyk6 expired yesterday.
            Card("hyk1", "M1", balance: 100m);
            MemberCardInfo waiting = Card("hyk2", "M1"), vip = Card("vip1", "M1", "002"), noCard = Card("hyk5", "M1");
            Card("zs1", "M1", "999");
            Card("hyk6", "M1", daysLeft: -1);
            // Card has already saved these rows, so the changes reach the database only through
            // the Update calls that follow.
            waiting.TransactCardDate = DateTime.Now.AddDays(1);
            vip.ValidDateCard = true;
            vip.MemberCardTypeName = "贵宾卡";
            noCard.CardState = false;
            control.Update(waiting);
            control.Update(vip);
            control.Update(noCard);

            Assert.Equal("hyk1", control.GetCradCode("EM1", "001"));
            // Six cards were stored and six are counted, so this lookup excludes none of the
            // variants.
            Assert.Equal(6, control.LoadMemberCardByEntityCard("EM1").Count);
            // Only hyk5, the card with CardState false, is missing.
            Assert.Equal(new[] { "hyk1", "hyk2", "vip1", "zs1", "hyk6" }, Codes(control.LoadMemberCardByEntityCardForNoState("EM1", "S001")));
            // Compared with the list above, this one also drops hyk2 (opened tomorrow) and hyk6
            // (expired). The ...1 variant on the next line keeps hyk2.
            Assert.Equal(new[] { "hyk1", "vip1", "zs1" }, Codes(control.LoadMemberCardByEntityCardForValidCard("EM1")));
            Assert.Equal(new[] { "hyk1", "hyk2", "vip1", "zs1" }, Codes(control.LoadMemberCardByEntityCardForValidCard1("EM1")));
            // hyk1, the only level-001 card left in the valid list, is dropped here. vip1 alone
            // carries ValidDateCard.
            Assert.Equal(new[] { "vip1", "zs1" }, Codes(control.LoadMemberCardOnlyByEntityCardForValidCard("EM1")));
            Assert.Equal(new[] { "vip1" }, Codes(control.LoadMemberCardOnlyByEntityCardForValidDateCard("EM1")));
            // Every card except zs1, the level 999 card, is returned, including the disabled hyk5
            // and the expired hyk6.
            Assert.Equal(new[] { "hyk1", "hyk2", "vip1", "hyk5", "hyk6" }, Codes(control.LoadMemberCardByEntityCardForValidCardAndInvalidCardNotLargessCard("EM1", "S001")));
            Assert.Equal(new[] { "hyk1" }, Codes(control.LoadBalanceMemberCardByEntityCard("EM1")));
            Assert.Equal(new[] { "hyk5" }, Codes(control.GetMemberCardNoUse("EM1")));

            // The expired card is still found by its code, but no card is found under shop S002
            // because every row lives in S001.
            Assert.NotNull(control.LoadMemberCardByEntityCardAndCardCode("EM1", "hyk6"));
            Assert.Null(control.LoadMemberCardByEntityCardAndCardCode("EM1", "hyk1", "S002"));
            Assert.Equal("hyk5", control.LoadMemberCardNoCardStateByCardCode("M1", "hyk5", "S001").Code);
            // Three level-001 lookups for M1 each expect a different card: hyk1 from
            // ...ByCardType, hyk5 from ...ByCardTypeNew and hyk2 from getNewMemberCard.
            Assert.Equal("hyk1", control.LoadMemberCardNoCardStateByCardType("M1", "001", "S001").Code);
            Assert.Equal("hyk5", control.LoadMemberCardNoCardStateByCardTypeNew("M1", "001", "S001").Code);
            Assert.Equal("hyk2", control.getNewMemberCard("M1", "001", "S001").Code);
            Assert.Equal("vip1", control.LoadMemberCard((int)vip.Id, "EM1", "S001").Code);
            Assert.Equal("vip1", control.LoadMemberCardByname("贵宾卡", "M1").Code);
        }

        [Fact]
        public void EntityCardLogsSalesAndGiftsAreThoseOfItsMember()
        {
            // Each of the two members gets parallel log, consumption and gift rows. Each query by
            // entity card must return only the row of the member that owns the card: EM1 gives the
            // M1 row and EM2 the M2 row.
            Member("M1", "张三");
            Member("M2", "李四");
            foreach (string m in new[] { "M1", "M2" })
            {
                // The codes and tickets contain the member number, so each Single() assertion
                // shows which member's row came back.
                Store(new ChangeCardLog { MemberCode = m, MemberCardCode = "hyk" + m, ShopCode = "S001", AddDate = DateTime.Now });
                Store(new ChangeMemberCardLevelLog { MemberCode = m, MemberCardCode = "hyk" + m, ShopCode = "S001", AddDate = DateTime.Now });
                Store(new ConsumptionInformation { MemberCode = m, ConsumptionCode = "X" + m, ShopCode = "S001", AddDate = DateTime.Now });
                Store(new LargessInfo { MemberCode = m, Ticket = "L" + m, ShopCode = "S001", AddDate = DateTime.Now });
            }
            MemberCardControl control = new MemberCardControl();

            Assert.Equal("hykM1", control.LoadChangeCardLogByEntityCode("EM1", "S001").Cast<ChangeCardLog>().Single().MemberCardCode);
            Assert.Equal("hykM2", control.LoadChangeMemberCardLevellogByEntityCode("EM2", "S001").Cast<ChangeMemberCardLevelLog>().Single().MemberCardCode);
            Assert.Equal("XM1", control.LoadConsumptionInformationByCardCode("EM1", "S001").Cast<ConsumptionInformation>().Single().ConsumptionCode);
            Assert.Equal("LM2", control.LoadLargessInfoByEntityCardCode("EM2", "S001").Cast<LargessInfo>().Single().Ticket);
        }

        [Fact]
        public void TimesCardsAndTheirItemsAreFoundByEntityCardCodeTypeTicketUnitAndSource()
        {
            // ck1 has 2 times left and gets consumption code X1. ck2 is expired, of type K02, with
            // one U1 item. ck3 (type K03) keeps its counts in two items: U1 with 3 left and U2
            // with none. ck4 has no times left.
            Member("M1", "张三");
            MemberTimesCard first = TimesCard("ck1", "M1", 10, 2);
            first.ConsumptionCode = "X1";
            MemberCardControl control = new MemberCardControl();
            control.Update(first);
            TimesCard("ck2", "M1", 10, 5, daysLeft: -1, type: "K02");
            Item("ck2", "U1", 5, 5);
            TimesCard("ck3", "M1", 0, 0, type: "K03");
            MemberTimesCardItem item = Item("ck3", "U1", 3, 3);
            Item("ck3", "U2", 2, 0);
            TimesCard("ck4", "M1", 10, 0);
            // Only this U1 item of ck3 gets member code M1, a source, consumption code X3 and card
            // type K03, so each lookup by those fields expects this item alone.
            item.MemberCode = "M1";
            item.Source = "前台";
            item.ConsumptionCode = "X3";
            item.CardTypeCode = "K03";
            control.Update(item);

            Assert.Equal(2, control.NewGetMemberTimesCardCount("EM1"));
            Assert.Equal(new[] { "ck2" }, Codes(control.LoadMemberTimesCardListCode("ck2", "S001")));
            // The expired ck2 is left out, while ck4 (no times left) and ck3 (zero card-level
            // counts) stay in. The ...All variant below counts all four.
            Assert.Equal(new[] { "ck1", "ck3", "ck4" }, Codes(control.LoadTimesCardByEntityCard("EM1")));
            Assert.Equal(4, control.LoadTimesCardByEntityCardAll("EM1").Count);
            Assert.Equal(new[] { "ck2" }, Codes(control.LoadTimesCardByCardTypeCode("K02")));
            Assert.Equal("ck1", control.LoadTimesCardByConsumptionCode("X1").Code);
            Assert.Equal(5, control.LoadTimesCardByEntityCardAndCardCode("EM1", "ck2").ResidualTimes);
            Assert.Null(control.LoadTimesCardByEntityCardAndCardCode("EM1", "ck2", "S002"));
            Assert.Equal("ck1", control.OneMember("M1").Code);
            Assert.Null(control.OneMember("M1", "S002"));
            Assert.Equal("ck1", control.LoadTimesCard((int)first.Id).Code);
            Assert.Equal(new[] { "U1", "U2" }, control.LoadMemberTimesCardItemListByMember("M1", "S001").Select(i => i.UnitTypeCode));
            Assert.Equal(2, control.LoadMemberTimesCardItemListByEntityCardCode("EM1", "S001").Count);
            // Three items exist in all. U1 appears on both ck2 and ck3, which gives the count of 2
            // by unit.
            Assert.Equal(3, control.LoadTimesCardMatterByEntityCodeForAll("EM1").Count);
            Assert.Equal(2, control.LoadTimesCardMatterByUnit("U1").Count);
            Assert.Equal(item.Id, control.LoadTimesCardItemByCardTypeCode("K03").Single().Id);
            Assert.Equal(item.Id, control.LoadTimesCardMatterByConsumptionCode("X3").Single().Id);
            Assert.Single(control.LoadTimesCardItemListByConsumptionCode("X3", "S001"));
            // Item names are "项目" plus the unit code, so "项目U2" finds ck3's U2 item, which has no
            // times left.
            Assert.Equal(0, control.GetMemberTimesCardItemByUnitname("ck3", "项目U2", "S001").ResidualTimes);
            Assert.Single(control.GetMemberTimesCardItemBySource("前台", "M1"));
            Assert.Single(control.GetMemberTimesCardItemBySource("M1"));
            ArrayList names = null, residual = null;
            // Both lists are filled through ref. The expected names and remaining times (3 and 0)
            // are those of ck3's two items. The U1 item of the expired ck2, with 5 left, does not
            // appear.
            control.LoadAllTimesUnitTypeNames("EM1", ref names, ref residual);
            Assert.Equal(new object[] { "项目U1", "项目U2", 3, 0 }, names.Cast<object>().Concat(residual.Cast<object>()));
        }
    }
}
