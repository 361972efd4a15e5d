namespace XManager.Model
{
    public class ELROLINMemberCode : BasicInfo
    {
        public virtual string 顾客编号 { get; set; }
    }
}
