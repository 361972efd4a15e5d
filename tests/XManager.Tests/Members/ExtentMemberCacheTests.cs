/*
 * Follows MemberControl's cached list of extended members through insert and update notices from
 * GetData, refreshes by member code, a full refresh after a delete, and loads. The cache is read
 * straight from its private field by reflection, so the assertions see the cache itself.
 */
using System.Collections.Generic;
using System.Linq;
using Xunit;
using XManager.Logic;
using XManager.Model;
using BindingFlags = System.Reflection.BindingFlags;

namespace XManager.Tests.Members
{
    public class ExtentMemberCacheTests : MemberTest
    {
        private static IList<ExtentMember> Cached() =>
            (IList<ExtentMember>)typeof(MemberControl).GetField("_extentMemberList", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Members);

        [Fact]
        public void TheCacheLoadsTakesNewMembersAndRefreshesChangedOnes()
        {
            StartShop();
            MemberInfo zhang = Register("张三", "1", "E01");
            Members.GetData("INSERT", null);
            IList<ExtentMember> first = Members.LoadExetentMemberValidList(5, false);
            Assert.Equal(("张三", "E01"), (first.Single().Name, first.Single().EntityCardCode));
            // Editing the list that was returned leaves the cached entry unchanged, so the load
            // hands out copies.
            first[0].Name = "改";
            Assert.Equal("张三", Cached().Single().Name);

            MemberInfo li = Register("李四", "2");
            Assert.Equal(li.Id, Members.GetMaxId());
            Members.GetData("INSERT", null);
            Assert.Equal(new[] { "张三", "李四" }, Cached().Select(m => m.Name));
            Assert.Single(Members.LoadExetentMemberValidList(1, false));

            zhang.Mobile = "9";
            zhang.LastModifiedTicks = 7;
            Members.Update(zhang);
            // The second field, "7", matches the LastModifiedTicks that was just saved.
            Members.GetData("UPDATE", new Fields(zhang.Id, "7"));
            Assert.Equal("9", Cached()[0].Mobile);

            li.Name = "李四四";
            Members.Update(li);
            MemberInfo wang = Register("王五", "3");
            // A refresh by member code picks up both the rename and the new member, without any
            // GetData notice.
            Members.RefreshExtentMemberListForMemberCode(li.MemberNum);
            Members.RefreshExtentMemberListForMemberCode(wang.MemberNum, "S001");
            Assert.Equal(new[] { "张三", "李四四", "王五" }, Cached().Select(m => m.Name));

            zhang.DeleteState = true;
            Members.DeleteMember(zhang, null, null, null);
            Members.RefreshExtentMemberList();
            Assert.Equal(new[] { "李四四", "王五" }, Cached().Select(m => m.Name));
            Register("赵六", "4");
            Members.GetData("INSERT", null);
            Assert.Equal(new[] { "李四四", "王五", "赵六" }, Cached().Select(m => m.Name));
            Register("钱七", "5");
            // Loading before the INSERT notice must not leave 钱七 in the cache twice.
            Members.LoadExetentMemberValidList(9, false);
            Members.GetData("INSERT", null);
            Assert.Equal(new[] { "李四四", "王五", "赵六", "钱七" }, Cached().Select(m => m.Name));
        }
    }
}
