/*
 * Builds per-day series for a monthly performance report. Each public method runs one query on the
 * shared AchievementMonthReportControl_Old instance, passing the base type's StartDate, EndDate,
 * EmployeeCode and ShopCode. It then folds the returned object[] rows into a 31-entry decimal list
 * whose index 0 is day 1 of the month. Every row carries a day-of-month column and a value column,
 * but their positions differ from query to query, so each method reads its own pair. A day with no
 * row gives 0. The later methods derive series by adding these lists entry by entry through Add,
 * or return fixed lists of 31 zeros.
 */
using System;
using System.Collections.Generic;
using XManager.Common.Interface;
using XManager.Model;
using XManager.DAL;
using XManager.Common;
using System.Collections;

namespace XManager.Logic.AchievementMonthReport
{
    /// <summary>
    /// 月度报表
    /// </summary>
    public class AchievementMonthReport : IAchievementMonthReport
    {
        /// <summary>
        /// Hands all six arguments to the base constructor. The methods below read the date range,
        /// employee and shop back through the base type's StartDate, EndDate, EmployeeCode and
        /// ShopCode properties.
        /// </summary>
        public AchievementMonthReport(DateTime startDate, DateTime endDate, string employeeCode, string shopCode, IMemberCardPerformanceManager manager, IPerformanceComputer computer)
            : base(startDate, endDate, employeeCode, shopCode, manager, computer)
        { 
        }

        /// <summary>
        /// A query object is created with each report instance and used by every method below. No
        /// result is cached, so each method call runs its query again.
        /// </summary>
        AchievementMonthReportControl_Old achievementMonthReportControl = new AchievementMonthReportControl_Old();

        /// <summary>
        /// Cash per day from GetCash1, whose rows hold the amount in column 0 and the day in column
        /// 1. Unlike the other series, each amount is rounded to two places before it is summed.
        /// </summary>
        public override IList<decimal> GetCash()
        {
            // The query covers the whole StartDate to EndDate range, and only the day-of-month
            // column is compared below. If the range spans two months, rows for March 5 and April
            // 5 both land at index 4.
            IList list = achievementMonthReportControl.GetCash1(StartDate, EndDate, EmployeeCode, ShopCode);
            IList<decimal> l_list = new List<decimal>();
            // Days 1 to 31 are produced for every month, so callers can index any day without
            // checking the length. In a 30-day month, index 30 stays 0 unless a row carries day
            // 31.
            for (int i = 1; i <= 31; ++i)
            {
                // The total restarts at 0 for each day, so nothing carries over from the previous
                // day.
                decimal day = 0;
                // When the query returns null, every day keeps 0 and the list still has 31
                // entries.
                if (list != null)
                {
                    // The whole result is scanned once for each day, so the work is 31 times the
                    // row count.
                    foreach (object[] result in list)
                    {
                        if (Convert.ToInt32(result[1]) == i)
                        {
                            // Formatting with "0.00" and parsing the text back rounds the amount
                            // to two decimals: 12.3456 becomes 12.35 before it is added. Both
                            // conversions use the current culture, so the round trip matches.
                            day = day + Convert.ToDecimal(Convert.ToDecimal(result[0]).ToString("0.00"));
                        }
                    }
                }
                // The list is filled in day order, so l_list[i - 1] holds day i; the day-1 total
                // sits at index 0.
                l_list.Add(day);
            }
            return l_list;
        }

        /// <summary>
        /// Card figure per day from GetCardAchievement. Rows hold the amount in column 0 and the
        /// day in column 1, and amounts are summed without rounding.
        /// </summary>
        public override IList<decimal> GetCardAchievement()
        {
            IList list = achievementMonthReportControl.GetCardAchievement(StartDate, EndDate, EmployeeCode, ShopCode);
            IList<decimal> l_list = new List<decimal>();
            for (int i = 1; i <= 31; ++i)
            {
                decimal day = 0;
                // A null result leaves all 31 days at 0.
                if (list != null)
                {
                    foreach (object[] result in list)
                    {
                        // Several rows for the same day are all added: amounts 30 and 20 on day 2
                        // give 50 at index 1.
                        if (Convert.ToInt32(result[1]) == i)
                        {
                            day = day + Convert.ToDecimal(result[0]);
                        }
                    }
                }
                l_list.Add(day);
            }
            return l_list;
        }

