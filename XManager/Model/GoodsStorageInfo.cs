using System;

namespace XManager.Model
{
    /// <summary>
    /// 库存：the stock of one goods in one storeroom of one shop (one row each).
    /// </summary>
    public class GoodsStorageInfo : BasicInfo
    {
        public virtual DateTime AddDate { get; set; }

        public virtual string GoodsCode { get; set; }

        public virtual string GoodsName { get; set; }

        public virtual string HouseCode { get; set; }

        public virtual string HouseName { get; set; }

        public virtual int StorageNum { get; set; }

        public virtual string ShopCode { get; set; }

        public virtual string ShopName { get; set; }
    }
}
