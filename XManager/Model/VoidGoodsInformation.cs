/*
 * One voided line of goods, where Code is the void ticket and ConsumptionCode the sale it belongs
 * to. The goods are recorded against the house named by HouseCode and HouseName. Member, operator
 * and shop codes each have their names copied beside them.
 */
using System;

namespace XManager.Model
{
    /// <summary>
    /// 作废商品：sold goods taken back into stock (Code is the void ticket).
    /// </summary>
    public class VoidGoodsInformation : BasicInfo
    {
        public virtual string Code { get; set; }

        public virtual string ConsumptionCode { get; set; }

        public virtual string GoodsCode { get; set; }

        public virtual string GoodsName { get; set; }

        public virtual string HouseCode { get; set; }

        public virtual string HouseName { get; set; }

        /// <summary>
        /// Num is a whole count, and Price and Money are stored separately, so Money is never
        /// recomputed here: 2 at 15.50 is saved as 31.00 only if the caller sets it.
        /// </summary>
        public virtual int Num { get; set; }

        public virtual decimal Price { get; set; }

        public virtual decimal Money { get; set; }

        public virtual string MemberCode { get; set; }

        public virtual string MemberName { get; set; }

        public virtual string OperatorCode { get; set; }

        public virtual string OperatorName { get; set; }

        public virtual string ShopCode { get; set; }

        public virtual string ShopName { get; set; }

        public virtual string Memo { get; set; }

        public virtual DateTime AddDate { get; set; }
    }
}
