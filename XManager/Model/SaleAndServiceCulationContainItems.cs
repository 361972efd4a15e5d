namespace XManager.Model
{
    /// <summary>
    /// 提成计算包含的项目：an item (ItemCode) of a kind (Item) that a sale or service calculation
    /// (Code, Type) covers.
    /// </summary>
    public class SaleAndServiceCulationContainItems : BasicInfo
    {
        public virtual string Code { get; set; }

        public virtual string Type { get; set; }

        public virtual string Item { get; set; }

        public virtual string ItemCode { get; set; }

        public virtual string ItemName { get; set; }

        public virtual string ShopCode { get; set; }

        public virtual bool DeleteState { get; set; }
    }
}
