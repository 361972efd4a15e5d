/*
 * Exercises member registration and upkeep through the MemberControl singleton against a test
 * database: single and batch saves, updates with cards and phone book, change logs, deletion,
 * clearing a shop's entity card, binding a new entity card, phone-book lookups and the
 * duplicate-mobile check. Each test calls StartShop first and registers members through the base
 * class's Register helper, which saves a MemberInfo with its MemberData. Blank member numbers
 * become five-digit sequence values such as 00001 and 00002, in the order members are saved.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;
using XManager.DAL;
using XManager.Logic;
using XManager.Model;
using XManager.Tests.Cards;

namespace XManager.Tests.Members
{
    public class MemberRegisterTests : MemberTest
    {
        [Fact]
        public void RegisteringGivesTheNumberDataThreeGiftCardsTheOfficialCodeAndThePhoneBook()
        {
            StartShop();
            // With the ELROLIN client flag on, the save also links the stored member-code row,
            // whose blank 顾客编号 is expected to be filled with the new member number (00002).
            RunTimeData.Instance.IsELROLINClient = true;
            ELROLINMemberCode code = CardRows.Store(new ELROLINMemberCode { 会员编码 = "Y001", 顾客编号 = "" });
            Register("张三", "13900000001");
            // This is the second registration in the shop, so it receives 00002; the phone-book
            // entry has no member id or name of its own and is expected to get both from this
            // member.
            MemberInfo li = Register("李四", "13900000002", "E02", new List<TelBook> { new TelBook { Name = "母亲", TelNumber = "0571-1", ShopCode = "S001" } }, code);

            Assert.Equal("00002", li.MemberNum);
            Assert.Equal("E02", Members.GetMemberData("00002", "S001").EntityCardCode);
            // Registration is expected to hand out three gift cards, typed 999, 998 and 997 in Id
            // order; this member's carry the codes zs00004 to zs00006.
            Assert.Equal(new[] { "999:zs00004", "998:zs00005", "997:zs00006" },
                All<MemberCardInfo>("from MemberCardInfo where MemberCode = '00002' order by Id").Select(c => c.MemberCardTypeCode + ":" + c.Code));
            Assert.Equal(3, new MemberCardControl().LoadMemberCardListByMemberExistLargess("00002", "S001").Count);
            Assert.Equal("00002", All<ELROLINMemberCode>("from ELROLINMemberCode").Single().顾客编号);
            TelBook tel = Members.GetTelBookByCode("00002").Single();
            Assert.Equal((li.Id, "李四", "0571-1"), (tel.MemberId, tel.MemberName, tel.TelNumber));
        }

        [Fact]
        public void TheBatchFormNumbersBlankMembersAndGivesEachDataAndGiftCards()
        {
            StartShop();
            // SaveList numbers only the member with a blank MemberNum (00001) and keeps A9 as
            // given, while still creating member data and gift cards for both.
            Assert.True(Members.SaveList(new[]
            {
                new MemberInfo { Name = "甲", MemberNum = "", ShopCode = "S001", ShopName = "总店", AddDate = DateTime.Now },
                new MemberInfo { Name = "乙", MemberNum = "A9", ShopCode = "S001", AddDate = DateTime.Now },
            }));
            Assert.Equal(new[] { "00001", "A9" }, All<MemberData>("from MemberData order by Id").Select(d => d.MemberCode));
            Assert.Equal(3, new MemberCardControl().LoadMemberCardListByMemberExistLargess("A9", "S001").Count);
            // The shop name set on the MemberInfo is expected to be copied to its MemberData.
            Assert.Equal("总店", Members.GetMemberData("00001", "S001")?.ShopName);
        }

        [Fact]
        public void UpdateDeleteAndTheChangeLog()
        {
            StartShop();
            MemberInfo member = Register("张三", "13900000001", "E01");
            MemberData data = Members.GetMemberData(member.MemberNum, "S001");
            MemberCardInfo card = CardRows.Card("hyk1", member.MemberNum);
            member.Mobile = "13900000009";
            data.Password = "123";
            card.CardBalance = 50m;
            // One call saves the member, its data, its cards and the replacement phone book; null
            // fills a parameter this test leaves unused.
            Assert.True(Members.Update(member, data, new List<MemberCardInfo> { card }, new List<MemberTimesCard>(), new List<MemberTimesCardItem>(), null,
                new List<TelBook> { new TelBook { Name = "父亲", TelNumber = "139", ShopCode = "S001" } }));
            Assert.Equal("13900000009", Members.GetByCode(member.MemberNum, "S001").Mobile);
            Assert.Equal("123", Members.GetMemberData(member.MemberNum, "S001").Password);
            // The new phone-book row takes its MemberName from the member, not from its own Name
            // (父亲).
            Assert.Equal("张三", Members.GetTelBook((int)member.Id).Single().MemberName);

            Members.SaveChangeLog(new MemberInfoChangeLogs { MemberCode = member.MemberNum, Content = "手机 13900000001→13900000009", OperationEmployeeCode = "01", AddDate = DateTime.Now, ShopCode = "S001" });
            MemberInfoChangeLogControl logs = new MemberInfoChangeLogControl();
            // Load filters by date range, member code, employee code and shop, and an empty code
            // does not narrow the result here; the log's employee is 01, so asking for 02 finds
            // nothing, and a range ending yesterday leaves out today's entry.
            Assert.Single(logs.Load(DateTime.Today, DateTime.Today, member.MemberNum, "", "S001"));
            Assert.Empty(logs.Load(DateTime.Today, DateTime.Today, "", "02", "S001"));
            Assert.Empty(logs.Load(DateTime.Today.AddDays(-2), DateTime.Today.AddDays(-1), "", "", "S001"));

            member.DeleteState = true;
            card.DeleteState = true;
            // Deletion relies on DeleteState already being set on the member and card; afterwards
            // the member is gone from both the code lookup and the list of valid members.
            Assert.True(Members.DeleteMember(member, new List<MemberCardInfo> { card }, null, null));
            Assert.Null(Members.GetByCode(member.MemberNum, "S001"));
            Assert.Empty(Members.LoadValidList("S001"));
        }

        [Fact]
        public void ClearingAShopsCardRemovesTheMemberAndItsCardsThere()
        {
            StartShop();
            MemberInfo zhang = Register("张三", "1", "E01");
            Register("李四", "2", "E02");
            new DALBase().Save(new MemberCardInfo { Code = "hyk9", MemberCode = zhang.MemberNum, EntityCardCode = "E01", ShopCode = "S001" });
            CardRows.Store(new MemberTimesCard { Code = "ck1", MemberCode = zhang.MemberNum, EntityCardCode = "E01", ShopCode = "S001" });

            // Clearing S001's card E01 is expected to remove the member holding it, its member
            // data, every member card carrying E01 and its times card, while 李四 with E02 stays.
            Members.ClearFiveTable("S001", "E01");
            Assert.Equal(new[] { "李四" }, All<MemberInfo>("from MemberInfo").Select(m => m.Name));
            Assert.Null(Members.LoadMemberData("E01", "S001"));
            Assert.Empty(All<MemberCardInfo>("from MemberCardInfo where EntityCardCode = 'E01'"));
            Assert.Empty(All<MemberTimesCard>("from MemberTimesCard"));
        }

        [Fact]
        public void BindingAnEntityCardSetsItOnTheDataAndEveryCard()
        {
            StartShop();
            MemberInfo member = Register("张三", "1");
            CardRows.Card("hyk1", member.MemberNum);
            CardRows.TimesCard("ck1", member.MemberNum, 10, 10);
            // Binding NEW1 writes the code onto the member's data, its member card and its times
            // card, after which the card counts as used in S001.
            Members.ApplyCard(member.MemberNum, "NEW1");
            Assert.Equal(member.MemberNum, Members.LoadMemberData("NEW1").MemberCode);
            Assert.Equal("NEW1", All<MemberCardInfo>("from MemberCardInfo where Code = 'hyk1'").Single().EntityCardCode);
            Assert.Equal("NEW1", All<MemberTimesCard>("from MemberTimesCard").Single().EntityCardCode);
            Assert.True(Members.CheckCardUsed("NEW1", "S001"));
        }

        [Fact]
        public void ThePhoneBookIsSavedAndFoundByNumberAndMember()
        {
            StartShop();
            MemberInfo member = Register("张三", "1");
            Members.SaveTelBook(new List<TelBook>
            {
                new TelBook { MemberId = member.Id, MemberCode = member.MemberNum, Name = "母亲", TelNumber = "555", ShopCode = "S001" },
                new TelBook { MemberCode = "X", Name = "他店", TelNumber = "555", ShopCode = "S002" },
            });
            Assert.Equal(2, Members.LoadAllTelBook().Count);
            // Without a shop the number search spans both shops and finds two rows; with S001 it
            // finds only this member.
            Assert.Equal(2, Members.GetMemberCodeByTel("555").Count);
            Assert.Equal(member.MemberNum, Members.GetMemberCodeByTel("555", "S001").Single().MemberCode);
            Assert.Equal("母亲", Members.GetTelBook((int)member.Id).Single().Name);
        }

        [Fact]
        public void AMobileAlreadyUsedByAValidMemberOfTheShopIsReported()
        {
            StartShop();
            Register("张三", "13900000001");
            MemberInfo gone = Register("李四", "13900000002");
            gone.DeleteState = true;
            // A deleted member's mobile no longer counts, nor does another shop's member: only a
            // valid member of the asked shop makes the mobile taken.
            Members.DeleteMember(gone, null, null, null);
            Assert.True(Members.IsSameMobile("13900000001", "S001"));
            Assert.False(Members.IsSameMobile("13900000001", "S002"));
            Assert.False(Members.IsSameMobile("13900000002", "S001"));
        }
    }
}
