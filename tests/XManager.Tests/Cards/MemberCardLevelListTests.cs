/*
 * Checks which levels three list methods return. Four levels are saved: gold with SpecalTag,
 * silver, gift level 998, and old, which is then deleted. old never appears in any list; 998 drops
 * out when the largess flag is false, and gold drops out when special tags are excluded.
 */
using System.Linq;
using Xunit;
using XManager.Logic;
using XManager.Model;

namespace XManager.Tests.Cards
{
    public class MemberCardLevelListTests : DatabaseTest
    {
        [Fact]
        public void LevelListsLeaveOutGiftLevelsOrSpecialOnesAsAsked()
        {
            MemberCardLevelControl control = new MemberCardLevelControl();
            control.Save(new MemberCardLevelSetup { Name = "gold", ShopCode = "S001", SpecalTag = true });
            control.Save(new MemberCardLevelSetup { Name = "silver", ShopCode = "S001" });
            control.SaveOrUpdate(new MemberCardLevelSetup { Code = "998", Name = "赠送卡", ShopCode = "S001" });
            MemberCardLevelSetup old = new MemberCardLevelSetup { Name = "old", ShopCode = "S001" };
            control.Save(old);
            old.DeleteState = true;
            control.Update(old);

            // Each result is sorted before comparing, so the test does not depend on return order.
            Assert.Equal(new[] { "001", "002", "998" }, control.LoadValidList().Select(l => l.Code).OrderBy(c => c));
            Assert.Equal(new[] { "001", "002" }, control.LoadValidListIsLargess("S001", false).Select(l => l.Code).OrderBy(c => c));
            Assert.Equal(new[] { "002", "998" }, control.LoadValidListWithoutSpecalTag().Select(l => l.Code).OrderBy(c => c));
        }
    }
}
