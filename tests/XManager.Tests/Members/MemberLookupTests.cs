/*
 * Exercises MemberControl's lookups of members, member data, employees and sync queues against
 * rows written by Register, the TicketTests writers and CardRows. Each test calls StartShop first
 * and stores only the rows it reads. Look-alike rows in shop S002, or rows in a deleted state,
 * show which lookups filter by shop and which skip deleted members. The service-employee tests
 * combine ticket commissions with times-card services and check the employee names returned,
 * either singly or joined by commas.
 */
using System;
using System.Collections;
using System.Linq;
using Xunit;
using XManager.Logic;
using XManager.Model;
using XManager.Tests.Cards;
using XManager.Tests.Tickets;

namespace XManager.Tests.Members
{
    public class MemberLookupTests : MemberTest
    {
        [Fact]
        public void MembersAreFoundByNameMobileCodeCardIntroducerAndShop()
        {
            StartShop();
            MemberInfo zhang = Register("张三", "13900000001", "E01");
            MemberInfo li = Register("李四", "13900000002", "E02");
            // Making the first member the second one's introducer is what GetBykedaike finds
            // below.
            li.ParentMemberCode = zhang.MemberNum;
            Members.Update(li);
            // The same name and card are used in shop S002, so lookups scoped to S001 must leave
            // this member out.
            Register("张三", "13900000003", "E01", shop: "S002");

            Assert.Equal(zhang.Id, Members.GetByName("张三").Id);
            Assert.Equal(zhang.Id, Members.GetByName("张三", "S001").Single().Id);
            // Two members are in S001. The S002 namesake is not counted.
            Assert.Equal(2, Members.GetMemberListByShopcode("S001").Count);
            Assert.Equal(li.Id, Members.GetByMobile("13900000002", "S001").Id);
            Assert.Equal("E02", Members.GetByMobileAndName("13900000002", "李四").EntityCardCode);
            Assert.Equal("李四", Members.GetBykedaike(zhang.MemberNum).Single().Name);
            Assert.Equal(1m, Members.GetByCount("S001"));
            Assert.Equal("E02", Members.GetMemberDataByMobile("13900000002", "S001").EntityCardCode);
            Assert.Equal(zhang.MemberNum, Members.LoadMemberData("E01", "S001").MemberCode);
            Assert.Equal(li.MemberNum, Members.LoadMemberDataByMobileOrEntityAndShopCode("13900000002", "S001").Single().MemberCode);
            Assert.Equal("张三", Members.LoadMemberInfoByMobileOrEntityAndShopCode("E01", "S001").Single().Name);
            Assert.Equal(li.MemberNum, Members.GetMemberDataByEntityCodeAndMobile("13900000002").MemberCode);
            Assert.Equal(li.MemberNum, Members.GetMemberDataByEntityCode("E02").MemberCode);
            Assert.Equal(li.Id, Members.NewLoadMemberInfo(li.Id, "S001").Id);
            Assert.Equal("李四", Members.LoadMemberInfos(li.MemberNum, "S001").Name);
            Assert.Equal(zhang.MemberNum, Members.GetMemberByTel("13900000001", "S001").Single().MemberNum);
            Assert.Single(Members.GetMemberDataWithDeleteState("E02"));
            Assert.Equal(4, Members.GetMemberCardInfo());
        }

        [Fact]
        public void EmployeesLogInByNameOrNumberWithTheirPasswordWhenAllowed()
        {
            StartShop();
            Employees.EmployeeControlTests.Hire("李四", "N1", "Pw1", login: true);
            Employees.EmployeeControlTests.Hire("王五", "N2", "Pw2");
            // Login accepts the employee number or the name with the matching password. A wrong
            // password gives null, and so does an employee hired without login, even with the
            // right password.
            Assert.Equal("李四", Members.Login("N1", "S001", "Pw1").Name);
            Assert.NotNull(Members.Login("李四", "S001", "Pw1"));
            Assert.Null(Members.Login("李四", "S001", "Pw2"));
            Assert.Null(Members.Login("N2", "S001", "Pw2"));
        }

