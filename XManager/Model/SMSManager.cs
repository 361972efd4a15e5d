namespace XManager.Model
{
    public class SMSManager : BasicInfo
    {
        public virtual int Type { get; set; }
    }
}
