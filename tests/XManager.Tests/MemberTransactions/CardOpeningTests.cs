/*
 * Opens member cards and times cards through MemberControl's ApplyCard family, passing a sale
 * line, pays, commissions and optional side records, then checks that the generated ticket and
 * card codes were written onto every linked record. Card codes come from the row Id: hyk plus five
 * digits for member cards and ck plus five digits for times cards. The New and POS variants also
 * take WeChat pays, coupons, held orders, subscriptions and bank slips, and calls with nulls for
 * the optional arguments still succeed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;
using XManager.Common;
using XManager.Logic;
using XManager.Model;
using XManager.Model.ServiceModel;
using static XManager.Tests.Tickets.TicketTests;

namespace XManager.Tests.MemberTransactions
{
    public class CardOpeningTests : TransactionTest
    {
        [Fact]
        public void AMemberCardIsCodedByItsIdAndSoldWithGiftsPointsDebtCouponAndBankSlip()
        {
            Begin();
            // A card of type 999 is already stored when this runs; its balance is set to 50 for
            // the call.
            MemberCardInfo card = Card(600), gift = One<MemberCardInfo>("where MemberCardTypeCode = '999'");
            gift.CardBalance = 50;
            ConsumptionInformation sale = Sale("会员卡", "001", 500);
            TotalRoyalty total = new TotalRoyalty { EmployeeCode = "0001", SavingTotal = 500, SavingRoyalty = 25, ShopCode = "S001" };
            var points = Points(50);
            Data.Arrearage = 100;
            // 400 cash plus 100 on debt pay for the 500 sale; the 100 debt is also set on Data and
            // passed as an ArrearageInfo.
            Assert.True(Members.ApplyCard(card, Data, sale, new[] { Commission(sale, 25) }, new[] { Pay("010", 400), Pay(PayType.Arrearage.Code, 100) }, new[] { gift },
                new LargessInfo { MemberCode = Data.MemberCode, Money = 50, ShopCode = "S001" }, new[] { total }, new ArrearageInfo { MemberCode = Data.MemberCode, TheMoney = 100, ShopCode = "S001" }, points));

            // ApplyCard writes the generated ticket back onto the sale object.
            string ticket = sale.ConsumptionCode;
            Assert.Equal("xf" + Today + "001", ticket);
            // The card code is its Id in the form hyk00000, for example Id 4 gives hyk00004.
            Assert.Equal(card.Id.ToString("hyk00000"), Stored(card).Code);
            Assert.Equal((card.Code, "金卡"), Tickets.GetConsumptionInformationList(ticket).Select(c => (c.MemberCardCode, c.MemberCardTypeName)).Single());
            Assert.Equal(new[] { 400m, 100m }, Tickets.GetConsumptionCurrentPayMatter(ticket, "S001").Select(p => p.Money));
            Assert.Equal(25m, Tickets.GetConsumptionRoyaltyModelList(ticket).Single().MoneyOfRoyalty);
            // The gift record gets its own zs ticket and links back to the sale ticket.
            Assert.Equal(("zs" + Today + "001", ticket), (One<LargessInfo>().Ticket, One<LargessInfo>().LinkTicket));
            Assert.Equal(50m, Stored(gift).CardBalance);
            Assert.Equal(25m, Stored(total).SavingRoyalty);
            Assert.Equal(ticket, One<ArrearageInfo>().Ticket);
            // The points record is tied to the ticket and to the new card's code.
            Assert.Equal((ticket, card.Code), (Stored(points).Ticket, Stored(points).ConsumeCode));
            Assert.Equal(100m, Members.GetMemberData(Data.MemberCode, "S001").Arrearage);

            CouponInfo coupon = Coupon();
            OperationSuspend held = Held();
            MemberCardInfo second = Card(300), third = Card(100);
            ConsumptionInformation sale2 = Sale("会员卡", "001", 300), sale3 = Sale("会员卡", "001", 100);
            // The WeChat pay, coupon, coupon log and held order go in together with a 30
            // subscription.
            Assert.True(Members.NewApplyCard(second, Data, sale2, null, new[] { WeChat(300) }, null, null, new List<TotalRoyalty>(), null, null,
                new CouponLogInfo { OperatorContent = "用券" }, coupon, held, new SubscriptionInfo { MemberCode = Data.MemberCode, Money = 30, ShopCode = "S001" }));
            // Pay code 040 with slip B1 ties the POS ticket to the bank slip.
            Assert.True(Members.POSApplyCard(third, Data, sale3, null, new[] { Pay("040", 100) }, null, null, new List<TotalRoyalty>(), null, null,
                null, new CouponInfo(), null, null, new POSTicketEntity { bankCardPayTicket = "B1" }));

            // In Id order the first card here is hyk00004, followed by the two opened above.
            Assert.Equal(new[] { "hyk00004", second.Id.ToString("hyk00000"), third.Id.ToString("hyk00000") }, All<MemberCardInfo>("from MemberCardInfo where MemberCardTypeCode = '001' order by Id").Select(c => c.Code));
            Assert.Equal(second.Code, Tickets.GetConsumptionInformationList(sale2.ConsumptionCode).Single().MemberCardCode);
            Assert.Equal(sale2.ConsumptionCode, new WeiXinPayControl().Load("wx1").ConsumptionCode);
            Assert.Equal(sale2.ConsumptionCode, Stored(coupon).CousumpTicket);
            Assert.Single(All<CouponLogInfo>("from CouponLogInfo where OperatorContent = '用券'"));
            Assert.Equal(sale2.ConsumptionCode, One<SubscriptionInfo>().Ticket);
            // After the held order passes through, Load("开单", 1) returns one row.
            Assert.Single(new OperationSuspendControl().Load("开单", 1));
            Assert.Equal(("B1", "S001"), (One<POSRelationTicket>("where TicketCode = '" + sale3.ConsumptionCode + "'").BankCardPayTicket, One<POSRelationTicket>().ShopCode));

            MemberCardInfo fourth = Card(200);
            ConsumptionInformation sale4 = Sale("会员卡", "001", 200);
            // With every optional argument null the card is still coded and linked to its sale.
            Assert.True(Members.NewApplyCard(fourth, Data, sale4, null, new[] { Pay("010", 200) }, null, null, new List<TotalRoyalty>(), null, null, null, null, null, null));
            Assert.Equal(fourth.Code, Tickets.GetConsumptionInformationList(sale4.ConsumptionCode).Single().MemberCardCode);
        }

        [Fact]
        public void ATimesCardIsCodedByItsIdAndItsItemsChangesAndFirstServiceFollow()
        {
            Begin();
            MemberTimesCard card = TimesCard(10);
            MemberTimesCardItem item = Item(10);
            ConsumptionInformation sale = Sale("次卡", "", 1000);
            TimesCardChangeInfo change = new TimesCardChangeInfo { Memo = "办卡", ShopCode = "S001", AddDate = DateTime.Now };
            MemberTimesCardServiceMatter service = Service("");
            // A null first argument means no member card is passed, only the times card with its
            // item, change, service and r_MemberTimesCard row.
            Assert.True(Members.ApplyCard(null, card, new[] { item }, Data, sale, new[] { Commission(sale, 50) }, new[] { Pay("010", 1000) }, new[] { change }, null,
                new List<TotalRoyalty>(), null, null, new[] { service }, null, new r_MemberTimesCard { CardTypeCode = "K1", ShopCode = "S001" }));

            string ticket = sale.ConsumptionCode;
            Assert.Equal(card.Id.ToString("ck00000"), Stored(card).Code);
            // Both the card and the sale line carry the ticket, and the line's goods code is the
            // card code.
            Assert.Equal((ticket, card.Code), (Stored(card).ConsumptionCode, Tickets.GetConsumptionInformationList(ticket).Single().ConsumeGoodsCode));
            Assert.Equal((card.Code, ticket), (Stored(item).TimesCardCode, Stored(item).ConsumptionCode));
            // The change object was built without an operator, so 0001 and 小王 are filled in by the
            // call.
            Assert.Equal((card.Code, "0001", "小王"), (Stored(change).TimesCardCode, Stored(change).OperaterCode, Stored(change).OperaterName));
            // The first service goes under its own ckxf daily ticket and takes E01 from the member
            // data.
            Assert.Equal(("ckxf" + Today + "001", card.Code, "E01"), (Stored(service).TicketNum, Stored(service).TimesCardCode, Stored(service).EntityCardCode));
            Assert.Single(All<r_MemberTimesCard>("from r_MemberTimesCard"));

            // This card comes with its code ck90001 already set.
            MemberTimesCard batch = TimesCard(5, "ck90001");
            // The dictionaries are matched on key 1: card, items, services, member and a null
            // r_MemberTimesCard.
            Assert.True(Members.ApplyCardNew(new Dictionary<int, MemberTimesCard> { { 1, batch } }, new Dictionary<int, IList<MemberTimesCardItem>> { { 1, new[] { Item(5, "ck90001") } } },
                new Dictionary<int, IList<MemberTimesCardServiceMatter>> { { 1, new[] { Service("") } } }, new Dictionary<int, MemberData> { { 1, Data } }, new Dictionary<int, r_MemberTimesCard> { { 1, null } }));
            // Batch opening writes no sale ticket, so the item's consumption code stays empty.
            Assert.Equal("", One<MemberTimesCardItem>("where TimesCardCode = 'ck90001'").ConsumptionCode);
            // The service ticket goes on from the first one, to ckxf…002.
            Assert.Equal("ckxf" + Today + "002", One<MemberTimesCardServiceMatter>("where TimesCardCode = 'ck90001'").TicketNum);

            MemberTimesCard second = TimesCard(10), third = TimesCard(10);
            ConsumptionInformation sale2 = Sale("次卡", "", 1000), sale3 = Sale("次卡", "", 1000);
            var points = Points(10);
            // Points and a 50 royalty log ride on the New variant and pick up its ticket.
            Assert.True(Members.NewApplyCard(null, second, new[] { Item(10) }, Data, sale2, null, new[] { Pay("010", 1000) }, null, null, null, null, points, null,
                new CouponInfo(), null, null, null, new RoyaltyLog { EmployeeCode = "0001", Money = 50, ShopCode = "S001" }, null));
            Assert.True(Members.POSApplyCard(null, third, new[] { Item(10) }, Data, sale3, null, new[] { Pay("040", 1000) }, null, null, null, null, null, null,
                new CouponInfo(), null, null, null, null, null, new POSTicketEntity { bankCardPayTicket = "B2" }));
            Assert.Equal(second.Id.ToString("ck00000"), Tickets.GetConsumptionInformationList(sale2.ConsumptionCode).Single().ConsumeGoodsCode);
            Assert.Equal((sale2.ConsumptionCode, second.Code), (Stored(points).Ticket, Stored(points).ConsumeCode));
            Assert.Equal(sale2.ConsumptionCode, One<RoyaltyLog>().Ticket);
            Assert.Equal(third.Id.ToString("ck00000"), One<MemberTimesCardItem>("where ConsumptionCode = '" + sale3.ConsumptionCode + "'").TimesCardCode);
            Assert.Equal(sale3.ConsumptionCode, One<POSRelationTicket>().TicketCode);

            MemberTimesCard fourth = TimesCard(10);
            ConsumptionInformation sale4 = Sale("次卡", "", 1000);
            // Every optional argument is null here.
            Assert.True(Members.NewApplyCard(null, fourth, new[] { Item(10) }, Data, sale4, null, new[] { Pay("010", 1000) }, null, null, null, null, null, null, null, null, null, null, null, null));
            Assert.Equal(fourth.Id.ToString("ck00000"), Tickets.GetConsumptionInformationList(sale4.ConsumptionCode).Single().ConsumeGoodsCode);
        }
    }
}
