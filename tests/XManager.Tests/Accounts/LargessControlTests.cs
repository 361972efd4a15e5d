/*
 * Tests LargessControl gifts to member M1 (money onto a gift card, a times card, goods taken from
 * stock and a voucher). Every gift draws its ticket from one "zs" date sequence and adds its Money
 * to the member's LargessSum, which the tests check with traced sums.
 */
using System;
using System.Linq;
using Xunit;
using XManager.Logic;
using XManager.Model;
using XManager.Tests.Goods;
using static XManager.Tests.Tickets.TicketTests;

namespace XManager.Tests.Accounts
{
    public class LargessControlTests : DatabaseTest
    {
        private readonly LargessControl _control = new LargessControl();
        private MemberData _member;

        /// <summary>
        /// LargessNum is the money formatted with no decimals.
        /// </summary>
        private LargessInfo Gift(string type, decimal money) => new LargessInfo
        {
            LargessType = type, LargessNum = money.ToString("0"), Money = money, MemberCode = "M1", MemberName = "张三", ShopCode = "S001", EmployeeCode = "E1", SpecialPescription = "",
        };

        private void StartMember()
        {
            StartShop();
            // The member starts with a LargessSum of 10.
            _member = new MemberData { MemberCode = "M1", Name = "张三", ShopCode = "S001", LargessSum = 10 };
            Write(_member);
        }

        [Fact]
        public void MoneyAndATimesCardAreGiftedAndFoundForTheMember()
        {
            StartMember();
            MemberCardInfo giftCard = new MemberCardInfo { Code = "zs00001", MemberCode = "M1", ShopCode = "S001", MemberCardTypeCode = "999" };
            Write(giftCard);
            string today = DateTime.Today.ToString("yyyyMMdd");

            // The 50 lands on the gift card as its balance.
            string money = _control.Save_LargessMoney(_member, giftCard, Gift("金额", 50), null);
            MemberTimesCard card = new MemberTimesCard { Code = "T9", MemberCode = "M1", ShopCode = "S001", AllTimes = 5, ResidualTimes = 5 };
            MemberTimesCardItem item = new MemberTimesCardItem { UnitTypeCode = "U1", AllTimes = 5, ResidualTimes = 5, ShopCode = "S001" };
            string times = _control.Save_LargessTimesCard(_member, card, new[] { item }, Gift("次卡", 200), null, new r_MemberTimesCard { TimesCardCode = "T9" });

            // Both kinds of gift share one numbering sequence: 001, then 002.
            Assert.Equal(new[] { "zs" + today + "001", "zs" + today + "002" }, new[] { money, times });
            // 10 + 50 + 200 = 260.
            Assert.Equal(260m, Reload<MemberData>(_member.Id).LargessSum);
            Assert.Equal(50m, Reload<MemberCardInfo>(giftCard.Id).CardBalance);
            Assert.Equal(50m, _control.GetMemberCardLargessTotal("zs00001"));
            Assert.Equal(new[] { money, times }, _control.GetListByMember("M1").Cast<LargessInfo>().Select(l => l.Ticket));
            Assert.Equal(times, _control.LoadByLinkCode("T9", "S001").Ticket);
            // Saving the times card gift links its item to card T9.
            Assert.Equal("T9", Reload<MemberTimesCardItem>(item.Id).TimesCardCode);
            Assert.Equal(money, _control.GetByTicketnum(money).Ticket);
            // The filters include today's yyyyMMdd string, the name fragment 张 and employee E1;
            // the next line shows that 李 matches nothing.
            Assert.Equal(times, _control.GetLargess(DateTime.Today, DateTime.Today, "M1", "S001", "次卡", today, "张", "E1").Cast<LargessInfo>().Single().Ticket);
            Assert.Empty(_control.GetLargess(DateTime.Today, DateTime.Today, "M1", "S001", "次卡", "", "李", ""));
            Assert.Single(_control.loadByMemberCode("金额", "M1"));
        }

        [Fact]
        public void GoodsLeaveStockAndAVoucherIsNumberedAsAGift()
        {
            StartMember();
            Assert.True(StoreroomControlTests.Receive("G1", "H1", 10));
            GoodsStorageInfo stock;
            // The gift change note takes 2 of the 10 received, with no ticket yet.
            GoodsChangeNoteRegister note = StoreroomControlTests.Change("赠送", "G1", "H1", -2, out stock, ticket: null);

            string goods = _control.Save_LargessGoods(_member, new[] { stock }, note, null, null, Gift("商品", 20), null);
            string voucher = _control.Save_LargessVocher(_member, new LargessInfo { Money = 30, MemberCode = "M1", ShopCode = "S001" });

            // Stock is 10 - 2 = 8.
            Assert.Equal(8, new StoreroomControl().LoadStoreage("G1", "H1").StorageNum);
            // The change note gets the goods gift's ticket.
            Assert.Equal(goods, Reload<GoodsChangeNoteRegister>(note.Id).ConsumptionCode);
            Assert.Equal(voucher, _control.GetLargessFromVouchers(DateTime.Today, DateTime.Today, "M1", "S001").Cast<LargessInfo>().Single().Ticket);
            // 10 + 20 + 30 = 60.
            Assert.Equal(60m, Reload<MemberData>(_member.Id).LargessSum);
            // Two gifts have been numbered today, so the next ticket ends in 003.
            Assert.EndsWith("003", _control.GetLargessTicket());
        }
    }
}
