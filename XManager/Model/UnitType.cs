namespace XManager.Model
{
    /// <summary>
    /// 单项类别：Level 1 is an item category, Level 2 a series under the category ParentCode.
    /// </summary>
    public class UnitType : BasicInfo
    {
        public virtual string Code { get; set; }

        public virtual string Name { get; set; }

        public virtual int Level { get; set; }

        public virtual string ParentCode { get; set; }

        public virtual string ShopCode { get; set; }

        public virtual bool DeleteState { get; set; }
    }
}
