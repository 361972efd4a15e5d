/*
 * Loads and writes a member's stored-value, VIP and gift cards and their times cards with items,
 * and answers the checks made before a refund or a void. Almost every query is assembled from the
 * HQL prefixes declared first and run through Find. Find binds :today to today's midnight whenever
 * the text names it, so the "valid" prefixes need no date argument from callers. First and Count
 * build on Find, so they get the same binding. The only writes are InitMemberCard and
 * CreatTimesCard. Both assign a missing code from the new row's Id after a flush, inside one Write
 * call. The report and check sections reuse the same prefixes with day windows built from a date's
 * midnight and the next midnight.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using NHibernate;
using XManager.DAL.LogicDelegate;
using XManager.Model;

namespace XManager.DAL
{
    /// <summary>
    /// 会员卡数据访问：stored-value, VIP and gift cards (MemberCardInfo) and times cards
    /// (MemberTimesCard with its items). A member card is valid when it is not deleted, in use
    /// (CardState) and not past its NullificationDate; a times card when it is not deleted, in use
    /// and not past its EndDate. Codes 999, 998 and 997 are the gift-card levels; CardState false
    /// is a card "not in use" (无卡).
    /// </summary>
    public class MemberCardDAL : DALBase
    {
        /// <summary>
        /// Each prefix ends in a space so that callers can append "and ..." or "order by ...". Card
        /// and TimesCard skip deleted rows only; the Valid variants also require CardState true and
        /// an expiry date no earlier than today's midnight.
        /// </summary>
        private const string Card = "from MemberCardInfo c where c.DeleteState = false ";
        /// <summary>
        /// NullificationDate is compared with midnight, so a card whose date is today is still
        /// valid today.
        /// </summary>
        private const string ValidCard = Card + "and c.CardState = true and c.NullificationDate >= :today ";
        private const string TimesCard = "from MemberTimesCard t where t.DeleteState = false ";
        private const string ValidTimesCard = TimesCard + "and t.CardState = true and t.EndDate >= :today ";
        /// <summary>
        /// A theta join: an item belongs to a card when both its TimesCardCode and its ShopCode
        /// match, so two shops may reuse a card code. Deleted items and deleted cards are both left
        /// out.
        /// </summary>
        private const string ItemJoin = "from MemberTimesCardItem i, MemberTimesCard t where i.TimesCardCode = t.Code and i.ShopCode = t.ShopCode and i.DeleteState = false and t.DeleteState = false ";
        /// <summary>
        /// Only the item is selected, so queries built on this prefix return MemberTimesCardItem
        /// entities, not pairs.
        /// </summary>
        private const string ItemOfCard = "select i " + ItemJoin;
        private const string ItemOfValidCard = ItemOfCard + "and t.CardState = true and t.EndDate >= :today ";
        /// <summary>
        /// This subquery uses both :entity and :shop. Every query that embeds it must bind both,
        /// even one whose outer part has no shop test (LoadLargessInfoByEntityCardCode).
        /// </summary>
        private const string MembersOfEntityCard = "(select d.MemberCode from MemberData d where d.EntityCardCode = :entity and d.ShopCode = :shop)";
        /// <summary>
        /// The three gift-card levels, bound as one list parameter wherever the HQL says "in
        /// (:largess)".
        /// </summary>
        private static readonly string[] LargessLevels = { "999", "998", "997" };

        private static DateTime Today
        {
            // Midnight of the local date. This is the value Find binds for :today.
            get { return DateTime.Today; }
        }

        /// <summary>
        /// Query, with :today bound to today's date where the HQL names it.
        /// </summary>
        private IList<T> Find<T>(string hql, params object[] parameters)
        {
            // The parameter is added only when the text mentions :today, and it goes last, after
            // the caller's name/value pairs.
            if (hql.Contains(":today"))
            {
                parameters = parameters.Concat(new object[] { "today", Today }).ToArray();
            }
            return Query<T>(hql, parameters);
        }

        private T First<T>(string hql, params object[] parameters) where T : class
        {
            // The whole result is loaded and the first row taken, so the query's "order by"
            // decides which match comes back. No match gives null.
            return Find<T>(hql, parameters).FirstOrDefault();
        }

        private int Count(string hql, params object[] parameters)
        {
            // hql must start with "from ...". count(*) comes back as a long and is narrowed to
            // int.
            return (int)Find<long>("select count(*) " + hql, parameters)[0];
        }

        #region 实体卡

        /// <summary>
        /// 卡号：the code of the valid card of this level (cardType) on the entity card, or null.
        /// </summary>
        public object GetCradCode(string code, string cardType)
        {
            // When several valid cards of this level sit on the entity card, the one with the
            // lowest Id is returned.
            MemberCardInfo card = First<MemberCardInfo>(ValidCard + "and c.EntityCardCode = :entity and c.MemberCardTypeCode = :type order by c.Id", "entity", code, "type", cardType);
            return card == null ? null : card.Code;
        }

        public IList LoadMemberCardByEntityCard(string entityCardCode)
        {
            // Deleted cards are left out; state and expiry are not checked.
            return (IList)Find<MemberCardInfo>(Card + "and c.EntityCardCode = :entity order by c.Id", "entity", entityCardCode);
        }

        public IList LoadMemberCardByEntityCardForNoState(string entityCardCode, string shopCode)
        {
            // Requires CardState true but checks no expiry, and this overload also filters on
            // shop.
            return (IList)Find<MemberCardInfo>(Card + "and c.CardState = true and c.EntityCardCode = :entity and c.ShopCode = :shop order by c.Id", "entity", entityCardCode, "shop", shopCode);
        }

        public bool IsSameEntityCardCodeForMemberCard(string EntityCardCode, string shopCode)
        {
            // Every card that is not deleted counts here, whatever its state or expiry.
            return Count(Card + "and c.EntityCardCode = :entity and c.ShopCode = :shop", "entity", EntityCardCode, "shop", shopCode) > 0;
        }

        public bool IsSameEntityCardCodeForTimesCard(string EntityCardCode, string shopCode)
        {
            return Count(TimesCard + "and t.EntityCardCode = :entity and t.ShopCode = :shop", "entity", EntityCardCode, "shop", shopCode) > 0;
        }

        /// <summary>
        /// The history rows below belong to the members whose data carries the entity card.
        /// </summary>
        public IList LoadArrearageInfoByEntityCode(string entityCode, string shopCode)
        {
            // :shop is used twice, by the outer shop test and by the member subquery.
            return (IList)Find<ArrearageInfo>("from ArrearageInfo a where a.ShopCode = :shop and a.MemberCode in " + MembersOfEntityCard + " order by a.AddDate, a.Id", "entity", entityCode, "shop", shopCode);
        }

        public IList LoadChangeCardLogByEntityCode(string entityCode, string shopCode)
        {
            return (IList)Find<ChangeCardLog>("from ChangeCardLog a where a.ShopCode = :shop and a.MemberCode in " + MembersOfEntityCard + " order by a.AddDate, a.Id", "entity", entityCode, "shop", shopCode);
        }

        public IList LoadChangeMemberCardLevellogByEntityCode(string entityCode, string shopCode)
        {
            return (IList)Find<ChangeMemberCardLevelLog>("from ChangeMemberCardLevelLog a where a.ShopCode = :shop and a.MemberCode in " + MembersOfEntityCard + " order by a.AddDate, a.Id", "entity", entityCode, "shop", shopCode);
        }

        public IList LoadConsumptionInformationByCardCode(string entityCode, string shopCode)
        {
            return (IList)Find<ConsumptionInformation>("from ConsumptionInformation a where a.ShopCode = :shop and a.MemberCode in " + MembersOfEntityCard + " order by a.AddDate, a.Id", "entity", entityCode, "shop", shopCode);
        }

        public IList LoadLargessInfoByEntityCardCode(string entityCode, string shopCode)
        {
            // LargessInfo has no shop test of its own; the shop limits only the member subquery.
            return (IList)Find<LargessInfo>("from LargessInfo a where a.MemberCode in " + MembersOfEntityCard + " order by a.Id", "entity", entityCode, "shop", shopCode);
        }

        public IList LoadMemberTimesCardServiceMatterByEntityCardCode(string entityCode, string shopCode)
        {
            // Service rows store the entity card code themselves, so no member subquery is needed.
            return (IList)Find<MemberTimesCardServiceMatter>("from MemberTimesCardServiceMatter a where a.EntityCardCode = :entity and a.ShopCode = :shop order by a.ServiceTime, a.Id", "entity", entityCode, "shop", shopCode);
        }

        public IList LoadRefundmentByEntityCode(string entityCode, string shopCode)
        {
            return (IList)Find<Refundment>("from Refundment a where a.ShopCode = :shop and a.MemberCode in " + MembersOfEntityCard + " order by a.AddDate, a.Id", "entity", entityCode, "shop", shopCode);
        }

        /// <summary>
        /// 有效且未挂失：valid cards already opened (TransactCardDate reached) and not reported lost.
        /// </summary>
        public IList LoadMemberCardByEntityCardForValidCardForIsCardOutage(string entityCardCode)
        {
            // :now carries the current time, unlike :today. A card whose TransactCardDate falls
            // later today is left out until that moment. IsCardOutage true marks a card reported
            // lost.
            return (IList)Find<MemberCardInfo>(ValidCard + "and c.TransactCardDate <= :now and c.IsCardOutage = false and c.EntityCardCode = :entity order by c.Id", "now", DateTime.Now, "entity", entityCardCode);
        }

        /// <summary>
        /// 有效会员卡：valid cards already opened (TransactCardDate reached).
        /// </summary>
        public IList LoadMemberCardByEntityCardForValidCard(string entityCardCode)
        {
            // Same as the query above, without the lost-card test.
            return (IList)Find<MemberCardInfo>(ValidCard + "and c.TransactCardDate <= :now and c.EntityCardCode = :entity order by c.Id", "now", DateTime.Now, "entity", entityCardCode);
        }

        /// <summary>
        /// 有效会员卡，包含等着开卡的 (TransactCardDate still ahead).
        /// </summary>
        public IList LoadMemberCardByEntityCardForValidCard1(string entityCardCode)
        {
            // TransactCardDate is not tested, so cards whose opening date is still ahead are
            // included.
            return (IList)Find<MemberCardInfo>(ValidCard + "and c.EntityCardCode = :entity order by c.Id", "entity", entityCardCode);
        }

        /// <summary>
        /// 有效会员卡，不含储值卡：VIP and gift cards.
        /// </summary>
        public IList LoadMemberCardOnlyByEntityCardForValidCard(string entityCardCode)
        {
            // A card matches when it is a VIP card (ValidDateCard) or has one of the three gift
            // levels. Stored-value cards match neither.
            return (IList)Find<MemberCardInfo>(ValidCard + "and (c.ValidDateCard = true or c.MemberCardTypeCode in (:largess)) and c.EntityCardCode = :entity order by c.Id", "largess", LargessLevels, "entity", entityCardCode);
        }

        /// <summary>
        /// 有效会员卡，只含贵宾卡
        /// </summary>
        public IList LoadMemberCardOnlyByEntityCardForValidDateCard(string entityCardCode)
        {
            return (IList)Find<MemberCardInfo>(ValidCard + "and c.ValidDateCard = true and c.EntityCardCode = :entity order by c.Id", "entity", entityCardCode);
        }

        public IList LoadMemberCardByEntityCardForValidCardAndInvalidCard(string entityCardCode)
        {
            return LoadMemberCardByEntityCard(entityCardCode);
        }

        public IList LoadMemberCardByEntityCardForValidCardAndInvalidCardNotLargessCard(string entityCardCode, string shopCode)
        {
            // Built on Card rather than ValidCard, so expired cards and cards not in use are
            // included. Only the gift levels are excluded.
            return (IList)Find<MemberCardInfo>(Card + "and c.MemberCardTypeCode not in (:largess) and c.EntityCardCode = :entity and c.ShopCode = :shop order by c.Id", "largess", LargessLevels, "entity", entityCardCode, "shop", shopCode);
        }

        /// <summary>
        /// 含过期卡：cards in use, expired ones included.
        /// </summary>
        public IList LoadMemberCardByEntityCardForContainExpiredCard(string entityCardCode)
        {
            // Only deletion and CardState are tested, so expired cards remain.
            return (IList)Find<MemberCardInfo>(Card + "and c.CardState = true and c.EntityCardCode = :entity order by c.Id", "entity", entityCardCode);
        }

        /// <summary>
        /// 有余额的有效会员卡
        /// </summary>
        public IList LoadBalanceMemberCardByEntityCard(string entityCardCode)
        {
            // Only valid cards with a positive balance; a zero or negative balance is left out.
            return (IList)Find<MemberCardInfo>(ValidCard + "and c.CardBalance > 0 and c.EntityCardCode = :entity order by c.Id", "entity", entityCardCode);
        }

        public int GetMemberCardCountForIsCardOutage(string entityCardCode)
        {
            // Counts lost cards whatever their validity; deleted ones are excluded.
            return Count(Card + "and c.IsCardOutage = true and c.EntityCardCode = :entity", "entity", entityCardCode);
        }

        public int GetMemberCardCount(string entityCardCode)
        {
            return Count(ValidCard + "and c.EntityCardCode = :entity", "entity", entityCardCode);
        }

        public int GetMemberTimesCardCount(string entityCardCode)
        {
            return Count(ValidTimesCard + "and t.EntityCardCode = :entity", "entity", entityCardCode);
        }

        /// <summary>
        /// 有剩余次数的有效计次卡数量 (times on the card, or on one of its items)
        /// </summary>
        public int NewGetMemberTimesCardCount(string entityCardCode)
        {
            // A card counts when it has times left at card level, or when any of its live items
            // does. A multi-item card with AllTimes 0 is counted through its items.
            return Count(ValidTimesCard + "and t.EntityCardCode = :entity and (t.ResidualTimes > 0 or exists (from MemberTimesCardItem i where i.TimesCardCode = t.Code and i.ShopCode = t.ShopCode and i.DeleteState = false and i.ResidualTimes > 0))", "entity", entityCardCode);
        }

        /// <summary>
        /// 实体卡所属店铺 (from the member data carrying it), or null.
        /// </summary>
        public string GetShopCodeFromEntityCard(string entityCode)
        {
            // The member data with the lowest Id decides the shop. null when no member data
            // carries the entity card.
            return Find<string>("select d.ShopCode from MemberData d where d.EntityCardCode = :entity order by d.Id", "entity", entityCode).FirstOrDefault();
        }

        public MemberTimesCard LoadTimesCardByEntityCardAndCardCode(string entityCardCode, string cardCode)
        {
            return First<MemberTimesCard>(TimesCard + "and t.EntityCardCode = :entity and t.Code = :code order by t.Id", "entity", entityCardCode, "code", cardCode);
        }

        public MemberTimesCard LoadTimesCardByEntityCardAndCardCode(string entityCardCode, string cardCode, string shopCode)
        {
            // Same as the overload above, with the shop added to the match.
            return First<MemberTimesCard>(TimesCard + "and t.EntityCardCode = :entity and t.Code = :code and t.ShopCode = :shop order by t.Id", "entity", entityCardCode, "code", cardCode, "shop", shopCode);
        }

        public MemberCardInfo LoadMemberCardByEntityCardAndCardCode(string entityCardCode, string cardCode)
        {
            return First<MemberCardInfo>(Card + "and c.EntityCardCode = :entity and c.Code = :code order by c.Id", "entity", entityCardCode, "code", cardCode);
        }

        public MemberCardInfo LoadMemberCardByEntityCardAndCardCode(string entityCardCode, string cardCode, string shopCode)
        {
            return First<MemberCardInfo>(Card + "and c.EntityCardCode = :entity and c.Code = :code and c.ShopCode = :shop order by c.Id", "entity", entityCardCode, "code", cardCode, "shop", shopCode);
        }

        /// <summary>
        /// 持计次卡的会员 (by a times card on the entity card)
        /// </summary>
        public MemberInfo OnetimesInfo(string entitycardcode, string shopcode)
        {
            // Joins a member to a times card by member number and shop. The member of the card
            // with the lowest Id is returned, and a deleted member is never returned.
            return First<MemberInfo>("select m from MemberInfo m, MemberTimesCard t where m.MemberNum = t.MemberCode and m.ShopCode = t.ShopCode and m.DeleteState = false and t.DeleteState = false and t.EntityCardCode = :entity and t.ShopCode = :shop order by t.Id", "entity", entitycardcode, "shop", shopcode);
        }

        /// <summary>
        /// 持会员卡的会员 (by a member card on the entity card)
        /// </summary>
        public MemberInfo OneMemberInfo(string entitycardcode, string shopcode)
        {
            // Same join as OnetimesInfo, made through a member card instead of a times card.
            return First<MemberInfo>("select m from MemberInfo m, MemberCardInfo c where m.MemberNum = c.MemberCode and m.ShopCode = c.ShopCode and m.DeleteState = false and c.DeleteState = false and c.EntityCardCode = :entity and c.ShopCode = :shop order by c.Id", "entity", entitycardcode, "shop", shopcode);
        }

        #endregion

        #region 会员卡

        /// <summary>
        /// 会员的全部会员卡 (gift cards included)
        /// </summary>
        public IList<MemberCardInfo> GetMemberCards(string MemberCoe, string ShopCode)
        {
            // Only deletion is tested, so expired cards, unused cards and gift cards are all
            // included.
            return Find<MemberCardInfo>(Card + "and c.MemberCode = :member and c.ShopCode = :shop order by c.Id", "member", MemberCoe, "shop", ShopCode);
        }

        /// <summary>
        /// 初始化会员卡：the member data, the card and its gift cards in one transaction; a card
        /// without a code gets one from its Id (hyk00000, gift cards zs00000).
        /// </summary>
        public void InitMemberCard(MemberData memberData, MemberCardInfo memberCard, IList<MemberCardInfo> largessCardList)
        {
            // Member data is saved first, then the main card, then each gift card, all in one
            // Write call. A null gift list is treated as empty.
            Write(session =>
            {
                if (memberData != null)
                {
                    session.SaveOrUpdate(memberData);
                }
                SaveCard(session, memberCard, "hyk00000");
                foreach (MemberCardInfo card in largessCardList ?? new List<MemberCardInfo>())
                {
                    SaveCard(session, card, "zs00000");
                }
            });
        }

        /// <summary>
        /// A null card is skipped. The card is saved first, and its code is derived only when it
        /// arrived without one.
        /// </summary>
        private static void SaveCard(ISession session, MemberCardInfo card, string codeFormat)
        {
            if (card == null)
            {
                return;
            }
            session.SaveOrUpdate(card);
            if (string.IsNullOrEmpty(card.Code))
            {
                // The flush sends the pending insert before Id is read. The code is then set on
                // the entity the session already holds, so it is written at the session's next
                // flush.
                session.Flush();
                // A custom numeric format: the letters are copied as they are and the zeros pad
                // the Id. Id 42 gives "hyk00042". Id 123456 gives "hyk123456", since no digit is
                // dropped.
                card.Code = card.Id.ToString(codeFormat);
            }
        }

        /// <summary>
        /// 会员的有效会员卡 (gift cards left out)
        /// </summary>
        public IList<MemberCardInfo> LoadMemberCardListByMember(string memberCode, string shopCode)
        {
            // Valid cards of the member in this shop, with the three gift levels removed through
            // the "not in (:largess)" list.
            return Find<MemberCardInfo>(ValidCard + "and c.MemberCardTypeCode not in (:largess) and c.MemberCode = :member and c.ShopCode = :shop order by c.Id", "largess", LargessLevels, "member", memberCode, "shop", shopCode);
        }

        public IList<MemberCardInfo> LoadMemberCardListByMemberForValidAndInvalid(string memberCode, string shopCode)
        {
            // Same as LoadMemberCardListByMember, but built on Card, so expired and unused cards
            // are included.
            return Find<MemberCardInfo>(Card + "and c.MemberCardTypeCode not in (:largess) and c.MemberCode = :member and c.ShopCode = :shop order by c.Id", "largess", LargessLevels, "member", memberCode, "shop", shopCode);
        }

        /// <summary>
        /// 会员的有效会员卡，含赠送卡
        /// </summary>
        public IList<MemberCardInfo> LoadMemberCardListByMemberExistLargess(string memberCode, string shopCode)
        {
            return Find<MemberCardInfo>(ValidCard + "and c.MemberCode = :member and c.ShopCode = :shop order by c.Id", "member", memberCode, "shop", shopCode);
        }

        public MemberCardInfo LoadMemberCardFromShop(string code, string shopCode)
        {
            return First<MemberCardInfo>(Card + "and c.Code = :code and c.ShopCode = :shop order by c.Id", "code", code, "shop", shopCode);
        }

        /// <summary>
        /// 退款、作废单用：the card with this code, deleted or not (a live one first).
        /// </summary>
        public MemberCardInfo LoadMemberCardFromShopByBillCancellation(string code, string shopCode)
        {
            // Deleted cards are included. Sorting on DeleteState puts false before true, so a live
            // card with this code is preferred to a deleted one.
            return First<MemberCardInfo>("from MemberCardInfo c where c.Code = :code and c.ShopCode = :shop order by c.DeleteState, c.Id", "code", code, "shop", shopCode);
        }

        public MemberCardInfo LoadMemberCardFromShop(string code)
        {
            // Searches every shop; the first match by Id is returned.
            return First<MemberCardInfo>(Card + "and c.Code = :code order by c.Id", "code", code);
        }

        public MemberCardInfo LoadMemberCard(string memberCode, string cardCode, string shopCode)
        {
            return First<MemberCardInfo>(ValidCard + "and c.MemberCode = :member and c.Code = :code and c.ShopCode = :shop order by c.Id", "member", memberCode, "code", cardCode, "shop", shopCode);
        }

        /// <summary>
        /// Whatever the card's state or validity (deleted cards left out).
        /// </summary>
        public MemberCardInfo LoadMemberCardNoCardStateByCardCode(string memberCode, string cardCode, string shopCode)
        {
            return First<MemberCardInfo>(Card + "and c.MemberCode = :member and c.Code = :code and c.ShopCode = :shop order by c.Id", "member", memberCode, "code", cardCode, "shop", shopCode);
        }

        public MemberCardInfo LoadMemberCardNoCardStateByCardType(string memberCode, string cardTypeCode, string shopCode)
        {
            // State and expiry are ignored, so the oldest card of the level may be expired or not
            // in use.
            return First<MemberCardInfo>(Card + "and c.MemberCode = :member and c.MemberCardTypeCode = :type and c.ShopCode = :shop order by c.Id", "member", memberCode, "type", cardTypeCode, "shop", shopCode);
        }

        /// <summary>
        /// As LoadMemberCardNoCardStateByCardType, the newest card of that level not yet expired.
        /// </summary>
        public MemberCardInfo LoadMemberCardNoCardStateByCardTypeNew(string memberCode, string cardTypeCode, string shopCode)
        {
            // The expiry is checked but CardState is not. Id descending returns the newest card
            // that has not expired.
            return First<MemberCardInfo>(Card + "and c.NullificationDate >= :today and c.MemberCode = :member and c.MemberCardTypeCode = :type and c.ShopCode = :shop order by c.Id desc", "member", memberCode, "type", cardTypeCode, "shop", shopCode);
        }

        public MemberCardInfo LoadMemberCard(int id, string entityCardCode, string shopCode)
        {
            // Ids are bound as long (as in GetMemberCardInfoById and LoadTimesCard(int)), so the
            // int argument is widened first.
            return First<MemberCardInfo>(Card + "and c.Id = :id and c.EntityCardCode = :entity and c.ShopCode = :shop", "id", (long)id, "entity", entityCardCode, "shop", shopCode);
        }

        /// <summary>
        /// 赠送卡：999 buys both; 997 only goods, 998 only service items.
        /// </summary>
        public MemberCardInfo LoadLargessCard(string memberCode, string shopCode, bool buyGoods, bool buyUnit)
        {
            // Goods only gives 997 and service items only give 998. Both true or both false give
            // 999; for example, buyGoods true with buyUnit true gives 999.
            string level = buyGoods && !buyUnit ? "997" : buyUnit && !buyGoods ? "998" : "999";
            return First<MemberCardInfo>(Card + "and c.MemberCode = :member and c.ShopCode = :shop and c.MemberCardTypeCode = :type order by c.Id", "member", memberCode, "shop", shopCode, "type", level);
        }

        public IList<MemberCardInfo> LoadLargessCardList(string memberCode, string shopCode)
        {
            // Sorting the level code downward gives 999, then 998, then 997.
            return Find<MemberCardInfo>(Card + "and c.MemberCardTypeCode in (:largess) and c.MemberCode = :member and c.ShopCode = :shop order by c.MemberCardTypeCode desc, c.Id", "largess", LargessLevels, "member", memberCode, "shop", shopCode);
        }

        public MemberCardInfo LoadMemberCardByname(string memberCardName, string memberCode)
        {
            // Matched by the level's name and member only, across all shops.
            return First<MemberCardInfo>(Card + "and c.MemberCardTypeName = :name and c.MemberCode = :member order by c.Id", "name", memberCardName, "member", memberCode);
        }

        /// <summary>
        /// 未使用（无卡）的会员卡
        /// </summary>
        public IList<MemberCardInfo> GetMemberCardNoUse(string entityCardCode)
        {
            // CardState false is the "not in use" state; expiry is not checked.
            return Find<MemberCardInfo>(Card + "and c.CardState = false and c.EntityCardCode = :entity order by c.Id", "entity", entityCardCode);
        }

        /// <summary>
        /// 店铺的会员卡级别 (not deleted)
        /// </summary>
        public IList LoadAllMemberCard(string shopCode)
        {
            return (IList)Find<MemberCardLevelSetup>("from MemberCardLevelSetup l where l.DeleteState = false and l.ShopCode = :shop order by l.Code", "shop", shopCode);
        }

        /// <summary>
        /// 店铺的定制次卡方案 (not deleted)
        /// </summary>
        public IList GetCustomization(string shopCode)
        {
            return (IList)Find<CustomizationTimesCardInfo>("from CustomizationTimesCardInfo k where k.DeleteState = false and k.ShopCode = :shop order by k.Code", "shop", shopCode);
        }

        /// <summary>
        /// 会员的有效会员卡 (gift cards left out)
        /// </summary>
        public IList<MemberCardInfo> GetMemberHasCard(string memberCode, string shopCode)
        {
            // Same query as LoadMemberCardListByMember.
            return LoadMemberCardListByMember(memberCode, shopCode);
        }

        /// <summary>
        /// 会员最新的有效会员卡 of this level
        /// </summary>
        public MemberCardInfo getNewMemberCard(string memberCode, string CardTypeCode, string shopCode)
        {
            // Id descending returns the most recent valid card of the level.
            return First<MemberCardInfo>(ValidCard + "and c.MemberCode = :member and c.MemberCardTypeCode = :type and c.ShopCode = :shop order by c.Id desc", "member", memberCode, "type", CardTypeCode, "shop", shopCode);
        }

        public MemberCardInfo GetMemberCardInfoById(int id)
        {
            return First<MemberCardInfo>("from MemberCardInfo c where c.Id = :id", "id", (long)id);
        }

        /// <summary>
        /// 余额大于0的会员编码 (valid cards)
        /// </summary>
        public IList LoadMemberCodeForBalanceMoreThenZero(string shopCode)
        {
            // A member with several cards holding a balance appears once.
            return (IList)Find<string>("select distinct c.MemberCode " + ValidCard + "and c.CardBalance > 0 and c.ShopCode = :shop order by c.MemberCode", "shop", shopCode);
        }

        /// <summary>
        /// 有剩余次数的有效计次卡的会员编码
        /// </summary>
        public IList LoadMemberCodeForMemberHaveTimesCard(string shopCode)
        {
            // A member appears once even with several qualifying cards. Remaining times are
            // counted at card level or on any live item, as in NewGetMemberTimesCardCount.
            return (IList)Find<string>("select distinct t.MemberCode " + ValidTimesCard + "and t.ShopCode = :shop and (t.ResidualTimes > 0 or exists (from MemberTimesCardItem i where i.TimesCardCode = t.Code and i.ShopCode = t.ShopCode and i.DeleteState = false and i.ResidualTimes > 0)) order by t.MemberCode", "shop", shopCode);
        }

        /// <summary>
        /// 储值卡可否扣次：a valid card that holds stored times (SavingNum).
        /// </summary>
        public bool GetMemberUpCard(string memberCardCode)
        {
            // SavingNum must be above zero; the card is matched by code alone, in every shop.
            return Count(ValidCard + "and c.Code = :code and c.SavingNum > 0", "code", memberCardCode) > 0;
        }

        /// <summary>
        /// 会员卡是否可用 (valid)
        /// </summary>
        public bool GetMemberCardState(string memberCardCode)
        {
            return Count(ValidCard + "and c.Code = :code", "code", memberCardCode) > 0;
        }

        /// <summary>
        /// 会员卡是否被使用：a sale paid with it (not its own opening or a top-up).
        /// </summary>
        public bool CheckMemberCardUsed(string memberCardCode)
        {
            // Any line carrying this card code counts, except its own opening and top-ups, and the
            // lines may come from any shop.
            return Count("from ConsumptionInformation a where a.MemberCardCode = :code and a.ConsumptionType not in ('办会员卡', '充值')", "code", memberCardCode) > 0;
        }

        /// <summary>
        /// 会员卡是否被使用，包括储值：its top-ups count as use too.
        /// </summary>
        public bool CheckMemberCardUsedNew(string memberCardCode, string MemberCode)
        {
            // Only card openings (办会员卡) are excluded, so a top-up counts as use. The line must
            // also belong to this member.
            return Count("from ConsumptionInformation a where a.MemberCardCode = :code and a.MemberCode = :member and a.ConsumptionType <> '办会员卡'", "code", memberCardCode, "member", MemberCode) > 0;
        }

        #endregion

        #region 计次卡

        public IList<MemberTimesCard> LoadMemberTimesCardListByMember(string memberCode, string shopCode)
        {
            // Only valid times cards of the member in this shop, oldest first.
            return Find<MemberTimesCard>(ValidTimesCard + "and t.MemberCode = :member and t.ShopCode = :shop order by t.Id", "member", memberCode, "shop", shopCode);
        }

        public IList<MemberTimesCard> LoadMemberTimesCardListByMemberForValidAndInvalid(string memberCode, string shopCode)
        {
            // Same as the method above, but built on TimesCard, so expired cards and cards not in
            // use are included.
            return Find<MemberTimesCard>(TimesCard + "and t.MemberCode = :member and t.ShopCode = :shop order by t.Id", "member", memberCode, "shop", shopCode);
        }

        /// <summary>
        /// 按卡类型：CarTypeCodeList is an SQL list of codes ('a','b'), read as values.
        /// </summary>
        public IList<MemberTimesCard> LoadMemberTimesCardListByCardTypeCode(string CarTypeCodeList, string shopCode)
        {
            // "'a','b''c'" becomes the codes a and b'c, bound as a list parameter rather than
            // spliced into the text. A null or empty argument yields one empty code, which can
            // only match a card whose type code is empty.
            List<string> codes = (CarTypeCodeList ?? "").Split(',').Select(UnquoteSql).ToList();
            return Find<MemberTimesCard>(TimesCard + "and t.CardTypeCode in (:types) and t.ShopCode = :shop order by t.Id", "types", codes, "shop", shopCode);
        }

        private static string UnquoteSql(string item)
        {
            item = item.Trim();
            // The length check keeps a lone "'" from being cut to a negative length. An item
            // without surrounding quotes is used as it is, after trimming.
            if (item.Length >= 2 && item.StartsWith("'") && item.EndsWith("'"))
            {
                // A doubled quote inside the quotes becomes a single quote, as in an SQL string
                // literal.
                item = item.Substring(1, item.Length - 2).Replace("''", "'");
            }
            return item;
        }

        public IList<MemberTimesCard> LoadMemberTimesCardListCode(string Code, string shopCode)
        {
            // Not deleted, matched by code and shop; state and expiry are not checked.
            return Find<MemberTimesCard>(TimesCard + "and t.Code = :code and t.ShopCode = :shop order by t.Id", "code", Code, "shop", shopCode);
        }

        public IList LoadTimesCardByEntityCard(string entityCardCode)
        {
            // Only valid times cards on the entity card, in any shop.
            return (IList)Find<MemberTimesCard>(ValidTimesCard + "and t.EntityCardCode = :entity order by t.Id", "entity", entityCardCode);
        }

        public IList<MemberTimesCard> LoadTimesCardByEntityCardAll(string entityCardCode)
        {
            return Find<MemberTimesCard>(TimesCard + "and t.EntityCardCode = :entity order by t.Id", "entity", entityCardCode);
        }

        /// <summary>
        /// 有剩余次数的多项目计次卡 (counts kept on the items, AllTimes 0)
        /// </summary>
        public IList LoadTimesCardForMultiUnitCard(string entityCode)
        {
            // The one-argument overload passes null as the shop.
            return LoadTimesCardForMultiUnitCard(entityCode, null);
        }

        public IList LoadTimesCardForMultiUnitCard(string entityCode, string shopCode)
        {
            // A card matches when AllTimes is 0, it is valid, and at least one live item still has
            // times left. The shop test is an optional And.
            HqlFilter filter = new HqlFilter(ValidTimesCard + "and t.AllTimes = 0 and t.EntityCardCode = :entity and exists (from MemberTimesCardItem i where i.TimesCardCode = t.Code and i.ShopCode = t.ShopCode and i.DeleteState = false and i.ResidualTimes > 0)", "entity", entityCode)
                .And("t.ShopCode = :shop", "shop", shopCode);
            return (IList)Find<MemberTimesCard>(filter.Text("order by t.Id"), filter.Args);
        }

        public IList<MemberTimesCard> LoadTimesCardByCardTypeCode(string cardTypeCode)
        {
            // Every shop, deleted cards excluded.
            return Find<MemberTimesCard>(TimesCard + "and t.CardTypeCode = :type order by t.Id", "type", cardTypeCode);
        }

        public MemberTimesCard LoadTimesCard(string code, string shopCode)
        {
            return First<MemberTimesCard>(TimesCard + "and t.Code = :code and t.ShopCode = :shop order by t.Id", "code", code, "shop", shopCode);
        }

        public MemberTimesCard LoadTimesCard(int id)
        {
            // Looks up by Id alone, so a deleted card is also returned.
            return First<MemberTimesCard>("from MemberTimesCard t where t.Id = :id", "id", (long)id);
        }

        public IList<MemberTimesCard> LoadTimesCardByConsumptionCodelist(string consumptionCode)
        {
            // Cards opened by the given ticket; one ticket may open several.
            return Find<MemberTimesCard>(TimesCard + "and t.ConsumptionCode = :ticket order by t.Id", "ticket", consumptionCode);
        }

        public MemberTimesCard LoadTimesCardByConsumptionCode(string consumptionCode)
        {
            // When the ticket opened several cards, only the oldest is returned.
            return LoadTimesCardByConsumptionCodelist(consumptionCode).FirstOrDefault();
        }

        /// <summary>
        /// 按卡名和会员手机号找有效计次卡
        /// </summary>
        public MemberTimesCard LoadTimesCardByName(string timesCardName, string mobile)
        {
            // The member is found by mobile through a join on member number and shop. The card
            // must be valid and carry this type name, and the oldest such card is returned.
            return First<MemberTimesCard>("select t from MemberTimesCard t, MemberInfo m where m.MemberNum = t.MemberCode and m.ShopCode = t.ShopCode and m.DeleteState = false and m.Mobile = :mobile and t.CardTypeName = :name and t.DeleteState = false and t.CardState = true and t.EndDate >= :today order by t.Id", "mobile", mobile, "name", timesCardName);
        }

        /// <summary>
        /// 会员的第一张有效计次卡
        /// </summary>
        public MemberTimesCard OneMember(string code)
        {
            return First<MemberTimesCard>(ValidTimesCard + "and t.MemberCode = :member order by t.Id", "member", code);
        }

        public MemberTimesCard OneMember(string code, string shopcode)
        {
            // Same as the overload above, limited to one shop.
            return First<MemberTimesCard>(ValidTimesCard + "and t.MemberCode = :member and t.ShopCode = :shop order by t.Id", "member", code, "shop", shopcode);
        }

        /// <summary>
        /// 检查计次卡是否可用：the card with this code if it is valid, else null.
        /// </summary>
        public MemberTimesCard CheckTimesCard(string code, string shopCode)
        {
            return First<MemberTimesCard>(ValidTimesCard + "and t.Code = :code and t.ShopCode = :shop order by t.Id", "code", code, "shop", shopCode);
        }

        /// <summary>
        /// The card with this code whatever its state (a live one first), for earlier services.
        /// </summary>
        public MemberTimesCard CheckTimesCard1(string code, string shopCode)
        {
            // Deleted cards are included; DeleteState ordering prefers a live card with the code.
            return First<MemberTimesCard>("from MemberTimesCard t where t.Code = :code and t.ShopCode = :shop order by t.DeleteState, t.Id", "code", code, "shop", shopCode);
        }

        /// <summary>
        /// 计次卡当天的变更记录 (adddate: the day)
        /// </summary>
        public TimesCardChangeInfo CheckTimesCardChange(string code, string shopCode, string adddate)
        {
            // DateTime.Parse reads adddate in the current culture and throws FormatException for
            // text it cannot read. The time part is dropped, so any time on the day selects that
            // whole day.
            DateTime day = DateTime.Parse(adddate).Date;
            // The earliest change of that day is returned, or null when there is none.
            return First<TimesCardChangeInfo>("from TimesCardChangeInfo x where x.TimesCardCode = :code and x.ShopCode = :shop and x.AddDate >= :day and x.AddDate < :next order by x.Id", "code", code, "shop", shopCode, "day", day, "next", day.AddDays(1));
        }

        /// <summary>
        /// 计次卡是否被使用：a service taken on it.
        /// </summary>
        public bool CheckMemberTimesCardUsed(string memberTimesCardCode)
        {
            // Rows whose TicketNum ends in "-" are not counted. Services from any shop count.
            return Count("from MemberTimesCardServiceMatter m where m.TimesCardCode = :code and m.TicketNum not like '%-'", "code", memberTimesCardCode) > 0;
        }

        #endregion

        #region 计次卡项目

        public IList<MemberTimesCardItem> LoadMemberTimesCardItemListByMember(string memberCode, string shopCode)
        {
            // Items of the member's valid cards in this shop. Deleted items and deleted cards are
            // excluded by the join.
            return Find<MemberTimesCardItem>(ItemOfValidCard + "and t.MemberCode = :member and t.ShopCode = :shop order by i.Id", "member", memberCode, "shop", shopCode);
        }

        public IList<MemberTimesCardItem> LoadMemberTimesCardItemListByEntityCardCode(string entitycardcode, string scode)
        {
            // Same as the method above, selected by entity card instead of member.
            return Find<MemberTimesCardItem>(ItemOfValidCard + "and t.EntityCardCode = :entity and t.ShopCode = :shop order by i.Id", "entity", entitycardcode, "shop", scode);
        }

        /// <summary>
        /// 计次卡的项目
        /// </summary>
        public IList LoadTimesCardMatter(string timeCardCode, string shopCode)
        {
            return (IList)GetMemberTimesCardItemByCardCode(timeCardCode, shopCode);
        }

        public MemberTimesCardItem LoadTimesCardMatter(long id)
        {
            // Looks up by Id alone; deleted items are included.
            return First<MemberTimesCardItem>("from MemberTimesCardItem i where i.Id = :id", "id", id);
        }

        public IList<MemberTimesCardItem> LoadTimesCardMatterByConsumptionCode(string consumptionCode)
        {
            // Live items written under this ticket code, in any shop.
            return Find<MemberTimesCardItem>("from MemberTimesCardItem i where i.DeleteState = false and i.ConsumptionCode = :ticket order by i.Id", "ticket", consumptionCode);
        }

        public IList LoadTimesCardItemListByConsumptionCode(string consumptionCode, string shopcode)
        {
            return (IList)Find<MemberTimesCardItem>("from MemberTimesCardItem i where i.DeleteState = false and i.ConsumptionCode = :ticket and i.ShopCode = :shop order by i.Id", "ticket", consumptionCode, "shop", shopcode);
        }

        /// <summary>
        /// 实体卡有效计次卡的项目
        /// </summary>
        public IList LoadTimesCardMatterByEntityCode(string entityCode)
        {
            // Items of valid cards, including those with no times left; every shop.
            return (IList)Find<MemberTimesCardItem>(ItemOfValidCard + "and t.EntityCardCode = :entity order by i.Id", "entity", entityCode);
        }

        /// <summary>
        /// 实体卡有效计次卡中还有剩余次数的项目
        /// </summary>
        public IList LoadTimesCardMatterByEntityCodeForHaveResidualTimes(string entityCode)
        {
            return LoadTimesCardMatterByEntityCodeForHaveResidualTimes(entityCode, null);
        }

        public IList LoadTimesCardMatterByEntityCodeForHaveResidualTimes(string entityCode, string shopCode)
        {
            // Adds "i.ResidualTimes > 0" to the items of valid cards; the shop is an optional And.
            HqlFilter filter = new HqlFilter(ItemOfValidCard + "and i.ResidualTimes > 0 and t.EntityCardCode = :entity", "entity", entityCode)
                .And("t.ShopCode = :shop", "shop", shopCode);
            return (IList)Find<MemberTimesCardItem>(filter.Text("order by i.Id"), filter.Args);
        }

        /// <summary>
        /// 实体卡有效计次卡的项目，剩余次数为0的也在内
        /// </summary>
        public IList LoadTimesCardMatterContainesZeroResidualTimesByEntityCode(string entityCode)
        {
            // Same query as LoadTimesCardMatterByEntityCode, which already keeps items with zero
            // times.
            return LoadTimesCardMatterByEntityCode(entityCode);
        }

        /// <summary>
        /// 实体卡全部计次卡（有效、无效）的项目
        /// </summary>
        public IList LoadTimesCardMatterByEntityCodeForAll(string entityCode)
        {
            // Built on ItemOfCard, so items of expired cards and of cards not in use are included.
            return (IList)Find<MemberTimesCardItem>(ItemOfCard + "and t.EntityCardCode = :entity order by i.Id", "entity", entityCode);
        }

        public IList<MemberTimesCardItem> LoadTimesCardItemByCardTypeCode(string cardTypeCode)
        {
            // Matched on the item's card type in every shop, whatever the state of its card.
            return Find<MemberTimesCardItem>("from MemberTimesCardItem i where i.DeleteState = false and i.CardTypeCode = :type order by i.Id", "type", cardTypeCode);
        }

        public IList<MemberTimesCardItem> LoadTimesCardMatterByUnit(string unitTypeCode)
        {
            // Matched on the item's UnitTypeCode in every shop, whatever the state of its card.
            return Find<MemberTimesCardItem>("from MemberTimesCardItem i where i.DeleteState = false and i.UnitTypeCode = :unit order by i.Id", "unit", unitTypeCode);
        }

        public IList<MemberTimesCardItem> GetMemberTimesCardItemByCardCode(string code, string shopCode)
        {
            // Live items of the card in this shop; the card's own state is not checked.
            return Find<MemberTimesCardItem>("from MemberTimesCardItem i where i.DeleteState = false and i.TimesCardCode = :code and i.ShopCode = :shop order by i.Id", "code", code, "shop", shopCode);
        }

        public MemberTimesCardItem GetMemberTimesCardItemByCardCode(string timesCardCode, string unitCode, string shopCode)
        {
            // The first live item of the card for this unit, or null when the card has none.
            return First<MemberTimesCardItem>("from MemberTimesCardItem i where i.DeleteState = false and i.TimesCardCode = :code and i.UnitTypeCode = :unit and i.ShopCode = :shop order by i.Id", "code", timesCardCode, "unit", unitCode, "shop", shopCode);
        }

        public MemberTimesCardItem GetMemberTimesCardItemByUnitname(string timesCardCode, string unitname, string shopCode)
        {
            // Same as the method above, matched on the unit's name instead of its code.
            return First<MemberTimesCardItem>("from MemberTimesCardItem i where i.DeleteState = false and i.TimesCardCode = :code and i.UnitTypeName = :unit and i.ShopCode = :shop order by i.Id", "code", timesCardCode, "unit", unitname, "shop", shopCode);
        }

        /// <summary>
        /// 计次卡项目总余值：the items' BalanceValue summed.
        /// </summary>
        public decimal MemberTimesCardMultiItemTotal(string memberTimesCardCode, string ShopCode)
        {
            // The items are loaded and summed in memory. A card with no live items sums to 0.
            return GetMemberTimesCardItemByCardCode(memberTimesCardCode, ShopCode).Sum(i => i.BalanceValue);
        }

        /// <summary>
        /// 多消费单元计次卡：a card with more than one item.
        /// </summary>
        public bool IfMemberTimesCardMulti(string memberTimesCardCode, string shopCode)
        {
            // Counts the live items, so one item, or none, gives false.
            return GetMemberTimesCardItemByCardCode(memberTimesCardCode, shopCode).Count > 1;
        }

        /// <summary>
        /// 会员计次卡项目 taken on the machine (Source)
        /// </summary>
        public IList<MemberTimesCardItem> GetMemberTimesCardItemBySource(string source, string memberCode)
        {
            // Matched on the member code stored on the item, not through the card.
            return Find<MemberTimesCardItem>("from MemberTimesCardItem i where i.DeleteState = false and i.Source = :source and i.MemberCode = :member order by i.Id", "source", source, "member", memberCode);
        }

        public IList<MemberTimesCardItem> GetMemberTimesCardItemBySource(string memberCode)
        {
            return Find<MemberTimesCardItem>("from MemberTimesCardItem i where i.DeleteState = false and i.MemberCode = :member order by i.Id", "member", memberCode);
        }

        /// <summary>
        /// 实体卡有效计次卡的项目，as display rows.
        /// </summary>
        public IList<LoadAllTimesCard> LoadAllTimesCardInfo(string EntityCardCode)
        {
            // Columns come in fixed order: card code, card name, item name, end date, all times,
            // remaining times. The join has no shop test, so every shop is included, and cards
            // must be valid.
            return Find<object[]>("select t.Code, t.CardTypeName, i.UnitTypeName, t.EndDate, i.AllTimes, i.ResidualTimes " + ItemJoin + "and t.CardState = true and t.EndDate >= :today " + "and t.EntityCardCode = :entity order by t.Id, i.Id", "entity", EntityCardCode)
                .Select(r => new LoadAllTimesCard
                {
                    CardType = (string)r[0],
                    CardTypeName = (string)r[1],
                    UnitTypeName = (string)r[2],
                    EndDate = ((DateTime)r[3]).Year >= 9998 ? "无限制" : ((DateTime)r[3]).ToString("yyyy-MM-dd"),
                    AllTimes = Convert.ToInt64(r[4]) > 99999 ? "无限制" : r[4].ToString(),
                    ResidualTimes = Convert.ToInt64(r[5]) > 99999 ? "无限制" : r[5].ToString()
                }).ToList();
        }

        /// <summary>
        /// The item names and their remaining times, in two new lists.
        /// </summary>
        public void LoadAllTimesUnitTypeNames(string EntityCardCode, ref ArrayList alUnitTypeNames, ref ArrayList alResidualtimes)
        {
            // Fresh lists replace whatever the caller passed, and the two lists line up by index.
            alUnitTypeNames = new ArrayList();
            alResidualtimes = new ArrayList();
            // Only items of valid cards are listed, including those with no times left.
            foreach (MemberTimesCardItem item in LoadTimesCardMatterByEntityCode(EntityCardCode))
            {
                alUnitTypeNames.Add(item.UnitTypeName);
                alResidualtimes.Add(item.ResidualTimes);
            }
        }

        /// <summary>
        /// 建立或重建计次卡：in one transaction the card is saved (a new one gets the code
        /// ck00000 from its Id), its items are written with the card's code and the money value
        /// the caller's rule gives each, updateList is updated, the items of deleteList (Ids)
        /// are deleted and the logs inserted. Returns the card's code. iCount is not needed to
        /// store the card.
        /// </summary>
        public string CreatTimesCard(MemberTimesCard timesCard, IList updateList, IList<long> deleteList, IList<CardModifiedLog> logList, IList<MemberTimesCardItem> timesCardItem, GetTimesCardItemBalanceValueHandle getTimesCardItemBalanceValue, int iCount)
        {
            // The order matters: the card is saved and given its code first, because each item
            // takes the card's code. Merged updates, the bulk delete and the logs follow, all
            // within one Write call.
            Write(session =>
            {
                session.SaveOrUpdate(timesCard);
                if (string.IsNullOrEmpty(timesCard.Code))
                {
                    // Flushed first so that Id is read after the insert has gone out. A card with
                    // Id 7 becomes "ck00007". The code is then set on the entity the session
                    // holds.
                    session.Flush();
                    timesCard.Code = timesCard.Id.ToString("ck00000");
                }
                foreach (MemberTimesCardItem item in timesCardItem ?? new List<MemberTimesCardItem>())
                {
                    // The card's code is written onto every item, including items that carried a
                    // different code before.
                    item.TimesCardCode = timesCard.Code;
                    if (getTimesCardItemBalanceValue != null)
                    {
                        // Without a handler, each item keeps the BalanceValue it already had.
                        item.BalanceValue = getTimesCardItemBalanceValue(item);
                    }
                    session.SaveOrUpdate(item);
                }
                foreach (object target in updateList ?? new ArrayList())
                {
                    // Merge copies each object's state onto the session's instance, so updateList
                    // may hold objects loaded by another session.
                    session.Merge(target);
                }
                // An empty or null list skips the delete, so no "in ()" with no values is sent.
                if (deleteList != null && deleteList.Count > 0)
                {
                    // A bulk HQL delete goes straight to the database by Id and runs at once
                    // inside the transaction, without loading the items.
                    session.CreateQuery("delete from MemberTimesCardItem where Id in (:ids)").SetParameterList("ids", deleteList).ExecuteUpdate();
                }
                foreach (CardModifiedLog log in logList ?? new List<CardModifiedLog>())
                {
                    session.Save(log);
                }
            });
            // The code comes back from the card object; for a new card it is the code assigned
            // above.
            return timesCard.Code;
        }

        public IList<MemberTimesCardServiceMatter> LoadTimesCardServiceListNew(string memberNum, string timesCardCode, string shopCode)
        {
            // Services of the member on this card in the shop, in time order.
            return Find<MemberTimesCardServiceMatter>("from MemberTimesCardServiceMatter m where m.MemberNum = :member and m.TimesCardCode = :code and m.ShopCode = :shop order by m.ServiceTime, m.Id", "member", memberNum, "code", timesCardCode, "shop", shopCode);
        }

        /// <summary>
        /// 计次卡的服务记录
        /// </summary>
        public IList<MemberTimesCardServiceMatter> GetMemberTimesCardServiceMatter(string code)
        {
            // Matched on card code alone, across shops and including "-" tickets.
            return Find<MemberTimesCardServiceMatter>("from MemberTimesCardServiceMatter m where m.TimesCardCode = :code order by m.ServiceTime, m.Id", "code", code);
        }

        #endregion

        #region 报表

        /// <summary>
        /// Service rows of one shop on one day. Rows with an empty card code are dropped, and so
        /// are rows whose TicketNum ends in "-".
        /// </summary>
        private const string ServiceOfDay = "from MemberTimesCardServiceMatter m where m.ShopCode = :shop and m.ServiceTime >= :day and m.ServiceTime < :next and m.TimesCardCode <> '' and m.TicketNum not like '%-' ";
        /// <summary>
        /// The set of goods codes of the same shop. A service whose UnitCode is in it is a box
        /// item.
        /// </summary>
        private const string BoxUnit = "in (select g.Code from GoodsInfo g where g.ShopCode = m.ShopCode)";

        private IList<MemberTimesCardServiceMatter> ServicesOfDay(DateTime date, string shopCode, string condition)
        {
            // The day runs from date's midnight to the next midnight.
            return Find<MemberTimesCardServiceMatter>(ServiceOfDay + condition + " order by m.ServiceTime, m.Id", "shop", shopCode, "day", date.Date, "next", date.Date.AddDays(1));
        }

        /// <summary>
        /// 某天计次卡项目消费记录 (service items; box goods are GetBoxItem's)
        /// </summary>
        public IList GetTimesCardItem(DateTime date, string shopCode)
        {
            // The same services as GetBoxItem's query, with the box set negated, so the two lists
            // split the day between them.
            return (IList)ServicesOfDay(date, shopCode, "and m.UnitCode not " + BoxUnit);
        }

        /// <summary>
        /// 某天套盒项目消费记录 (services whose unit is a goods item)
        /// </summary>
        public IList GetBoxItem(DateTime date, string shopCode)
        {
            return (IList)ServicesOfDay(date, shopCode, "and m.UnitCode " + BoxUnit);
        }

        public IList GetTimesCardInfo(DateTime date, string shopCode)
        {
            return GetTimesCardInfo(date, shopCode, null);
        }

        /// <summary>
        /// 某天计次卡消费，one row per card: [card code, card name, services, their price total];
        /// depart limits it to card types of that department.
        /// </summary>
        public IList GetTimesCardInfo(DateTime date, string shopCode, string depart)
        {
            // The join takes the card name from the card. The department, when given, must be the
            // UnitTypeCode of the card's type in the same shop.
            HqlFilter filter = new HqlFilter("select m.TimesCardCode, t.CardTypeName, count(m.Id), sum(m.Price) from MemberTimesCardServiceMatter m, MemberTimesCard t where t.Code = m.TimesCardCode and t.ShopCode = m.ShopCode and m.ShopCode = :shop and m.ServiceTime >= :day and m.ServiceTime < :next and m.TicketNum not like '%-'", "shop", shopCode, "day", date.Date, "next", date.Date.AddDays(1))
                .And("t.CardTypeCode in (select k.Code from CustomizationTimesCardInfo k where k.ShopCode = t.ShopCode and k.UnitTypeCode = :depart)", "depart", depart);
            // One row per card code and name; count(m.Id) counts services and sum(m.Price) totals
            // them.
            return (IList)Find<object[]>(filter.Text("group by m.TimesCardCode, t.CardTypeName order by m.TimesCardCode"), filter.Args);
        }

        /// <summary>
        /// 某天计次卡总余值与本日消费, one row per valid card of the shop: [card code, card name,
        /// residual times, balance value, services that day].
        /// </summary>
        public IList GetTimesCardResidualTimes(DateTime date, string shopCode)
        {
            // The day's service counts per card are loaded first, keyed by card code. Group by
            // makes each key unique, so ToDictionary does not meet a duplicate.
            Dictionary<string, long> used = Find<object[]>("select m.TimesCardCode, count(m.Id) " + ServiceOfDay + "group by m.TimesCardCode", "shop", shopCode, "day", date.Date, "next", date.Date.AddDays(1))
                .ToDictionary(r => (string)r[0], r => Convert.ToInt64(r[1]));
            IList rows = new ArrayList();
            // Cards are tested valid against today's date, not against the report's date.
            foreach (MemberTimesCard card in Find<MemberTimesCard>(ValidTimesCard + "and t.ShopCode = :shop order by t.Code", "shop", shopCode))
            {
                long count;
                // A card with no service that day is not in the dictionary, so TryGetValue leaves
                // count at 0.
                used.TryGetValue(card.Code, out count);
                rows.Add(new object[] { card.Code, card.CardTypeName, card.ResidualTimes, card.BalanceValue, count });
            }
            return rows;
        }

        /// <summary>
        /// 店铺的定制次卡类型 (not deleted); depart limits them to that department.
        /// </summary>
        public IList<CustomizationTimesCardInfo> GetSpecialTimesCard(string shopCode)
        {
            return GetSpecialTimesCard(shopCode, null);
        }

        public IList<CustomizationTimesCardInfo> GetSpecialTimesCard(string shopCode, string depart)
        {
            HqlFilter filter = new HqlFilter("from CustomizationTimesCardInfo k where k.DeleteState = false and k.ShopCode = :shop", "shop", shopCode)
                .And("k.UnitTypeCode = :depart", "depart", depart);
            return Find<CustomizationTimesCardInfo>(filter.Text("order by k.Code"), filter.Args);
        }

        /// <summary>
        /// 某天办的会员卡
        /// </summary>
        public IList<MemberCardInfo> GetMemberCardByDate(DateTime date, string shopCode)
        {
            return NewGetMemberCardByDate(date, shopCode, null, null);
        }

        /// <summary>
        /// 某天办的会员卡 of this level (cardtype) and department (in the level's departments).
        /// </summary>
        public IList<MemberCardInfo> NewGetMemberCardByDate(DateTime date, string shopCode, string cardtype, string department)
        {
            // One shop and one calendar day of AddDate. The level filter is an optional And; the
            // department is matched through the level's DepartmentForCardCode with AndLike.
            HqlFilter filter = new HqlFilter(Card + "and c.ShopCode = :shop and c.AddDate >= :day and c.AddDate < :next", "shop", shopCode, "day", date.Date, "next", date.Date.AddDays(1))
                .And("c.MemberCardTypeCode = :type", "type", cardtype)
                .AndLike("c.MemberCardTypeCode in (select l.Code from MemberCardLevelSetup l where l.ShopCode = c.ShopCode and l.DeleteState = false and l.DepartmentForCardCode like :department)", "department", department);
            return Find<MemberCardInfo>(filter.Text("order by c.Id"), filter.Args);
        }

        /// <summary>
        /// 某时期的退款 (whole days)
        /// </summary>
        public IList<Refundment> GetRefundment(DateTime start, DateTime end, string shopCode)
        {
            // A refund counts when its AddDate falls in the half-open range from start's midnight
            // to the midnight after end.
            return Find<Refundment>("from Refundment r where r.ShopCode = :shop and r.AddDate >= :start and r.AddDate < :end order by r.AddDate, r.Id", "shop", shopCode, "start", start.Date, "end", end.Date.AddDays(1));
        }

        /// <summary>
        /// 换卡等记录：TimesCardChangeInfo of the member's cards (all members when empty) in whole
        /// days; departmentcode limits it to card types of those departments (comma list).
        /// </summary>
        public IList SearchTimesCardChangeInfo(string memberCode, DateTime startDate, DateTime endDate, string shopCode)
        {
            return NewSearchTimesCardChangeInfo(memberCode, startDate, endDate, shopCode, null);
        }

        public IList NewSearchTimesCardChangeInfo(string memberCode, DateTime startDate, DateTime endDate, string shopCode, string departmentcode)
        {
            // The department text is split on commas and trimmed into a list. Empty or null gives
            // null, passed to And like the other absent filters.
            HqlFilter filter = new HqlFilter("select x from TimesCardChangeInfo x, MemberTimesCard t where t.Code = x.TimesCardCode and t.ShopCode = x.ShopCode and x.ShopCode = :shop and x.AddDate >= :start and x.AddDate < :end", "shop", shopCode, "start", startDate.Date, "end", endDate.Date.AddDays(1))
                .And("t.MemberCode = :member", "member", memberCode)
                .And("t.CardTypeCode in (select k.Code from CustomizationTimesCardInfo k where k.ShopCode = t.ShopCode and k.UnitTypeCode in (:departments))", "departments", string.IsNullOrEmpty(departmentcode) ? null : departmentcode.Split(',').Select(d => d.Trim()).ToList());
            return (IList)Find<TimesCardChangeInfo>(filter.Text("order by x.AddDate, x.Id"), filter.Args);
        }

        public void SaveChangeOpenCardDateLog(CardModifiedLog log)
        {
            // Inherited Save; logs the card's opening-date change.
            Save(log);
        }

        #endregion

        #region 退款、作废检查

        /// <summary>
        /// 计次卡是否已有消费 (services in this shop)
        /// </summary>
        public bool GetTimesCardServiceMatter(string cardCode, string shopCode)
        {
            // Counts every service row of the card in the shop, including "-" tickets.
            return Count("from MemberTimesCardServiceMatter m where m.TimesCardCode = :code and m.ShopCode = :shop", "code", cardCode, "shop", shopCode) > 0;
        }

        /// <summary>
        /// 该单办的套盒卡是否已有消费
        /// </summary>
        public bool GetBoxServiceMatter(string consumptionCode, string shopCode)
        {
            // Looks for services on any card that this ticket opened in the shop.
            return Count("from MemberTimesCardServiceMatter m where m.ShopCode = :shop and m.TimesCardCode in (select t.Code from MemberTimesCard t where t.ConsumptionCode = :ticket and t.ShopCode = :shop)", "ticket", consumptionCode, "shop", shopCode) > 0;
        }

        /// <summary>
        /// 卡的退款次数
        /// </summary>
        public int GetMemberCardRefundment(string cardCode, string shopCode)
        {
            // Refund rows for the card code in the shop.
            return Count("from Refundment r where r.CardCode = :code and r.ShopCode = :shop", "code", cardCode, "shop", shopCode);
        }

        /// <summary>
        /// 卡最后一次充值之后的退款次数 (all of them when it was never topped up)
        /// </summary>
        public int GetRefundmentAfterFillCard(string cardCode, string shopCode)
        {
            // The newest top-up's AddDate, or DateTime.MinValue when the card was never topped up.
            // All top-up rows are loaded to take the first.
            DateTime lastFill = Find<ConsumptionInformation>("from ConsumptionInformation a where a.MemberCardCode = :code and a.ShopCode = :shop and a.ConsumptionType = '充值' order by a.AddDate desc", "code", cardCode, "shop", shopCode)
                .Select(a => a.AddDate).DefaultIfEmpty(DateTime.MinValue).First();
            // The test is strictly later, so a refund dated the same instant as the top-up is not
            // counted. Against MinValue, every refund counts.
            return Count("from Refundment r where r.CardCode = :code and r.ShopCode = :shop and r.AddDate > :fill", "code", cardCode, "shop", shopCode, "fill", lastFill);
        }

        /// <summary>
        /// 该单之后的充值：top-ups of the stored-value card made after the bill; none means the bill
        /// is the newest.
        /// </summary>
        public IList GetDisConsumptionAfterFillCard(string consumptionCode, string memberCardCode, string shopCode)
        {
            // Compared with the newest AddDate among the bill's own lines; the bill's own rows are
            // excluded by code. An unknown bill code makes max() null, which matches no row.
            return (IList)Find<ConsumptionInformation>("from ConsumptionInformation a where a.MemberCardCode = :card and a.ShopCode = :shop and a.ConsumptionType = '充值' and a.ConsumptionCode <> :ticket and a.AddDate > (select max(b.AddDate) from ConsumptionInformation b where b.ConsumptionCode = :ticket and b.ShopCode = :shop) order by a.AddDate", "card", memberCardCode, "shop", shopCode, "ticket", consumptionCode);
        }

        /// <summary>
        /// 该计次单之后的充次：later bills on the same times card.
        /// </summary>
        public IList GetConsumptionAfterFillCard(string consumptionCode, string memberCardCode, string shopCode)
        {
            // A times card's lines carry its code as ConsumeGoodsCode. Lines of any type after the
            // bill count.
            return (IList)Find<ConsumptionInformation>("from ConsumptionInformation a where a.ConsumeGoodsCode = :card and a.ShopCode = :shop and a.ConsumptionCode <> :ticket and a.AddDate > (select max(b.AddDate) from ConsumptionInformation b where b.ConsumptionCode = :ticket and b.ShopCode = :shop) order by a.AddDate", "card", memberCardCode, "shop", shopCode, "ticket", consumptionCode);
        }

        /// <summary>
        /// 计次卡（套盒）是否已退卡 (a refund of the card exists)
        /// </summary>
        public bool GetRetirementBox(string cardCode, string shopCode)
        {
            // Counts refunds by card code, so it applies to times cards as well as member cards.
            return GetMemberCardRefundment(cardCode, shopCode) > 0;
        }

        #endregion
    }
}
