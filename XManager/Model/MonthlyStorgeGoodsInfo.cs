/*
 * Stores one goods' stock figures for one shop at a month end: the opening, in, out and closing
 * counts, the purchase price, and who added the row and when.
 */
using System;

namespace XManager.Model
{
    /// <summary>
    /// 月结库存：one goods' stock figures of one shop for a closed month.
    /// </summary>
    public class MonthlyStorgeGoodsInfo : BasicInfo
    {
        /// <summary>月结月份</summary>
        public virtual DateTime MonthlyDate { get; set; }

        public virtual string GoodsCode { get; set; }

        public virtual string GoodsName { get; set; }

        public virtual string ShopCode { get; set; }

        public virtual string ShopName { get; set; }

        /// <summary>期初</summary>
        public virtual int BeginNum { get; set; }

        /// <summary>本月入</summary>
        public virtual int InNum { get; set; }

        /// <summary>本月出</summary>
        public virtual int OutNum { get; set; }

        /// <summary>期末</summary>
        public virtual int EndNum { get; set; }

        /// <summary>
        /// Decimal keeps the price exact, while the four stock figures above are whole units held
        /// as int.
        /// </summary>
        public virtual decimal PurchasePrice { get; set; }

        public virtual string OperatorCode { get; set; }

        public virtual string OperatorName { get; set; }

        public virtual DateTime AddDate { get; set; }
    }
}
