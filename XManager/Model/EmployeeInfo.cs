namespace XManager.Model
{
    /// <summary>
    /// 员工信息
    /// </summary>
    public class EmployeeInfo : BasicInfo
    {
        public virtual string EmployeeNum { get; set; }

        public virtual string JobCode { get; set; }

        public virtual string JobName { get; set; }

        public virtual string Name { get; set; }

        public virtual string ShopCode { get; set; }
    }
}
