/*
 * Checks `EmployeeControl` through a shared `Hire` helper that the other employee test classes
 * import statically. The tests cover saving, numbering, departure and deletion, login rules and
 * the server account. They also cover the chain of records that continues a departed employee and
 * the three answers of the attendance-card check. The last test builds sale, pay-type, royalty and
 * times-card rows directly through `DALBase`, so that each turnover figure can be traced back to
 * the rows that make it up.
 */
using System;
using System.Collections;
using System.Linq;
using Xunit;
using XManager.DAL;
using XManager.Logic;
using XManager.Model;

namespace XManager.Tests.Employees
{
    public class EmployeeControlTests : DatabaseTest
    {
        /// <summary>
        /// The phone is "139" plus the name, so each hired name has its own phone for the phone
        /// lookups. Save must succeed, and the returned instance is the one Save gave its
        /// `EmployeeNum` (the first hire becomes "0001").
        /// </summary>
        internal static EmployeeInfo Hire(string name, string number = "", string password = "", bool login = false, string job = "", string shop = "S001")
        {
            EmployeeInfo e = new EmployeeInfo { Name = name, Number = number, Password = password, CanLogin = login, JobCode = job, ShopCode = shop, Phone = "139" + name };
            Assert.True(new EmployeeControl().Save(e));
            return e;
        }

        [Fact]
        public void SavedEmployeesAreFoundDeletedAndDepartedOnesAreKeptApart()
        {
            EmployeeControl control = new EmployeeControl();
            EmployeeInfo li = Hire("李四", "N1"), wang = Hire("王五"), zhao = Hire("赵六");
            // Numbers follow the order of saving: three hires take 0001 to 0003, so the employee
            // saved through `SaveList` becomes 0004.
            Assert.Equal("0001", li.EmployeeNum);
            Assert.True(control.SaveList(new[] { new EmployeeInfo { Name = "钱七", ShopCode = "S001" } }));
            Assert.Equal("钱七", control.Load("0004", "S001").Name);

            // 赵六 departs and 王五 is deleted. The lookups below tell the two apart: departed
            // employees still count in the "with departed" list and the phone lookup, while
            // deleted ones drop out everywhere except the deleted list.
            zhao.IsSeparation = true;
            control.Update(zhao);
            control.Delete(wang.Id);

            Assert.Equal(new[] { "0001", "0004" }, control.LoadValidAll("S001").Cast<EmployeeInfo>().Select(e => e.EmployeeNum));
            // The count of 3 is 李四, 赵六 (departed) and 钱七; the deleted 王五 is left out.
            Assert.Equal(3, control.LoadValidAllWithLiZhi().Count);
            Assert.Equal("王五", control.GetDeleteEmployCodeList("S001").Single().Name);
            Assert.Null(control.Load("0002"));
            Assert.Equal("李四", control.LoadByNumber("N1").Single().Name);
            Assert.Equal("赵六", control.LoadByPhone(zhao.Phone, "S001").Name);
            // Unlike `LoadByPhone`, `NewLoadByPhone` does not return the departed 赵六.
            Assert.Null(control.NewLoadByPhone(zhao.Phone, "S001"));
            Assert.Single(control.Search("李"));
        }

        [Fact]
        public void RoyaltyAndRebateListsFollowTheJob()
        {
            // Only job 01 is saved with the royalty and rebate flags; job 02 has no job row at
            // all.
            new JobInfoControl().Save(new JobInfo { Code = "01", ShopCode = "S001", IsRoyalty = true, IsRebate = true });
            Hire("李四", job: "01");
            Hire("王五", job: "02");
            EmployeeControl control = new EmployeeControl();
            Assert.Equal("李四", control.LoadRoyaltyEmployeeList("S001").Single().Name);
            Assert.Single(control.LoadRebateAll());
            Assert.Empty(control.LoadRoyaltyEmployeeListByJobCode("02", "S001"));
        }

