/*
 * Reads an employee's target plan for a day and works out the numbers tracked against it, from
 * reservations, from service lines with commission rows, from consumption tickets and from
 * arrearages. Each query is built by joining shared fragments: Reserved and Served hold the
 * shop-and-period part, and Credited and Operated hold an employee subquery that is placed right
 * after a ticket-code column. Counts per employee go through PerEmployee, counts for one employee
 * through Count, and ticket lists through Consumptions and Arrearages. All of them bind :start and
 * :end as a half-open range that covers whole days or a whole month.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using XManager.Model;

namespace XManager.DAL
{
    /// <summary>
    /// 员工目标计划数据访问，及跟踪目标的当日/当月数字：reservations (ReservationState "0"
    /// cancelled, "2" arrived), the services and sales credited to the employee (tbConsumptionRoyalty)
    /// or made by them (OperatorCode, "PO"), arrearages and repayments (还欠款, credited by 业绩补扣).
    /// </summary>
    public class TargetPlanEmployeeMsgDAL : DALBase
    {
        /// <summary>
        /// ReservationState values that the reservation counts compare against.
        /// </summary>
        private const string Cancelled = "0";
        private const string Arrived = "2";
        /// <summary>
        /// Arrearage Kind of a repayment. Arrearages always binds it as :repay, and both the debt
        /// lists and the repayment list filter on it.
        /// </summary>
        private const string Repay = "还欠款";
        /// <summary>
        /// ConsumptionType values that count as services. Served binds them as the list :types.
        /// </summary>
        private static readonly string[] ServiceTypes = { "项目", "次卡服务" };

        /// <summary>
        /// :start is inclusive and :end exclusive. Callers append their own state, employee and
        /// group-by conditions.
        /// </summary>
        private const string Reserved = " from Reservations r where r.ShopCode = :shop and r.ReservationDate >= :start and r.ReservationDate < :end";
        // Each service line of a valid ticket, with the commission rows of that line.
        private static readonly string Served = " from ConsumptionRoyalty r, ConsumptionInformation c where r.ConsumptionCode = c.ConsumptionCode and r.ConsumptionOrder = c.ConsumptionOrder and c.ShopCode = :shop"
            + " and c.AddDate >= :start and c.AddDate < :end and c.ConsumptionType in (:types)" + ConsumptionInfoDAL.ValidLine;
        /// <summary>
        /// Appended right after a code column, so "c.ConsumptionCode" + Credited reads as "this
        /// ticket has a commission row for the employee". Neither subquery limits by shop or date;
        /// the outer query does that.
        /// </summary>
        private const string Credited = " in (select r.ConsumptionCode from ConsumptionRoyalty r where r.EmployeeCode = :emp)";
        private const string Operated = " in (select o.ConsumptionCode from ConsumptionInformation o where o.OperatorCode = :emp)";

        public TargetPlanEmployeeMsg GetTargetPlanEmployeeByCode(string EmployeeCode, DateTime CurrentTime, string shopcode)
        {
            // The plan whose PlanDate falls on CurrentTime's calendar day. When there are several,
            // the highest Id wins. Returns null when there is none.
            return QueryFirst<TargetPlanEmployeeMsg>("from TargetPlanEmployeeMsg t where t.EmployeeCode = :emp and t.ShopCode = :shop and t.PlanDate >= :start and t.PlanDate < :end order by t.Id desc",
                "emp", EmployeeCode, "shop", shopcode, "start", CurrentTime.Date, "end", CurrentTime.Date.AddDays(1));
        }

        #region 所有员工当天

        /// <summary>
        /// 各员工当天预约的客户数（不含取消的）
        /// </summary>
        public Dictionary<string, int> GetAllEmployeeRevsionCustomerNumber(string shopcode, DateTime CurrentTime)
        {
            // Counts distinct members, so a member booked twice with the same employee that day
            // counts once. Every state except cancelled counts, arrived included.
            return PerEmployee("select r.EmployeeCode, count(distinct r.MemberCode)" + Reserved + " and r.ReservationState <> :state group by r.EmployeeCode", shopcode, CurrentTime, "state", Cancelled);
        }

        /// <summary>
        /// 各员工当天预约且已到的客户数
        /// </summary>
        public Dictionary<string, int> GetAllEmployeeRevsionArriveNumber(string shopcode, DateTime CurrentTime)
        {
            return PerEmployee("select r.EmployeeCode, count(distinct r.MemberCode)" + Reserved + " and r.ReservationState = :state group by r.EmployeeCode", shopcode, CurrentTime, "state", Arrived);
        }

        /// <summary>
        /// 各员工当天服务的客户数（人次）
        /// </summary>
        public Dictionary<string, int> GetAllEmployeeServiceMemberTimes(string shopcode, DateTime CurrentTime)
        {
            // Distinct members across the joined commission rows: a member served on three lines
            // by the same employee counts once.
            return PerEmployee("select r.EmployeeCode, count(distinct c.MemberCode)" + Served + " group by r.EmployeeCode", shopcode, CurrentTime, "types", ServiceTypes);
        }

        /// <summary>
        /// 各员工当天做过的项目数
        /// </summary>
        public Dictionary<string, int> GetAllEmployeeOperationItem(string shopcode, DateTime CurrentTime)
        {
            // Counts joined rows, that is, each service line once for every commission row it has
            // for the employee.
            return PerEmployee("select r.EmployeeCode, count(c.Id)" + Served + " group by r.EmployeeCode", shopcode, CurrentTime, "types", ServiceTypes);
        }

        #endregion

        #region 单个员工

        public int GetAppointCustomerNumber(string shopcode, string employeecode, DateTime CurrentTime)
        {
            // The same conditions as the per-employee count, narrowed to one employee. Returns 0
            // when there are no rows.
            return Count("select count(distinct r.MemberCode)" + Reserved + " and r.EmployeeCode = :emp and r.ReservationState <> :state", shopcode, employeecode, CurrentTime.Date, CurrentTime.Date.AddDays(1), "state", Cancelled);
        }

        public int GetRevsionCancelNumber(string shopcode, string employeecode, DateTime CurrentTime)
        {
            // Counts cancelled reservations rather than members, so two cancelled bookings of one
            // member give 2.
            return Count("select count(r.Id)" + Reserved + " and r.EmployeeCode = :emp and r.ReservationState = :state", shopcode, employeecode, CurrentTime.Date, CurrentTime.Date.AddDays(1), "state", Cancelled);
        }

        public int GetServiceMemberTimes(string shopcode, string employeecode, DateTime CurrentTime)
        {
            return Count("select count(distinct c.MemberCode)" + Served + " and r.EmployeeCode = :emp", shopcode, employeecode, CurrentTime.Date, CurrentTime.Date.AddDays(1), "types", ServiceTypes);
        }

        /// <summary>
        /// 本月预约的客户数（不含取消的）
        /// </summary>
        public int GetMonthAppointMemberTimes(string shopcode, string employeecode, DateTime CurrentTime)
        {
            // Any time in a month becomes the first of that month at midnight. AddMonths(1) then
            // gives the exclusive end, and December rolls over into January of the next year.
            DateTime month = new DateTime(CurrentTime.Year, CurrentTime.Month, 1);
            return Count("select count(distinct r.MemberCode)" + Reserved + " and r.EmployeeCode = :emp and r.ReservationState <> :state", shopcode, employeecode, month, month.AddMonths(1), "state", Cancelled);
        }

        public IList<ConsumptionMsg> GetToDayConsumptionMsg(string shopcode, string employeecode, DateTime CurrentTime)
        {
            // Lists every line of each ticket of the day on which the employee has a commission
            // row, including lines of that ticket credited to others.
            return Consumptions(Credited, shopcode, employeecode, CurrentTime);
        }

        public IList<ConsumptionMsg> GetToDayPOConsumptionMsg(string shopcode, string employeecode, DateTime CurrentTime)
        {
            // Every line of each ticket of the day on which the employee is the operator of at
            // least one line.
            return Consumptions(Operated, shopcode, employeecode, CurrentTime);
        }

        public IList<ArrearageMsg> GetToDayArrearageMsg(string shopcode, string employeecode, DateTime CurrentTime)
        {
            // Kind is tested for null on its own because null <> :repay is not true, so rows with
            // no Kind would otherwise drop out. Each debt row becomes an ArrearageMsg with
            // TheMoney as Money.
            return Arrearages(" and (a.Kind is null or a.Kind <> :repay) and a.Ticket" + Credited, shopcode, employeecode, CurrentTime)
                .Select(a => new ArrearageMsg { Code = a.Ticket, MemberCode = a.MemberCode, MemberName = a.MemberName, Name = a.Kind, Money = a.TheMoney, AddDate = a.AddDate }).ToList();
        }

        public IList<ArrearageMsg> GetToDayPOArrearageMsg(string shopcode, string employeecode, DateTime CurrentTime)
        {
            return Arrearages(" and (a.Kind is null or a.Kind <> :repay) and a.Ticket" + Operated, shopcode, employeecode, CurrentTime)
                .Select(a => new ArrearageMsg { Code = a.Ticket, MemberCode = a.MemberCode, MemberName = a.MemberName, Name = a.Kind, Money = a.TheMoney, AddDate = a.AddDate }).ToList();
        }

        /// <summary>
        /// 今日回款：repayments credited to the employee by 业绩补扣.
        /// </summary>
        public IList<PerformanceCompensationMsg> GetToDayPerformanceCompensationMsg(string shopcode, string employeecode, DateTime CurrentTime)
        {
            // Only repayment rows of the day that have a deduction row of this employee pointing
            // back to them by ArrearageTicket.
            return Arrearages(" and a.Kind = :repay and exists (from PremiumRoyaltyDeduction d where d.ArrearageTicket = a.Ticket and d.EmployeeCode = :emp and d.TypeName = :deduction)",
                    shopcode, employeecode, CurrentTime, "deduction", "业绩补扣")
                .Select(a => new PerformanceCompensationMsg { Code = a.Ticket, MemberCode = a.MemberCode, MemberName = a.MemberName, Name = a.Kind, Money = a.TheMoney, AddDate = a.AddDate }).ToList();
        }

        #endregion

        private Dictionary<string, int> PerEmployee(string hql, string shopcode, DateTime day, string name, object value)
        {
            // Rows with no employee code are dropped before ToDictionary, which cannot take a null
            // key. The group by keeps the codes unique. Employees with no rows are missing from
            // the result rather than given 0.
            return Query<object[]>(hql, "shop", shopcode, "start", day.Date, "end", day.Date.AddDays(1), name, value)
                .Where(row => row[0] != null)
                .ToDictionary(row => (string)row[0], row => Convert.ToInt32(row[1]));
        }

        private int Count(string hql, string shopcode, string employeecode, DateTime start, DateTime end, string name, object value)
        {
            // Every query passed here is a single aggregate, so the list holds exactly one value.
            // Convert.ToInt32 narrows the count, which comes back as a long.
            return Convert.ToInt32(Query<object>(hql, "shop", shopcode, "emp", employeecode, "start", start, "end", end, name, value)[0]);
        }

        private IList<ConsumptionMsg> Consumptions(string employee, string shopcode, string employeecode, DateTime day)
        {
            // :emp is bound here for both the Credited and the Operated fragment. Each line
            // becomes a ConsumptionMsg with its Sales as Money.
            return Query<ConsumptionInformation>("from ConsumptionInformation c where c.ShopCode = :shop and c.AddDate >= :start and c.AddDate < :end and c.ConsumptionCode" + employee + " order by c.AddDate, c.Id",
                    "shop", shopcode, "start", day.Date, "end", day.Date.AddDays(1), "emp", employeecode)
                .Select(c => new ConsumptionMsg { Code = c.ConsumptionCode, MemberCode = c.MemberCode, MemberName = c.MemberName, Name = c.ConsumeGoodsName, Money = c.Sales, AddDate = c.AddDate }).ToList();
        }

        private IList<ArrearageInfo> Arrearages(string where, string shopcode, string employeecode, DateTime day, params object[] more)
        {
            // Every fragment that callers pass in uses both :emp and :repay, so both are always
            // bound. more adds extra name/value pairs, such as :deduction.
            object[] args = new object[] { "shop", shopcode, "start", day.Date, "end", day.Date.AddDays(1), "emp", employeecode, "repay", Repay }.Concat(more).ToArray();
            return Query<ArrearageInfo>("from ArrearageInfo a where a.ShopCode = :shop and a.AddDate >= :start and a.AddDate < :end" + where + " order by a.AddDate, a.Id", args);
        }
    }
}
