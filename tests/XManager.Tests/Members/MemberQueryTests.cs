/*
 * Checks MemberControl queries of member data and member lists by card, name, mobile, shop, state,
 * service employee and add date. Members are stored through Register and edited through Change. An
 * S002 namesake, or a member sharing a number, shows which queries cross shops. Other tests cover
 * arrears told apart by kind, goods change notes found by ticket, batch saving of cards with
 * member data, and the private _extentMemberList cache, which is read by reflection. The last test
 * shows the no-shop last-service lookup taking the latest ticket from another shop.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;
using XManager.Logic;
using XManager.Model;
using XManager.Tests.Goods;
using XManager.Tests.Tickets;
using BindingFlags = System.Reflection.BindingFlags;

namespace XManager.Tests.Members
{
    public class MemberQueryTests : MemberTest
    {
        /// <summary>
        /// Applies the edit and saves it at once, so every later query sees the change.
        /// </summary>
        private static void Change(MemberInfo member, Action<MemberInfo> change)
        {
            change(member);
            Members.Update(member);
        }

        [Fact]
        public void MemberDataIsFoundByCardNameCodeAndMobileWithinOrAcrossShops()
        {
            StartShop();
            MemberInfo zhang = Register("张三", "13900000001", "E01"), li = Register("李四", "13900000002", "E02");
            MemberInfo other = Register("张三", "13900000003", "E01", shop: "S002");

            Assert.Equal(li.MemberNum, Members.LoadMemberDataByEntityCodeAndName("E02", "李四").MemberCode);
            // The card and the name must both match, so the right card with the wrong name gives
            // null.
            Assert.Null(Members.LoadMemberDataByEntityCodeAndName("E02", "张三"));
            Assert.Equal(li.MemberNum, Members.LoadMemberDataByMobileOrEntity("13900000002").Single().MemberCode);
            // E01 matches the members in both shops when no shop is given.
            Assert.Equal(2, Members.LoadMemberDataByMobileOrEntity("E01").Count);
            Assert.Equal(2, Members.LoadMemberDataList("S001").Count);
            // With a shop given, a member of another shop is not found. Without one, it is found
            // with its own ShopCode.
            Assert.Null(Members.NewLoadMemberData(other.MemberNum, "S001"));
            Assert.Equal("S002", Members.NewLoadMemberData(other.MemberNum).ShopCode);
            Assert.Null(Members.LoadMemberInfo(other.MemberNum, "S001"));
            Assert.Equal("S002", Members.LoadMemberInfo(other.MemberNum, "S002").ShopCode);
            // E01, used in two shops, gives false here. E02, used once, gives true.
            Assert.False(Members.CheckEntityCardForOnline("E01", "S001"));
            Assert.True(Members.CheckEntityCardForOnline("E02", "S001"));
            Assert.Equal("S002", Members.GetMemberDataByCode(other.MemberNum).ShopCode);
            Assert.Null(Members.GetMemberDataByCode(zhang.MemberNum, "S002"));
            Assert.Equal("E01", Members.GetMemberDataByCode(zhang.MemberNum, "S001").EntityCardCode);
            Assert.Equal(li.MemberNum, Members.GetMemberDataByName("李四", "S001").MemberCode);
            Assert.Null(Members.GetMemberDataByName("李四", "S002"));
            Assert.Equal("李四", Members.GetMemberDataByName1(li.MemberNum, "S001").Name);
            Assert.Equal("E02", Members.GetEntityCardCode(li.MemberNum, "S001").EntityCardCode);
            Assert.Equal("E02", Members.LoadSingeMemberData(li.MemberNum, "S001").EntityCardCode);
            Assert.Single(Members.GetMemberDataListWithDeleteState("13900000002"));
            Assert.Equal(2, Members.GetMemberDataListWithDeleteState("E01").Count);
            // The row comes back as an object array: the card code, the name and a third value
            // that reads as "0".
            Assert.Equal(new[] { "E02", "李四", "0" }, ((object[])Members.GetEnityCardCodeByMobile("13900000002", "S001")[0]).Select(v => v.ToString()));
            Assert.Empty(Members.GetEnityCardCodeByMobile("13900000002", "S002"));
            // Only members that are both in the given member list and in the given data list are
            // returned. The S002 E01 data has no member in the list, so one row remains.
            Assert.Equal(new[] { "张三:E01" }, Members.GetMemberList(new[] { zhang, li }, Members.LoadMemberDataByMobileOrEntity("E01")).Select(m => m.Name + ":" + m.EntityCardCode));
        }

        [Fact]
        public void MemberListsFilterByTelShopStateEmployeeNameAndAddDate()
        {
            StartShop();
            MemberInfo zhang = Register("张三", "13900000001"), li = Register("李四", ""), wang = Register("王五", "13900000005");
            MemberInfo zhao = Register("赵六", "13900000001", shop: "S002");
            // The first member gets service employee 01 and an add time of 18:00 on the last day
            // of the month. The second takes the first member's number as Phone, and the third is
            // marked deleted.
            Change(zhang, m => { m.ServiceEmployeeCode = "01"; m.AddDate = new DateTime(2024, 1, 31, 18, 0, 0); });
            Change(li, m => m.Phone = "13900000001");
            Change(wang, m => m.DeleteState = true);

            Assert.Equal("赵六", Members.GetLastMember().Single().Name);
            // Without a shop, three members match: the first, the second through its changed
            // Phone, and the S002 member.
            Assert.Equal(3, Members.GetMemberByTel("13900000001").Count);
            // With shop S001, this variant returns only the first member. The second, whose number
            // is only in Phone, is left out.
            Assert.Equal(new[] { "张三" }, Members.NewGetMemberByTel("13900000001", "S001").Select(m => m.Name));
            // An empty number finds nobody, even though the second member was registered with an
            // empty one.
            Assert.Empty(Members.NewGetMemberByTel("", "S001"));
            Assert.Empty(Members.GetMemberByMemberCode(wang.MemberNum, "S001"));
            Assert.Single(Members.GetMemberByMemberCode(zhang.MemberNum, "S001"));
            // The member registered with an empty number and the deleted member are both left out
            // of the message list.
            Assert.Equal(new[] { "张三", "赵六" }, Members.GetMemberInfoSendMessage().Select(m => m.Name).OrderBy(n => n));
            // The end day counts in full, so an add time of 18:00 on that day is inside the range.
            Assert.Equal("张三", Members.MemberAddDate(new DateTime(2024, 1, 1), new DateTime(2024, 1, 31), "S001").Single().Name);
            Assert.Equal("张三", Members.LoadAllMember(2024, 1, "S001").Single().Name);
            Assert.Empty(Members.LoadAllMember(2024, 2, "S001"));
            Assert.Equal("张三", Members.GetMemberInfoByEmployeeCode("01", "S001").Single().Name);
            // An empty employee code lists both members of S001 that are not deleted.
            Assert.Equal(2, Members.GetMemberInfoByEmployeeCode("", "S001").Count);
            Assert.Equal(2, Members.LoadMemberList("S001", "", "").Count);
            Assert.Equal("张三", Members.LoadMemberList("S001", "", "01").Single().Name);
            // The second argument matches names ("李" finds the second member) and numbers
            // ("1390"), and it combines with the employee filter: "李" with 01 finds nobody.
            Assert.Equal("李四", Members.LoadMemberList("S001", "李", "").Single().Name);
            Assert.Empty(Members.LoadMemberList("S001", "李", "01"));
            Assert.Equal("张三", Members.LoadMemberList("S001", "1390", "01").Single().Name);
            // A deleted member's Id gives null.
            Assert.Null(Members.LoadMemberInfoById((int)wang.Id));
            Assert.Equal("张三", Members.LoadMemberInfoById((int)zhang.Id).Name);
            Assert.True(Members.isRefresh(zhang.Id, li.Id));
            Assert.False(Members.isRefresh(1, zhao.Id));

            Members.MemberList(li);
            Members.MemberList(wang);
            IList<ExtentMember> cached = (IList<ExtentMember>)typeof(MemberControl).GetField("_extentMemberList", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Members);
            // After the two calls, the cache holds only the second member, carrying its changed
            // Phone, and the deleted member is not in it.
            Assert.Equal(("李四", "13900000001"), (cached.Single().Name, cached.Single().Phone));
        }

        [Fact]
        public void ArrearsAreToldApartByKindAndGoodsNotesFoundByTicket()
        {
            StartShop();
            TicketTests.Write(new ArrearageInfo { MemberCode = "00001", Kind = "欠款消费(初始化)", TheMoney = 50, ShopCode = "S001" },
                new ArrearageInfo { MemberCode = "00001", Kind = "欠款消费", TheMoney = 30, ShopCode = "S001" }, new ArrearageInfo { MemberCode = "00002", Kind = "欠款消费", TheMoney = 9, ShopCode = "S001" });
            // true selects the initial-arrears row of 50 and false the plain row of 30. Member
            // 00002 has only a plain row, so true gives null.
            Assert.Equal(50m, Members.GetArrearageData("00001", "S001", true).TheMoney);
            Assert.Equal(30m, Members.GetArrearageData("00001", "S001", false).TheMoney);
            Assert.Null(Members.GetArrearageData("00002", "S001", true));

            new GoodsControl().Save(GoodsControlTests.Goods("0001"));
            // Receiving 10 of goods 0001 leaves a change note that is found by goods, shop and
            // ticket T1, and is not found in S002.
            Assert.True(StoreroomControlTests.Receive("0001", "H1", 10));
            Assert.Equal(10, Members.GetGoodsChangeNoteRegister("0001", "S001", "T1").ChangeNum);
            Assert.Null(Members.GetGoodsChangeNoteRegister("0001", "S002", "T1"));
        }

        [Fact]
        public void CardsAreAddedWithTheirMembersDataInOneBatch()
        {
            StartShop();
            MemberInfo member = Register("张三", "1");
            MemberData data = Members.GetMemberData(member.MemberNum, "S001");
            data.EntityCardCode = "E9";
            MemberData fresh = new MemberData { MemberCode = "X1", Name = "新", ShopCode = "S001" };
            // The card and both data rows are saved in one call. The existing data takes the new
            // card code E9, and the fresh row X1 is added.
            Assert.True(Members.SaveMemberCardInfoList(new[] { new MemberCardInfo { Code = "hyk9", MemberCode = member.MemberNum, ShopCode = "S001" } }, new[] { data, fresh }));
            Assert.Equal("E9", Members.GetMemberData(member.MemberNum, "S001").EntityCardCode);
            Assert.NotNull(Members.GetMemberData("X1", "S001"));
            Assert.Single(All<MemberCardInfo>("from MemberCardInfo where Code = 'hyk9'"));
        }

        [Fact]
        public void TheLastServiceEmployeesAreThoseOfTheLatestTicketInAnyShop()
        {
            StartShop();
            MemberInfo member = Register("张三", "1");
            DateTime ten = DateTime.Today.AddHours(10);
            ConsumptionInformation line = TicketTests.Line("项目", "U1", 80m, member.MemberNum);
            line.ConsumptionCode = "xf1";
            line.ShopCode = "S002";
            line.AddDate = ten;
            ConsumptionRoyalty a = TicketTests.Royalty(line, "A", 8m), b = TicketTests.Royalty(line, "B", 8m);
            a.AddDate = b.AddDate = ten;
            // The S002 ticket at 10:00 is later than the S001 service at 9:00, so the no-shop
            // lookup returns that ticket's two employees.
            TicketTests.Write(line, a, b, new MemberTimesCardServiceMatter { MemberNum = member.MemberNum, ShopCode = "S001", AddDate = ten.AddHours(-1) });

            Assert.Equal(new[] { "A名", "B名" }, Members.GetLastServiceEmployee(member.MemberNum).Cast<string>());
        }
    }
}