        [Fact]
        public void OnlyEmployeesAllowedToLogInGetInWithTheirExactPassword()
        {
            // Only 李四 may log in; 王五 has a password but `CanLogin` is false.
            Hire("李四", "N1", "Pw1", login: true);
            Hire("王五", "N2", "Pw2");
            EmployeeControl control = new EmployeeControl();

            Assert.Equal("李四", control.Login("N1", "Pw1", "S001").Name);
            // The overload without a shop accepts the name in place of the number.
            Assert.NotNull(control.Login("李四", "Pw1"));
            // The password must match exactly, case included, and the shop must match too.
            Assert.Null(control.Login("李四", "pw1", "S001"));
            Assert.Null(control.Login("李四", "Pw1", "S002"));
            Assert.Null(control.Login("王五", "Pw2", "S001"));
            Assert.Single(control.LoadLoginList());
        }

        [Fact]
        public void TheServerAccountIsNamedAfterTheShopAndLogsInOnceItHasAPassword()
        {
            EmployeeControl control = new EmployeeControl();
            Hire("李四");
            control.saveEmployeeForServerA("S001", "总店");
            // The second call for the same shop adds nothing: the count of valid employees below
            // is 2, namely 李四 and the one server account.
            control.saveEmployeeForServerA("S001", "总店");
            Assert.NotNull(control.IsExistsA("总店", "S001"));
            // Without a password the server account cannot log in, not even with an empty one.
            Assert.Null(control.Login("总店", "", "S001"));

            control.UpdateEmployeeAPassword("S001", "总店", "secret");
            // Once a password is set, login returns the account whose number is
            // `EmployeeDAL.ServerA`.
            Assert.Equal(EmployeeDAL.ServerA, control.Login("总店", "secret", "S001").EmployeeNum);
            Assert.Equal(2, control.LoadValidAll().Count);
            Assert.Equal("李四", control.LoadValidAllExceptA().Cast<EmployeeInfo>().Single().Name);
            // `LoadAllExceptA` yields object arrays whose first element is the employee number.
            Assert.Equal("0001", ((object[])control.LoadAllExceptA("S001").Cast<object>().Single())[0]);
        }

        [Fact]
        public void ADepartedEmployeeIsTracedThroughTheRecordsThatContinueIt()
        {
            EmployeeControl control = new EmployeeControl();
            EmployeeInfo first = Hire("李四");
            first.IsSeparation = true;
            first.SeparationDate = new DateTime(2023, 5, 1);
            control.Update(first);
            // `PreEmployeeNum` links the re-hired record (number 0002) to the departed 0001.
            EmployeeInfo again = new EmployeeInfo { Name = "李四", ShopCode = "S001", PreEmployeeNum = "0001" };
            control.Save(again);

            IList all = control.loadSeparationEmployeeAllMember("0002");
            // Starting from the newest number, the chain lists every record, oldest first.
            Assert.Equal(new[] { "0001", "0002" }, all.Cast<string>());
            Assert.Equal("0001", control.loadSeparationEmployeeFirstMember("0002")[0]);
            // Starting from the oldest number, this gives the newest record of the chain.
            Assert.Equal("0002", control.loadSeparationEmployeeLastMember("0001"));
            Assert.Single(control.loadSeparationEmployeeAllMemberInformation(all));
            // The result holds the departed record's number, its name and its separation date as
            // yyyy-MM-dd text.
            Assert.Equal(new[] { "0001", "李四", "2023-05-01" }, control.loadSeparationEmployeeAllMemberLastEmployee(all));
            Assert.Single(control.LoadSeparationAllEmployee());
        }

        [Fact]
        public void AnAttendanceCardIsFreeTakenOrAlreadyThisEmployees()
        {
            EmployeeInfo li = Hire("李四");
            li.AttendanceNum = "K9";
            new EmployeeControl().Update(li);
            // The answer is -1 for a card nobody holds, 0 for a card held by another employee, and
            // 1 for the employee's own card.
            Assert.Equal(-1, new EmployeeControl().checkAttendanceNum("K1", "0001"));
            Assert.Equal(0, new EmployeeControl().checkAttendanceNum("K9", "0002"));
            Assert.Equal(1, new EmployeeControl().checkAttendanceNum("K9", "0001"));
            Assert.Equal("李四", new EmployeeControl().LoadByAttendance("K9").Name);
        }

