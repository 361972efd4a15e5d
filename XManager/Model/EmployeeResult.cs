namespace XManager.Model
{
    /// <summary>
    /// 员工提成分配结果 (a result row, not a table): 提成额 is the share, 是否平分 平分 / 未选.
    /// </summary>
    public class EmployeeResult
    {
        public virtual string 员工编号 { get; set; }

        public virtual string 提成额 { get; set; }

        public virtual string 是否平分 { get; set; }
    }
}
