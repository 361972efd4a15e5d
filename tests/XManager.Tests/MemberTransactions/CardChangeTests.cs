/*
 * Opens a member card or a times card in each fact through the TransactionTest helpers, then runs
 * MemberControl's refund, card return, transfer, level change, balance move, password, card state
 * and validity calls and reads back the stored rows and logs. Before each call the caller puts the
 * new balance, state or date on the objects, and the checks confirm those values were stored. Each
 * call that returns a code gives a prefix plus Today plus either a daily sequence or the log Id in
 * three digits.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Xunit;
using XManager.Logic;
using XManager.Model;
using static XManager.Tests.Tickets.TicketTests;

namespace XManager.Tests.MemberTransactions
{
    public class CardChangeTests : TransactionTest
    {
        /// <summary>
        /// A times-card change record for the card in S001 with the given memo, stamped now.
        /// </summary>
        private TimesCardChangeInfo Change(MemberTimesCard card, string memo) => new TimesCardChangeInfo { TimesCardCode = card.Code, Memo = memo, ShopCode = "S001", AddDate = DateTime.Now };

        [Fact]
        public void ARefundLowersTheCardUnderATkTicketAndAReturnedTimesCardIsClosed()
        {
            Begin();
            MemberCardInfo card = OpenCard(500);
            // The code is fetched before the refund and carried on the Refundment; the day's first
            // is tk…001.
            string code = Members.GetRefundmentTicketCode();
            // The caller sets the new balance, 500 less the 200 refund, and the call stores it as
            // given.
            card.CardBalance = 300;
            Assert.True(Members.Refundment(Data, card, new Refundment { TicketCode = code, CardCode = card.Code, MemberCode = Data.MemberCode, RefundmentMoney = 200, Type = "储值卡", ShopCode = "S001", AddDate = DateTime.Now }, Log("退款")));
            Assert.Equal(("tk" + Today + "001", 300m), (code, Stored(card).CardBalance));
            Assert.Equal("退款", One<CardModifiedLog>().Opertaion);

            MemberTimesCardItem item;
            MemberTimesCard times = OpenTimesCard(out item);
            // The caller closes the returned card and empties its item before the call.
            times.CardState = false;
            item.ResidualTimes = 0;
            // Fetching another code gives tk…002 because the first refund is already stored.
            Assert.True(Members.RestitutionCard(Data, times, new[] { item }, Log("退卡"), new Refundment { TicketCode = Members.GetRefundmentTicketCode(), CardCode = times.Code, RefundmentMoney = 800, ShopCode = "S001", AddDate = DateTime.Now }, Change(times, "退卡")));
            Assert.Equal((false, 0), (Stored(times).CardState, Stored(item).ResidualTimes));
            Assert.Equal(new[] { code, "tk" + Today + "002" }, All<Refundment>("from Refundment order by Id").Select(r => r.TicketCode));
            Assert.Equal(times.Code, One<TimesCardChangeInfo>().TimesCardCode);
        }

        [Fact]
        public void TransferLevelChangeAndBalanceMoveAreLoggedUnderTheirCodes()
        {
            Begin();
            new MemberCardLevelControl().Save(new MemberCardLevelSetup { Name = "钻卡", ShopCode = "S001" });
            MemberCardInfo card = OpenCard(500), gift = One<MemberCardInfo>("where MemberCardTypeCode = '999'");
            // The new entity card code goes on both Data and the card, and the checks expect it on
            // the card and the member data afterwards.
            Data.EntityCardCode = card.EntityCardCode = "E02";
            ChangeCardLog moved = new ChangeCardLog { MemberCode = Data.MemberCode, OldMemberCardTypeCode = "001", ShopCode = "S001", AddDate = DateTime.Now };
            CardModifiedLog log = Log("转卡");
            // An empty array stands for each collection of the transfer that this case leaves out.
            IList none = new object[0];
            string code = Members.ChangeCard(Data, new[] { card }, none, none, log, new[] { moved }, none, none, none, none, none, none, none, none, none, none);
            // The code uses the log's Id, set during the call, padded to three digits: Id 7 gives
            // bk, then Today, then 007.
            Assert.Equal("bk" + Today + log.Id.ToString("000"), code);
            // The transfer log gets the card code filled in by the call.
            Assert.Equal((card.Code, "E02", "E02"), (Stored(moved).MemberCardCode, Stored(card).EntityCardCode, Members.GetMemberData(Data.MemberCode, "S001").EntityCardCode));

            card.MemberCardTypeCode = "002";
            log = Log("调卡");
            code = Members.ChangeCardLevel(card, log, new ChangeMemberCardLevelLog { MemberCode = Data.MemberCode, MemberCardCode = card.Code, ShopCode = "S001", AddDate = DateTime.Now });
            Assert.Equal(("tj" + Today + log.Id.ToString("000"), "002"), (code, Stored(card).MemberCardTypeCode));
            Assert.Equal(card.Code, One<ChangeMemberCardLevelLog>().MemberCardCode);

            // The caller sets both balances, and the call stores them as given.
            card.CardBalance = 400;
            gift.CardBalance = 100;
            Assert.True(Members.TransactCardBalance(card, gift, Log("转账")));
            Assert.Equal((400m, 100m), (Stored(card).CardBalance, Stored(gift).CardBalance));
            // One log for each of the three calls: 转卡, 调卡 and 转账.
            Assert.Equal(3, All<CardModifiedLog>("from CardModifiedLog").Count);
        }

        [Fact]
        public void PasswordsCardStatesAndValidityAreStoredWithTheirLogs()
        {
            Begin();
            CardModifiedLog reset = Log("密码重置"), change = Log("密码修改"), valid = Log("有效期");
            Data.Password = "";
            // The reset returns mmzh plus Today plus the reset log's Id.
            string code = Members.RevertPassword(Data, reset);
            Assert.Equal("mmzh" + Today + reset.Id.ToString("000"), code);
            Data.Password = "123";
            code = Members.ChangePassword(Data, change);
            Assert.Equal(("mmxg" + Today + change.Id.ToString("000"), "123"), (code, Members.GetMemberData(Data.MemberCode, "S001").Password));

            MemberCardInfo card = OpenCard(100);
            MemberTimesCardItem item;
            MemberTimesCard times = OpenTimesCard(out item);
            // Both cards are switched off on the objects, and each call stores that state.
            card.CardState = times.CardState = false;
            Assert.True(Members.SetCardEnableState(card, Log("停用")));
            Assert.True(Members.SetTimesCardEnableState(times, Change(times, "停用"), new ArrayList { item }));
            Assert.Equal((false, false), (Stored(card).CardState, Stored(times).CardState));

            times.EndDate = DateTime.Today.AddDays(90);
            TimesCardChangeInfo longer = Change(times, "延期");
            // Only the first 14 characters are compared, cyxqxg plus the eight-character Today;
            // what follows is not pinned down.
            Assert.Equal("cyxqxg" + Today, Members.SetTimesCardValidDate(times, longer).Substring(0, 14));
            // The card's item takes the new end date too.
            Assert.Equal(DateTime.Today.AddDays(90), Stored(item).EndDate);
            card.NullificationDate = times.EndDate = DateTime.Today.AddDays(120);
            // One call moves the member card, the times card and its item to the same date.
            code = Members.SetCardValidDate(card, times, valid);
            Assert.Equal("hyxqxg" + Today + valid.Id.ToString("000"), code);
            Assert.Equal(new[] { DateTime.Today.AddDays(120), DateTime.Today.AddDays(120), DateTime.Today.AddDays(120) }, new[] { Stored(card).NullificationDate, Stored(times).EndDate, Stored(item).EndDate });
        }
    }
}
