/*
 * Defines a job category per shop, with its name, type, enabled flag and the change-tracking
 * fields.
 */
using System;

namespace XManager.Model
{
    /// <summary>
    /// 职位类别：Type 服务/销售; SmallJobCode holds the job codes of the category.
    /// </summary>
    public class EmployeeJobInFo : BasicInfo
    {
        public virtual string TypeName { get; set; }

        public virtual string JobCode { get; set; }

        public virtual string SmallJobName { get; set; }

        /// <summary>
        /// One string holds several job codes, so matching a single JobCode against a category
        /// means splitting it first.
        /// </summary>
        public virtual string SmallJobCode { get; set; }

        public virtual DateTime AddDate { get; set; }

        public virtual string Type { get; set; }

        public virtual bool Enabled { get; set; }

        public virtual string ShopCode { get; set; }

        public virtual string ShopName { get; set; }

        /// <summary>
        /// A long tick count, the same form used by the other synced rows.
        /// </summary>
        public virtual long LastModifiedTicks { get; set; }

        public virtual string CheckCode { get; set; }

        public virtual string LastModifiedShopCode { get; set; }

        public virtual string LastModifiedShopName { get; set; }
    }
}
