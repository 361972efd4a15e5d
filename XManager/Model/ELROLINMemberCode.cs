namespace XManager.Model
{
    /// <summary>
    /// 会员编码池：an official member code; 顾客编号 is empty until a member is given the code.
    /// </summary>
    public class ELROLINMemberCode : BasicInfo
    {
        public virtual string 会员编码 { get; set; }

        public virtual string 顾客编号 { get; set; }
    }
}
