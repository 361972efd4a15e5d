/*
 * One item's commission settings for one job position, tied to the item by UnitCode and to the
 * position by JobCode, with both names copied in. The settings come in four groups: Cash, Largess,
 * MemberCard and TimesCard. Each group has an Appoint amount, a Turn amount, and a type kept both
 * as a name and as a code.
 */
using System;

namespace XManager.Model
{
    /// <summary>
    /// 单项提成：an item's commission setting for one position.
    /// </summary>
    public class UnitRoyalty : BasicInfo
    {
        public virtual DateTime AddDate { get; set; }

        /// <summary>
        /// Held as decimal so entered amounts stay exact; 0.1 stays 0.1, where a double would not.
        /// </summary>
        public virtual decimal CashRoyaltyAppoint { get; set; }

        public virtual decimal CashRoyaltyTurn { get; set; }

        /// <summary>
        /// The type's name and code are stored as separate fields, so set both together to keep
        /// them in agreement.
        /// </summary>
        public virtual string CashRoyaltyType { get; set; }

        public virtual string CashRoyaltyTypeCode { get; set; }

        public virtual string JobCode { get; set; }

        public virtual string JobName { get; set; }

        public virtual decimal LargessRoyaltyAppoint { get; set; }

        public virtual decimal LargessRoyaltyTurn { get; set; }

        public virtual string LargessRoyaltyType { get; set; }

        public virtual string LargessRoyaltyTypeCode { get; set; }

        public virtual decimal MemberCardRoyaltyAppoint { get; set; }

        public virtual decimal MemberCardRoyaltyTurn { get; set; }

        public virtual string MemberCardRoyaltyType { get; set; }

        public virtual string MemberCardRoyaltyTypeCode { get; set; }

        public virtual decimal TimesCardRoyaltyAppoint { get; set; }

        public virtual decimal TimesCardRoyaltyTurn { get; set; }

        public virtual string TimesCardRoyaltyType { get; set; }

        public virtual string TimesCardRoyaltyTypeCode { get; set; }

        public virtual string UnitCode { get; set; }

        public virtual string UnitName { get; set; }
    }
}
