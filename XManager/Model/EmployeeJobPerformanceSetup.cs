/*
 * Stores, per shop, how commission is split among a set of job categories, with an enabled flag,
 * deletion flag, report name and change-tracking fields.
 */
using System;

namespace XManager.Model
{
    /// <summary>
    /// 提成模式：for a sorted combination of job categories (Combination "1,2"), each category's
    /// share (Value "1-60,2-40"); Type 销售/服务.
    /// </summary>
    public class EmployeeJobPerformanceSetup : BasicInfo
    {
        public virtual string CombinationType { get; set; }

        public virtual string CombinationTypeCode { get; set; }

        /// <summary>
        /// The category codes must be sorted before joining: codes 2 and 1 become "1,2", so the
        /// same set always gives the same string.
        /// </summary>
        public virtual string Combination { get; set; }

        /// <summary>
        /// Each part is a category code, a hyphen and its share; in "1-60,2-40" category 1 gets 60
        /// and category 2 gets 40, which sum to 100.
        /// </summary>
        public virtual string Value { get; set; }

        public virtual DateTime AddDate { get; set; }

        public virtual bool Enabled { get; set; }

        public virtual string Type { get; set; }

        public virtual bool DeleteState { get; set; }

        public virtual string ReportName { get; set; }

        public virtual string ShopCode { get; set; }

        public virtual string ShopName { get; set; }

        public virtual long LastModifiedTicks { get; set; }

        public virtual string CheckCode { get; set; }

        public virtual string LastModifiedShopCode { get; set; }

        public virtual string LastModifiedShopName { get; set; }
    }
}
