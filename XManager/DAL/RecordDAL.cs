using System;
using System.Collections.Generic;
using NHibernate;
using XManager.Common;
using XManager.Model;

namespace XManager.DAL
{
    /// <summary>
    /// What the DALs of gifts, arrears, deposits, coupons, points and held orders share: ticket
    /// numbers, writes that report failure instead of throwing, and the payment rule of the sale.
    /// </summary>
    public abstract class RecordDAL : DALBase
    {
        /// <summary>
        /// Inserts a new row or updates a loaded one (merging when the session holds it already).
        /// </summary>
        protected static void Put(ISession session, object row)
        {
            if (row == null)
            {
                return;
            }
            try
            {
                session.SaveOrUpdate(row);
            }
            catch (NonUniqueObjectException)
            {
                session.Merge(row);
            }
        }

        /// <summary>
        /// Files the payments under the ticket (dated now when undated).
        /// </summary>
        protected static void SavePayments(ISession session, string ticket, IList<ConsumptionForPayMatter> payments)
        {
            foreach (ConsumptionForPayMatter payment in payments ?? new List<ConsumptionForPayMatter>())
            {
                payment.ConsumptionCode = ticket;
                if (payment.AddDate == DateTime.MinValue)
                {
                    payment.AddDate = DateTime.Now;
                }
                session.Save(payment);
            }
        }

        /// <summary>
        /// Moves the member and card as ConsumptionControl does for a sale's payments: paid from the
        /// card (会员卡) lowers ConsumptionSum and the card balance, a deposit (订金) raises
        /// ConsumptionSum. sign -1 takes the move back.
        /// </summary>
        protected static void ApplyPayments(MemberData memberData, MemberCardInfo memberCard, IList<ConsumptionForPayMatter> payments, int sign)
        {
            foreach (ConsumptionForPayMatter payment in payments ?? new List<ConsumptionForPayMatter>())
            {
                decimal money = payment.Money * sign;
                if (payment.PayTypeCode == PayType.Cash.Code)
                {
                    if (memberData != null)
                    {
                        memberData.ConsumptionSum -= money;
                    }
                    if (memberCard != null)
                    {
                        memberCard.CardBalance -= money;
                    }
                }
                if (payment.PayTypeCode == PayType.Subscription.Code && memberData != null)
                {
                    memberData.ConsumptionSum += money;
                }
            }
        }
    }
}
