/*
 * Runs sales for a member paying without a stored-value card, times-card services and sales
 * settled from a member card through MemberControl, then reads back tickets, stock, linked records
 * and held orders. Each call writes the generated ticket into the sale lines or returns it, and
 * the checks find that ticket on pays, royalties, points, coupons, WeChat and POS records. The
 * cross-shop variants map a ticket from S002 to a local code starting with kd. Balances, remaining
 * times and points are set on the objects by the caller and stored as given.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;
using XManager.Common;
using XManager.Logic;
using XManager.Model;
using XManager.Model.ServiceModel;
using XManager.Tests.Goods;
using static XManager.Tests.Tickets.TicketTests;

namespace XManager.Tests.MemberTransactions
{
    public class SaleTests : TransactionTest
    {
        [Fact]
        public void ASaleWithoutACardTakesStockAddsTheBoxCardAndReleasesTheHeldOrder()
        {
            Begin();
            new GoodsControl().Save(GoodsControlTests.Goods("0001"));
            // Ten units of 0001 are received into H1 before the sale.
            Assert.True(StoreroomControlTests.Receive("0001", "H1", 10));
            // The 提醒 setting is switched on and flushed before the sale.
            Assert.True(new SystemConfigurationWriter_ToDB().SetBool("提醒", true).Flash());
            OperationSuspend held = Held();
            GoodsStorageInfo stock;
            // The sale's stock change of -2 comes as a note, with the changed storage row returned
            // in stock.
            GoodsChangeNoteRegister note = StoreroomControlTests.Change("销售", "0001", "H1", -2, out stock);
            // 200 for the goods and 300 for the box make up the 500 cash pay.
            ConsumptionInformation goods = Sale("商品", "0001", 200), box = Sale("套盒", "B1", 300);
            MemberTimesCard boxCard = TimesCard(3);
            MemberTimesCardItem boxItem = Item(3);
            var points = Points(50);
            // The caller sets 50 points, and the member data is stored with 50.
            Data.Integal = 50;
            // With a null card, the goods line, the box line and the box's times card and item all
            // go under one ticket.
            Assert.True(Members.ConsumptionNoCard(Data, null, new[] { goods, box }, new[] { Commission(goods, 20) }, new[] { Pay("010", 500) }, null, null, new[] { boxCard }, new[] { boxItem },
                new[] { stock }, new[] { note }, null, null, held, new[] { points }, new[] { new ConsumptionSaleEmployee { EmployeeCode = "0001", ShopCode = "S001", AddDate = DateTime.Now } }));

            string ticket = goods.ConsumptionCode;
            Assert.Equal(new[] { "0001", "B1" }, Tickets.GetConsumptionInformationList(ticket).Select(c => c.ConsumeGoodsCode));
            Assert.Equal(500m, Tickets.GetConsumptionCurrentPayMatter(ticket, "S001").Single().Money);
            Assert.Equal("0001", Tickets.ConsumptionSaleEmployeeList("", ticket).Single().EmployeeCode);
            // 10 received less 2 sold.
            Assert.Equal(8, new StoreroomControl().LoadStoreage("0001", "H1").StorageNum);
            // The note's own code is qtxs plus Today plus a four-digit sequence, and it links to
            // the sale ticket.
            Assert.Equal(("qtxs" + Today + "0001", ticket), (Stored(note).Ticket, Stored(note).ConsumptionCode));
            Assert.Equal((boxCard.Id.ToString("ck00000"), ticket), (Stored(boxCard).Code, Stored(boxCard).ConsumptionCode));
            Assert.Equal((boxCard.Code, ticket), (Stored(boxItem).TimesCardCode, Stored(boxItem).ConsumptionCode));
            Assert.Equal(ticket, Stored(points).Ticket);
            Assert.Equal(50, Members.GetMemberData(Data.MemberCode, "S001").Integal);
            // One row comes back from Load("开单", 1), and the held ticket's working and reminder
            // records are gone.
            Assert.Single(new OperationSuspendControl().Load("开单", 1));
            Assert.Empty(new EmployeeWorkingControl().LoadList(held.TicketCode));
            Assert.Empty(new SuspendRemindControl().LoadInfo(held.TicketCode));
        }

        [Fact]
        public void TheWeChatPosAndCrossShopFormsLinkTheirPaymentsAndDrawTheirCodes()
        {
            Begin();
            CouponInfo coupon = Coupon();
            OperationSuspend held = Held(), second = Held();
            ConsumptionInformation a = Sale("项目", "001", 100), b = Sale("项目", "001", 100), c = Sale("项目", "001", 100);
            Assert.True(Members.NewConsumptionNoCard(Data, null, new[] { a }, null, new[] { WeChat(100) }, null, null, null, null, null, null, null, null, held, null, null, new CouponLogInfo { OperatorContent = "用券" }, coupon));
            Assert.True(Members.POSConsumptionNoCard(Data, null, new[] { b }, null, new[] { Pay("040", 100) }, null, null, null, null, null, null, null, null, second, null, null, null, null, new POSTicketEntity { bankCardPayTicket = "B1" }));
            // A ticket from shop S002 comes in as R1; the cross call replaces it with a local kdxf
            // code.
            c.ConsumptionCode = "R1";
            c.ShopCode = "S002";
            Assert.True(Members.ConsumptionNoCardCross(Data, null, new[] { c }, null, new[] { Pay("010", 100) }, null, null, null, null, null, null, null, null, null, null, null));

            // The WeChat and POS forms draw 001 and 002 from one xf sequence, while the cross sale
            // starts its own kdxf sequence at 001.
            Assert.Equal(new[] { "xf" + Today + "001", "xf" + Today + "002", "kdxf" + Today + "001" }, new[] { a, b, c }.Select(s => s.ConsumptionCode));
            Assert.Equal(a.ConsumptionCode, new WeiXinPayControl().Load("wx1").ConsumptionCode);
            Assert.Equal(a.ConsumptionCode, Stored(coupon).CousumpTicket);
            Assert.Equal(b.ConsumptionCode, One<POSRelationTicket>().TicketCode);
            Assert.Equal(2, new OperationSuspendControl().Load("开单", 1).Count);
            Assert.Empty(All<EmployeeWorkingState>("from EmployeeWorkingState"));
            // The cross ticket's pay is read under S001 though its line was from S002.
            Assert.Equal(100m, Tickets.GetConsumptionCurrentPayMatter(c.ConsumptionCode, "S001").Single().Money);
        }

        [Fact]
        public void UsingATimesCardLowersItsTimesAndFilesTheServiceUnderADailyTicket()
        {
            Begin();
            MemberTimesCardItem item;
            MemberTimesCard card = OpenTimesCard(out item);
            // The caller lowers the remaining times to 9, and the call stores them.
            card.ResidualTimes = item.ResidualTimes = 9;
            OperationSuspend held = Held();
            MemberTimesCardServiceMatter service = Service(card.Code);
            ConsumptionRoyalty royalty = new ConsumptionRoyalty { EmployeeCode = "0001", MoneyOfRoyalty = 10, ShopCode = "S001", AddDate = DateTime.Now };
            // Returns the ticket itself rather than a success flag.
            string ticket = Members.ConsumptionTimesCard(new[] { card }, new[] { item }, new[] { service }, new[] { royalty }, null, Data, held);

            Assert.Equal("ckxf" + Today + "001", ticket);
            Assert.Equal((9, 9), (Stored(card).ResidualTimes, Stored(item).ResidualTimes));
            // The stored service carries the ticket, unit sales 100, unit cost 20 and operator
            // 0001.
            Assert.Equal((ticket, 100m, 20m, "0001"), (Stored(service).TicketNum, Stored(service).UnitSales, Stored(service).UnitCostPrice, Stored(service).OperatorCode));
            Assert.Equal(10m, Tickets.GetConsumptionRoyaltyModelList(ticket).Single().MoneyOfRoyalty);
            // No held order is listed for the held ticket after the call.
            Assert.Empty(new OperationSuspendControl().LoadList(held.TicketCode));

            // The POS variant takes the next number, ckxf…002, and links it to slip B1.
            Assert.Equal("ckxf" + Today + "002", Members.POSConsumptionTimesCard(new[] { card }, new[] { item }, new[] { Service(card.Code) }, null, null, null, null, new POSTicketEntity { bankCardPayTicket = "B1" }));
            Assert.Equal("ckxf" + Today + "002", One<POSRelationTicket>().TicketCode);

            // Three services carried in from S002 under their remote tickets.
            MemberTimesCardServiceMatter cross = Service(card.Code, "S002"), unknown = Service(card.Code, "S002"), back = Service(card.Code, "S002");
            cross.TicketNum = "R1";
            unknown.TicketNum = "R9-";
            back.TicketNum = "R1-";
            string local = Members.ConsumptionTimesCardCross(new[] { card }, new[] { item }, new[] { cross }, null, null, null, null);
            // R1 maps to kdckxf…001, and the cross service's unit sales comes back as 0.
            Assert.Equal(("kdckxf" + Today + "001", 0m), (local, Stored(cross).UnitSales));
            // A trailing "-" on a remote ticket with no mapping returns an empty string, and the
            // service stays unsaved with Id 0.
            Assert.Equal("", Members.ConsumptionTimesCardCross(null, null, new[] { unknown }, null, null, null, null));
            // Records the mapping from R1 in S002 to the local ticket.
            Tickets.Save(new CrossConsumptionCode { ConsumptionCode = "R1", ShopCode = "S002", LocalConsumptionCode = local });
            // With that mapping in place, R1- returns the local ticket plus "-".
            Assert.Equal(local + "-", Members.ConsumptionTimesCardCross(null, null, new[] { back }, null, null, null, null));
            Assert.Equal(0, unknown.Id);
        }

        [Fact]
        public void SettlingFromTheCardStoresItsNewBalanceWithTheTicketAndItsSideRecords()
        {
            Begin();
            MemberCardInfo card = OpenCard(500);
            ConsumptionInformation item = Sale("项目", "001", 150), next = Sale("项目", "001", 150), pos = Sale("项目", "001", 50);
            OperationSuspend held = Held();
            TotalRoyalty total = new TotalRoyalty { EmployeeCode = "0001", UnitTotal = 150, UnitRoyalty = 15, ShopCode = "S001" };
            var points = Points(15);
            // The caller sets 380 on the card, and the call stores it as given.
            card.CardBalance = 380;
            Data.Arrearage = 30;
            // 120 cash and 30 on debt for the 150 line; the gift, subscription, debt and points
            // records all link to the ticket.
            Assert.True(Members.CardBalanceChange(card, new[] { Log("储值消费") }, Data, item, new[] { Pay(PayType.Cash.Code, 120), Pay(PayType.Arrearage.Code, 30) },
                new LargessInfo { MemberCode = Data.MemberCode, Money = 10, ShopCode = "S001" }, new[] { Commission(item, 15) }, new[] { total },
                new SubscriptionInfo { MemberCode = Data.MemberCode, Money = 20, ShopCode = "S001" }, new ArrearageInfo { MemberCode = Data.MemberCode, TheMoney = 30, ShopCode = "S001" }, points, held));

            string ticket = item.ConsumptionCode;
            Assert.Equal(380m, Stored(card).CardBalance);
            // The debt is the 30 set on Data.
            Assert.Equal(30m, Members.GetMemberData(Data.MemberCode, "S001").Arrearage);
            Assert.Equal(new[] { 120m, 30m }, Tickets.GetConsumptionCurrentPayMatter(ticket, "S001").Select(p => p.Money));
            Assert.Equal(15m, Tickets.GetConsumptionRoyaltyModelList(ticket).Single().MoneyOfRoyalty);
            Assert.Equal("储值消费", One<CardModifiedLog>().Opertaion);
            Assert.Equal(new[] { ticket, ticket, ticket, ticket }, new[] { One<LargessInfo>().LinkTicket, One<SubscriptionInfo>().Ticket, One<ArrearageInfo>().Ticket, Stored(points).Ticket });
            Assert.Equal(15m, Stored(total).UnitRoyalty);
            Assert.Single(new OperationSuspendControl().Load("开单", 1));

            CouponInfo coupon = Coupon();
            card.CardBalance = 280;
            // The WeChat variant takes 50 by WeChat and 100 cash, with a coupon.
            Assert.True(Members.NewCardBalanceChange(card, new[] { Log("储值消费") }, Data, next, new[] { WeChat(50), Pay(PayType.Cash.Code, 100) }, null, null, null, null, null, null,
                coupon, new CouponLogInfo { OperatorContent = "用券" }, null));
            // The card's 280 is stored, and the coupon and the WeChat pay take next's ticket.
            Assert.Equal((280m, next.ConsumptionCode, next.ConsumptionCode), (Stored(card).CardBalance, Stored(coupon).CousumpTicket, new WeiXinPayControl().Load("wx1").ConsumptionCode));
            card.CardBalance = 230;
            // The POS variant ties this ticket to slip B1.
            Assert.True(Members.POSCardBalanceChange(card, new[] { Log("储值消费") }, Data, pos, new[] { Pay(PayType.Cash.Code, 50) }, null, null, null, null, null, null,
                new CouponInfo(), new CouponLogInfo(), null, new POSTicketEntity { bankCardPayTicket = "B1" }));
            Assert.Equal((230m, pos.ConsumptionCode), (Stored(card).CardBalance, One<POSRelationTicket>().TicketCode));
        }
    }
}
