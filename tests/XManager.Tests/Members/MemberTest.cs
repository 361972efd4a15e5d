using System.Reflection;
using XManager.Logic;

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
    }
}