        /// <summary>
        /// The same fold applied to service rows, with the amount in column 0 and the day in column
        /// 1.
        /// </summary>
        public override IList<decimal> GetServiceAchievement()
        {
            IList list = achievementMonthReportControl.GetServiceAchievement(StartDate, EndDate, EmployeeCode, ShopCode);
            IList<decimal> l_list = new List<decimal>();
            for (int i = 1; i <= 31; ++i)
            {
                decimal day = 0;
                if (list != null)
                {
                    foreach (object[] result in list)
                    {
                        if (Convert.ToInt32(result[1]) == i)
                        {
                            day = day + Convert.ToDecimal(result[0]);
                        }
                    }
                }
                l_list.Add(day);
            }
            return l_list;
        }

        /// <summary>
        /// Overall total per day from GetAllAchievements1, with the amount in column 0 and the day
        /// in column 1.
        /// </summary>
        public override IList<decimal> GetAllAchievements()
        {
            IList list = achievementMonthReportControl.GetAllAchievements1(StartDate, EndDate, EmployeeCode, ShopCode);
            IList<decimal> l_list = new List<decimal>();
            for (int i = 1; i <= 31; ++i)
            {
                decimal day = 0;
                if (list != null)
                {
                    foreach (object[] result in list)
                    {
                        if (Convert.ToInt32(result[1]) == i)
                        {
                            day = day + Convert.ToDecimal(result[0]);
                        }
                    }
                }
                l_list.Add(day);
            }
            return l_list;
        }

        /// <summary>
        /// Adds two sources per day. The GetAllMembersUnit1 rows hold the day in column 0 and the
        /// value in column 1. The GetAllMembersTimesCardService1 rows hold the day in column 0 and
        /// the value in column 2.
        /// </summary>
        public override IList<decimal> GetAllMembers()
        {
            IList list1 = achievementMonthReportControl.GetAllMembersUnit1(StartDate, EndDate, EmployeeCode, ShopCode);
            IList list2 = achievementMonthReportControl.GetAllMembersTimesCardService1(StartDate, EndDate, EmployeeCode, ShopCode);

            IList<decimal> l_list = new List<decimal>();
            for (int i = 1; i <= 31; ++i)
            {
                decimal day = 0;
                // Both lists are read on every pass of the day loop, and both add into the same
                // entry. A day with 3 from the first list and 2 from the second gives 5.
                foreach (object[] result1 in list1)
                {
                    if (Convert.ToInt32(result1[0]) == i)
                    {
                        day = day + Convert.ToDecimal(result1[1]);
                    }
                }
                // The second list keeps its value in column 2, not column 1.
                foreach (object[] result2 in list2)
                {
                    if (Convert.ToInt32(result2[0]) == i)
                    {
                        day = day + Convert.ToDecimal(result2[2]);
                    }
                }
                l_list.Add(day);
            }
            return l_list;
        }

        /// <summary>
        /// Calls GetMemberOfManOrWoman1 with the flag true; GetMemberOfWoman below calls the same
        /// query with false. Rows hold the day in column 0 and the value in column 2.
        /// </summary>
        public override IList<decimal> GetMemberOfMan()
        {
            IList list = achievementMonthReportControl.GetMemberOfManOrWoman1(StartDate, EndDate, EmployeeCode, true, ShopCode);
            IList<decimal> l_list = new List<decimal>();
            for (int i = 1; i <= 31; ++i)
            {
                decimal day = 0;
                if (list != null)
                {
                    foreach (object[] result in list)
                    {
                        if (Convert.ToInt32(result[0]) == i)
                        {
                            day = day + Convert.ToDecimal(result[2]);
                        }
                    }
                }
                l_list.Add(day);
            }
            return l_list;
        }

