namespace XManager.Model
{
    public class CustomizationTimesCardInfo : BasicInfo
    {
        public virtual string Code { get; set; }
    }
}
