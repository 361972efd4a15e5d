using System;
using System.Collections.Generic;
using XManager.Common;
using XManager.DAL;
using XManager.Model;

namespace XManager.Logic
{
    /// <summary>
    /// 项目元素标准控信
    /// </summary>
    public class ProjectElementStandardControl : LogicBase
    {
        ProjectElementStandardDAL _projectElementStandardDAL = new ProjectElementStandardDAL();
        /// <summary>
        /// 构造函数
        /// </summary>
        public ProjectElementStandardControl() { }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="connectionTarget">连接对象参数</param>
        public ProjectElementStandardControl(ConnectionTargetType connectionTarget)
            : base(connectionTarget) { }


        /// <summary>
        /// 目标类型
        /// </summary>
        protected override System.Type TargetType
        {
            // TargetType is ProjectElement here, not ProjectElementStandard, so base class
            // operations that use TargetType act on the element type.
            get { return typeof(XManager.Model.ProjectElement); }
        }

        /// <summary>
        /// 加载项目元素标准信息
        /// </summary>
        /// <returns>项目信息IList</returns>
        public IList<ProjectElementStandard> LoadAll()
        {
            return _projectElementStandardDAL.LoadAll();
        }

        /// <summary>
        /// 根据编码加载项目信息
        /// </summary>
        /// <param name="code"></param>
        /// <returns></returns>
        public IList<ProjectElementStandard> LoadProjectElementStandardByCode(string code)
        {
            return _projectElementStandardDAL.LoadProjectElementStandardByCode(code);
        }


        /// <summary>
        /// 保存
        /// </summary>
        /// <param name="target"></param>
        public void Save(object target)
        {
            _projectElementStandardDAL.Save(target);
        }

        /// <summary>
        /// 修改
        /// </summary>
        /// <param name="target"></param>
        public void Update(object target)
        {
            _projectElementStandardDAL.Update(target);
        }

        /// <summary>
        /// 保存或修改
        /// </summary>
        /// <param name="target"></param>
        public void SaveOrUpdate(object target)
        {
            _projectElementStandardDAL.SaveOrUpdate(target);
        }

        /// <summary>
        /// 获得评价结果
        /// </summary>
        /// <param name="code"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public string ElementResult(string code, decimal value)
        {
            // Matches the measured value against the element's standards and returns the
            // evaluation text.
            return _projectElementStandardDAL.ElementResult(code, value);
        }

    }
}