        /// <summary>
        /// GetPointOrTurn with true yields this series, and with false it yields the GetTurn
        /// series. Both read the day from column 0 and the value from column 2.
        /// </summary>
        public override IList<decimal> GetPoint()
        {
            IList list = achievementMonthReportControl.GetPointOrTurn(StartDate, EndDate, EmployeeCode, true, ShopCode);
            IList<decimal> l_list = new List<decimal>();
            for (int i = 1; i <= 31; ++i)
            {
                decimal day = 0;
                if (list != null)
                {
                    foreach (object[] result in list)
                    {
                        if (Convert.ToInt32(result[0]) == i)
                        {
                            day = day + Convert.ToDecimal(result[2]);
                        }
                    }
                }
                l_list.Add(day);
            }
            return l_list;
        }

        /// <summary>
        /// The same query and columns as GetPoint, with the flag set to false.
        /// </summary>
        public override IList<decimal> GetTurn()
        {
            IList list = achievementMonthReportControl.GetPointOrTurn(StartDate, EndDate, EmployeeCode, false, ShopCode);
            IList<decimal> l_list = new List<decimal>();
            for (int i = 1; i <= 31; ++i)
            {
                decimal day = 0;
                if (list != null)
                {
                    foreach (object[] result in list)
                    {
                        if (Convert.ToInt32(result[0]) == i)
                        {
                            day = day + Convert.ToDecimal(result[2]);
                        }
                    }
                }
                l_list.Add(day);
            }
            return l_list;
        }

        /// <summary>
        /// Amount per day for one consumption type, passed straight to GetMemberAchievement. Rows
        /// hold the amount in column 0 and the day in column 1. The parameterless overloads further
        /// down call this method with fixed type strings.
        /// </summary>
        public override IList<decimal> MemberAchievement(string ConsumptionType)
        {
            IList list = achievementMonthReportControl.GetMemberAchievement(StartDate, EndDate, EmployeeCode, ShopCode, ConsumptionType);
            IList<decimal> l_list = new List<decimal>();
            for (int i = 1; i <= 31; ++i)
            {
                decimal day = 0;
                if (list != null)
                {
                    foreach (object[] result in list)
                    {
                        if (Convert.ToInt32(result[1]) == i)
                        {
                            day = day + Convert.ToDecimal(result[0]);
                        }
                    }
                }
                l_list.Add(day);
            }
            return l_list;
        }

        /// <summary>
        /// Count per day for one consumption type. Here the day is in column 0 and the count in
        /// column 1, the reverse of MemberAchievement.
        /// </summary>
        public override IList<decimal> MemberAchievementCount(string ConsumptionType)
        {
            IList list = achievementMonthReportControl.GetMemberAchievementCount(StartDate, EndDate, EmployeeCode, ShopCode, ConsumptionType);
            IList<decimal> l_list = new List<decimal>();
            for (int i = 1; i <= 31; ++i)
            {
                decimal day = 0;
                if (list != null)
                {
                    foreach (object[] result in list)
                    {
                        if (Convert.ToInt32(result[0]) == i)
                        {
                            day = day + Convert.ToDecimal(result[1]);
                        }
                    }
                }
                l_list.Add(day);
            }
            return l_list;
        }

        /// <summary>
        /// Goods amount per day, filtered by payment type name and by the isBox flag. Rows hold the
        /// amount in column 0 and the day in column 1.
        /// </summary>
        public override IList<decimal> GoodsAchievement(string PayTypeName,bool isBox)
        {
            IList list = achievementMonthReportControl.GetGoodsAchievement(StartDate, EndDate, EmployeeCode, ShopCode, PayTypeName, isBox);
            IList<decimal> l_list = new List<decimal>();
            for (int i = 1; i <= 31; ++i)
            {
                decimal day = 0;
                if (list != null)
                {
                    foreach (object[] result in list)
                    {
                        if (Convert.ToInt32(result[1]) == i)
                        {
                            day = day + Convert.ToDecimal(result[0]);
                        }
                    }
                }
                l_list.Add(day);
            }
            return l_list;
        }

        /// <summary>
        /// Goods count per day for boxes or non-boxes, as isbox selects. Rows hold the day in
        /// column 0 and the count in column 1.
        /// </summary>
        public override IList<decimal> GoodsCount(bool isbox)
        {
            IList list = achievementMonthReportControl.GetGoodsCount(StartDate, EndDate, EmployeeCode, ShopCode, isbox);
            IList<decimal> l_list = new List<decimal>();
            for (int i = 1; i <= 31; ++i)
            {
                decimal day = 0;
                if (list != null)
                {
                    foreach (object[] result in list)
                    {
                        if (Convert.ToInt32(result[0]) == i)
                        {
                            day = day + Convert.ToDecimal(result[1]);
                        }
                    }
                }
                l_list.Add(day);
            }
            return l_list;
        }

