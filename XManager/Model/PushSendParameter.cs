namespace XManager.Model
{
    /// <summary>
    /// 推送设置：under a parent group, a setting or push type (Purview, the enumFuntionType name)
    /// and, when it has one, a recipient employee (管理端 when IsManager, else 员工端).
    /// </summary>
    public class PushSendParameter : BasicInfo
    {
        public virtual string ParentCode { get; set; }

        public virtual string Purview { get; set; }

        public virtual string MenuMark { get; set; }

        public virtual string Value { get; set; }

        public virtual string EmployeeCode { get; set; }

        public virtual string EmployeeName { get; set; }

        public virtual string Phone { get; set; }

        public virtual bool IsManager { get; set; }

        public virtual string ShopCode { get; set; }
    }
}
