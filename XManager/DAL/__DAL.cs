using System;
using System.Collections.Generic;
using System.Data.SqlTypes;
using System.Linq;
using XManager.Model;

namespace XManager.DAL
{
    /// <summary>
    /// 日结：today's figures of the local shop (RunTimeData.Instance.LocalShop) for the day-end
    /// pushes. Only valid tickets count (neither cancelled nor a cancellation); sales lines are
    /// dated by ConsumptionDate, times-card services by ServiceTime, commissions by AddDate.
    /// </summary>
    public class 日结DAL : DALBase
    {
        private const string ValidService = " and s.TicketNum not like '%-' and not exists (from MemberTimesCardServiceMatter x where x.TicketNum = concat(s.TicketNum, '-'))";

        private static object[] Args(params object[] more)
        {
            return new object[] { "today", DateTime.Today, "tomorrow", DateTime.Today.AddDays(1), "shop", RunTimeData.Instance.LocalShop.ShopCode }.Concat(more).ToArray();
        }

        private static string During(string column, string alias)
        {
            return string.Format("{0} >= :today and {0} < :tomorrow and {1}.ShopCode = :shop", column, alias);
        }

        /// <summary>
        /// 今日考勤异常：today's attendance rows lacking a clock-in or clock-out, by employee (员工编号,
        /// 员工姓名, 手机号, 上班时间, 下班时间 as yyyy-MM-dd HH:mm:ss, a missing time given as
        /// SqlDateTime.MinValue, 签到状态).
        /// </summary>
        public IList<IDictionary<string, object>> Get今日员工考勤List()
        {
            IList<Attendance> rows = Query<Attendance>("from Attendance a where " + During("a.AttendanceDate", "a")
                + " and (a.OnDutyTime is null or a.OffDutyTime is null) order by a.EmployeeCode, a.Id", Args());
            IList<EmployeeInfo> employees = Query<EmployeeInfo>("from EmployeeInfo e where e.ShopCode = :shop order by e.Id", "shop", RunTimeData.Instance.LocalShop.ShopCode);
            Func<DateTime?, string> time = t => (t ?? SqlDateTime.MinValue.Value).ToString("yyyy-MM-dd HH:mm:ss");
            return rows.Select(a =>
            {
                EmployeeInfo e = employees.FirstOrDefault(x => x.EmployeeNum == a.EmployeeCode);
                return (IDictionary<string, object>)new Dictionary<string, object>
                {
                    { "员工编号", a.EmployeeCode }, { "员工姓名", e == null ? a.EmployeeName ?? "" : e.Name }, { "手机号", e == null ? "" : e.Phone ?? "" },
                    { "上班时间", time(a.OnDutyTime) }, { "下班时间", time(a.OffDutyTime) }, { "签到状态", a.State ?? "" },
                };
            }).ToList();
        }

        /// <summary>
        /// 今日到店客数：today's tickets, sales tickets and times-card service tickets.
        /// </summary>
        public int Get今日到店客数List()
        {
            long sales = Query<long>("select count(distinct c.ConsumptionCode) from ConsumptionInformation c where " + During("c.ConsumptionDate", "c") + ConsumptionInfoDAL.ValidLine, Args())[0];
            long services = Query<long>("select count(distinct s.TicketNum) from MemberTimesCardServiceMatter s where " + During("s.ServiceTime", "s") + ValidService, Args())[0];
            return (int)(sales + services);
        }

        /// <summary>
        /// 今日次卡耗卡：the value (UnitSales) of today's times-card services.
        /// </summary>
        public double Get今日次卡耗卡List()
        {
            object sum = Query<object>("select sum(s.UnitSales) from MemberTimesCardServiceMatter s where " + During("s.ServiceTime", "s") + ValidService, Args())[0];
            return sum == null ? 0 : Convert.ToDouble(sum);
        }

        /// <summary>
        /// 员工个人业绩汇总：the employee's performance (CalculateMoney of their commission rows) today,
        /// one row per 消费类型 (消费类型, 业绩汇总, 员工编号, 员工姓名, 手机号).
        /// </summary>
        public IList<IDictionary<string, object>> Get员工个人业绩汇总List(string employeeCode)
        {
            IList<object[]> sums = Query<object[]>("select r.ConsumptionType, sum(r.CalculateMoney) from ConsumptionRoyalty r where " + During("r.AddDate", "r") + " and r.EmployeeCode = :emp"
                + ConsumptionInfoDAL.Valid("r", "ConsumptionRoyalty") + " group by r.ConsumptionType order by r.ConsumptionType", Args("emp", employeeCode));
            EmployeeInfo e = QueryFirst<EmployeeInfo>("from EmployeeInfo e where e.EmployeeNum = :emp and e.ShopCode = :shop order by e.Id", "emp", employeeCode, "shop", RunTimeData.Instance.LocalShop.ShopCode);
            return sums.Select(s => (IDictionary<string, object>)new Dictionary<string, object>
            {
                { "消费类型", s[0] ?? "" }, { "业绩汇总", Convert.ToDecimal(s[1] ?? 0m) }, { "员工编号", employeeCode }, { "员工姓名", e == null ? "" : e.Name }, { "手机号", e == null ? "" : e.Phone ?? "" },
            }).ToList();
        }
    }
}