        /// <summary>
        /// Amount per day for one series and one payment type. Rows hold the amount in column 0 and
        /// the day in column 1.
        /// </summary>
        public override IList<decimal> UnitSeriesAchievement(string PayTypeName, string SeriesCode)
        {
            IList list = achievementMonthReportControl.GetUnitSeriesAchievement(StartDate, EndDate, EmployeeCode, ShopCode, PayTypeName, SeriesCode);
            IList<decimal> l_list = new List<decimal>();
            for (int i = 1; i <= 31; ++i)
            {
                decimal day = 0;
                if (list != null)
                {
                    foreach (object[] result in list)
                    {
                        if (Convert.ToInt32(result[1]) == i)
                        {
                            day = day + Convert.ToDecimal(result[0]);
                        }
                    }
                }
                l_list.Add(day);
            }
            return l_list;
        }

        /// <summary>
        /// Count per day for one series. Rows hold the day in column 0 and the count in column 1.
        /// </summary>
        public override IList<decimal> UnitSeriesCount(string SeriesCode)
        {
            IList list = achievementMonthReportControl.GetUnitSeriesCount(StartDate, EndDate, EmployeeCode, ShopCode, SeriesCode);
            IList<decimal> l_list = new List<decimal>();
            for (int i = 1; i <= 31; ++i)
            {
                decimal day = 0;
                if (list != null)
                {
                    foreach (object[] result in list)
                    {
                        if (Convert.ToInt32(result[0]) == i)
                        {
                            day = day + Convert.ToDecimal(result[1]);
                        }
                    }
                }
                l_list.Add(day);
            }
            return l_list;
        }

        /// <summary>
        /// Calls GetPointOfManOrWoman1 with the flag true; GetPointOfWoman passes false. Rows hold
        /// the day in column 0 and the value in column 2.
        /// </summary>
        public override IList<decimal> GetPointOfMan()
        {
            IList list = achievementMonthReportControl.GetPointOfManOrWoman1(StartDate, EndDate, EmployeeCode, true, ShopCode);
            IList<decimal> l_list = new List<decimal>();
            for (int i = 1; i <= 31; ++i)
            {
                decimal day = 0;
                if (list != null)
                {
                    foreach (object[] result in list)
                    {
                        if (Convert.ToInt32(result[0]) == i)
                        {
                            day = day + Convert.ToDecimal(result[2]);
                        }
                    }
                }
                l_list.Add(day);
            }
            return l_list;
        }

        /// <summary>
        /// The same query and columns as GetPointOfMan, with the flag set to false.
        /// </summary>
        public override IList<decimal> GetPointOfWoman()
        {
            IList list = achievementMonthReportControl.GetPointOfManOrWoman1(StartDate, EndDate, EmployeeCode, false, ShopCode);
            IList<decimal> l_list = new List<decimal>();
            for (int i = 1; i <= 31; ++i)
            {
                decimal day = 0;
                if (list != null)
                {
                    foreach (object[] result in list)
                    {
                        if (Convert.ToInt32(result[0]) == i)
                        {
                            day = day + Convert.ToDecimal(result[2]);
                        }
                    }
                }
                l_list.Add(day);
            }
            return l_list;
        }

        /// <summary>
        /// This query takes SeriesCode first, ahead of the dates. Rows hold the day in column 0 and
        /// the value in column 2.
        /// </summary>
        public override IList<decimal> GetPersionCountOfSeries(string SeriesCode)
        {
            IList list = achievementMonthReportControl.GetPersionCountOfSeries1(SeriesCode, StartDate, EndDate, EmployeeCode, ShopCode);
            IList<decimal> l_list = new List<decimal>();
            for (int i = 1; i <= 31; ++i)
            {
                decimal day = 0;
                if (list != null)
                {
                    foreach (object[] result in list)
                    {
                        if (Convert.ToInt32(result[0]) == i)
                        {
                            day = day + Convert.ToDecimal(result[2]);
                        }
                    }
                }
                l_list.Add(day);
            }
            return l_list;
        }

