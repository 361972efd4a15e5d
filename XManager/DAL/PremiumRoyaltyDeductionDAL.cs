using System;
using System.Collections.Generic;
using XManager.Model;

namespace XManager.DAL
{
    /// <summary>
    /// 业绩补扣数据访问：supplements and deductions with the commission and pay rows of their ticket.
    /// </summary>
    public class PremiumRoyaltyDeductionDAL : DALBase
    {
        public IList<PremiumRoyaltyDeduction> GetPremiumRoyaltyDeduction(string employeeCode, string typeName)
        {
            return Query<PremiumRoyaltyDeduction>("from PremiumRoyaltyDeduction x where x.EmployeeCode = :emp and x.TypeName = :type order by x.HappenDate, x.Id",
                "emp", employeeCode, "type", typeName);
        }

        /// <summary>
        /// Saves the supplement or deduction (of the 补扣 kind BKType), its commission row and its pay
        /// rows in one transaction.
        /// </summary>
        public void SavePremiumRoyalty(PremiumRoyaltyDeduction premiumRoyalty, ConsumptionRoyalty consumption, IList<ConsumptionForPayMatter> payDailylist, string BKType)
        {
            if (!string.IsNullOrEmpty(BKType))
            {
                premiumRoyalty.ArrearageType = BKType;
            }
            Write(session =>
            {
                session.Save(premiumRoyalty);
                if (consumption != null)
                {
                    session.Save(consumption);
                }
                foreach (ConsumptionForPayMatter pay in payDailylist ?? new List<ConsumptionForPayMatter>())
                {
                    session.Save(pay);
                }
            });
        }

        public void SavePremiumRoyalty(PremiumRoyaltyDeduction premiumRoyalty, ConsumptionRoyalty consumption)
        {
            SavePremiumRoyalty(premiumRoyalty, consumption, null, null);
        }

        public IList<PremiumRoyaltyDeduction> GetPremiumByDate(string year, string month)
        {
            return GetPremiumByDate(year, month, null);
        }

        /// <summary>
        /// The rows that happened in the month (all shops when shopcode is null); none when the year
        /// or month is not a number.
        /// </summary>
        public IList<PremiumRoyaltyDeduction> GetPremiumByDate(string year, string month, string shopcode)
        {
            int y, m;
            if (!int.TryParse(year, out y) || !int.TryParse(month, out m) || y < 1 || y > 9998 || m < 1 || m > 12)
            {
                return new List<PremiumRoyaltyDeduction>();
            }
            DateTime start = new DateTime(y, m, 1);
            return Query<PremiumRoyaltyDeduction>("from PremiumRoyaltyDeduction x where x.HappenDate >= :start and x.HappenDate < :end and (:shop is null or x.ShopCode = :shop) order by x.HappenDate, x.Id",
                "start", start, "end", start.AddMonths(1), "shop", shopcode);
        }

        public IList<PremiumRoyaltyDeduction> GetPremiumByDate(string ArrearageTicket)
        {
            return Query<PremiumRoyaltyDeduction>("from PremiumRoyaltyDeduction x where x.ArrearageTicket = :ticket order by x.HappenDate, x.Id", "ticket", ArrearageTicket);
        }
    }
}
