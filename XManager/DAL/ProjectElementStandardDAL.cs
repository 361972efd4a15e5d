using System.Collections.Generic;
using XManager.Model;

namespace XManager.DAL
{
    /// <summary>
    /// 项目元素标准数据访问
    /// </summary>
    public class ProjectElementStandardDAL : DALBase
    {
        public IList<ProjectElementStandard> LoadAll()
        {
            return Query<ProjectElementStandard>("from ProjectElementStandard order by ElementCode, MinValue, Id");
        }

        public IList<ProjectElementStandard> LoadProjectElementStandardByCode(string code)
        {
            return Query<ProjectElementStandard>("from ProjectElementStandard where ElementCode = :code order by MinValue, Id", "code", code);
        }

        /// <summary>
        /// 评价结果：the Result of the element's first standard (lowest MinValue) whose range holds
        /// the value, or "" when none does.
        /// </summary>
        public string ElementResult(string code, decimal value)
        {
            ProjectElementStandard standard = QueryFirst<ProjectElementStandard>(
                "from ProjectElementStandard where ElementCode = :code and MinValue <= :value and MaxValue >= :value order by MinValue, Id",
                "code", code, "value", value);
            return standard == null ? "" : standard.Result;
        }
    }
}
