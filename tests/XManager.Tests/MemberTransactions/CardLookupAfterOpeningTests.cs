using System.Collections.Generic;
using System.Linq;
using Xunit;
using XManager.Logic;
using XManager.Model;
using static XManager.Tests.Tickets.TicketTests;

namespace XManager.Tests.MemberTransactions
{
    public class CardLookupAfterOpeningTests : TransactionTest
    {
        [Fact]
        public void CardsOpenedAtTheCounterAreFoundByEntityCardAndTicketForTheCancelChecks()
        {
            Begin();
            MemberCardInfo card = Card(500);
            Assert.True(Members.ApplyCard(card, Data, Sale("办会员卡", "001", 500), null, new[] { Pay("010", 500) }, null, null, new List<TotalRoyalty>(), null, null));
            MemberTimesCard times = TimesCard(10);
            MemberTimesCardItem item = Item(10);
            ConsumptionInformation sale = Sale("办次卡", "", 1000);
            Assert.True(Members.ApplyCard(null, times, new[] { item }, Data, sale, null, new[] { Pay("010", 1000) }, null, null,
                new List<TotalRoyalty>(), null, null, new[] { Service("") }, null, null));
            MemberCardControl control = new MemberCardControl();

            Assert.Equal(card.Code, control.GetCradCode("E01", "001"));
            Assert.Equal(card.Code, control.LoadBalanceMemberCardByEntityCard("E01").Cast<MemberCardInfo>().Single().Code);
            Assert.False(control.CheckMemberCardUsed(card.Code));
            Assert.False(control.CheckMemberCardUsedNew(card.Code, Data.MemberCode));
            Assert.Equal(times.Code, control.LoadTimesCardByConsumptionCode(sale.ConsumptionCode).Code);
            Assert.Equal(item.Id, control.LoadTimesCardItemListByConsumptionCode(sale.ConsumptionCode, "S001").Cast<MemberTimesCardItem>().Single().Id);
            Assert.True(control.GetBoxServiceMatter(sale.ConsumptionCode, "S001"));
            Assert.Empty(control.GetConsumptionAfterFillCard(sale.ConsumptionCode, times.Code, "S001"));
            Assert.Equal(times.Code, new TimesCardControl().GetTimesCardByConsumptionCode(sale.ConsumptionCode).Code);
        }
    }
}
