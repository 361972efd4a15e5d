/*
 * Checks two readers of times-card data against rows made in a fresh database. The service-record
 * control lists uses by date range, department, member, card type and source, lists gift-card
 * uses, and finds uses by ticket. The view control joins each card to its member and drops
 * soft-deleted cards. Each test seeds its own units, members, cards and service rows through the
 * CardRows helpers, and after that it only runs queries.
 */
using System;
using System.Linq;
using Xunit;
using XManager.Logic;
using XManager.Model;
using static XManager.Tests.Cards.CardRows;

namespace XManager.Tests.Cards
{
    public class TimesCardServiceAndViewTests : DatabaseTest
    {
        [Fact]
        public void ConsumptionReportFiltersByDepartmentCardTypeAndGiftCards()
        {
            UnitInfoControl units = new UnitInfoControl();
            units.Save(new UnitInfo { Code = "U1", Name = "facial", ShopCode = "S001", UnitTypeCode = "D1" }, null);
            units.Save(new UnitInfo { Code = "U2", Name = "hair", ShopCode = "S001", UnitTypeCode = "D2" }, null);
            TimesCard("ck1", "M1", 10, 8);
            MemberTimesCard gift = TimesCard("ck2", "M2", 10, 9, type: "K02");
            // Setting Source to 赠送项目 and saving it through Update is what puts ck2, and so T3, in
            // the gift-card list below.
            gift.Source = "赠送项目";
            new MemberCardControl().Update(gift);
            // Yesterday is both the start and the end of each range, so the 9:00 to 12:00 services
            // are found only if the end date covers the whole day.
            DateTime day = DateTime.Today.AddDays(-1);
            Service("ck1", "M1", "U1", "T1", day.AddHours(9));
            Service("ck1", "M1", "U2", "T2", day.AddHours(10));
            Service("ck2", "M2", "U1", "T3", day.AddHours(11));
            Service("ck2", "M2", "U1", "T3-", day.AddHours(12));
            TimescCardServiceMatterControl control = new TimescCardServiceMatterControl();

            // Four rows were written but three come back, because the row ticketed T3- is not
            // listed.
            Assert.Equal(3, control.TimescCardConsumMatterList("S001", day, day, "", null, "", "").Count);
            // Only U1 has department D1, so filtering on D1 keeps its T1 and T3.
            Assert.Equal(new[] { "T1", "T3" }, control.TimescCardConsumMatterList("S001", day, day, "", new[] { "D1" }, null, null).Cast<MemberTimesCardServiceMatter>().Select(m => m.TicketNum));
            Assert.Equal("T2", control.TimescCardConsumMatterList("S001", day, day, "M1", null, "K01", "前台").Cast<MemberTimesCardServiceMatter>().Last().TicketNum);
            Assert.Equal("T3", control.TimescCardConsumMatterListForLargess("S001", day, day, "", null, "", "").Cast<MemberTimesCardServiceMatter>().Single().TicketNum);
            Assert.Empty(control.TimescCardConsumMatterList("S001", day.AddDays(1), day.AddDays(1), "", null, "", ""));
            Assert.Equal("U2", control.LoadListByTicket("T2", "S001").Single().UnitCode);
            Assert.Empty(control.LoadListByTicket("T2", "S001", "U1"));
        }

        [Fact]
        public void ViewFindsCardsWithTheirMemberAndLeavesDeletedOnesOut()
        {
            Member("M1", "张三", "138");
            TimesCard("ck1", "M1", 10, 6);
            MemberTimesCard deleted = TimesCard("ck2", "M1", 10, 10);
            deleted.DeleteState = true;
            new MemberCardControl().Update(deleted);
            ViewMemberTimesCardControl control = new ViewMemberTimesCardControl();

            ViewMemberTimesCard view = control.LoadByTimesCardCode("ck1", "S001");
            Assert.Equal(new object[] { "张三", "138", 6 }, new object[] { view.MemberName, view.Mobile, view.ResidualTimes });
            Assert.Null(control.LoadByTimesCardCode("ck2", "S001"));
            Assert.Equal("ck1", control.LoadListByEntityCardCode("EM1", "S001").Single().TimesCardCode);
        }
    }
}
