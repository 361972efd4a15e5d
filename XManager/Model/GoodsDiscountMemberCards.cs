using System;

namespace XManager.Model
{
    /// <summary>
    /// 商品折扣会员卡：the discount a member-card kind gets on a goods or an item.
    /// </summary>
    public class GoodsDiscountMemberCards : BasicInfo
    {
        /// <summary>商品或项目编号</summary>
        public virtual string GoodsCode { get; set; }

        public virtual string GoodsName { get; set; }

        /// <summary>项目（否则商品）</summary>
        public virtual bool IsUnit { get; set; }

        /// <summary>会员卡类型编号</summary>
        public virtual string CardCode { get; set; }

        public virtual string CardName { get; set; }

        public virtual decimal Discount { get; set; }

        public virtual bool Enable { get; set; }

        public virtual string ShopCode { get; set; }

        public virtual bool DeleteState { get; set; }

        public virtual DateTime AddDate { get; set; }
    }
}
