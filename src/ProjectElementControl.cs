/*
 * Forwards project element reads and writes to ProjectElementDAL. The three-argument Save and
 * Update hand an element, its option and its list of standards to the DAL in a single call and
 * return the DAL's bool. The one-argument Save, Update and SaveOrUpdate take any object and return
 * nothing. The overloads are told apart by argument count, so passing only an element selects the
 * object versions. Lookups return either every element, the not-deleted ones, or one element by
 * code.
 */
using System;
using System.Collections.Generic;
using XManager.Common;
using XManager.DAL;
using XManager.Model;

namespace XManager.Logic
{
    /// <summary>
    /// 项目元素控信
    /// </summary>
    public class ProjectElementControl : LogicBase
    {
        /// <summary>
        /// Created once per instance, whichever constructor runs.
        /// </summary>
        private ProjectElementDAL _projectElementDAL = new ProjectElementDAL();

        /// <summary>
        /// 构造函数
        /// </summary>
        public ProjectElementControl() { }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="connectionTarget">连接对象参数</param>
        public ProjectElementControl(ConnectionTargetType connectionTarget)
            : base(connectionTarget) { }



        /// <summary>
        /// 目标类型
        /// </summary>
        protected override System.Type TargetType
        {
            // Names the ProjectElement model as this class's target type.
            get { return typeof(XManager.Model.ProjectElement); }
        }

        /// <summary>
        /// 加载项目元素信息
        /// </summary>
        /// <returns>项目元素IList</returns>
        public IList<ProjectElement> LoadAll()
        {
            // Returns every element, without the deleted-state filter used by
            // LoadProjectElementList.
            return _projectElementDAL.LoadAll();
        }

        /// <summary>
        /// 根据编码加载项目信息体
        /// </summary>
        /// <param name="code"></param>
        /// <returns></returns>
        public ProjectElement LoadProjectElementByCode(string code)
        {
            // Returns a single element for the given code, as the DAL supplies it.
            return _projectElementDAL.LoadProjectElementByCode(code);
        }

        /// <summary>
        /// 加载未删除所有项目元素
        /// </summary>
        /// <returns></returns>
        public IList<XManager.Model.ProjectElement> LoadProjectElementList()
        {
            // Returns only the not-deleted elements.
            return _projectElementDAL.LoadProjectElementList();
        }

        /// <summary>
        /// 保存项目元素以及其对应的项目选项和标准
        /// </summary>
        /// <param name="projectElement"></param>
        /// <param name="_projectOption"></param>
        /// <param name="projectElementStandardList"></param>
        /// <returns></returns>
        public bool Save(XManager.Model.ProjectElement projectElement, XManager.Model.ProjectOption _projectOption, IList<XManager.Model.ProjectElementStandard> projectElementStandardList)
        {
            // The element, the option and the standards list are passed together, so the DAL
            // decides how they are written as a group.
            return _projectElementDAL.Save(projectElement, _projectOption, projectElementStandardList);
        }

        /// <summary>
        /// 修改项目元素以及项目选项列表，并物理删除原对应关联的项目元素对应项目选项标准
        /// </summary>
        /// <param name="projectElement"></param>
        /// <param name="_projectOption"></param>
        /// <param name="projectElementStandardList"></param>
        /// <returns></returns>
        public bool Update(XManager.Model.ProjectElement projectElement, XManager.Model.ProjectOption _projectOption, IList<XManager.Model.ProjectElementStandard> projectElementStandardList)
        {
            // Passes the same three arguments as the grouped Save.
            return _projectElementDAL.Update(projectElement, _projectOption, projectElementStandardList);
        }


        /// <summary>
        /// 保存
        /// </summary>
        /// <param name="target"></param>
        public void Save(object target)
        {
            // Takes any object rather than an element.
            _projectElementDAL.Save(target);
        }

        /// <summary>
        /// 修改
        /// </summary>
        /// <param name="target"></param>
        public void Update(object target)
        {
            // Single-object form, returning nothing.
            _projectElementDAL.Update(target);
        }

        /// <summary>
        /// 保存或修改
        /// </summary>
        /// <param name="target"></param>
        public void SaveOrUpdate(object target)
        {
            // Forwards to the DAL's SaveOrUpdate.
            _projectElementDAL.SaveOrUpdate(target);
        }
    }
}
