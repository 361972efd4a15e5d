namespace XManager.Model
{
    /// <summary>
    /// 项目元素标准：a measured value from MinValue to MaxValue (both included) is evaluated as Result
    /// </summary>
    public class ProjectElementStandard : BasicInfo
    {
        public virtual string ElementCode { get; set; }

        public virtual decimal MinValue { get; set; }

        public virtual decimal MaxValue { get; set; }

        public virtual string Result { get; set; }

        public virtual string ShopCode { get; set; }
    }
}