        /// <summary>
        /// Series amount per day, again with SeriesCode first in the call. Rows hold the day in
        /// column 0 and the value in column 1.
        /// </summary>
        public override IList<decimal> GetAchievementOfSeries(string SeriesCode)
        {
            IList list = achievementMonthReportControl.GetAchievementOfSeries1(SeriesCode, StartDate, EndDate, EmployeeCode, ShopCode);
            IList<decimal> l_list = new List<decimal>();
            for (int i = 1; i <= 31; ++i)
            {
                decimal day = 0;
                if (list != null)
                {
                    foreach (object[] result in list)
                    {
                        if (Convert.ToInt32(result[0]) == i)
                        {
                            day = day + Convert.ToDecimal(result[1]);
                        }
                    }
                }
                l_list.Add(day);
            }
            return l_list;
        }

        /// <summary>
        /// Service amount per day for the sex that Sex selects. Rows hold the amount in column 0
        /// and the day in column 1. The customer-value series below call this with true and with
        /// false.
        /// </summary>
        public override IList<decimal> ServiceAchievementManOrWoman(bool Sex)
        {
            IList list = achievementMonthReportControl.GetServiceAchievementManOrWoman(StartDate, EndDate, EmployeeCode, ShopCode, Sex);
            IList<decimal> l_list = new List<decimal>();
            for (int i = 1; i <= 31; ++i)
            {
                decimal day = 0;
                if (list != null)
                {
                    foreach (object[] result in list)
                    {
                        if (Convert.ToInt32(result[1]) == i)
                        {
                            day = day + Convert.ToDecimal(result[0]);
                        }
                    }
                }
                l_list.Add(day);
            }
            return l_list;
        }

        /// <summary>
        /// Goods amount per day for one payment type and one sex. Rows hold the amount in column 0
        /// and the day in column 1.
        /// </summary>
        public override IList<decimal> GoodsAchievementManOrWoman(string PayTypeName, bool Sex)
        {
            IList list = achievementMonthReportControl.GetGoodsAchievementManOrWoman(StartDate, EndDate, EmployeeCode, ShopCode, PayTypeName , Sex);
            IList<decimal> l_list = new List<decimal>();
            for (int i = 1; i <= 31; ++i)
            {
                decimal day = 0;
                if (list != null)
                {
                    foreach (object[] result in list)
                    {
                        if (Convert.ToInt32(result[1]) == i)
                        {
                            day = day + Convert.ToDecimal(result[0]);
                        }
                    }
                }
                l_list.Add(day);
            }
            return l_list;
        }

        /// <summary>
        /// Rows from GetAllMembersTimesUnit hold the day in column 0 and the value in column 1.
        /// </summary>
        public override IList<decimal> AllMembersTimesUnit()
        {
            IList list = achievementMonthReportControl.GetAllMembersTimesUnit(StartDate, EndDate, EmployeeCode, ShopCode);
            IList<decimal> l_list = new List<decimal>();
            for (int i = 1; i <= 31; ++i)
            {
                decimal day = 0;
                if (list != null)
                {
                    foreach (object[] result in list)
                    {
                        if (Convert.ToInt32(result[0]) == i)
                        {
                            day = day + Convert.ToDecimal(result[1]);
                        }
                    }
                }
                l_list.Add(day);
            }
            return l_list;
        }

        #region  创建单据汇总信息

        /// <summary>
        /// 开单额
        /// </summary>
        public override IList<decimal> GetSalesOfCard()
        {
            // Rows from GetSalesOfCard1 hold the day in column 0 and the amount in column 1.
            IList list = achievementMonthReportControl.GetSalesOfCard1(StartDate, EndDate, EmployeeCode, ShopCode);
            IList<decimal> l_list = new List<decimal>();
            for (int i = 1; i <= 31; ++i)
            {
                decimal day = 0;               
                    foreach (object[] result in list)
                    {
                        if (Convert.ToInt32(result[0]) == i)
                        {
                            day = day + Convert.ToDecimal(result[1]);
                        }
                    }                
                l_list.Add(day);
            }
            return l_list;
        }

