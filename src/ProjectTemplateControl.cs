/*
 * Forwards project template reads and writes to ProjectTemplateDAL without extra logic. Templates
 * can be loaded all together, by an id given as a string, or only the not-deleted ones. Save,
 * Update, SaveOrUpdate and Delete each take any object and return nothing, so callers cannot tell
 * success from these methods.
 */
using System;
using System.Collections.Generic;
using XManager.Common;
using XManager.DAL;
using XManager.Model;

namespace XManager.Logic
{
    /// <summary>
    /// 项目模板控信
    /// </summary>
    public class ProjectTemplateControl : LogicBase
    {
        /// <summary>
        /// Each instance creates its own DAL object.
        /// </summary>
        private ProjectTemplateDAL _projectTemplateDAL = new ProjectTemplateDAL();
        /// <summary>
        /// 构造函数
        /// </summary>
        public ProjectTemplateControl() { }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="connectionTarget">连接对象参数</param>
        public ProjectTemplateControl(ConnectionTargetType connectionTarget)
            : base(connectionTarget) { }

        /// <summary>
        /// 目标类型
        /// </summary>
        protected override System.Type TargetType
        {
            // Names the ProjectTemplate model as the target type.
            get { return typeof(XManager.Model.ProjectTemplate); }
        }

        /// <summary>
        /// 加载项目模板信息
        /// </summary>
        /// <returns>项目模板IList</returns>
        public IList<ProjectTemplate> LoadAll()
        {
            // Includes deleted templates, unlike LoadAllWithNotDelete.
            return _projectTemplateDAL.LoadAll();
        }

        /// <summary>
        /// 根据IDCode加载项目模板信息
        /// </summary>
        /// <param name="strId"></param>
        /// <returns></returns>
        public IList<ProjectTemplate> LoadAllById(string strId)
        {
            // The id is passed as a string and returned as a list.
            return _projectTemplateDAL.LoadAllById(strId);
        }

        /// <summary>
        /// 加载未删除的项目模板信息
        /// </summary>
        /// <returns></returns>
        public IList<ProjectTemplate> LoadAllWithNotDelete()
        {
            // Returns only templates not marked deleted.
            return _projectTemplateDAL.LoadAllWithNotDelete();
        }

        /// <summary>
        /// 保存
        /// <param name="target">项目模板体</param>
        /// </summary>
        public void Save(object target)
        {
            // Forwards the object to the DAL's Save.
            _projectTemplateDAL.Save(target);
        }

        /// <summary>
        /// 修改
        /// <param name="target">项目模板体</param>
        /// </summary>
        public void Update(object target)
        {
            // Forwards the object to the DAL's Update.
            _projectTemplateDAL.Update(target);
        }

        /// <summary>
        /// 保存或修改
        /// <param name="target">项目模板体</param>
        /// </summary>
        public void SaveOrUpdate(object target)
        {
            // Forwards the object to the DAL's SaveOrUpdate.
            _projectTemplateDAL.SaveOrUpdate(target);
        }

        /// <summary>
        /// Passes the object to the DAL's Delete; whether a row is removed or flagged is handled
        /// there.
        /// </summary>
        public void Delete(object target)
        {
            _projectTemplateDAL.Delete(target);
        }
    }
}
