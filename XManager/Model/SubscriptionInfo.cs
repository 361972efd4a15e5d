namespace XManager.Model
{
    public class SubscriptionInfo : BasicInfo
    {
        public virtual string Ticket { get; set; }
    }
}