        /// <summary>
        /// 开单数量
        /// </summary>
        public override IList<decimal> GetCountOfCard()
        {
            // Rows from GetCountOfCard1 hold the day in column 0 and the count in column 1; a null
            // result gives 31 zeros.
            IList list = achievementMonthReportControl.GetCountOfCard1(StartDate, EndDate, EmployeeCode, ShopCode);
            IList<decimal> l_list = new List<decimal>();
            for (int i = 1; i <= 31; ++i)
            {
                decimal day = 0;
                if (list != null)
                {
                    foreach (object[] result in list)
                    {
                        if (Convert.ToInt32(result[0]) == i)
                        {
                            day = day + Convert.ToDecimal(result[1]);
                        }
                    }
                }
                l_list.Add(day);
            }
            return l_list;
        }

        /// <summary>
        /// 开货额
        /// </summary>
        public override IList<decimal> GetSelesOfGoods()
        {
            // Rows from GetSelesOfGoods1 hold the day in column 0 and the amount in column 1.
            IList list = achievementMonthReportControl.GetSelesOfGoods1(StartDate, EndDate, EmployeeCode, ShopCode);
            IList<decimal> l_list = new List<decimal>();
            for (int i = 1; i <= 31; ++i)
            {
                decimal day = 0;
                if (list != null)
                {
                    foreach (object[] result in list)
                    {
                        if (Convert.ToInt32(result[0]) == i)
                        {
                            day = day + Convert.ToDecimal(result[1]);
                        }
                    }
                }
                l_list.Add(day);
            }
            return l_list;
        }

        /// <summary>
        /// 开货数量
        /// </summary>
        public override IList<decimal> GetCountOfGoods()
        {
            // Rows from GetCountOfGoods1 hold the day in column 0 and the count in column 1.
            IList list = achievementMonthReportControl.GetCountOfGoods1(StartDate, EndDate, EmployeeCode, ShopCode);
            IList<decimal> l_list = new List<decimal>();
            for (int i = 1; i <= 31; ++i)
            {
                decimal day = 0;
                if (list != null)
                {
                    foreach (object[] result in list)
                    {
                        if (Convert.ToInt32(result[0]) == i)
                        {
                            day = day + Convert.ToDecimal(result[1]);
                        }
                    }
                }
                l_list.Add(day);
            }
            return l_list;
        }

        /// <summary>
        /// 开卡数量
        /// </summary>
        public override IList<decimal> GetOpenCardMemberCount()
        {
            // Rows from GetOpenCardMemberCount1 hold the day in column 0 and the count in column
            // 1.
            IList list = achievementMonthReportControl.GetOpenCardMemberCount1(StartDate, EndDate, EmployeeCode, ShopCode);
            IList<decimal> l_list = new List<decimal>();
            for (int i = 1; i <= 31; ++i)
            {
                decimal day = 0;
                if (list != null)
                {
                    foreach (object[] result in list)
                    {
                        if (Convert.ToInt32(result[0]) == i)
                        {
                            day = day + Convert.ToDecimal(result[1]);
                        }
                    }
                }
                l_list.Add(day);
            }
            return l_list;
        }

        /// <summary>
        /// 买货人次
        /// </summary>
        public override IList<decimal> GetMemberCountBuyGoods()
        {
            // Rows from GetMemberCountBuyGoods1 hold the day in column 0 and the count in column
            // 1.
            IList list = achievementMonthReportControl.GetMemberCountBuyGoods1(StartDate, EndDate, EmployeeCode, ShopCode);
            IList<decimal> l_list = new List<decimal>();
            for (int i = 1; i <= 31; ++i)
            {
                decimal day = 0;
                if (list != null)
                {
                    foreach (object[] result in list)
                    {
                        if (Convert.ToInt32(result[0]) == i)
                        {
                            day = day + Convert.ToDecimal(result[1]);
                        }
                    }
                }
                l_list.Add(day);
            }
            return l_list;
        }