        [Fact]
        public void TurnoverSumsThePayTypeOverTheDaysWithGiftsAndBoxesOnlyWhenAsked()
        {
            DALBase db = new DALBase();
            DateTime day = new DateTime(2024, 3, 5, 15, 0, 0);
            // `BOX` is the only goods row marked as a box; G1 has none.
            db.Save(new GoodsInfo { Code = "BOX", IsBox = true });
            // Each sale writes one ticket row, one pay row and one royalty row that names the
            // employee.
            void Sale(string code, string goods, string gift, decimal money, string emp, DateTime when)
            {
                db.Save(new ConsumptionInformation { ConsumptionCode = code, ConsumptionType = "商品", ConsumeGoodsCode = goods, Largess = gift, ShopCode = "S001", AddDate = when });
                db.Save(new ConsumptionForPayMatter { ConsumptionCode = code, PayTypeName = "现金", Money = money });
                db.Save(new ConsumptionRoyalty { ConsumptionCode = code, EmployeeCode = emp });
            }
            Sale("C1", "G1", "0", 100m, "0001", day);
            Sale("C2", "G1", "1", 10m, "0001", day);
            Sale("C3", "BOX", "0", 50m, "0001", day);
            Sale("C4", "G1", "0", 7m, "0002", day);
            Sale("C5", "G1", "0", 1000m, "0001", day.AddDays(2));
            // A second, non-cash payment on C1. The cash figures below must leave its 30 out.
            db.Save(new ConsumptionForPayMatter { ConsumptionCode = "C1", PayTypeName = "银行卡", Money = 30m });

            EmployeeControl control = new EmployeeControl();
            DateTime from = day.Date, to = day.Date.AddDays(1);
            // Employee 0001 in cash on 5 March is C1's 100 only. The gift C2 (10), the box C3
            // (50), the 30 by bank card and C5, two days later, are all excluded.
            Assert.Equal(100m, control.GetEmpAchivPayMatter("0001", "商品", "现金", "S001", from, to));
            // For the whole shop, 100 + 7 = 107: C4 of employee 0002 counts, while gift and box
            // still do not.
            Assert.Equal(107m, control.GetShopAchivPayMatter("商品", "现金", "S001", from, to));
            // The goods variant takes in the gift line: 100 + 10 = 110, with the box still left
            // out.
            Assert.Equal(110m, control.GetEmpGoodsAchivPayMatter("0001", "商品", "现金", "S001", from, to));
            // The box variant adds the box sale but not the gift: 100 + 7 + 50 = 157.
            Assert.Equal(157m, control.GetShopAchivPayMatterBox("商品", "现金", "S001", from, to));
            Assert.Equal(0m, control.GetEmpAchivPayMatter("0001", "项目", "现金", "S001", from, to));

            db.Save(new MemberTimesCard { Code = "T1", ShopCode = "S001", CardTypeCode = "K", Source = "前台" });
            db.Save(new MemberTimesCard { Code = "T2", ShopCode = "S001", CardTypeCode = "K", Source = "赠送" });
            // Both services are employee 0001's on 5 March. Only the card's `Source` differs: T1
            // is 前台, T2 is 赠送.
            db.Save(new MemberTimesCardServiceMatter { TimesCardCode = "T1", EmployeeNum = "0001", ShopCode = "S001", UnitSales = 80m, AddDate = day });
            db.Save(new MemberTimesCardServiceMatter { TimesCardCode = "T2", EmployeeNum = "0001", ShopCode = "S001", UnitSales = 20m, AddDate = day });
            // With the last two arguments 0, 0, only the 前台 card's 80 counts.
            Assert.Equal(80m, control.GetEmpTimesCardAchiv("0001", "S001", from, to, 0, 0));
            // With 0, 1, the 赠送 card's 20 is added: 80 + 20 = 100.
            Assert.Equal(100m, control.GetShopTimesCardAchiv("S001", from, to, 0, 1));
        }
    }
}
