using System;

namespace XManager.Model
{
    /// <summary>
    /// 项目使用商品：how much of a goods one service of an item uses.
    /// </summary>
    public class UnitUsedGoods : BasicInfo
    {
        public virtual string UnitCode { get; set; }

        public virtual string UnitName { get; set; }

        public virtual string GoodsCode { get; set; }

        public virtual string GoodsName { get; set; }

        /// <summary>每次用量</summary>
        public virtual decimal Num { get; set; }

        public virtual string ShopCode { get; set; }

        public virtual DateTime AddDate { get; set; }
    }
}
