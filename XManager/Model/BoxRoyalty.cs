/*
 * Stored in tbBoxRoyalty, one row pairing a box (GoodCode) with a position (JobCode), with one set
 * of settings for cash sales and another for gift sales.
 */
using System;

namespace XManager.Model
{
    /// <summary>
    /// 套盒提成：a box's commission settings for one position (cash and gift sales).
    /// </summary>
    public class BoxRoyalty : BasicInfo
    {
        public virtual string BoxRoyaltyCode { get; set; }

        /// <summary>套盒（商品）编号</summary>
        public virtual string GoodCode { get; set; }

        public virtual string Name { get; set; }

        public virtual string JobCode { get; set; }

        public virtual string JobName { get; set; }

        public virtual string CashRoyaltyTypeCode { get; set; }

        public virtual string CashRoyaltyType { get; set; }

        public virtual string CashRoyaltyappoint { get; set; }

        public virtual string CashRoyaltyTurn { get; set; }

        /// <summary>
        /// The gift-sale settings mirror the cash ones: a type code, a type, an appoint value and a
        /// turn value.
        /// </summary>
        public virtual string Largessroyaltytypecode { get; set; }

        public virtual string Largessroyaltytype { get; set; }

        public virtual string Largessroyaltyappoint { get; set; }

        public virtual string LargessroyaltyTurn { get; set; }

        public virtual DateTime Adddate { get; set; }

        public virtual string Operatorcode { get; set; }

        public virtual string Operatorname { get; set; }

        /// <summary>
        /// The lower-case spelling stands as the column name too, since each property maps to a
        /// column of its own name.
        /// </summary>
        public virtual bool Deletestate { get; set; }
    }
}
