/*
 * Reads and rewrites daily attendance rows through HQL built on one shared half-open date range.
 * Every date-range query turns the end day into the start of the following day, so both ends count
 * as whole days. The two UpdateAttendanceCode overloads and RecomputeAttendanceData all run the
 * private Refresh inside Write, with a shop filter that may be null. They differ only in whether
 * states are set and missing rows created. DeleteEmployee reads the local shop through ShopInfoDAL
 * first and does nothing when none is found.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using NHibernate;
using XManager.Model;

namespace XManager.DAL
{
    /// <summary>
    /// 考勤数据访问：one row per employee and day.
    /// </summary>
    public class AttendanceDAL : DALBase
    {
        /// <summary>
        /// Half-open range: start is included and end excluded, so callers pass the start of the
        /// day after the last one they want.
        /// </summary>
        private const string Range = "from Attendance a where a.AttendanceDate >= :start and a.AttendanceDate < :end";
        /// <summary>
        /// Orders by date, then employee code, then Id, so rows tied on date and employee still
        /// come back in a fixed order and QueryFirst picks the same one each time.
        /// </summary>
        private const string Order = " order by a.AttendanceDate, a.EmployeeCode, a.Id";

        public IList<Attendance> LoadListByDay(DateTime date)
        {
            // The time of day is dropped: 10:30 on the 5th gives start 00:00 on the 5th and end
            // 00:00 on the 6th.
            return Query<Attendance>(Range + Order, "start", date.Date, "end", date.Date.AddDays(1));
        }

        public IList<Attendance> LoadListByDayArea(DateTime startDate, DateTime endDate, string shopCode)
        {
            // endDate is inclusive: from the 1st to the 3rd the end becomes 00:00 on the 4th, so
            // rows of the 1st, 2nd and 3rd are read.
            return Query<Attendance>(Range + " and a.ShopCode = :shop" + Order, "start", startDate.Date, "end", endDate.Date.AddDays(1), "shop", shopCode);
        }

        public IList<Attendance> LoadListByDayArea(DateTime startDate, DateTime endDate, string employeeCode, string shopCode)
        {
            return Query<Attendance>(Range + " and a.ShopCode = :shop and a.EmployeeCode = :emp" + Order,
                "start", startDate.Date, "end", endDate.Date.AddDays(1), "shop", shopCode, "emp", employeeCode);
        }

        public Attendance Load(DateTime date, string employeeCode)
        {
            return QueryFirst<Attendance>(Range + " and a.EmployeeCode = :emp" + Order, "start", date.Date, "end", date.Date.AddDays(1), "emp", employeeCode);
        }

        /// <summary>
        /// 最近一次上班的日期：DateTime.MinValue when the card never clocked on.
        /// </summary>
        public DateTime loadOnDutyDay(string attendanceCode)
        {
            // Only rows with an on-duty time count, and they are sorted newest date first, so the
            // first row is the latest clock-on.
            Attendance last = QueryFirst<Attendance>("from Attendance a where a.AttendanceCode = :code and a.OnDutyTime is not null order by a.AttendanceDate desc", "code", attendanceCode);
            return last == null ? DateTime.MinValue : last.AttendanceDate;
        }

        /// <summary>
        /// 该员工在该日期所在月份是否有考勤数据
        /// </summary>
        public bool ExistsDataOnOneEmployee(DateTime date, string EmployeeCode, string shopcode)
        {
            // Takes the first day of the date's month: the 17th becomes the 1st, and the range
            // ends at the 1st of the next month.
            DateTime month = new DateTime(date.Year, date.Month, 1);
            return QueryFirst<Attendance>(Range + " and a.ShopCode = :shop and a.EmployeeCode = :emp", "start", month, "end", month.AddMonths(1), "shop", shopcode, "emp", EmployeeCode) != null;
        }

        public IList ExistsDataOnOneEmployeeList(DateTime startDate, DateTime endDate, string shopcode, string employeecode)
        {
            // employeecode is passed before shopcode, the reverse of this method's own parameter
            // order.
            return (IList)LoadListByDayArea(startDate, endDate, employeecode, shopcode);
        }

        public void UpdateAttendanceCode(DateTime startDate, DateTime enddate)
        {
            // A null shop makes the ':shop is null' test in Refresh true, so rows and employees of
            // every shop are refreshed.
            Write(session => Refresh(session, startDate, enddate, null, false));
        }

        public void UpdateAttendanceCode(DateTime startDate, DateTime enddate, string shopCode)
        {
            Write(session => Refresh(session, startDate, enddate, shopCode, false));
        }

        /// <summary>
        /// 重新计算：every working employee of the shop gets a row for each day of the range; each
        /// row takes the employee's current name and card number, and State 出勤 / 缺勤.
        /// </summary>
        public void RecomputeAttendanceData(DateTime startDate, DateTime endDate, string shopcode)
        {
            Write(session => Refresh(session, startDate, endDate, shopcode, true));
        }

        /// <summary>
        /// 删除从中心到店的员工：marks deleted the employees of other shops than the local one.
        /// </summary>
        public void DeleteEmployee()
        {
            ShopInfo local = new ShopInfoDAL().Load();
            if (local != null)
            {
                // Only DeleteState is set; the rows stay in the table.
                Execute("update EmployeeInfo set DeleteState = true where ShopCode <> :shop", "shop", local.ShopCode);
            }
        }

        private static void Refresh(ISession session, DateTime startDate, DateTime endDate, string shopCode, bool recompute)
        {
            // The shop is bound with an explicit string type so that a null value can still be
            // bound for the 'is null' test.
            IList<Attendance> rows = session.CreateQuery(Range + " and (:shop is null or a.ShopCode = :shop)" + Order)
                .SetParameter("start", startDate.Date).SetParameter("end", endDate.Date.AddDays(1)).SetParameter("shop", shopCode, NHibernateUtil.String)
                .List<Attendance>();
            IList<EmployeeInfo> employees = session.CreateQuery("from EmployeeInfo e where e.DeleteState = false and (:shop is null or e.ShopCode = :shop) order by e.EmployeeNum, e.Id")
                .SetParameter("shop", shopCode, NHibernateUtil.String).List<EmployeeInfo>();
            foreach (Attendance row in rows)
            {
                // The match needs both employee number and shop. A row with no current, undeleted
                // employee keeps its old name and card number.
                EmployeeInfo employee = employees.FirstOrDefault(e => e.EmployeeNum == row.EmployeeCode && e.ShopCode == row.ShopCode);
                if (employee != null)
                {
                    row.EmployeeName = employee.Name;
                    row.AttendanceCode = employee.AttendanceNum;
                }
                if (recompute)
                {
                    // A row with no on-duty time becomes 缺勤 and any other becomes 出勤, overwriting
                    // its previous State.
                    row.State = row.OnDutyTime == null ? "缺勤" : "出勤";
                }
            }
            if (recompute)
            {
                // Both ends are inclusive, matching the query range. Example: three days and two
                // active employees, one of whom already has a row on the first day, give five new
                // 缺勤 rows.
                for (DateTime day = startDate.Date; day <= endDate.Date; day = day.AddDays(1))
                {
                    // Separated employees get no new rows, though their existing rows were still
                    // refreshed above.
                    foreach (EmployeeInfo employee in employees.Where(e => !e.IsSeparation))
                    {
                        if (!rows.Any(r => r.AttendanceDate.Date == day && r.EmployeeCode == employee.EmployeeNum && r.ShopCode == employee.ShopCode))
                        {
                            session.Save(new Attendance { AttendanceDate = day, EmployeeCode = employee.EmployeeNum, EmployeeName = employee.Name, AttendanceCode = employee.AttendanceNum, ShopCode = employee.ShopCode, State = "缺勤" });
                        }
                    }
                }
            }
        }
    }
}
