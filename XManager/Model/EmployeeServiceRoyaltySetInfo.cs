/*
 * Holds one commission rule with RoyaltyRatio and RoyaltyTypeName, three point tiers and one
 * Special field per consumption kind. Every ratio, value and special entry is a string, so each
 * must be parsed before it is used in a calculation.
 */
namespace XManager.Model
{
    /// <summary>
    /// 员工提成设置：per shop, performance (category) code, job code and type (销售/服务).
    /// </summary>
    public class EmployeeServiceRoyaltySetInfo : BasicInfo
    {
        public virtual string ShopCode { get; set; }

        public virtual string PerformanceCode { get; set; }

        public virtual string JobCode { get; set; }

        public virtual string Type { get; set; }

        public virtual bool PointRatioOrNum { get; set; }

        /// <summary>
        /// The tiers are fixed at three: PointRoyaltyRatio1 to 3 pair by number with
        /// PointRoyaltyRatioValue1 to 3, so a fourth tier needs new fields.
        /// </summary>
        public virtual string PointRoyaltyRatio1 { get; set; }

        public virtual string PointRoyaltyRatio2 { get; set; }

        public virtual string PointRoyaltyRatio3 { get; set; }

        public virtual string PointRoyaltyRatioValue1 { get; set; }

        public virtual string PointRoyaltyRatioValue2 { get; set; }

        public virtual string PointRoyaltyRatioValue3 { get; set; }

        public virtual string RoyaltyRatio { get; set; }

        public virtual string RoyaltyTypeName { get; set; }

        /// <summary>
        /// The Special fields cover box, fill card, goods, member card, times card and unit, one
        /// text field each.
        /// </summary>
        public virtual string SpecialBox { get; set; }

        public virtual string SpecialFillCard { get; set; }

        public virtual string SpecialGoods { get; set; }

        public virtual string SpecialMemberCard { get; set; }

        public virtual string SpecialTimesCard { get; set; }

        public virtual string SpecialUnit { get; set; }
    }
}
