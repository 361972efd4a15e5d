using System;
using System.Collections.Generic;
using BindingFlags = System.Reflection.BindingFlags;
using XManager.Logic;
using XManager.Model;

namespace XManager.Tests.Members
{
    /// <summary>
    /// MemberControl keeps one instance per connection target (with its ExtentMember cache) and a
    /// static max Id: each test starts without them, as a fresh program would.
    /// </summary>
    public abstract class MemberTest : DatabaseTest
    {
        protected MemberTest()
        {
            const BindingFlags flags = BindingFlags.NonPublic | BindingFlags.Static;
            typeof(MemberControl).GetField("_memberControlList", flags).SetValue(null, null);
            typeof(MemberControl).GetField("_maxId", flags).SetValue(null, 0L);
        }

        protected static MemberControl Members => MemberControl.Instance();

        /// <summary>
        /// Registers a member of shop S001 the way the member form does.
        /// </summary>
        protected static MemberInfo Register(string name, string mobile, string card = "", IList<TelBook> tels = null, ELROLINMemberCode code = null, string shop = "S001")
        {
            MemberInfo member = new MemberInfo { Name = name, Mobile = mobile, Phone = "", ShopCode = shop, PhotoPath = "", AddDate = DateTime.Now, MemberState = "正常", ServiceEmployeeName = "", ParentMemberCode = "" };
            Members.Save(member, new MemberData { Name = name, EntityCardCode = card, ShopCode = shop, AddDate = DateTime.Now, ArchivesBookCode = "" }, code, tels);
            return member;
        }

        protected static IList<T> All<T>(string hql) => Members.LoadListFromHQL<T>(hql);
    }
}
