/*
 * Carries one result row for a goods item: its lookup codes, names, prices and its stock count in
 * one storeroom. The row has no storeroom or shop field of its own.
 */
namespace XManager.Model
{
    /// <summary>
    /// 商品及其在某仓库的库存（结果行）
    /// </summary>
    public class GoodsInfoHaveStorageNum
    {
        public string Code { get; set; }

        public string Name { get; set; }

        public string BrandName { get; set; }

        public string UnitName { get; set; }

        public string InputCode { get; set; }

        public string BarCode { get; set; }

        public decimal Price { get; set; }

        public decimal PurchasePrice { get; set; }

        public int StorageNum { get; set; }
    }
}
