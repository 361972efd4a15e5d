/*
 * A read model of the view v_MemberTimesCard. Each row pairs a times card that is not deleted with
 * its member's code, name and mobile, its card type, its counts, balance and end date.
 */
using System;

namespace XManager.Model
{
    /// <summary>
    /// 会员计次卡视图 (view v_MemberTimesCard): a times card that is not deleted, with its member.
    /// </summary>
    public class ViewMemberTimesCard : BasicInfo
    {
        public virtual string TimesCardCode { get; set; }

        public virtual string EntityCardCode { get; set; }

        public virtual string ShopCode { get; set; }

        public virtual string MemberCode { get; set; }

        public virtual string MemberName { get; set; }

        public virtual string Mobile { get; set; }

        public virtual string CardTypeCode { get; set; }

        public virtual string CardTypeName { get; set; }

        public virtual int AllTimes { get; set; }

        /// <summary>
        /// Both counts are plain ints supplied by the view; this class does not check that
        /// ResidualTimes stays within AllTimes.
        /// </summary>
        public virtual int ResidualTimes { get; set; }

        public virtual decimal BalanceValue { get; set; }

        public virtual DateTime EndDate { get; set; }

        public virtual bool CardState { get; set; }
    }
}
