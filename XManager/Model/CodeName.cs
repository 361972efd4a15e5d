namespace XManager.Model
{
    /// <summary>
    /// 编码和名称：a code with its display name; as text it is its code.
    /// </summary>
    public class CodeName
    {
        public CodeName(string code, string name)
        {
            Code = code;
            Name = name;
        }

        public string Code { get; private set; }

        public string Name { get; private set; }

        public override string ToString()
        {
            return Code;
        }
    }
}
