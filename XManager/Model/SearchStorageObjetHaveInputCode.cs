/*
 * Carries one stock query row. It pairs a goods' codes, names, brand, type and unit with its
 * warehouse, shop, stock count, stock limits and purchase price. Its properties are plain, not
 * virtual.
 */
namespace XManager.Model
{
    /// <summary>
    /// 库存查询行：a stock row with its goods' input code, brand, type and unit.
    /// </summary>
    public class SearchStorageObjetHaveInputCode
    {
        public string GoodsCode { get; set; }

        public string GoodsName { get; set; }

        public string InputCode { get; set; }

        public string BarCode { get; set; }

        public string BrandName { get; set; }

        public string TypeName { get; set; }

        public string UnitName { get; set; }

        public string HouseCode { get; set; }

        public string HouseName { get; set; }

        public string ShopCode { get; set; }

        /// <summary>
        /// StorageNum, MinStock and MaxStock are whole ints, and PurchasePrice below is decimal.
        /// </summary>
        public int StorageNum { get; set; }

        public int MinStock { get; set; }

        public int MaxStock { get; set; }

        public decimal PurchasePrice { get; set; }
    }
}