        /// <summary>
        /// 美容到店人次
        /// </summary>
        public override IList<decimal> GetAllMemberCount()
        {           
            // The same two-source sum as GetAllMembers, but the first source is
            // GetAllMembersCount1 rather than the unit query. The times-card rows and their column
            // 2 value are the same ones GetAllMembers adds.
            IList list1 = achievementMonthReportControl.GetAllMembersCount1(StartDate, EndDate, EmployeeCode, ShopCode);
            IList list2 = achievementMonthReportControl.GetAllMembersTimesCardService1(StartDate, EndDate, EmployeeCode, ShopCode);

            IList<decimal> l_list = new List<decimal>();
            for (int i = 1; i <= 31; ++i)
            {
                decimal day = 0;
                foreach (object[] result1 in list1)
                {
                    if (Convert.ToInt32(result1[0]) == i)
                    {
                        day = day + Convert.ToDecimal(result1[1]);
                    }
                }
                foreach (object[] result2 in list2)
                {
                    if (Convert.ToInt32(result2[0]) == i)
                    {
                        day = day + Convert.ToDecimal(result2[2]);
                    }
                }
                l_list.Add(day);
            }
            return l_list;
        }       

        /// <summary>
        /// 技师到店人次
        /// </summary>
        public override IList<decimal> GetAllServiceEmployeeCount()
        {
            // Rows from GetAllServiceEmplopyeeCount hold the day in column 0 and the value in
            // column 2.
            IList list = achievementMonthReportControl.GetAllServiceEmplopyeeCount(StartDate, EndDate, EmployeeCode, ShopCode);
            IList<decimal> l_list = new List<decimal>();
            for (int i = 1; i <= 31; ++i)
            {
                decimal day = 0;
                if (list != null)
                {
                    foreach (object[] result in list)
                    {
                        if (Convert.ToInt32(result[0]) == i)
                        {
                            day = day + Convert.ToDecimal(result[2]);
                        }
                    }
                }
                l_list.Add(day);
            }
            return l_list;
        }

        #endregion 

        #region 新报表项

        // The figures below were added to the report after this class: each is one of the figures
        // above under another name, or a sum of them; the gift-card ("Send") figures stay 0.

        public override IList<decimal> GetMemberOfWoman()
        {
            // The false argument selects women. Row layout: [0] day, [2] count.
            return PerDay(achievementMonthReportControl.GetMemberOfManOrWoman1(StartDate, EndDate, EmployeeCode, false, ShopCode), 0, 2);
        }

        /// <summary>
        /// 会员消费：member cards opened and topped up; 办理会员卡附加卡：top-ups.
        /// </summary>
        public override IList<decimal> MemberAchievement()
        {
            // Runs two queries and adds them day by day. Day 3 with 200 from 办会员卡 and 50 from 充值
            // gives 250 at index 2.
            return Add(MemberAchievement("办会员卡"), MemberAchievement("充值"));
        }

        public override IList<decimal> MemberAchievementCount()
        {
            // The counts for the same two consumption types, added per day.
            return Add(MemberAchievementCount("办会员卡"), MemberAchievementCount("充值"));
        }

        public override IList<decimal> AddCardAchievement()
        {
            // The 充值 part of MemberAchievement() on its own.
            return MemberAchievement("充值");
        }

        public override IList<decimal> AddCardCount()
        {
            // The 充值 part of MemberAchievementCount() on its own.
            return MemberAchievementCount("充值");
        }

        /// <summary>
        /// 计次卡：times cards sold.
        /// </summary>
        public override IList<decimal> GetTimesCard()
        {
            // A single consumption type, with no summing.
            return MemberAchievement("办次卡");
        }

        /// <summary>
        /// 商品销售合计：goods and goods boxes paid by cash, bank card or deposit; GoodsCount() the
        /// tickets of both; GoodsAchievementManOrWoman() 产品销售: goods that are not boxes.
        /// </summary>
        public override IList<decimal> GoodsAchievement()
        {
            // Adds the non-box and box goods amounts under payment type 现金, day by day.
            return Add(GoodsAchievement("现金", false), GoodsAchievement("现金", true));
        }

        public override IList<decimal> GoodsCount()
        {
            // Adds the counts for both isbox values.
            return Add(GoodsCount(false), GoodsCount(true));
        }

        public override IList<decimal> GoodsAchievementManOrWoman()
        {
            // Only the non-box 现金 half of GoodsAchievement().
            return GoodsAchievement("现金", false);
        }

