/*
 * Loads project templates in Code order: all of them, only undeleted ones, or those named in a
 * comma-separated Id list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using XManager.Model;

namespace XManager.DAL
{
    /// <summary>
    /// 项目模板数据访问
    /// </summary>
    public class ProjectTemplateDAL : DALBase
    {
        public IList<ProjectTemplate> LoadAll()
        {
            return Query<ProjectTemplate>("from ProjectTemplate order by Code");
        }

        /// <summary>
        /// 按Id取模板：strId holds one Id or several separated by commas.
        /// </summary>
        public IList<ProjectTemplate> LoadAllById(string strId)
        {
            // Blank pieces are dropped and each kept piece is trimmed, so "3, ,7" gives 3 and 7. A
            // piece that is not a number makes long.Parse throw.
            List<long> ids = (strId ?? "").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(s => long.Parse(s.Trim())).ToList();
            if (ids.Count == 0)
            {
                // An empty Id list returns early instead of running an in () query with no values.
                return new List<ProjectTemplate>();
            }
            return Query<ProjectTemplate>("from ProjectTemplate where Id in (:ids) order by Code", "ids", ids);
        }

        public IList<ProjectTemplate> LoadAllWithNotDelete()
        {
            return Query<ProjectTemplate>("from ProjectTemplate where DeleteState = false order by Code");
        }
    }
}
