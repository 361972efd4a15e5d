namespace XManager.Model
{
    /// <summary>
    /// 项目选项：the options of the element code, in name joined by '\u0003'
    /// </summary>
    public class ProjectOption : BasicInfo
    {
        public virtual string code { get; set; }

        public virtual string name { get; set; }

        public virtual string shopCode { get; set; }
    }
}
