namespace XManager.Model
{
    /// <summary>
    /// 分配中的员工 (not a table): the employee's job code and post type (001/002/003).
    /// </summary>
    public class TempEmployee
    {
        public virtual string 员工编号 { get; set; }

        public virtual string 职位编号 { get; set; }

        public virtual string 类型 { get; set; }
    }
}
