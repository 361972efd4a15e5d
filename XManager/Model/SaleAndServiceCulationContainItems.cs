namespace XManager.Model
{
    /// <summary>
    /// 销售与服务计算包含项目：an item (ItemCode, e.g. a card level) included in a calculation
    /// (Code) of a type and item kind.
    /// </summary>
    public class SaleAndServiceCulationContainItems : BasicInfo
    {
        public virtual string Code { get; set; }

        public virtual string Type { get; set; }

        public virtual string Item { get; set; }

        public virtual string ItemCode { get; set; }

        public virtual string ShopCode { get; set; }

        public virtual bool DeleteState { get; set; }
    }
}
