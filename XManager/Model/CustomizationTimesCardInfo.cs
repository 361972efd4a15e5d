namespace XManager.Model
{
    public class CustomizationTimesCardInfo : BasicInfo
    {
        public virtual string Code { get; set; }

        public virtual string ShopCode { get; set; }

        public virtual string UnitTypeCode { get; set; }

        public virtual string UnitTypeName { get; set; }
    }
}
