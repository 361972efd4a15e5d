/*
 * Records one manual adjustment to an employee's commission. It holds when it happened, its type
 * and subtype names, a memo, and any linked arrears type and ticket.
 */
using System;

namespace XManager.Model
{
    /// <summary>
    /// 业绩补扣：a commission supplement (positive Money) or deduction (negative) for an employee.
    /// </summary>
    public class PremiumRoyaltyDeduction : BasicInfo
    {
        public virtual string ArrearageType { get; set; }

        public virtual string ArrearageTicket { get; set; }

        public virtual string Code { get; set; }

        public virtual string EmployeeCode { get; set; }

        public virtual string EmployeeName { get; set; }

        /// <summary>
        /// HappenDate is when the adjustment applies, and AddDate below is when it was entered, so
        /// the two can differ.
        /// </summary>
        public virtual DateTime HappenDate { get; set; }

        public virtual string Memo { get; set; }

        public virtual decimal Money { get; set; }

        public virtual string ShopCode { get; set; }

        public virtual string SubName { get; set; }

        public virtual string TypeName { get; set; }

        /// <summary>录入时间</summary>
        public virtual DateTime AddDate { get; set; }
    }
}
