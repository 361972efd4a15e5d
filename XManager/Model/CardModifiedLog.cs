namespace XManager.Model
{
    public class CardModifiedLog : BasicInfo
    {
        public virtual string MemberName { get; set; }

        public virtual string Result { get; set; }
    }
}
