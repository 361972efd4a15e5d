/*
 * Holds one member card. It has three card numbers (code, entity card and old card), its type,
 * owner and shop, its balance and saving totals, a rebate for each kind of purchase, and flags for
 * active, deleted, lost and VIP. It implements IChain, so its Id and ShopCode let the sync page
 * through the cards of one shop.
 */
using System;

namespace XManager.Model
{
    public class MemberCardInfo : BasicInfo, IChain
    {
        public virtual DateTime AddDate { get; set; }

        public virtual decimal CardBalance { get; set; }

        public virtual bool CardState { get; set; }

        public virtual string Code { get; set; }

        public virtual string EntityCardCode { get; set; }

        /// <summary>
        /// GoodsRebate, UnitRebate and TimesCardRebate are whole numbers, one each for goods, items
        /// and times cards.
        /// </summary>
        public virtual int GoodsRebate { get; set; }

        public virtual string MemberCardTypeCode { get; set; }

        public virtual string MemberCardTypeName { get; set; }

        public virtual string MemberCode { get; set; }

        public virtual string MemberName { get; set; }

        public virtual DateTime NullificationDate { get; set; }

        public virtual string OldCardCode { get; set; }

        public virtual bool OnlyBuyGoodsState { get; set; }

        public virtual bool OnlyBuyUnitState { get; set; }

        /// <summary>
        /// SavingNum is a count held as an int. SavingSum is an amount held as a decimal.
        /// </summary>
        public virtual int SavingNum { get; set; }

        public virtual decimal SavingSum { get; set; }

        public virtual string ShopCode { get; set; }

        public virtual string ShopName { get; set; }

        public virtual int TimesCardRebate { get; set; }

        public virtual DateTime TransactCardDate { get; set; }

        public virtual int UnitRebate { get; set; }

        /// <summary>已删除</summary>
        public virtual bool DeleteState { get; set; }

        /// <summary>
        /// 挂失
        /// </summary>
        public virtual bool IsCardOutage { get; set; }

        /// <summary>
        /// 贵宾卡：valued by its validity period rather than a stored balance
        /// </summary>
        public virtual bool ValidDateCard { get; set; }
    }
}
