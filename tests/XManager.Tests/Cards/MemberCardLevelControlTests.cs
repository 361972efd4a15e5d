/*
 * Tests MemberCardLevelControl on saving levels and on looking them up by code, name, input code,
 * department and calculation item, including restoring a deleted level. Levels saved with Save are
 * expected to get codes 001 and 002 in save order. SaveOrUpdate keeps the given code 998, used
 * here as the gift level.
 */
using System.Linq;
using Xunit;
using XManager.Logic;
using XManager.Model;

namespace XManager.Tests.Cards
{
    public class MemberCardLevelControlTests : DatabaseTest
    {
        private static MemberCardLevelSetup Level(MemberCardLevelControl control, string name, string departments = "")
        {
            // InputCode is the upper-cased name, which is why gold is found by
            // MemberCardCodeExist("GOLD").
            MemberCardLevelSetup level = new MemberCardLevelSetup { Name = name, InputCode = name.ToUpper(), ShopCode = "S001", DepartmentForCardCode = departments };
            control.Save(level);
            return level;
        }

        [Fact]
        public void SavedLevelsAreCodedByIdAndFoundByCodeNameAndDepartment()
        {
            MemberCardLevelControl control = new MemberCardLevelControl();
            Level(control, "gold", "D1,D2");
            Level(control, "silver", "D3");
            control.SaveOrUpdate(new MemberCardLevelSetup { Code = "998", Name = "赠送卡", ShopCode = "S001" });

            Assert.Equal("gold", control.LoadCard("001", "S001").Name);
            Assert.Equal("002", control.LoadCardByName("silver").Code);
            Assert.Null(control.LoadCard("001", "S002"));
            Assert.Equal(new[] { "001", "002" }, control.LoadValidList("S001").Select(l => l.Code).OrderBy(c => c));
            Assert.Equal("998", control.LoadValidListIsLargess("S001", true).Single().Code);
            // Department lists are comma-separated; D2 matches only gold's "D1,D2".
            Assert.Equal(new[] { "001" }, control.LoadMemberCardListByDepartment("D2", "S001").Select(l => l.Code));
            Assert.True(control.MemberCardCodeExist("GOLD"));
        }

        [Fact]
        public void DeletedLevelIsRestoredAndLevelsOfACalculationItemAreListed()
        {
            MemberCardLevelControl control = new MemberCardLevelControl();
            MemberCardLevelSetup gold = Level(control, "gold");
            Level(control, "silver");
            // Links calculation item C1 (type sale, item card) to level 002, the level
            // LoadSelectedMemberCardList is expected to return.
            CardRows.Store(new SaleAndServiceCulationContainItems { Code = "C1", Type = "sale", Item = "card", ItemCode = "002", ShopCode = "S001" });
            gold.DeleteState = true;
            control.Update(gold);

            // Once gold is deleted, its input code no longer counts as existing, yet
            // LoadMemberCardLevelAll still returns it. UpdateLoadMemberCardLeve with its Id brings
            // it back for LoadCard.
            Assert.False(control.MemberCardCodeExist("GOLD"));
            Assert.Equal("gold", control.LoadMemberCardLevelAll("GOLD").Single().Name);
            control.UpdateLoadMemberCardLeve(gold.Id);

            Assert.Equal("gold", control.LoadCard("001").Name);
            Assert.Equal("002", control.LoadSelectedMemberCardList("C1", "sale", "card", "S001").Single().Code);
        }
    }
}
