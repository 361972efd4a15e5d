namespace XManager.Model
{
    public class JobInfo : BasicInfo
    {
        public virtual string Code { get; set; }

        public virtual string Name { get; set; }
    }
}
