/*
 * Covers three permission stores. Desktop permissions are saved per employee after the caller's
 * SQL runs, then checked by code or by number and password. Tablet permissions are modules and
 * functions found by employee, phone and type. Push settings say whether a push type is on and
 * which working employees receive it.
 */
using System;
using System.Linq;
using Xunit;
using XManager.Logic;
using XManager.Model;
using static XManager.Tests.Employees.EmployeeControlTests;

namespace XManager.Tests.Employees
{
    public class PurviewControlTests : DatabaseTest
    {
        [Fact]
        public void PermissionsAreReplacedByTheCallersSqlAndCheckedByCodeOrByNumberAndPassword()
        {
            Hire("李四", "N1", "Pw1", login: true);
            PurviewControl control = PurviewControl.Instance();
            // With empty SQL the save only adds rows, so 0001 holds two permissions after this
            // call.
            Assert.True(control.SavePurview(new[] { new PurviewModel { Purview = "会员管理" }, new PurviewModel { Purview = "修改折扣" } }, "0001", ""));
            // The given delete runs first and clears 0001's rows, so only 会员管理 is left afterwards.
            Assert.True(control.SavePurview(new[] { new PurviewModel { Purview = "会员管理" } }, "0001", "delete tbPurviewModel where EmployeeCode='0001'"));

            Assert.Equal("会员管理", control.GetPurview("0001").Single().Purview);
            Assert.True(control.HasPurview("0001", "会员管理"));
            Assert.False(control.HasPurview("0001", "员工管理"));
            Assert.False(control.HasPurviewPasswordCheck("0001"));
            // Checking by number and password is case-sensitive: "pw1" fails.
            Assert.True(control.HasPurview("N1", "Pw1", "会员管理"));
            Assert.False(control.HasPurview("N1", "pw1", "会员管理"));
            Assert.Single(control.NewGetPurview());
            // SQL that fails, here against a table that does not exist, makes the save return
            // false.
            Assert.False(control.SavePurview(new PurviewModel[0], "0001", "delete from tbNoSuchTable"));
        }

        [Fact]
        public void TabletPermissionsAreFoundByEmployeeOrPhoneAndType()
        {
            EmployeeInfo li = Hire("李四", "N1", "Pw1");
            MobilePurviewControl control = MobilePurviewControl.Instance();
            // M1 is a module of type 1, and F1 a type-2 function whose `ParentCode` points at M1.
            control.SavePurview(new[]
            {
                new MobilePurview { Code = "M1", Name = "会员", ShopCode = "S001", Type = "1" },
                new MobilePurview { Code = "F1", Name = "开卡", ParentCode = "M1", ShopCode = "S001", Type = "2" },
            }, "0001", "");

            // `GetPurview` returns only the function F1, while `GetPurviewFunction` returns the
            // module too.
            Assert.Equal("F1", control.GetPurview("0001").Single().Code);
            Assert.Equal(2, control.GetPurviewFunction("0001").Count);
            // The check by number and password matches the function's `Name`, so 开卡 passes and 退卡
            // does not.
            Assert.True(control.HasPurview("N1", "Pw1", "开卡"));
            Assert.False(control.HasPurview("N1", "Pw1", "退卡"));
            // The phone lookup depends on the `Hire` helper's phone, "139" plus the name.
            Assert.Equal("F1", control.GetMobilePurviewList(li.Phone, "S001", "2").Code);
            Assert.Null(control.GetMobilePurviewListByEmployeeCode("0001", "S001", "3"));
            MobilePurview module = control.GetMobilePurviewListByEmployeeCode("0001", "S001", "1");
            // Retyping the module to 3 lets the shop-wide list find it under that type after
            // `Update`.
            module.Type = "3";
            Assert.True(control.Update(module));
            Assert.Equal("M1", control.GetAllMobilePurviewList("S001").Single(p => p.Type == "3").Code);
        }

        [Fact]
        public void APushTypeIsOnWhenSetAndGoesToItsWorkingRecipients()
        {
            Hire("李四");
            EmployeeInfo wang = Hire("王五");
            // Most checks go through the interface, while saving goes through the concrete class.
            ISendMessageToMobileApp push = new PushSendMessageControl();
            PushSendMessageControl control = (PushSendMessageControl)push;
            // Nothing has been saved yet, so the daily-report push is off.
            Assert.False(push.CanSend(enumFuntionType.日报推送));

            // 0001 is saved as manager and 0002 as an ordinary recipient of 日报推送.
            control.SavePurview(new[]
            {
                new PushSendParameter { EmployeeCode = "0001", IsManager = true },
                new PushSendParameter { EmployeeCode = "0002" },
            }, "日报推送", "2", "S001");
            control.SavePurview(new[] { new PushSendParameter { Purview = "直属负责人推送" } }, "直属负责人推送", "1", "S001");
            // 王五 (0002) departs after being saved as a recipient, so the recipient reads below
            // leave him out.
            wang.IsSeparation = true;
            new EmployeeControl().Update(wang);
            control.UpdateEmployeePushSendPurviewPhone("0001", "13800000000");

            Assert.True(push.CanSend(enumFuntionType.日报推送));
            Assert.False(push.CanSend(enumFuntionType.库存警报推送));
            Assert.Equal("李四", push.GetEmployeeList(enumFuntionType.日报推送).Single().Name);
            Assert.Single(push.GetManagerEmployeeList(enumFuntionType.日报推送));
            // The only non-manager recipient is the departed 0002, so this list is empty.
            Assert.Empty(push.GetEmployEmployeeList(enumFuntionType.日报推送));
            Assert.Single(control.LoadPushSendByPurview("1", "直属负责人推送"));
            // The phone stored by `UpdateEmployeePushSendPurviewPhone` is the one returned for
            // setting "2".
            Assert.Equal("13800000000", control.LoadDayEndSet("2").First().Phone);
            // `SaveEmployee` is not supported by this implementation and throws.
            Assert.Throws<NotSupportedException>(() => push.SaveEmployee(enumFuntionType.日报推送, null));
        }
    }
}
