/*
 * Holds one times card a member owns. It records the card type, the total and remaining uses, the
 * balance value and sale price, the start and end dates, and flags for active and follow-up. It
 * implements IChain for sync paging within its shop.
 */
using System;

namespace XManager.Model
{
    public class MemberTimesCard : BasicInfo, IChain
    {
        /// <summary>
        /// AllTimes is a whole count, and so is ResidualTimes. Nothing here keeps ResidualTimes
        /// between zero and AllTimes.
        /// </summary>
        public virtual int AllTimes { get; set; }

        public virtual decimal BalanceValue { get; set; }

        public virtual string CardTypeCode { get; set; }

        public virtual string CardTypeName { get; set; }

        public virtual string Code { get; set; }

        public virtual string ConsumptionCode { get; set; }

        public virtual DateTime EndDate { get; set; }

        public virtual string EntityCardCode { get; set; }

        public virtual string MemberCode { get; set; }

        public virtual string MemberName { get; set; }

        public virtual int ResidualTimes { get; set; }

        /// <summary>
        /// An int code, with its name held beside it in RestrictName.
        /// </summary>
        public virtual int RestrictCode { get; set; }

        public virtual string RestrictName { get; set; }

        public virtual decimal Sales { get; set; }

        public virtual string ShopCode { get; set; }

        public virtual string Source { get; set; }

        public virtual DateTime StartDate { get; set; }

        public virtual DateTime AddDate { get; set; }

        public virtual bool DeleteState { get; set; }

        /// <summary>
        /// 可用
        /// </summary>
        public virtual bool CardState { get; set; }

        /// <summary>
        /// 需要跟进
        /// </summary>
        public virtual bool CardFollowUpState { get; set; }

        public virtual string Nid { get; set; }
    }
}