        [Fact]
        public void ArchiveBookFlagsFollowTheDataRows()
        {
            StartShop();
            // The current operator is set before the archive-book calls, which take no shop
            // argument.
            RunTimeData.Instance.CurrentOperator = new EmployeeInfo { ShopCode = "S001" };
            // No member has an archive book code yet, so the flag starts false.
            Assert.False(Members.HaveArchivesBook());
            MemberInfo member = Register("张三", "1");
            Register("李四", "2");
            MemberData data = Members.GetMemberData(member.MemberNum, "S001");
            data.ArchivesBookCode = "DA01";
            Members.Update(data);
            Assert.True(Members.HaveArchivesBook());
            Assert.Equal(new[] { member.MemberNum }, Members.SelHaveArchivesBookCodeMemberCode().Cast<string>());
            // With an empty first argument, LoadMemberData finds the member by the archive book
            // code DA01.
            Assert.Equal(member.MemberNum, Members.LoadMemberData("", "DA01", "S001").Single().MemberCode);

            MemberInfo gone = Register("王五", "3");
            MemberData goneData = Members.GetMemberData(gone.MemberNum, "S001");
            goneData.ArchivesBookCode = "DA02";
            Members.Update(goneData);
            gone.DeleteState = true;
            Assert.True(Members.DeleteMember(gone, null, null, null));
            // After DeleteMember, the removed member's code DA02 is no longer listed, and only the
            // first member remains.
            Assert.Equal(new[] { member.MemberNum }, Members.SelHaveArchivesBookCodeMemberCode().Cast<string>());
        }

        [Fact]
        public void MembersWithoutAnOfficialCodeAreListed()
        {
            StartShop();
            RunTimeData.Instance.IsELROLINClient = true;
            Register("张三", "1", code: CardRows.Store(new ELROLINMemberCode { 会员编码 = "Y1", 顾客编号 = "" }));
            Register("李四", "2");
            // The member linked to a stored code row is left out, and only the member registered
            // without one is listed.
            Assert.Equal("李四", Members.GetMemberListForNoRegisterAtELROLIN("S001").Single().Name);
        }

        [Fact]
        public void TheMostAndLastServiceEmployeesComeFromTicketsAndTimesCardServices()
        {
            StartShop();
            MemberInfo member = Register("张三", "1");
            DateTime ten = DateTime.Today.AddHours(10), nine = DateTime.Today.AddHours(9);
            ConsumptionInformation line = TicketTests.Line("项目", "U1", 80m, member.MemberNum);
            line.ConsumptionCode = "xf1";
            line.ConsumptionDate = line.AddDate = ten;
            ConsumptionRoyalty a = TicketTests.Royalty(line, "A", 8m), b = TicketTests.Royalty(line, "B", 8m);
            a.ConsumptionCode = b.ConsumptionCode = "xf1";
            a.AddDate = b.AddDate = ten;
            TicketTests.Write(line, a, b);
            // One ticket at 10:00 carries commissions for A and B. Employee B also has two
            // times-card services, at 9:00 and 8:30.
            TicketTests.Write(Service(member, nine), Service(member, nine.AddMinutes(-30)));

            // B counts 1 commission plus 2 services, which is 3 against A's 1, so B leads. The
            // latest record is the 10:00 ticket, so its two employees form the last-service list.
            Assert.Equal("B名", Members.GetMostServiceEmployeeName(member.MemberNum, "S001"));
            Assert.Equal("A名,B名", Members.GetLastServiceEmployeeName(member.MemberNum, "S001"));
            Assert.Equal(new[] { "A名", "B名" }, Members.GetLastServiceEmployee(member.MemberNum, "S001").Cast<string>());
            Members.SetMostServiceEmployeeName(new[] { member });
            Members.SetLastServiceEmployeeName(new[] { member });
            // The Set methods write the same results into each given member's ServiceEmployeeName
            // and LastServerEmployeeName.
            Assert.Equal(("B名", "A名,B名"), (member.ServiceEmployeeName, member.LastServerEmployeeName));
        }

        [Fact]
        public void ACommissionCountsOnceHoweverManyLinesItsTicketHas()
        {
            StartShop();
            MemberInfo member = Register("甲", "1");
            ConsumptionInformation first = TicketTests.Line("项目", "U1", 80m, member.MemberNum), second = TicketTests.Line("商品", "G1", 20m, member.MemberNum, "2");
            first.ConsumptionCode = second.ConsumptionCode = "xf1";
            first.ConsumptionDate = second.ConsumptionDate = DateTime.Today;
            ConsumptionRoyalty royalty = TicketTests.Royalty(first, "张三", 8m);
            royalty.ConsumptionCode = "xf1";
            // Ticket xf1 has two lines but one commission, dated today at 00:00. B's service is
            // one hour earlier, on the previous day.
            TicketTests.Write(first, second, royalty, Service(member, DateTime.Today.AddHours(-1)));

            // The commission counts once, not once per line, so it ties with B's single service
            // and both names are returned. The ticket is the later record, so only its employee is
            // the last.
            Assert.Equal("B名,张三名", Members.GetMostServiceEmployeeName(member.MemberNum, "S001"));
            Assert.Equal("张三名", Members.GetLastServiceEmployeeName(member.MemberNum, "S001"));
        }

