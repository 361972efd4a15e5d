/*
 * Checks that MemberArchivesInfoControl lists one shop's templates, elements and options by code.
 * Rows from another shop, and template and element rows flagged DeleteState, are left out.
 */
using System.Linq;
using Xunit;
using XManager.Logic;
using XManager.Model;

namespace XManager.Tests.Archives
{
    public class ArchiveTemplateListTests : DatabaseTest
    {
        [Fact]
        public void TheShopsLiveTemplatesElementsAndOptionsAreListedByCode()
        {
            ProjectTemplateControl templates = new ProjectTemplateControl();
            templates.Save(new ProjectTemplate { Code = "T2", ShopCode = "S001" });
            templates.Save(new ProjectTemplate { Code = "T1", ShopCode = "S001" });
            templates.Save(new ProjectTemplate { Code = "T0", ShopCode = "S001", DeleteState = true });
            templates.Save(new ProjectTemplate { Code = "T9", ShopCode = "S002" });
            ProjectElementControl elements = new ProjectElementControl();
            Assert.True(elements.Save(new ProjectElement { Code = "E2", ShopCode = "S001" }, new ProjectOption { code = "E2", name = "油", shopCode = "S001" }, null));
            Assert.True(elements.Save(new ProjectElement { Code = "E1", ShopCode = "S001" }, new ProjectOption { code = "E1", name = "干", shopCode = "S001" }, null));
            Assert.True(elements.Save(new ProjectElement { Code = "E3", ShopCode = "S001", DeleteState = true }, new ProjectOption { code = "E3", name = "中", shopCode = "S002" }, null));

            MemberArchivesInfoControl control = new MemberArchivesInfoControl();
            // T0 is flagged deleted and T9 belongs to S002, so only T1 and T2 remain, sorted by
            // code.
            Assert.Equal(new[] { "T1", "T2" }, control.LoadProjectTemplateList("S001").Select(t => t.Code));
            // E3 is flagged deleted and is left out.
            Assert.Equal(new[] { "E1", "E2" }, control.LoadProjectElementList("S001").Select(e => e.Code));
            // The options follow code order: E1's "干" comes before E2's "油". E3's option was saved
            // for S002.
            Assert.Equal(new[] { "干", "油" }, control.LoadProjectOptionList("S001").Select(o => o.name));
        }
    }
}
