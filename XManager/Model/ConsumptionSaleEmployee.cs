namespace XManager.Model
{
    public class ConsumptionSaleEmployee : BasicInfo
    {
        public virtual string ConsumptionCode { get; set; }
    }
}
