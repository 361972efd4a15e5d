namespace XManager.Model
{
    /// <summary>
    /// 大项盒子：one row per item of a box; the rows of a box share BoxId. (A property named
    /// class name + "Id" would be taken for the key by the mapping convention and not stored.)
    /// </summary>
    public class BigItemOrBox : BasicInfo
    {
        public virtual int BoxId { get; set; }

        public virtual string BoxName { get; set; }

        public virtual string UnitCode { get; set; }

        public virtual string UnitName { get; set; }
    }
}
