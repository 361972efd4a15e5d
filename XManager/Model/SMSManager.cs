namespace XManager.Model
{
    /// <summary>
    /// 短信设置：a kind of text message (Name) and how it is sent (Type 1 by hand, 2 automatically).
    /// </summary>
    public class SMSManager : BasicInfo
    {
        public virtual string Name { get; set; }

        public virtual int Type { get; set; }

        public virtual bool DeleteState { get; set; }
    }
}
