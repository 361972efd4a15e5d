using System;
using XManager.Common;
using XManager.DAL;
using XManager.Model;

namespace XManager.Logic
{
    /// <summary>
    /// 项目选项控制类
    /// </summary>
    public class ProjectOptionControl : LogicBase
    {
        ProjectOptionDAL _projectOptionDAL = new ProjectOptionDAL();
        /// <summary>
        /// 构造函数
        /// </summary>
        public ProjectOptionControl() { }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="connectionTarget">连接对象参数</param>
        public ProjectOptionControl(ConnectionTargetType connectionTarget)
            : base(connectionTarget) { }


        /// <summary>
        /// 目标类型
        /// </summary>
        protected override System.Type TargetType
        {
            get { return typeof(XManager.Model.ProjectOption); }
        }

        /// <summary>
        /// 按照项目元素code加载选项信息
        /// </summary>
        /// <param name="code"></param>
        /// <param name="strProjectOptions"></param>
        /// <returns></returns>
        public ProjectOption LoadProjectOptionInfo(string code, ref string[] strProjectOptions)
        {
            // strProjectOptions is passed by ref, so the DAL can replace the caller's array with
            // the option values it loads.
            return _projectOptionDAL.LoadProjectOptionInfo(code, ref strProjectOptions);
        }


        /// <summary>
        /// 保存项目选项
        /// </summary>
        /// <param name="projectOption">项目选项体</param>
        /// <returns>是否保存成功</returns>
        public bool Save(XManager.Model.ProjectOption projectOption)
        {
            return _projectOptionDAL.Save(projectOption);
        }


        /// <summary>
        /// 保存
        /// </summary>
        /// <param name="target"></param>
        public void Save(object target)
        {
            _projectOptionDAL.Save(target);
        }

        /// <summary>
        /// 修改
        /// </summary>
        /// <param name="target"></param>
        public void Update(object target)
        {
            _projectOptionDAL.Update(target);
        }

        /// <summary>
        /// 保存或修改
        /// </summary>
        /// <param name="target"></param>
        public void SaveOrUpdate(object target)
        {
            _projectOptionDAL.SaveOrUpdate(target);
        }
    }
}
