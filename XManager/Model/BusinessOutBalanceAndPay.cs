/*
 * One income or expense entry, stored in tbBusinessOutBalanceAndPay, carrying two dates of its
 * own, HappenDate and AddDate.
 */
using System;

namespace XManager.Model
{
    /// <summary>
    /// 收支记录：one daily income or expense entry.
    /// </summary>
    public class BusinessOutBalanceAndPay : BasicInfo
    {
        public virtual DateTime AddDate { get; set; }

        public virtual string BusinessName { get; set; }

        public virtual DateTime HappenDate { get; set; }

        public virtual string Memo { get; set; }

        public virtual decimal Money { get; set; }

        public virtual string Nature { get; set; }

        public virtual string OperatorCode { get; set; }

        public virtual string OperatorName { get; set; }

        /// <summary>
        /// Both the shop's code and its name are columns of each entry, so the name is read without
        /// a join.
        /// </summary>
        public virtual string ShopCode { get; set; }

        public virtual string ShopName { get; set; }
    }
}
