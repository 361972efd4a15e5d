/*
 * Checks how SubscriptionControl lists saved subscriptions by kind and by member and date range,
 * and how it keeps a member's running subscription total. The three saves return ticket strings,
 * and the assertions compare against those tickets.
 */
using System;
using System.Linq;
using Xunit;
using XManager.Logic;
using XManager.Model;
using static XManager.Tests.Tickets.TicketTests;

namespace XManager.Tests.Accounts
{
    public class SubscriptionListTests : DatabaseTest
    {
        [Fact]
        public void DepositsAreListedByKindAndByTheMembersPeriod()
        {
            StartShop();
            MemberData zhang = new MemberData { MemberCode = "M1", Name = "张三", ShopCode = "S001" }, li = new MemberData { MemberCode = "M2", Name = "李四", ShopCode = "S001" };
            Write(zhang, li);
            SubscriptionControl control = new SubscriptionControl();
            string deposit = control.Save(new SubscriptionInfo { MemberCode = "M1", Kind = "订金", Money = 300, ShopCode = "S001" }, zhang, null);
            string stored = control.Save(new SubscriptionInfo { MemberCode = "M2", Kind = "储值", Money = 100, ShopCode = "S001" }, li, null);
            string older = control.Save(new SubscriptionInfo { MemberCode = "M1", Kind = "储值", Money = 50, ShopCode = "S001", AddDate = DateTime.Now.AddDays(-5) }, zhang, null);

            // The "订金" entry is left out. The two "储值" entries come back with the one dated five
            // days ago first, even though it was saved last.
            Assert.Equal(new[] { older, stored }, control.LoadListByKind("储值").Cast<SubscriptionInfo>().Select(s => s.Ticket));
            // A one-day window of today drops the "储值" entry that M1 saved five days earlier, so
            // only the deposit ticket is left.
            Assert.Equal(deposit, control.GetSubScriptionInfo(DateTime.Today, DateTime.Today, "M1", "S001").Cast<SubscriptionInfo>().Single().Ticket);
            // 350 is 300 plus 50, so both of M1's saves, of either kind, were added to M1's
            // Subscription. The 100 saved for M2 is not counted here.
            Assert.Equal(350m, Reload<MemberData>(zhang.Id).Subscription);
        }
    }
}
