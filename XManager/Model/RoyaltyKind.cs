/*
 * Holds one shop's commission type for each of four kinds, as a code and a name per kind.
 */
namespace XManager.Model
{
    /// <summary>
    /// 提成方式：a shop's commission types for savings, goods, times cards and items.
    /// </summary>
    public class RoyaltyKind : BasicInfo
    {
        public virtual string ShopCode { get; set; }

        /// <summary>
        /// Each kind has a Code and Name pair, and the name sits beside the code so lists can show
        /// it without a lookup.
        /// </summary>
        public virtual string SavingRoyaltyTypeCode { get; set; }

        public virtual string SavingRoyaltyTypeName { get; set; }

        public virtual string GoodsRoyaltyTypeCode { get; set; }

        public virtual string GoodsRoyaltyTypeName { get; set; }

        public virtual string TimesCardRoyaltyTypeCode { get; set; }

        public virtual string TimesCardRoyaltyTypeName { get; set; }

        public virtual string UnitRoyaltyTypeCode { get; set; }

        public virtual string UnitRoyaltyTypeName { get; set; }
    }
}
