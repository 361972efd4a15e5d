namespace XManager.Model
{
    /// <summary>
    /// 短信模板：deleted ones keep their row with DeleteState set.
    /// </summary>
    public class MessageTemplate : BasicInfo
    {
        public virtual string Name { get; set; }

        public virtual string Content { get; set; }

        public virtual string ShopCode { get; set; }

        public virtual bool DeleteState { get; set; }
    }
}
