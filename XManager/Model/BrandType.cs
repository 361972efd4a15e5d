namespace XManager.Model
{
    /// <summary>
    /// 品牌类型：shown for one unit type (机构类型); deleted ones are marked.
    /// </summary>
    public class BrandType : BasicInfo
    {
        public virtual string Code { get; set; }

        public virtual string Name { get; set; }

        public virtual string UnitTypeCode { get; set; }

        public virtual string ShopCode { get; set; }

        public virtual bool DeleteState { get; set; }
    }
}
