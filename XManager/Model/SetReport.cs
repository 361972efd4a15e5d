namespace XManager.Model
{
    /// <summary>
    /// 报表设计：a layout of a form's report at a location; its items carry its Code.
    /// </summary>
    public class SetReport : BasicInfo
    {
        public virtual string Code { get; set; }

        public virtual string FormInfo { get; set; }

        public virtual string Location { get; set; }

        public virtual string Title { get; set; }

        public virtual string DgvName { get; set; }

        public virtual string ExpressionName { get; set; }

        public virtual string Expression { get; set; }

        public virtual bool IsMacro { get; set; }
    }
}
