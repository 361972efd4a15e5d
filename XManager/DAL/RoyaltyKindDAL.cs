/*
 * Reads and writes the commission setup: one RoyaltyKind, its RoyaltyMatter bands and its
 * RoyaltyKindExceptions, each filtered by the local shop code through the shared InShop fragment.
 * Save replaces the bands and exceptions wholesale inside TryWrite, and the exception checks test
 * whether any matching row exists. The statistics read TotalRoyalty by its year and month text,
 * and ConsumptionRoyalty by a month window built from the parsed numbers.
 */
using System;
using System.Collections.Generic;
using XManager.Common;
using XManager.Model;

namespace XManager.DAL
{
    /// <summary>
    /// 提成种类数据访问：the local shop's commission kind (RunTimeData.Instance.LocalShop; all shops
    /// when none is set), its money bands and exceptions, and the commission statistics.
    /// </summary>
    public class RoyaltyKindDAL : DALBase
    {
        /// <summary>
        /// A null shop makes the first test true and so matches every shop. Queries using this
        /// fragment must alias their entity as x.
        /// </summary>
        private const string InShop = " and (:shop is null or x.ShopCode = :shop)";

        private static string LocalShopCode
        {
            // Null when no local shop is set, which widens every InShop query to all shops.
            get { return RunTimeData.Instance.LocalShop == null ? null : RunTimeData.Instance.LocalShop.ShopCode; }
        }

        public RoyaltyKind Load()
        {
            return QueryFirst<RoyaltyKind>("from RoyaltyKind x where 1 = 1" + InShop + " order by x.Id", "shop", LocalShopCode);
        }

        /// <summary>
        /// Saves the kind and replaces its shop's bands and exceptions with the lists, in one
        /// transaction; the bands and exceptions take the kind's shop.
        /// </summary>
        public bool Save(RoyaltyKind royalty, IList<RoyaltyMatter> royaltyMatterList, IList<RoyaltyKindExceptions> exceptionsList)
        {
            return TryWrite("保存提成种类失败", session =>
            {
                session.SaveOrUpdate(royalty);
                // Bands and exceptions are deleted by royalty.ShopCode. When that code is null,
                // the InShop test matches all shops, so the rows of every shop are cleared.
                foreach (string entity in new[] { "RoyaltyMatter", "RoyaltyKindExceptions" })
                {
                    // The shop is bound with an explicit string type so that a null code can still
                    // be bound.
                    session.CreateQuery("delete from " + entity + " x where 1 = 1" + InShop)
                        .SetParameter("shop", royalty.ShopCode, NHibernate.NHibernateUtil.String).ExecuteUpdate();
                }
                // A null list is treated as empty, so passing null clears the shop's rows. The
                // deletes run before these saves so the new rows survive.
                foreach (RoyaltyMatter matter in royaltyMatterList ?? new List<RoyaltyMatter>())
                {
                    matter.ShopCode = royalty.ShopCode;
                    session.Save(matter);
                }
                foreach (RoyaltyKindExceptions exception in exceptionsList ?? new List<RoyaltyKindExceptions>())
                {
                    exception.ShopCode = royalty.ShopCode;
                    session.Save(exception);
                }
            });
        }

        public IList<RoyaltyMatter> LoadRoyaltyMatterList()
        {
            return Query<RoyaltyMatter>("from RoyaltyMatter x where 1 = 1" + InShop + " order by x.Type, x.StartMoney, x.Id", "shop", LocalShopCode);
        }

        public IList<RoyaltyMatter> LoadRoyaltyMatterList(string type)
        {
            return Query<RoyaltyMatter>("from RoyaltyMatter x where x.Type = :type" + InShop + " order by x.StartMoney, x.Id", "type", type, "shop", LocalShopCode);
        }

        public IList<RoyaltyKindExceptions> LoadExceptionsList()
        {
            return Query<RoyaltyKindExceptions>("from RoyaltyKindExceptions x where 1 = 1" + InShop + " order by x.Type, x.Code, x.Id", "shop", LocalShopCode);
        }

        public bool CheckGoodsIsExceptions(string code)
        {
            return IsException("商品", code);
        }

        public bool CheckUnitIsExceptions(string code)
        {
            return IsException("项目", code);
        }

        public bool CheckTimesCardIsExceptions(string code)
        {
            return IsException("次卡", code);
        }

        private bool IsException(string type, string code)
        {
            // True when at least one exception row has this type and code in the local shop, or in
            // any shop when none is set.
            return QueryFirst<RoyaltyKindExceptions>("from RoyaltyKindExceptions x where x.Type = :type and x.Code = :code" + InShop,
                "type", type, "code", code, "shop", LocalShopCode) != null;
        }

        #region 提成统计

        /// <summary>
        /// The monthly totals stored for the year and month, compared as the text stored ("2024", "03").
        /// </summary>
        public IList<TotalRoyalty> GetTotalRoyalty(string year, string month)
        {
            return Query<TotalRoyalty>("from TotalRoyalty t where t.TheYear = :year and t.TheMonth = :month order by t.EmployeeCode, t.Id", "year", year, "month", month);
        }

        /// <summary>
        /// The monthly totals of the shop's employees.
        /// </summary>
        public IList<TotalRoyalty> GetTotalRoyalty(string year, string month, string shopcode)
        {
            // Shop membership is decided through EmployeeInfo: a total counts when its
            // EmployeeCode equals the EmployeeNum of one of the shop's employees.
            return Query<TotalRoyalty>("from TotalRoyalty t where t.TheYear = :year and t.TheMonth = :month"
                + " and t.EmployeeCode in (select e.EmployeeNum from EmployeeInfo e where e.ShopCode = :shop) order by t.EmployeeCode, t.Id",
                "year", year, "month", month, "shop", shopcode);
        }

        public IList<ConsumptionRoyalty> GetConsumptionRoyaltyByDate(string year, string month)
        {
            return GetConsumptionRoyaltyByDate(year, month, null);
        }

        /// <summary>
        /// The commission rows added in the month (all shops when shopcode is null); none when the
        /// year or month is not a number.
        /// </summary>
        public IList<ConsumptionRoyalty> GetConsumptionRoyaltyByDate(string year, string month, string shopcode)
        {
            int y, m;
            // int.TryParse accepts "03" as 3, unlike the text match in GetTotalRoyalty. The year
            // is capped at 9998 because a December of 9999 would need a month end beyond
            // DateTime.MaxValue.
            if (!int.TryParse(year, out y) || !int.TryParse(month, out m) || y < 1 || y > 9998 || m < 1 || m > 12)
            {
                return new List<ConsumptionRoyalty>();
            }
            DateTime start = new DateTime(y, m, 1);
            // The month window is half-open: month 12 runs from the first of December up to, but
            // not including, the first of January of the next year.
            return Query<ConsumptionRoyalty>("from ConsumptionRoyalty x where x.AddDate >= :start and x.AddDate < :end" + InShop + " order by x.AddDate, x.Id",
                "start", start, "end", start.AddMonths(1), "shop", shopcode);
        }

        public IList<ConsumptionRoyalty> GetByConsumptionCode(string consumptionCode)
        {
            // There is no shop filter, so rows of every shop with this consumption code are
            // returned.
            return Query<ConsumptionRoyalty>("from ConsumptionRoyalty x where x.ConsumptionCode = :code order by x.Id", "code", consumptionCode);
        }

        #endregion
    }
}
