namespace XManager.Model
{
    /// <summary>
    /// 权限：one permission (its address) granted to an employee.
    /// </summary>
    public class PurviewModel : BasicInfo
    {
        public virtual string EmployeeCode { get; set; }

        /// <summary>权限地址</summary>
        public virtual string Purview { get; set; }

        public virtual string PurviewName { get; set; }

        public virtual string ShopCode { get; set; }
    }
}
