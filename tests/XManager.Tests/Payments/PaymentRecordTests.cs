/*
 * Checks the payment and ticket record controls: WeChat payments looked up by trade number, app
 * payments, printed-ticket records and POS bank-card ticket links, each saved and read back in
 * shop S001.
 */
using System;
using System.Linq;
using Xunit;
using XManager.Logic;
using XManager.Model;

namespace XManager.Tests.Payments
{
    public class PaymentRecordTests : DatabaseTest
    {
        [Fact]
        public void AWeChatPaymentIsFoundByItsTradeNumberNewestFirst()
        {
            StartShop();
            WeiXinPayControl control = new WeiXinPayControl();

            Assert.True(control.Save(new WeiXinPay { TicketCode = "wx1", Money = 10, ShopCode = "S001", AddDate = DateTime.Now }));
            Assert.True(control.Save(new WeiXinPay { TicketCode = "wx1", Money = 12, ShopCode = "S001", AddDate = DateTime.Now }));
            // Two payments share wx1; Load returns the later one (12), which is then updated with
            // its consumption code.
            WeiXinPay pay = control.Load("wx1");
            pay.ConsumptionCode = "xf1";
            control.Update(pay);

            Assert.Equal(new object[] { 12m, "xf1" }, new object[] { control.Load("wx1").Money, control.Load("wx1").ConsumptionCode });
            // An unknown trade number gives null.
            Assert.Null(control.Load("wx2"));
        }

        [Fact]
        public void AppPaymentsTicketRecordsAndPosTicketsAreKept()
        {
            StartShop();
            Assert.True(new AppPayInfoControl().SaveAppPay(new AppPayInfo { ConsumptionCode = "xf1", TradeNo = "T100", PayType = "退款", Money = 20, AddDate = DateTime.Now }));
            Assert.Equal("T100", new AppPayInfoControl().LoadAll().Cast<AppPayInfo>().Single().TradeNo);

            TicketRecordControl records = new TicketRecordControl();
            records.Save(new TicketRecord { TicketCode = "xf1", Content = "打印", AddDate = DateTime.Now.AddDays(-2) });
            records.Save(new TicketRecord { TicketCode = "xf1", Content = "补打", AddDate = DateTime.Now });
            // Load returns the latest record for the ticket: the reprint, not the print from two
            // days ago.
            Assert.Equal("补打", records.Load("xf1").Content);
            // The partial code xf finds xf1, and today's range leaves out the older print.
            Assert.Equal("补打", records.GetTicketInfo("xf", DateTime.Today, DateTime.Today).Single().Content);

            POSRelationTicketControl pos = new POSRelationTicketControl();
            pos.Save(new POSRelationTicket { TicketCode = "xf1", BankCardPayTicket = "P9", ShopCode = "S001", AddDate = DateTime.Now });
            Assert.Equal("P9", pos.LoadAll().Cast<POSRelationTicket>().Single().BankCardPayTicket);
        }
    }
}
