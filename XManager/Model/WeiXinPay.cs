namespace XManager.Model
{
    public class WeiXinPay : BasicInfo
    {
        public virtual string ConsumptionCode { get; set; }
    }
}
