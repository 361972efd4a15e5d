/*
 * Reads project elements and writes an element with its option and standards as one TryWrite unit.
 * Save and Update differ only in the first step they pass to WriteElement. WriteElement runs that
 * step, then adds the option and standards in the same session, so a failure leaves none of them
 * written.
 */
using System;
using System.Collections.Generic;
using NHibernate;
using XManager.Common;
using XManager.Model;

namespace XManager.DAL
{
    /// <summary>
    /// 项目元素数据访问：an element is written together with its option and standards.
    /// </summary>
    public class ProjectElementDAL : DALBase
    {
        public IList<ProjectElement> LoadAll()
        {
            return Query<ProjectElement>("from ProjectElement order by Code");
        }

        public ProjectElement LoadProjectElementByCode(string code)
        {
            // Ordering by DeleteState puts a live row (false) ahead of a deleted one with the same
            // code, then the lowest Id.
            return QueryFirst<ProjectElement>("from ProjectElement where Code = :code order by DeleteState, Id", "code", code);
        }

        public IList<ProjectElement> LoadProjectElementList()
        {
            return Query<ProjectElement>("from ProjectElement where DeleteState = false order by Code");
        }

        public bool Save(ProjectElement projectElement, ProjectOption projectOption, IList<ProjectElementStandard> projectElementStandardList)
        {
            return WriteElement(session => session.Save(projectElement), projectOption, projectElementStandardList);
        }

        /// <summary>
        /// 修改元素：the element's old standards are deleted and the given ones written.
        /// </summary>
        public bool Update(ProjectElement projectElement, ProjectOption projectOption, IList<ProjectElementStandard> projectElementStandardList)
        {
            return WriteElement(session =>
            {
                session.Update(projectElement);
                // The old standards are cleared before WriteElement saves the new list, so an
                // update never keeps both sets. A null list leaves the element with no standards.
                session.CreateQuery("delete ProjectElementStandard where ElementCode = :code").SetParameter("code", projectElement.Code).ExecuteUpdate();
            }, projectOption, projectElementStandardList);
        }

        private bool WriteElement(Action<ISession> element, ProjectOption option, IList<ProjectElementStandard> standards)
        {
            return TryWrite("保存项目元素失败", session =>
            {
                element(session);
                if (option != null)
                {
                    // A null option is skipped; otherwise SaveOrUpdate covers both a new option
                    // and an existing one.
                    session.SaveOrUpdate(option);
                }
                foreach (ProjectElementStandard standard in standards ?? new List<ProjectElementStandard>())
                {
                    session.Save(standard);
                }
            });
        }
    }
}
