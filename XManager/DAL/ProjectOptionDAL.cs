using System;
using XManager.Common;
using XManager.Model;

namespace XManager.DAL
{
    /// <summary>
    /// 项目选项数据访问
    /// </summary>
    public class ProjectOptionDAL : DALBase
    {
        /// <summary>
        /// 元素的选项：the option row of the element code; strProjectOptions gets its options
        /// (empty when there is none).
        /// </summary>
        public ProjectOption LoadProjectOptionInfo(string code, ref string[] strProjectOptions)
        {
            ProjectOption option = QueryFirst<ProjectOption>("from ProjectOption where code = :code order by Id desc", "code", code);
            strProjectOptions = option == null || string.IsNullOrEmpty(option.name) ? new string[0] : option.name.Split('\u0003');
            return option;
        }

        public bool Save(ProjectOption projectOption)
        {
            try
            {
                Save((object)projectOption);
                return true;
            }
            catch (Exception e)
            {
                XLog.WriteError("保存项目选项失败", e);
                return false;
            }
        }
    }
}
