namespace XManager.Model
{
    public class UnitInfo : BasicInfo
    {
        public virtual string Code { get; set; }

        public virtual decimal CostNum { get; set; }

        public virtual string CostType { get; set; }

        public virtual string Name { get; set; }

        public virtual decimal Price { get; set; }

        public virtual string UnitSeriesCode { get; set; }
    }
}
