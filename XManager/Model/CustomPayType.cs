namespace XManager.Model
{
    /// <summary>
    /// 自定义支付方式：per shop; IsUse marks the enabled ones, IsCash those counted as cash income.
    /// </summary>
    public class CustomPayType : BasicInfo
    {
        public virtual string Code { get; set; }

        public virtual string Name { get; set; }

        /// <summary>顺序值</summary>
        public virtual int OrderVale { get; set; }

        public virtual string ShopCode { get; set; }

        /// <summary>启用</summary>
        public virtual bool IsUse { get; set; }

        /// <summary>计入现金</summary>
        public virtual bool IsCash { get; set; }
    }
}
