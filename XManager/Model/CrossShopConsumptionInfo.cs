/*
 * Carries the same fields as ConsumptionInformation except MemberCardTypeName and CostPrice, and
 * adds CrossShopCode and CrossShopName for the shop the line came from. Unlike
 * ConsumptionInformation it does not implement IChain. A field added to one of the two types is
 * not picked up by the other.
 */
using System;

namespace XManager.Model
{
    /// <summary>
    /// 跨店消费记录：a consumption line received from another shop.
    /// </summary>
    public class CrossShopConsumptionInfo : BasicInfo
    {
        public virtual DateTime AddDate { get; set; }

        public virtual string CancellationState { get; set; }

        public virtual string CardCode { get; set; }

        public virtual string CheckCode { get; set; }

        public virtual string ConsumeGoodsCode { get; set; }

        public virtual string ConsumeGoodsName { get; set; }

        public virtual string ConsumptionCode { get; set; }

        public virtual DateTime ConsumptionDate { get; set; }

        public virtual string ConsumptionOrder { get; set; }

        public virtual string ConsumptionType { get; set; }

        /// <summary>
        /// ShopCode and MemberShopCode are separate fields, so this shop, the row's shop and the
        /// member's shop can all differ.
        /// </summary>
        public virtual string CrossShopCode { get; set; }

        public virtual string CrossShopName { get; set; }

        public virtual decimal Discount { get; set; }

        /// <summary>
        /// An int here, while the part rows keep 点排/轮排 as text.
        /// </summary>
        public virtual int GetAppoint { get; set; }

        public virtual string Largess { get; set; }

        public virtual string LastModifiedShopCode { get; set; }

        public virtual string LastModifiedShopName { get; set; }

        public virtual long LastModifiedTicks { get; set; }

        public virtual string MemberCardCode { get; set; }

        public virtual string MemberCode { get; set; }

        public virtual string MemberName { get; set; }

        public virtual string MemberShopCode { get; set; }

        public virtual string MemberShopName { get; set; }

        public virtual string Memo { get; set; }

        /// <summary>
        /// Decimal, so fractional quantities fit.
        /// </summary>
        public virtual decimal Number { get; set; }

        public virtual string OperatorCode { get; set; }

        public virtual string OperatorName { get; set; }

        public virtual decimal Price { get; set; }

        public virtual decimal Sales { get; set; }

        public virtual string ShopCode { get; set; }

        public virtual string ShopName { get; set; }

        public virtual string UnitsCode { get; set; }

        public virtual string UnitsName { get; set; }
    }
}
