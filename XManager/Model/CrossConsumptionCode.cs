namespace XManager.Model
{
    public class CrossConsumptionCode : BasicInfo
    {
        public virtual string LocalConsumptionCode { get; set; }
    }
}
