/*
 * Describes one goods item of a shop. It has three lookup codes (Code, InputCode and BarCode), a
 * selling price and a purchase price, and its department, brand and unit, each kept as a code with
 * its name beside it. It also holds stock limits and flags for selling, stock tracking, boxes and
 * member cards.
 */
using System;

namespace XManager.Model
{
    /// <summary>
    /// 商品：a shop's goods or box (套盒); TypeCode is its department, BrandCode its brand.
    /// </summary>
    public class GoodsInfo : BasicInfo
    {
        public virtual string BoxServiceAchievementType { get; set; }

        public virtual int BoxValidTimes { get; set; }

        /// <summary>
        /// The goods code, which the storage, stock-change and discount rows name as GoodsCode.
        /// </summary>
        public virtual string Code { get; set; }

        public virtual bool IsBox { get; set; }

        /// <summary>库存下限</summary>
        public virtual int MinStock { get; set; }

        public virtual string Name { get; set; }

        public virtual decimal OneTimesCost { get; set; }

        /// <summary>
        /// The selling price. PurchasePrice is the buying price. Both are decimal, so money amounts
        /// keep their exact cents.
        /// </summary>
        public virtual decimal Price { get; set; }

        public virtual decimal PurchasePrice { get; set; }

        public virtual decimal Results { get; set; }

        public virtual string ShopCode { get; set; }

        public virtual string ShopName { get; set; }

        public virtual string TypeCode { get; set; }

        public virtual string TypeName { get; set; }

        public virtual string BrandCode { get; set; }

        public virtual string BrandName { get; set; }

        /// <summary>助记码</summary>
        public virtual string InputCode { get; set; }

        /// <summary>
        /// A third way to find the goods, next to Code and InputCode.
        /// </summary>
        public virtual string BarCode { get; set; }

        public virtual string UnitCode { get; set; }

        public virtual string UnitName { get; set; }

        /// <summary>库存上限</summary>
        public virtual int MaxStock { get; set; }

        /// <summary>在售</summary>
        public virtual bool IsSell { get; set; }

        /// <summary>启用库存</summary>
        public virtual bool IsStorage { get; set; }

        /// <summary>会员储值卡（卡片作为库存商品）</summary>
        public virtual bool IsMemberCard { get; set; }

        /// <summary>有效期至</summary>
        public virtual DateTime? ActiveDate { get; set; }

        /// <summary>
        /// A deletion flag, as on the other models here.
        /// </summary>
        public virtual bool DeleteState { get; set; }

        public virtual DateTime AddDate { get; set; }
    }
}
