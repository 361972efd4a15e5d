/*
 * Belongs to a template through TemplateCode and carries its element type, unit of measure, shop,
 * DeleteState flag and the date it was added.
 */
using System;

namespace XManager.Model
{
    /// <summary>
    /// 档案项目元素：a measured item of a template
    /// </summary>
    public class ProjectElement : BasicInfo
    {
        public virtual string Code { get; set; }

        public virtual string Name { get; set; }

        public virtual string TemplateCode { get; set; }

        public virtual string ElementType { get; set; }

        public virtual string Unit { get; set; }

        public virtual string ShopCode { get; set; }

        public virtual bool DeleteState { get; set; }

        public virtual DateTime AddDate { get; set; }
    }
}
