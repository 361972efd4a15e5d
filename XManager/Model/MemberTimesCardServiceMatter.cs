/*
 * Holds one use of a times-card item as a plain record: the member and their shop, the serving
 * employee and job, the shop where it happened, the item, the price and the commission type and
 * value. The class derives from BasicInfo and implements IChain and IMemberTimesCardServiceMatter,
 * so code that only knows those contracts can take it. Every property is a virtual auto-property
 * with no logic and no default beyond the type's own, so callers must fill each field.
 */
using System;

namespace XManager.Model
{
    /// <summary>
    /// 次卡服务记录：one use of a times-card item.
    /// </summary>
    public class MemberTimesCardServiceMatter : BasicInfo, IChain, XManager.Common.Interface.IMemberTimesCardServiceMatter
    {
        public virtual DateTime AddDate { get; set; }

        public virtual string CheckCode { get; set; }

        public virtual string EmployeeName { get; set; }

        public virtual string EmployeeNum { get; set; }

        public virtual string EntityCardCode { get; set; }

        /// <summary>
        /// IsAppoint is a string rather than a bool, so it holds whatever text callers write.
        /// </summary>
        public virtual string IsAppoint { get; set; }

        public virtual string JobCode { get; set; }

        public virtual string JobName { get; set; }

        public virtual string LastModifiedShopCode { get; set; }

        public virtual string LastModifiedShopName { get; set; }

        /// <summary>
        /// Kept as a long count rather than a DateTime, so it compares and sorts as a plain number.
        /// </summary>
        public virtual long LastModifiedTicks { get; set; }

        public virtual string MemberName { get; set; }

        public virtual string MemberNum { get; set; }

        public virtual string MemberShopCode { get; set; }

        public virtual string MemberShopName { get; set; }

        public virtual string OperatorCode { get; set; }

        public virtual string OperatorName { get; set; }

        /// <summary>
        /// Price, UnitCostPrice and UnitSales are decimal, so sums of money stay exact to the cent
        /// without binary rounding.
        /// </summary>
        public virtual decimal Price { get; set; }

        /// <summary>
        /// RoayltyValue is text rather than a number, so it has to be parsed before any arithmetic.
        /// </summary>
        public virtual string RoayltyValue { get; set; }

        public virtual string RoyaltyTypeCode { get; set; }

        public virtual string RoyaltyTypeName { get; set; }

        public virtual string ServiceStamp { get; set; }

        public virtual DateTime ServiceTime { get; set; }

        public virtual string ShopCode { get; set; }

        public virtual string ShopName { get; set; }

        public virtual string TicketNum { get; set; }

        public virtual string TimesCardCode { get; set; }

        public virtual string UnitCode { get; set; }

        public virtual decimal UnitCostPrice { get; set; }

        public virtual string UnitName { get; set; }

        public virtual decimal UnitSales { get; set; }
    }
}
