/*
 * Reads and writes appointment data with HQL built from shared fragments: slot rows of
 * Reservations grouped by ReservationsNum, the TimePeriod slots, the NewReservations rows and
 * their heads, staff and attendance. Queries over an employee's working day pass their arguments
 * through Day, which turns a date, an opening time and the across-midnight flag into a from/to
 * window. Statistics count distinct ReservationsNum values, so a booking of several slots counts
 * once. ResetRoly replaces bookings and their reminders in a single TryWrite call, deleting before
 * saving.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using NHibernate;
using XManager.Common;
using XManager.Model;

namespace XManager.DAL
{
    /// <summary>
    /// 预约数据访问：a booking is the Reservations rows (one per time slot) sharing a
    /// ReservationsNum; state 0 取消, 1 未到, 2 已到. Bookings that occupy a slot are the ones not
    /// cancelled.
    /// </summary>
    public class ReservationsDAL : DALBase
    {
        /// <summary>
        /// From ends in "where ", so a condition must follow it directly; the fragments below begin
        /// with " and" or " order by" and must come after that first condition.
        /// </summary>
        private const string From = "from Reservations r where ";
        /// <summary>
        /// Excluding state '0' keeps the 未到 ('1') and 已到 ('2') slots.
        /// </summary>
        private const string Booked = " and r.ReservationState <> '0'";
        /// <summary>
        /// Id after the time gives slots with the same ReservationDate a stable order.
        /// </summary>
        private const string ByTime = " order by r.ReservationDate, r.Id";
        /// <summary>
        /// Callers bind :day to date.Date, so only the calendar date is compared.
        /// </summary>
        private const string OnDay = "r.TheDate = :day";
        /// <summary>
        /// The window is half-open: from is included, to is not. Day puts the from/to pair first in
        /// the argument list.
        /// </summary>
        private const string InDay = "r.ReservationDate >= :from and r.ReservationDate < :to";
        /// <summary>
        /// Keeps a row only when its time equals the earliest non-cancelled slot of its own
        /// booking. A booking holding 10:00 and 10:30 therefore appears only for 10:00. Rows that
        /// tie on that earliest time all pass.
        /// </summary>
        private const string FirstSlot = " and r.ReservationDate = (select min(x.ReservationDate) from Reservations x where x.ReservationsNum = r.ReservationsNum and x.ReservationState <> '0')";

        #region 获取预约集合

        /// <summary>
        /// 员工当天的预约：the business day opens at startTime on Date and, when it crosses
        /// midnight (BlSecondDay), ends at the same time the next day; otherwise at midnight.
        /// </summary>
        public IList<Reservations> GetReservationsofEmployee(DateTime Date, string employeeNum, bool BlSecondDay, string startTime)
        {
            // Day prepends the from/to window and appends the emp pair, so every placeholder gets
            // a value.
            return Query<Reservations>(From + InDay + " and r.EmployeeCode = :emp" + Booked + ByTime, Day(Date, BlSecondDay, startTime, "emp", employeeNum));
        }

        /// <summary>
        /// employeeName is compared with EmployeeCode, so the caller must pass the code.
        /// </summary>
        public IList<Reservations> GetReservationInfo(DateTime Date, string employeeName, int timePeriodId, bool BlSecondDay, string startTime)
        {
            return Query<Reservations>(From + InDay + " and r.EmployeeCode = :emp and r.TimePeriodId = :tp" + Booked + ByTime,
                Day(Date, BlSecondDay, startTime, "emp", employeeName, "tp", timePeriodId));
        }

        /// <summary>
        /// The bookings that begin in the slot: rows of the slot that are their booking's first.
        /// </summary>
        public IList<Reservations> GetReservationInfoFirstTime(DateTime Date, string employeeName, int timePeriodId, bool BlSecondDay, string startTime)
        {
            // With the tp filter, a booking that started in an earlier slot and runs into this one
            // is left out.
            return Query<Reservations>(From + InDay + " and r.EmployeeCode = :emp and r.TimePeriodId = :tp" + Booked + FirstSlot + ByTime,
                Day(Date, BlSecondDay, startTime, "emp", employeeName, "tp", timePeriodId));
        }

        /// <summary>
        /// 占用该时段的预约的全部时段：the TimePeriodArea of every slot of the bookings that hold the
        /// employee's slot on that day, in time order.
        /// </summary>
        public IList GetReservationTimeperiodarea(DateTime Date, string employeeName, int timePeriodId)
        {
            // The subquery finds the bookings holding the employee's slot on TheDate. The outer
            // query then returns every non-cancelled slot of those bookings, with no employee
            // filter. Asking for the 9:30 slot of a booking that holds 9:00 and 9:30 returns both
            // areas.
            return (IList)Query<string>("select r.TimePeriodArea " + From + "r.ReservationsNum in (select x.ReservationsNum from Reservations x where x.TheDate = :day and x.EmployeeCode = :emp and x.TimePeriodId = :tp and x.ReservationState <> '0')" + Booked + ByTime,
                "day", Date.Date, "emp", employeeName, "tp", timePeriodId);
        }

        public IList<NewReservations> GetNewReservations(DateTime date)
        {
            // Rows are matched on TheDate and shown in StartTime order.
            return Query<NewReservations>("from NewReservations n where n.TheDate = :day order by n.StartTime, n.Id", "day", date.Date);
        }

        public IList<NewReservationshead> GetNewReservationshead(DateTime date)
        {
            // Heads follow their Sort value.
            return Query<NewReservationshead>("from NewReservationshead h where h.TheDate = :day order by h.Sort, h.Id", "day", date.Date);
        }

        /// <summary>
        /// 当天新预约的ID
        /// </summary>
        public IList<int> GetReservationId(DateTime date)
        {
            // Ids are read as long and cast to int for callers.
            return Query<long>("select n.Id from NewReservations n where n.TheDate = :day order by n.Id", "day", date.Date).Select(id => (int)id).ToList();
        }

        /// <summary>
        /// 该时段被预约的时间 ("yyyy-MM-dd HH:mm")
        /// </summary>
        public IList<string> GetReservationDate(int TimePeriodId)
        {
            // distinct lists a time once even if several bookings hold it, and cancelled slots are
            // left out. Each value is formatted with the date first, then the time as "HH:mm", for
            // example "14:30".
            return Query<DateTime>("select distinct r.ReservationDate " + From + "r.TimePeriodId = :tp" + Booked + " order by r.ReservationDate", "tp", TimePeriodId)
                .Select(d => d.ToString("yyyy-MM-dd HH:mm")).ToList();
        }

        public TimePeriod GetReservationID(string TimePeriodArea)
        {
            // When several slots share the area text, the lowest Id wins.
            return QueryFirst<TimePeriod>("from TimePeriod t where t.TimePeriodArea = :area order by t.Id", "area", TimePeriodArea);
        }

        /// <summary>
        /// 营业时间内的时段：slots starting from startTime up to endTime; across midnight, the
        /// slots after startTime come first, then those of the next morning before endTime.
        /// </summary>
        public IList<TimePeriod> GetTimePeriod(string startTime, string endTime, bool blSecondDay)
        {
            // Without blSecondDay the slot must satisfy start ≤ StartTime < end. With it, either
            // side is enough: start "20:00" and end "02:00" take "21:00" and "01:00". The case
            // expression then puts the evening slots before the morning ones. The values are
            // compared as bound, string against string.
            return Query<TimePeriod>("from TimePeriod t where (t.StartTime >= :start " + (blSecondDay ? "or" : "and") + " t.StartTime < :end)"
                + " order by case when t.StartTime >= :start then 0 else 1 end, t.StartTime, t.Id", "start", startTime, "end", endTime);
        }

        public TimePeriod GetTimePeriodById(int id)
        {
            // The int id is widened to long before it is bound.
            return QueryFirst<TimePeriod>("from TimePeriod t where t.Id = :id", "id", (long)id);
        }

        /// <summary>
        /// 在职员工
        /// </summary>
        public IList<EmployeeInfo> GetEmployee()
        {
            // Employees who are deleted or have left (IsSeparation) are excluded.
            return Query<EmployeeInfo>("from EmployeeInfo e where e.DeleteState = false and e.IsSeparation = false order by e.EmployeeNum, e.Id");
        }

        public IList<ReservationsPerson> GetReservationsPerson()
        {
            return Query<ReservationsPerson>("from ReservationsPerson p order by p.Id");
        }

        public IList<ReservationsPerson> LoadAllReservationsPersonByEmployeeCode(string EmployeeCode)
        {
            return Query<ReservationsPerson>("from ReservationsPerson p where p.EmployeeCode = :emp order by p.Id", "emp", EmployeeCode);
        }

        /// <summary>
        /// 预约的全部时段，按时间
        /// </summary>
        public IList<Reservations> GetReservationList(string ReservationsNum)
        {
            // Returns every slot in time order, cancelled ones included;
            // NewGetReservationsArraySort drops those.
            return GetReservationsArraySort(ReservationsNum);
        }

        /// <summary>
        /// 联系人当天该时段已有预约时返回1，否则0
        /// </summary>
        public int SelectIfExist(DateTime date, int timePeriodId, string memberName)
        {
            // The match is on MemberName, not member code. Any non-cancelled row yields 1.
            return QueryFirst<Reservations>(From + OnDay + " and r.TimePeriodId = :tp and r.MemberName = :name" + Booked, "day", date.Date, "tp", timePeriodId, "name", memberName) == null ? 0 : 1;
        }

        public IList<Reservations> GetReservationsArray(string reservationsNum)
        {
            // Includes cancelled slots and orders them by Id rather than by time.
            return Query<Reservations>(From + "r.ReservationsNum = :num order by r.Id", "num", reservationsNum);
        }

        public IList<Reservations> GetReservationsArraySort(string reservationsNum)
        {
            return Query<Reservations>(From + "r.ReservationsNum = :num" + ByTime, "num", reservationsNum);
        }

        /// <summary>
        /// 未取消的时段，按时间
        /// </summary>
        public IList<Reservations> NewGetReservationsArraySort(string reservationsNum)
        {
            // Booked drops the cancelled slots.
            return Query<Reservations>(From + "r.ReservationsNum = :num" + Booked + ByTime, "num", reservationsNum);
        }

        /// <summary>
        /// 按日期查询：empty employee code or state match all.
        /// </summary>
        public IList<Reservations> GetReservationsByDate(string ShopCode, DateTime start, DateTime end, string employeecode, string reservationstate)
        {
            // A null employee code or state becomes "", so that test matches every row. ShopCode
            // must match exactly. Both date ends are inclusive.
            return Query<Reservations>(From + "r.ShopCode = :shop and r.TheDate >= :start and r.TheDate <= :end"
                + " and (:emp = '' or r.EmployeeCode = :emp) and (:state = '' or r.ReservationState = :state) order by r.TheDate, r.ReservationDate, r.Id",
                "shop", ShopCode, "start", start.Date, "end", end.Date, "emp", employeecode ?? "", "state", reservationstate ?? "");
        }

        public IList<Reservations> LoadAllByEmployeeCode(string EmployeeCode)
        {
            // Every state and every date for the employee, in time order.
            return Query<Reservations>(From + "r.EmployeeCode = :emp" + ByTime, "emp", EmployeeCode);
        }

        /// <summary>
        /// 会员在起止日期（含）之间未取消的预约
        /// </summary>
        public IList<Reservations> GetReservationListByMemberCode(string startTime, string endTime, string memberCode)
        {
            // DateTime.Parse throws on text it cannot read. Both ends compare against TheDate, so
            // the end day is included.
            return Query<Reservations>(From + "r.MemberCode = :member and r.TheDate >= :start and r.TheDate <= :end" + Booked + ByTime,
                "member", memberCode, "start", DateTime.Parse(startTime).Date, "end", DateTime.Parse(endTime).Date);
        }

        /// <summary>
        /// 当天上班的员工：rows of EmployeeCode, EmployeeName, OnDutyTime, OffDutyTime.
        /// </summary>
        public IList LoadEmployeeDutyInfoByDate(string date)
        {
            // Only the date part of the parsed text is used.
            DateTime day = DateTime.Parse(date).Date;
            // Rows with no OnDutyTime are skipped. The day is half-open, from midnight to the next
            // midnight.
            return (IList)Query<object[]>("select a.EmployeeCode, a.EmployeeName, a.OnDutyTime, a.OffDutyTime from Attendance a"
                + " where a.AttendanceDate >= :day and a.AttendanceDate < :next and a.OnDutyTime is not null order by a.EmployeeCode, a.Id", "day", day, "next", day.AddDays(1));
        }

        #endregion

        #region 修改预约

        /// <summary>
        /// 修改预约的项目、房间、设备和备注：the number of slot rows changed.
        /// </summary>
        public int UpdateReservations(string unitName, string unitCode, string room, string equipment, string memo, string reservationsNum)
        {
            // A bulk update touches every slot of the booking, cancelled ones included.
            return Execute("update Reservations set UnitName = :unitName, UnitCode = :unitCode, Room = :room, Equipment = :equipment, Memo = :memo where ReservationsNum = :num",
                "unitName", unitName, "unitCode", unitCode, "room", room, "equipment", equipment, "memo", memo, "num", reservationsNum);
        }

        /// <summary>
        /// Both reminder kinds are replaced.
        /// </summary>
        public bool ResetRoly(IList<Reservations> reservations, IList<Remind> reservationsRemind)
        {
            return ResetRoly(reservations, reservationsRemind, true, true);
        }

        /// <summary>
        /// 添加或更改预约：the slots of each booking in the list are replaced by the given ones, in
        /// one transaction. Reminders of those bookings (RemindContent4 = ReservationsNum) are
        /// replaced too: isSaveRemin for the 预约 reminders, isSaveConfigRemind for the 确认预约 ones.
        /// </summary>
        public bool ResetRoly(IList<Reservations> reservations, IList<Remind> reservationsRemind, bool isSaveRemin, bool isSaveConfigRemind)
        {
            // types decides which reminder kinds are both deleted and saved below.
            List<string> types = new List<string>();
            if (isSaveRemin)
            {
                types.Add("预约");
            }
            if (isSaveConfigRemind)
            {
                types.Add("确认预约");
            }
            // Several slots share a ReservationsNum, so duplicates are removed before the numbers
            // go to the IN list.
            List<string> numbers = reservations.Select(r => r.ReservationsNum).Distinct().ToList();
            return TryWrite("预约保存失败", session =>
            {
                // With an empty list nothing is deleted and nothing is saved.
                if (numbers.Count > 0)
                {
                    // Deleting first removes slots the new list no longer holds, and keeps the
                    // saves below from leaving two copies of a slot.
                    session.CreateQuery("delete from Reservations where ReservationsNum in (:nums)").SetParameterList("nums", numbers).ExecuteUpdate();
                    // When both flags are false, the reminder delete is skipped entirely.
                    if (types.Count > 0)
                    {
                        session.CreateQuery("delete from Remind where TypeName in (:types) and RemindContent4 in (:nums)")
                            .SetParameterList("types", types).SetParameterList("nums", numbers).ExecuteUpdate();
                    }
                }
                // The given rows become the booking's full set of slots.
                foreach (Reservations reservation in reservations)
                {
                    session.Save(reservation);
                }
                // A null reminder list saves nothing.
                foreach (Remind remind in reservationsRemind ?? new List<Remind>())
                {
                    // Reminders of an unselected kind are ignored, so that kind's existing rows
                    // stay as they were.
                    if (types.Contains(remind.TypeName))
                    {
                        session.Save(remind);
                    }
                }
            });
        }

        /// <summary>
        /// 保存（新）预约：each is inserted or updated, one transaction.
        /// </summary>
        public bool NewResetRoly(IList<NewReservations> reservations)
        {
            // session.SaveOrUpdate converts directly to Action<object> because it returns void.
            return TryWrite("预约保存失败", session => Each(reservations, session.SaveOrUpdate));
        }

        public bool updateReservation(NewReservations reservations)
        {
            return TryWrite("预约更新失败", session => session.Update(reservations));
        }

        public bool NewHead(IList<NewReservationshead> reservationHead)
        {
            // A lambda is needed because ISession.Save returns a value, so the method group cannot
            // convert to Action<object>.
            return TryWrite("预约表头保存失败", session => Each(reservationHead, o => session.Save(o)));
        }

        public bool updateHead(IList<NewReservationshead> reservationHead)
        {
            // Each head is updated inside the same transaction.
            return TryWrite("预约表头更新失败", session => Each(reservationHead, session.Update));
        }

        public bool UpdateList(IList<Reservations> reservationList)
        {
            // Each slot row is updated inside the same transaction.
            return TryWrite("预约更新失败", session => Each(reservationList, session.Update));
        }

        #endregion

        #region 预约统计

        /// <summary>
        /// 当天的预约数（按预约编号计）
        /// </summary>
        public int GetReservationsTotal(DateTime date)
        {
            // Counts bookings in every state, cancelled ones included.
            return GetReservationCount(date, null).Count;
        }

        /// <summary>
        /// 当天已到的预约数
        /// </summary>
        public int GetReservationsHaveto(DateTime date)
        {
            // A booking whose slots have mixed states is counted under each of those states.
            return GetReservationCount(date, "2").Count;
        }

        /// <summary>
        /// 当天取消的预约数
        /// </summary>
        public int GetReservationRemove(DateTime date)
        {
            return GetReservationCount(date, "0").Count;
        }

        /// <summary>
        /// 当天过了时间仍未到的预约数
        /// </summary>
        public int GetReservationNotime(DateTime datetime)
        {
            // Distinct numbers are needed because the rows are slots: one booking with two late
            // slots counts as 1.
            return GetReservationNotimeNo(datetime).Select(r => r.ReservationsNum).Distinct().Count();
        }

        /// <summary>
        /// 当天过了时间仍未到的预约：the slot rows of the bookings not arrived whose first slot is
        /// before the given time.
        /// </summary>
        public IList<Reservations> GetReservationNotimeNo(DateTime date)
        {
            // The subquery picks bookings with a 未到 slot on that day before the given moment. All
            // slots of those bookings are returned, whatever their state: for a booking holding
            // 9:00 and 9:30, asked at 9:15, both rows come back.
            return Query<Reservations>(From + "r.ReservationsNum in (select x.ReservationsNum from Reservations x where x.TheDate = :day and x.ReservationState = '1' and x.ReservationDate < :now)" + ByTime,
                "day", date.Date, "now", date);
        }

        /// <summary>
        /// 当天某状态的预约编号 (null: every state), one per booking
        /// </summary>
        public IList GetReservationCount(DateTime date, string state)
        {
            // When state is null, both the clause and its argument pair are omitted, so the
            // placeholders and arguments stay matched.
            return (IList)Query<string>("select distinct r.ReservationsNum " + From + OnDay + (state == null ? "" : " and r.ReservationState = :state") + " order by r.ReservationsNum",
                state == null ? new object[] { "day", date.Date } : new object[] { "day", date.Date, "state", state });
        }

        #endregion

        /// <summary>
        /// Builds the argument list: the from/to window first, then the caller's named pairs.
        /// </summary>
        private static object[] Day(DateTime date, bool blSecondDay, string startTime, params object[] more)
        {
            TimeSpan open;
            // An unreadable startTime opens the day at midnight.
            DateTime from = date.Date + (TimeSpan.TryParse(startTime, out open) ? open : TimeSpan.Zero);
            // For a date with "10:00": across midnight the window runs to 10:00 the next day;
            // otherwise it ends at the next midnight.
            DateTime to = blSecondDay ? from.AddDays(1) : date.Date.AddDays(1);
            return new object[] { "from", from, "to", to }.Concat(more).ToArray();
        }

        /// <summary>
        /// Each item is passed as object so that ISession methods taking object fit the action.
        /// </summary>
        private static void Each<T>(IList<T> list, Action<object> action)
        {
            foreach (T item in list)
            {
                action(item);
            }
        }
    }
}
