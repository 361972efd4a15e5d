namespace XManager.Model
{
    /// <summary>
    /// 职务信息：a position, whether it takes commission (and of which type) and rebates.
    /// </summary>
    public class JobInfo : BasicInfo
    {
        public virtual string Code { get; set; }

        public virtual string Name { get; set; }

        public virtual string ShopCode { get; set; }

        /// <summary>参与提成</summary>
        public virtual bool IsRoyalty { get; set; }

        /// <summary>提成类型编码</summary>
        public virtual string TypeCode { get; set; }

        /// <summary>参与返利</summary>
        public virtual bool IsRebate { get; set; }
    }
}
