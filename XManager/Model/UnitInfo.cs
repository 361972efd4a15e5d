namespace XManager.Model
{
    public class UnitInfo : BasicInfo
    {
        public virtual string Code { get; set; }

        public virtual decimal CostNum { get; set; }

        public virtual string CostType { get; set; }

        public virtual bool DeleteState { get; set; }

        public virtual string Name { get; set; }

        public virtual decimal Price { get; set; }

        public virtual string ShopCode { get; set; }

        public virtual string UnitSeriesCode { get; set; }

        public virtual string UnitSeriesName { get; set; }

        public virtual string UnitTypeCode { get; set; }

        public virtual string UnitTypeName { get; set; }
    }
}
