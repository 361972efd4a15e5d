/*
 * Holds one record template of a shop as a code, a name and a template type; ProjectElement rows
 * point to it by TemplateCode.
 */
using System;

namespace XManager.Model
{
    /// <summary>
    /// 档案项目模板
    /// </summary>
    public class ProjectTemplate : BasicInfo
    {
        public virtual string Code { get; set; }

        public virtual string Name { get; set; }

        public virtual string TemplateType { get; set; }

        public virtual string ShopCode { get; set; }

        public virtual bool DeleteState { get; set; }

        public virtual DateTime AddDate { get; set; }
    }
}
