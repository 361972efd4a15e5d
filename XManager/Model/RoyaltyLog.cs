namespace XManager.Model
{
    public class RoyaltyLog : BasicInfo
    {
        public virtual string Ticket { get; set; }
    }
}
