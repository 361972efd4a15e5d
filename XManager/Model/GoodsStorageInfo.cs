using System;

namespace XManager.Model
{
    public class GoodsStorageInfo : BasicInfo
    {
        public virtual DateTime AddDate { get; set; }

        public virtual string GoodsCode { get; set; }

        public virtual string GoodsName { get; set; }

        public virtual string HouseCode { get; set; }

        public virtual string HouseName { get; set; }

        public virtual string StorageNum { get; set; }
    }
}
