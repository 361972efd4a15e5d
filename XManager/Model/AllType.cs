namespace XManager.Model.Extent.Temp
{
    /// <summary>
    /// 卡类型：a member card level, times card type or box, with its kind (TypeName 会员卡, 次卡 or
    /// 套盒); a result row, not a table.
    /// </summary>
    public class AllType
    {
        public AllType()
        {
        }

        public AllType(string code, string name, string zjm, string typeName)
        {
            Code = code;
            Name = name;
            Zjm = zjm;
            TypeName = typeName;
        }

        public string Code { get; set; }

        public string Name { get; set; }

        /// <summary>助记码</summary>
        public string Zjm { get; set; }

        public string TypeName { get; set; }
    }
}
