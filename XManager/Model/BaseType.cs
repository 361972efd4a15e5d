namespace XManager.Model
{
    /// <summary>
    /// 基本类型：an entry of a named dictionary (BaseTypeName, coded BaseTypeCode), per shop.
    /// </summary>
    public class BaseType : BasicInfo
    {
        public virtual string Code { get; set; }

        public virtual string Name { get; set; }

        public virtual string BaseTypeCode { get; set; }

        public virtual string BaseTypeName { get; set; }

        public virtual string ShopCode { get; set; }
    }
}
