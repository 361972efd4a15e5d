using System;

namespace XManager.Model
{
    /// <summary>
    /// 单项信息：a service item of a shop, in a category (UnitType level 1) and a series (level 2).
    /// </summary>
    public class UnitInfo : BasicInfo
    {
        public virtual string ShopCode { get; set; }

        /// <summary>助记符</summary>
        public virtual string InputCode { get; set; }

        public virtual string UnitTypeCode { get; set; }

        public virtual string UnitTypeName { get; set; }

        public virtual string UnitSeriesName { get; set; }

        public virtual bool DeleteState { get; set; }

        public virtual DateTime AddDate { get; set; }

        public virtual string Code { get; set; }

        public virtual decimal CostNum { get; set; }

        public virtual string CostType { get; set; }

        public virtual string Name { get; set; }

        public virtual decimal Price { get; set; }

        public virtual string UnitSeriesCode { get; set; }
    }
}
