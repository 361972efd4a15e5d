namespace XManager.Model
{
    /// <summary>
    /// 智能平板权限：a module (blank ParentCode) or a function of a module granted to an employee;
    /// Type is the push/purview type code.
    /// </summary>
    public class MobilePurview : BasicInfo
    {
        public virtual string EmployeeCode { get; set; }

        public virtual string ShopCode { get; set; }

        public virtual string Code { get; set; }

        public virtual string Name { get; set; }

        public virtual string ParentCode { get; set; }

        public virtual string Type { get; set; }
    }
}
