/*
 * Saves a project template and an element with its option and numeric standards. It then checks
 * the lookups, and how a value is graded against the standards. Updating an element replaces its
 * standards only when the element was already saved. Otherwise the update fails and leaves the
 * earlier standards in place.
 */
using System.Collections.Generic;
using System.Linq;
using Xunit;
using XManager.Logic;
using XManager.Model;

namespace XManager.Tests.Archives
{
    public class ProjectSetupTests : DatabaseTest
    {
        /// <summary>
        /// Reads the arguments in threes (min, max, result) for element E1. The values must be
        /// boxed decimals such as 0m, because a boxed int fails the cast. A count that is not a
        /// multiple of three runs past the end.
        /// </summary>
        private static List<ProjectElementStandard> Standards(params object[] ranges)
        {
            List<ProjectElementStandard> list = new List<ProjectElementStandard>();
            for (int i = 0; i < ranges.Length; i += 3)
            {
                list.Add(new ProjectElementStandard { ElementCode = "E1", MinValue = (decimal)ranges[i], MaxValue = (decimal)ranges[i + 1], Result = (string)ranges[i + 2] });
            }
            return list;
        }

        [Fact]
        public void TemplateWithElementOptionAndStandardsIsSavedAndValueEvaluated()
        {
            ProjectTemplateControl templates = new ProjectTemplateControl();
            ProjectTemplate template = new ProjectTemplate { Code = "T1", Name = "皮肤检测", TemplateType = "1", ShopCode = "S001" };
            templates.Save(template);
            templates.Save(new ProjectTemplate { Code = "T2", Name = "旧", DeleteState = true });
            ProjectElementControl elements = new ProjectElementControl();
            ProjectElement element = new ProjectElement { Code = "E1", Name = "水分", TemplateCode = "T1", ShopCode = "S001" };

            Assert.True(elements.Save(element, new ProjectOption { code = "E1", name = "干\u0003油", shopCode = "S001" },
                Standards(0m, 20m, "缺水", 20.01m, 100m, "正常")));

            Assert.Equal("T1", templates.LoadAllWithNotDelete().Single().Code);
            Assert.Equal("T1", templates.LoadAllById(template.Id.ToString()).Single().Code);
            Assert.Equal("水分", elements.LoadProjectElementByCode("E1").Name);
            string[] options = null;
            Assert.Equal("E1", new ProjectOptionControl().LoadProjectOptionInfo("E1", ref options).code);
            Assert.Equal(new[] { "干", "油" }, options);
            ProjectElementStandardControl standards = new ProjectElementStandardControl();
            // A value of 20 meets the first standard's upper bound of 20. A value of 35.5 lies in
            // 20.01 to 100, and 150 matches no standard, so it gives an empty string.
            Assert.Equal("缺水", standards.ElementResult("E1", 20m));
            Assert.Equal("正常", standards.ElementResult("E1", 35.5m));
            Assert.Equal("", standards.ElementResult("E1", 150m));

            Assert.True(elements.Update(element, null, Standards(0m, 50m, "偏低")));
            // The update left only the one new standard, so the two old ones are gone.
            Assert.Equal("偏低", standards.LoadProjectElementStandardByCode("E1").Single().Result);
            templates.Delete(template);
            // LoadAll still returns T2 even though it is flagged deleted, so LoadAll does not
            // filter on DeleteState.
            Assert.Single(templates.LoadAll());
        }

        [Fact]
        public void UpdateOfAnUnsavedElementFailsAndKeepsTheOldStandards()
        {
            ProjectElementControl elements = new ProjectElementControl();
            elements.Save(new ProjectElement { Code = "E1" }, null, Standards(0m, 1m, "x"));

            // A new instance with the same Code has never been saved, so the update returns false.
            Assert.False(elements.Update(new ProjectElement { Code = "E1" }, null, Standards(0m, 5m, "y")));
            Assert.Equal("x", new ProjectElementStandardControl().LoadAll().Single().Result);
        }
    }
}