        /// <summary>
        /// Every service row here is by employee B, on card ck1 with ticket ckxf1.
        /// </summary>
        private static MemberTimesCardServiceMatter Service(MemberInfo member, DateTime time) => new MemberTimesCardServiceMatter
        {
            TimesCardCode = "ck1", MemberNum = member.MemberNum, UnitCode = "U1", TicketNum = "ckxf1", ServiceTime = time, AddDate = time, ShopCode = "S001", EmployeeNum = "B", EmployeeName = "B名",
        };

        [Fact]
        public void SyncQueuesListWhatWaitsForTheServerAndWhatCameForThisShop()
        {
            StartShop();
            TicketTests.Write(
                new Transmit { TargetShopCode = "99999999", IsSuccessful = false, Info = "a", AddDate = DateTime.Now },
                new Transmit { TargetShopCode = "99999999", IsSuccessful = true, Info = "b", AddDate = DateTime.Now },
                new Transmit { TargetShopCode = "S001", IsSuccessful = true, Info = "c", AddDate = DateTime.Now },
                new BillCancelFail { TargetShopCode = "S001", AddDate = DateTime.Now },
                new BillCancelFail { TargetShopCode = "S002", AddDate = DateTime.Now });
            // Only the failed transmit bound for 99999999 waits for the server. Only the one
            // targeted at S001 counts as received for this shop, and only the S001 bill-cancel
            // failure is listed.
            Assert.Equal("a", Members.tramistlistoftoserver().Info);
            Assert.Equal("a", Members.GetAllTransmitListToServer().Single().Info);
            Assert.Equal("c", Members.GetAllServerTransmitList().Single().Info);
            Assert.Single(Members.GetAllServerBillCancelFailList());

            MemberInfo member = Register("张三", "1");
            member.LastModifiedTicks = 500;
            Members.Update(member);
            // A threshold of 499 returns the member with ticks 500, while 500 does not, so only
            // rows changed strictly after the given ticks come back.
            Assert.Single(Members.GetAllMemberInfoList("S001", 499));
            Assert.Empty(Members.GetAllMemberInfoList("S001", 500));
            // A threshold of -1 returns the one data row.
            Assert.Single(Members.GetAllMemberDataList("S001", -1));
        }

        [Fact]
        public void AnEmployeesMembersCardHoldersAndOpenGiftsAreListed()
        {
            StartShop();
            MemberInfo zhang = Register("张三", "1"), li = Register("李四", "2");
            zhang.ServiceEmployeeCode = "01";
            zhang.MemberIDCard = "110";
            Members.Update(zhang);
            CardRows.Card("hyk1", zhang.MemberNum, balance: 120m);
            MemberData data = Members.GetMemberData(zhang.MemberNum, "S001");
            data.Arrearage = 30m;
            Members.Update(data);

            MemberInfo found = Members.NewGetMemberInfoByEmployeeCode("01", "S001", "正常").Single();
            // Unit1 carries the member's card balance as text, so the 120 on card hyk1 parses back
            // as 120.
            Assert.Equal(("张三", 120m, "110"), (found.Name, decimal.Parse(found.Unit1), found.MemberIDCard));
            // An empty employee code lists both members in S001.
            Assert.Equal(2, Members.NewGetMemberInfoByEmployeeCode("", "S001", "正常").Count);
            // This variant returns rows as object arrays, and index 2 holds the name.
            Assert.Equal("张三", ((object[])Members.NewGetMemberInfoByEmployeeCodeToEasy("01", "S001", "正常").Cast<object>().Single())[2]);
            Assert.Equal("张三", Members.NewGetMemberInfoByEmployeeCodeWX("", "S001", 30m).Single().Name);
            Assert.Equal("张三", Members.QueryMemberList("S001", true, false, -1, -1, -1).Single().Name);

            CardRows.Item("ck1", "U1", 5, 3);
            CardRows.Store(new MemberTimesCardItem { TimesCardCode = "ck2", ResidualTimes = 3, Memo = "此卡已退", ShopCode = "S001" });
            foreach (MemberInfo member in new[] { zhang, li })
            {
                // The first member's gift is linked to card ck1. The second member's gift is
                // linked to ck2, whose item memo marks the card as returned.
                CardRows.Store(new LargessInfo { LargessType = "赠送项目", SpecialPescription = "", Ticket = "zs" + member.Id, LinkTicket = member == zhang ? "ck1" : "ck2", MemberCode = member.MemberNum, ShopCode = "S001" });
            }
            // Only the gift on ck1 is listed, so only the first member comes back.
            Assert.Equal("张三", Members.LoadbyFromfrmCorrectPresented("赠送项目").Single().Name);
        }
    }
}
