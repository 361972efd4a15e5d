/*
 * Gives a counted item onto a times card created first through MemberCardControl, and gives goods
 * in another shop linked to sale xf1. It then checks the card link, the member's gift total and
 * the gift listings by member, shop, day and linked sale.
 */
using System;
using System.Linq;
using Xunit;
using XManager.Logic;
using XManager.Model;
using static XManager.Tests.Tickets.TicketTests;

namespace XManager.Tests.Accounts
{
    public class LargessGiftListTests : DatabaseTest
    {
        [Fact]
        public void ACountedItemGoesOntoAnExistingCardAndGiftsAreListedByShopDayAndSale()
        {
            StartShop();
            MemberData member = new MemberData { MemberCode = "M1", Name = "张三", ShopCode = "S001" };
            Write(member);
            MemberTimesCard card = new MemberTimesCard { MemberCode = "M1", ShopCode = "S001" };
            // CreatTimesCard assigns card.Code, which the assertions below use.
            new MemberCardControl().CreatTimesCard(card, null, null, null, null, null, 0);
            MemberTimesCardItem item = new MemberTimesCardItem { UnitTypeCode = "U1", AllTimes = 3, ResidualTimes = 3, ShopCode = "S001" };
            LargessControl control = new LargessControl();
            DateTime today = DateTime.Today;

            string unit = control.Save_LargessUnit(member, card, item, new LargessInfo { LargessType = "计次", Money = 30, MemberCode = "M1", ShopCode = "S001" }, null);
            // This goods gift uses the shorter overload and is recorded in S002 against sale xf1.
            string goods = control.Save_LargessGoods(member, new LargessInfo { LargessType = "商品", Money = 20, MemberCode = "M1", ShopCode = "S002", LinkTicket = "xf1" });

            Assert.Equal(card.Code, Reload<MemberTimesCardItem>(item.Id).TimesCardCode);
            Assert.Equal(unit, control.LoadByLinkCode(card.Code).Ticket);
            // 30 + 20 = 50, since the member was written with no LargessSum set.
            Assert.Equal(50m, Reload<MemberData>(member.Id).LargessSum);
            // Only the unit gift is in S001.
            Assert.Equal(unit, control.GetListByMemberAndShopCode("M1", "S001").Cast<LargessInfo>().Single().Ticket);
            // The xf1 total counts only gifts in the shop asked for: 20 in S002 and 0 in S001.
            Assert.Equal((20m, 0m), (control.GetMemberCardLargessTotal("xf1", "S002"), control.GetMemberCardLargessTotal("xf1", "S001")));
            Assert.Equal(2, control.GetLargess(today, today).Count);
            Assert.Empty(control.GetLargess(today.AddDays(1), today.AddDays(1)));
            Assert.Equal(goods, control.GetLargess(today, today, "S002").Single().Ticket);
            // Save_GoodsChange returns the ticket already set on the note.
            Assert.Equal("zs1", control.Save_GoodsChange(new GoodsChangeNoteRegister { Ticket = "zs1", OperateType = "赠送", GoodsCode = "G1", ChangeNum = -1, ShopCode = "S001" }));
        }
    }
}
