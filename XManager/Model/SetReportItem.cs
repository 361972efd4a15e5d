namespace XManager.Model
{
    /// <summary>
    /// 报表设计子表：a column of the layout whose Code it carries.
    /// </summary>
    public class SetReportItem : BasicInfo
    {
        public virtual string Code { get; set; }

        public virtual string Text { get; set; }

        public virtual string ColumnName { get; set; }

        public virtual int OrderNum { get; set; }
    }
}
