/*
 * Holds one item line of a member's times card and names its card by TimesCardCode. It records the
 * item type it covers, its own total and remaining uses, the balance value, the end date and a
 * per-use achievement amount. It implements IChain for sync paging within its shop.
 */
using System;

namespace XManager.Model
{
    public class MemberTimesCardItem : BasicInfo, IChain
    {
        public virtual int AllTimes { get; set; }

        public virtual decimal BalanceValue { get; set; }

        public virtual string CardTypeCode { get; set; }

        public virtual string CardTypeName { get; set; }

        public virtual string ConsumptionCode { get; set; }

        public virtual DateTime EndDate { get; set; }

        /// <summary>
        /// The remaining uses for this item line only. This is a separate value from ResidualTimes
        /// on MemberTimesCard.
        /// </summary>
        public virtual int ResidualTimes { get; set; }

        public virtual string ShopCode { get; set; }

        /// <summary>
        /// A decimal amount credited for one use of this item.
        /// </summary>
        public virtual decimal SingleOperationAchievement { get; set; }

        public virtual string Source { get; set; }

        public virtual string TimesCardCode { get; set; }

        public virtual string UnitTypeCode { get; set; }

        public virtual string UnitTypeName { get; set; }

        /// <summary>会员编码</summary>
        public virtual bool DeleteState { get; set; }

        public virtual string MemberCode { get; set; }

        /// <summary>会员姓名</summary>
        public virtual string MemberName { get; set; }

        /// <summary>实体卡号</summary>
        public virtual string EntityCardCode { get; set; }

        /// <summary>备注（退卡时为“此卡已退”）</summary>
        public virtual string Memo { get; set; }
    }
}
