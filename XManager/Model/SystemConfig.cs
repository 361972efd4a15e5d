namespace XManager.Model
{
    /// <summary>
    /// 系统设置：one row per key (and shop; a blank shop code applies to every shop)
    /// </summary>
    public class SystemConfig : BasicInfo, ISystemConfig
    {
        public virtual string KeyName { get; set; }

        public virtual string ShopCode { get; set; }

        public virtual bool OnOff { get; set; }

        public virtual string Value1 { get; set; }

        public virtual string Value2 { get; set; }

        public virtual string Value3 { get; set; }

        public virtual string Value4 { get; set; }

        public virtual string Value5 { get; set; }

        public virtual string Memo { get; set; }
    }
}
