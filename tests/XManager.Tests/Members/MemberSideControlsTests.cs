/*
 * Covers the member side controls: extended member info with WeChat OpenIds, memorial days with
 * reminders, and the table resets done by ResetZjmControl. Each test starts the shop and builds
 * its rows directly or through Register before reading them back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;
using XManager.Logic;
using XManager.Model;
using XManager.Tests.Cards;

namespace XManager.Tests.Members
{
    public class MemberSideControlsTests : MemberTest
    {
        [Fact]
        public void ExtendedMemberInfoIsFoundAndMarksTheWeChatBoundMembers()
        {
            StartShop();
            MemberInfo zhang = Register("张三", "1");
            Register("李四", "2");
            // 张三 gets an extension row in two shops and 李四 gets none, so only 张三 appears in
            // GetMemberInfoList, with or without a shop filter.
            CardRows.Store(new MemberInfoExt { MemberCode = zhang.MemberNum, ShopCode = "S001", OpenId = "wx1" });
            CardRows.Store(new MemberInfoExt { MemberCode = zhang.MemberNum, ShopCode = "S002", OpenId = "wx2" });
            MemberInfoExControl control = new MemberInfoExControl();
            Assert.Equal("wx1", control.Getmember(zhang.MemberNum, "S001").OpenId);
            Assert.Equal(2, control.GetMemberExInfoList().Count);
            Assert.Equal("张三", Members.GetMemberInfoList("S001").Single().Name);
            Assert.Equal("张三", Members.GetMemberInfoList().Single().Name);
        }

        [Fact]
        public void MemorialDaysAreKeptPerMemberAndRemindedAhead()
        {
            StartShop();
            CardRows.Store(new MemorialDayName { Code = "01", Name = "生日", ShopCode = "S001" });
            MemorialDayManageControl control = new MemorialDayManageControl();
            DateTime today = DateTime.Today;
            // The birthday falls three days from today and RemindDays is 3, so it is the only day
            // due for a reminder today; the wedding one day ahead has RemindDays 0, and 00002's
            // birthday was yesterday.
            MemorialDayManage birthday = new MemorialDayManage { MemberCode = "00001", MemorialDayName = "生日", MemorialDate = today.AddYears(-30).AddDays(3), RemindDays = 3, ShopCode = "S001" };
            Assert.True(control.Save(birthday));
            Assert.True(control.SaveList(new List<MemorialDayManage>
            {
                new MemorialDayManage { MemberCode = "00001", MemorialDayName = "结婚", MemorialDate = today.AddYears(-5).AddDays(1), RemindDays = 0, ShopCode = "S001" },
                new MemorialDayManage { MemberCode = "00002", MemorialDayName = "生日", MemorialDate = today.AddDays(-1), RemindDays = 7, ShopCode = "S001" },
            }));

            Assert.Equal(birthday.Id, control.LoadBirthday("00001").Id);
            // SaveList stores its rows in order, so the wedding gets the Id right after the
            // birthday.
            Assert.Equal("结婚", control.LoadDayById((birthday.Id + 1).ToString()).MemorialDayName);
            Assert.Equal(2, control.LoadByMemberCode("00001").Count);
            // Listing with an empty member code returns all three days of the shop.
            Assert.Equal(3, control.GetMemorialDayManageList("S001", "").Count);
            Assert.Equal(new[] { "结婚", "生日" }, control.GetNewMemorialDayManageList("S001", "00001").Select(m => m.MemorialDayName));
            Assert.Equal("生日", control.GetMemorialDayNameList("S001").Single().Name);
            Assert.Equal(3, control.GetMemorialDayManageDataCount());
            Assert.Equal(new[] { birthday.Id }, control.GetMemorialDayManageListRemind("S001", today.ToString("yyyy-MM-dd")).Select(m => m.Id));

            birthday.DeleteState = true;
            // Saving with DeleteState set is enough to hide the birthday from LoadBirthday.
            control.SaveOrUpdate(birthday);
            Assert.Null(control.LoadBirthday("00001"));
        }

        [Fact]
        public void ResettingMasterDataReplacesTheWholeTable()
        {
            StartShop();
            Register("张三", "1");
            ResetZjmControl control = new ResetZjmControl();
            // UpdateMemberInfo replaces the whole table: 张三 is gone and 王五 is the single row left.
            Assert.True(control.UpdateMemberInfo(new List<MemberInfo> { new MemberInfo { MemberNum = "00009", Name = "王五", Zjm = "ww", ShopCode = "S001" } }));
            Assert.Equal("ww", All<MemberInfo>("from MemberInfo").Single().Zjm);
            Assert.True(control.UpdateGoodsInfo(new List<GoodsInfo> { new GoodsInfo { Code = "G1" }, new GoodsInfo { Code = "G2" } }));
            Assert.Equal(2, All<GoodsInfo>("from GoodsInfo").Count);
        }
    }
}
