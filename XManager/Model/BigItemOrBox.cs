namespace XManager.Model
{
    /// <summary>
    /// 大项盒子：one row per item of a box; the rows of a box share BigItemOrBoxId.
    /// </summary>
    public class BigItemOrBox : BasicInfo
    {
        public virtual int BigItemOrBoxId { get; set; }

        public virtual string BigItemOrBoxName { get; set; }

        public virtual string UnitCode { get; set; }

        public virtual string UnitName { get; set; }
    }
}
