/*
 * Exchanges a member's package with cards that count their uses on themselves, limit kind 50. T1
 * sets this directly, and T2 takes it from its custom card type. Each round writes services on
 * both cards, builds the package for the ticket and imports it again. The round then reads the
 * residual uses of the cards and of T1's item.
 */
using System;
using System.Linq;
using Xunit;
using XManager.Logic;
using XManager.Model;
using XManager.Tests.Cards;
using XManager.Tests.Members;

namespace XManager.Tests.Exchange
{
    public class CustomerPackageCardCountTests : MemberTest
    {
        /// <summary>
        /// T1 counts its uses on the card (limit kind 50), T2 too through its custom card type; a
        /// ticket's package takes one use off each, its cancellation's package gives it back.
        /// </summary>
        [Fact]
        public void CardsCountedOnThemselvesLoseAUsePerTicketAndRegainItOnCancellation()
        {
            StartShop();
            // The last four names only receive the `out` values of the exchange calls.
            string num = Register("张三", "1").MemberNum, smits, mem, tick, entity;
            MemberTimesCard t1 = CardRows.TimesCard("T1", num, 10, 10);
            t1.RestrictCode = 50;
            Members.Update(t1);
            CardRows.TimesCard("T2", num, 10, 10, type: "K50");
            // T2 takes limit kind 50 from its custom card type K50 rather than from the card
            // itself.
            CardRows.Store(new CustomizationTimesCardInfo { Code = "K50", RestrictCode = 50, ShopCode = "S001" });
            CardRows.Item("T1", "U1", 10, 10);
            GetOrSaveCustomerInfo control = new GetOrSaveCustomerInfo();
            TimesCardControl cards = new TimesCardControl();

            // The second ticket is the first one with a trailing "-", the cancellation of the same
            // ticket.
            foreach (string ticket in new[] { "ckxf20240305001", "ckxf20240305001-" })
            {
                CardRows.Service("T1", num, "U1", ticket, DateTime.Now);
                CardRows.Service("T2", num, "U1", ticket, DateTime.Now);
                string package = control.GetCustomerInfo1("S001", num, 1, ticket, out smits);
                Assert.True(control.SaveCustomerInfo("S001", "总店", num, 1, package, out mem, out tick, out entity));
                // The 15-character ticket takes one use off each card (10 → 9), and the
                // 16-character cancellation gives it back (→ 10).
                int left = ticket.Length == 15 ? 9 : 10;
                Assert.Equal((ticket, left, left), (tick, cards.LoadByCode1("T1", "S001").ResidualTimes, cards.LoadByCode1("T2", "S001").ResidualTimes));
                // The item U1 keeps all 10 uses in both rounds: for these cards only the card's
                // own count moves.
                Assert.Equal(10, cards.GetMemberTimesCardItemList("T1", "S001").Single().ResidualTimes);
            }
        }
    }
}