        /// <summary>
        /// 会员卡牌：goods (boxes) paid by member card, and the number of those tickets.
        /// </summary>
        public override IList<decimal> GetGoodsCardAchievement()
        {
            // Goods amount for payment type 会员卡, non-box only.
            return GoodsAchievement("会员卡", false);
        }

        public override IList<decimal> GetBoxCardAchievement()
        {
            // Goods amount for payment type 会员卡, boxes only.
            return GoodsAchievement("会员卡", true);
        }

        // This report keeps no gift-card figure: its queries' rows can't tell a gift card.
        public override IList<decimal> GetGoodsSendCardAchievement()
        {
            // new decimal[31] holds 31 zeros and is copied into a fresh list, so each call returns
            // its own list.
            return new List<decimal>(new decimal[31]);
        }

        public override IList<decimal> GetBoxSendCardAchievement()
        {
            return new List<decimal>(new decimal[31]);
        }

        public override IList<decimal> GetSendServiceAchievement()
        {
            return new List<decimal>(new decimal[31]);
        }

        public override IList<decimal> GetSendCardAchievement()
        {
            return new List<decimal>(new decimal[31]);
        }

        /// <summary>
        /// 单客消费：goods (cash, bank card, deposit) and services of men, of women; 客单价 both.
        /// </summary>
        public override IList<decimal> GetSingleCustomerValue()
        {
            // Men's services plus men's 现金 goods per day. For example, 100 of service and 50 of
            // goods on day 5 give 150 at index 4.
            return Add(ServiceAchievementManOrWoman(true), GoodsAchievementManOrWoman("现金", true));
        }

        public override IList<decimal> GetWomanSingleCustomerValue()
        {
            // The same sum for women, passing false to both queries.
            return Add(ServiceAchievementManOrWoman(false), GoodsAchievementManOrWoman("现金", false));
        }

        public override IList<decimal> GetCustomerValue()
        {
            // Runs both sex series again, four queries in total. With the day-5 example above and
            // women's 80 plus 20, index 4 holds 250.
            return Add(GetSingleCustomerValue(), GetWomanSingleCustomerValue());
        }

        /// <summary>
        /// 单品系列：the series paid by cash, bank card or deposit; by member card; no gift-card part.
        /// </summary>
        public override IList<decimal> UnitSeriesAchievement(string SeriesCode)
        {
            // The one-argument overload returns the 现金 series through the two-argument query.
            return UnitSeriesAchievement("现金", SeriesCode);
        }

        public override IList<decimal> UnitSeriesAchievement1(string SeriesCode)
        {
            // The same series under payment type 会员卡.
            return UnitSeriesAchievement("会员卡", SeriesCode);
        }

        public override IList<decimal> UnitSeriesAchievement2(string SeriesCode)
        {
            // Always returns 31 zeros.
            return new List<decimal>(new decimal[31]);
        }

        public override IList<decimal> GetTest()
        {
            // Always returns 31 zeros.
            return new List<decimal>(new decimal[31]);
        }

        /// <summary>
        /// 31 day values: the value column of the rows whose day column is that day, summed.
        /// </summary>
        private static IList<decimal> PerDay(IList list, int dayColumn, int valueColumn)
        {
            // days[d - 1] holds day d. Only GetMemberOfWoman uses this helper.
            decimal[] days = new decimal[31];
            foreach (object[] result in list)
            {
                int day = Convert.ToInt32(result[dayColumn]);
                // Day numbers outside 1 to 31 are dropped rather than raising an error, so a row
                // for day 0 or day 32 adds nothing.
                if (day >= 1 && day <= 31)
                {
                    // Rows for the same day are summed: values 4 and 6 on day 7 put 10 at index 6.
                    days[day - 1] += Convert.ToDecimal(result[valueColumn]);
                }
            }
            return new List<decimal>(days);
        }

        /// <summary>
        /// Entry-wise sum whose length is taken from first. Every caller here passes two 31-entry
        /// lists from the day folds.
        /// </summary>
        private static IList<decimal> Add(IList<decimal> first, IList<decimal> second)
        {
            IList<decimal> sum = new List<decimal>();
            for (int i = 0; i < first.Count; ++i)
            {
                // For example, [1, 2, ...] plus [3, 4, ...] gives [4, 6, ...].
                sum.Add(first[i] + second[i]);
            }
            return sum;
        }

        #endregion
    }
}
