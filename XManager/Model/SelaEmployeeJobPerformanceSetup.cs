using System;

namespace XManager.Model
{
    /// <summary>
    /// 业绩设定：the share (Value) of a post (Combination 001/002/003) within a combination of posts
    /// (CombinationType 组合1…组合4) for a type (销售/服务/实操/收银) and performance code (TypeCode).
    /// </summary>
    public class SelaEmployeeJobPerformanceSetup : BasicInfo
    {
        public virtual string Type { get; set; }

        public virtual string TypeCode { get; set; }

        public virtual string CombinationType { get; set; }

        public virtual string Combination { get; set; }

        public virtual string Value { get; set; }

        public virtual DateTime AddDate { get; set; }

        public virtual string ShopCode { get; set; }

        public virtual string ShopName { get; set; }
    }
}
