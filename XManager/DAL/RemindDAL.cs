using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using NHibernate;
using XManager.Model;

namespace XManager.DAL
{
    /// <summary>
    /// 提醒数据访问：the day's reminder list (Remind; TypeName 特殊, 卡余额, 欠款, 生日, 卡到期, 积分,
    /// 库存小于/大于, 预约, 确认预约 or 提醒; an appointment's RemindContent4 is its ReservationsNum)
    /// and the sources it is built from. A blank shop code does not filter. Member cards count
    /// when not deleted, in use and not gift cards (999, 998, 997); members when not deleted.
    /// </summary>
    public class RemindDAL : RecordDAL
    {
        private static readonly string[] LargessLevels = { "999", "998", "997" };
        private static readonly string[] RemindKeys = { "卡余额", "欠款", "生日", "卡到期", "积分", "库存", "预约", "确认预约", "提醒" };
        private const string Cards = "from MemberCardInfo c where c.DeleteState = false and c.CardState = true and c.MemberCardTypeCode not in (:largess) and (:shop = '' or c.ShopCode = :shop)";
        private const string Debtors = "from MemberData d where d.Arrearage > 0 and d.Arrearage >= :money and (:shop = '' or d.ShopCode = :shop) order by d.MemberCode, d.Id";
        private const string Members = "from MemberInfo m where m.DeleteState = false and (:shop = '' or m.ShopCode = :shop)";
        private const string Reminds = "from Remind r where r.TypeName = :type";
        private const string OpenBooking = " and exists (select x.Id from Reservations x where x.ReservationsNum = r.RemindContent4 and x.ReservationState = '1')";

        #region 设置与预约

        /// <summary>
        /// 每日提醒：how many of the daily list's settings are switched on.
        /// </summary>
        public int GetEveryDayOnOff()
        {
            return (int)Query<long>("select count(*) from SystemConfig s where s.OnOff = true and s.KeyName in (:keys)", "keys", RemindKeys)[0];
        }

        public IList<SystemConfig> GetSystemCongfig()
        {
            return Query<SystemConfig>("from SystemConfig s order by s.Id");
        }

        /// <summary>
        /// 当天的预约：the slots not cancelled, each booking's slots together in time order.
        /// </summary>
        public IList<Reservations> GetReservations(DateTime theDate, string shopCode)
        {
            return Query<Reservations>("from Reservations r where r.TheDate = :day and r.ReservationState <> '0' and (:shop = '' or r.ShopCode = :shop) order by r.ReservationsNum, r.ReservationDate, r.Id",
                "day", theDate.Date, "shop", shopCode ?? "");
        }

        /// <summary>
        /// 十分钟内开始、未到的今日预约：rows of ReservationsNum, EmployeeCode, EmployeeName, start.
        /// </summary>
        public IList GetReservationOf_TodayYuYue()
        {
            DateTime now = DateTime.Now;
            return Bookings(now.Date, " having min(r.ReservationDate) >= :now and min(r.ReservationDate) <= :soon", "now", now, "soon", now.AddMinutes(10));
        }

        /// <summary>
        /// 明天未到（未确认）的预约, rows as above.
        /// </summary>
        public IList GetReservationOf_TomrrowYuYue()
        {
            return Bookings(DateTime.Today.AddDays(1), "");
        }

        private IList Bookings(DateTime day, string having, params object[] args)
        {
            return (IList)Query<object[]>("select r.ReservationsNum, r.EmployeeCode, r.EmployeeName, min(r.ReservationDate) from Reservations r where r.TheDate = :day and r.ReservationState = '1'"
                + " group by r.ReservationsNum, r.EmployeeCode, r.EmployeeName" + having + " order by min(r.ReservationDate), r.ReservationsNum", new object[] { "day", day }.Concat(args).ToArray());
        }

        #endregion

        #region 库存与会员卡

        /// <summary>
        /// 小于库存下限：stock rows below their goods' MinStock.
        /// </summary>
        public IList<GoodsStorageInfo> GetGoodsStorageMin(string shopCode)
        {
            return Storage("s.StorageNum < g.MinStock", shopCode);
        }

        /// <summary>
        /// 大于库存上限：stock rows above their goods' MaxStock (0: no upper limit).
        /// </summary>
        public IList<GoodsStorageInfo> GetGoodsStorageMax(string shopCode)
        {
            return Storage("g.MaxStock > 0 and s.StorageNum > g.MaxStock", shopCode);
        }

        private IList<GoodsStorageInfo> Storage(string condition, string shopCode)
        {
            return Query<GoodsStorageInfo>("select s from GoodsStorageInfo s, GoodsInfo g where s.GoodsCode = g.Code and s.ShopCode = g.ShopCode and g.DeleteState = false and " + condition
                + " and (:shop = '' or s.ShopCode = :shop) order by s.GoodsCode, s.HouseCode, s.Id", "shop", shopCode ?? "");
        }

        public IList<MemberCardInfo> GetMemberCardInfoMoney(double money, string shopCode)
        {
            return CardQuery(" and c.CardBalance < :money", shopCode, "money", (decimal)money);
        }

        /// <summary>
        /// 卡余额提醒：the cards below the switched-on 卡余额 setting's Value1, each an object[] by
        /// position: 0 Id, 1 Code, 2 MemberCode, 3 MemberName, 5 MemberCardTypeName, 6 EntityCardCode,
        /// 7 CardBalance, 11 TransactCardDate, 22 ShopCode, 32 that threshold.
        /// </summary>
        public IList NewGetMemberCardInfoMoney(string shopCode)
        {
            ArrayList rows = new ArrayList();
            SystemConfig config = new SystemConfigurationReader_FromDBDAL().Load("卡余额", shopCode);
            decimal min;
            if (config == null || !config.OnOff || !decimal.TryParse(config.Value1, out min))
            {
                return rows;
            }
            foreach (MemberCardInfo c in CardQuery(" and c.CardBalance < :money", shopCode, "money", min))
            {
                object[] row = new object[33];
                row[0] = c.Id;
                row[1] = c.Code;
                row[2] = c.MemberCode;
                row[3] = c.MemberName;
                row[5] = c.MemberCardTypeName;
                row[6] = c.EntityCardCode;
                row[7] = c.CardBalance;
                row[11] = c.TransactCardDate;
                row[22] = c.ShopCode;
                row[32] = min;
                rows.Add(row);
            }
            return rows;
        }

        /// <summary>
        /// 消费总额：cards whose spending (SavingSum less CardBalance) reaches money.
        /// </summary>
        public IList<MemberCardInfo> GetMemberCardTotal(decimal money, string shopCode)
        {
            return CardQuery(" and c.SavingSum - c.CardBalance >= :money", shopCode, "money", money);
        }

        /// <summary>
        /// As GetMemberCardTotal; a blank shopCode takes localShop.
        /// </summary>
        public IList NewGetMemberCardTotal(decimal money, string shopCode, string localShop)
        {
            return (IList)GetMemberCardTotal(money, string.IsNullOrEmpty(shopCode) ? localShop : shopCode);
        }

        /// <summary>
        /// 到期：cards expiring within time days (a blank shopCode takes localShop).
        /// </summary>
        public IList<MemberCardInfo> GetMemberCardInfoTime(int time, string shopCode, string localShop)
        {
            return NewGetMemberCardInfoTime(time, 0, string.IsNullOrEmpty(shopCode) ? localShop : shopCode);
        }

        /// <summary>
        /// 到期：cards expiring within time days, or (time2 above 0) that have used time2 percent of
        /// their validity from TransactCardDate.
        /// </summary>
        public IList<MemberCardInfo> NewGetMemberCardInfoTime(int time, double time2, string shopCode)
        {
            return CardQuery(" and c.NullificationDate >= :today", shopCode, "today", DateTime.Today)
                .Where(c => Due(c.TransactCardDate, c.NullificationDate, time, time2)).ToList();
        }

        public IList<MemberTimesCard> GetMemberTimesCardInfoTime(int time)
        {
            return NewGetMemberTimesCardInfoTime(time, 0);
        }

        /// <summary>
        /// 次卡到期：valid times cards due as NewGetMemberCardInfoTime's, from StartDate to EndDate.
        /// </summary>
        public IList<MemberTimesCard> NewGetMemberTimesCardInfoTime(int time, double time2percent)
        {
            return Query<MemberTimesCard>("from MemberTimesCard t where t.DeleteState = false and t.CardState = true and t.EndDate >= :today order by t.MemberCode, t.Id", "today", DateTime.Today)
                .Where(t => Due(t.StartDate, t.EndDate, time, time2percent)).ToList();
        }

        private IList<MemberCardInfo> CardQuery(string condition, string shopCode, params object[] args)
        {
            return Query<MemberCardInfo>(Cards + condition + " order by c.MemberCode, c.Id", new object[] { "largess", LargessLevels, "shop", shopCode ?? "" }.Concat(args).ToArray());
        }

        private static bool Due(DateTime start, DateTime end, int days, double percent)
        {
            DateTime today = DateTime.Today;
            return end.Date <= today.AddDays(days) || percent > 0 && end > start && (today - start.Date).TotalDays * 100 >= (end.Date - start.Date).TotalDays * percent;
        }

        #endregion

        #region 会员

        public IList<MemberData> GetMemberData(double integal, string shopCode)
        {
            return Query<MemberData>("from MemberData d where d.Integal >= :points and (:shop = '' or d.ShopCode = :shop) order by d.MemberCode, d.Id", "points", integal, "shop", shopCode ?? "");
        }

        /// <summary>
        /// 开卡dateNum天的会员：members who joined on the day dateNum days ago.
        /// </summary>
        public IList<MemberInfo> GetMemberInfo(int dateNum)
        {
            DateTime day = DateTime.Today.AddDays(-dateNum);
            return Query<MemberInfo>(Members + " and m.AddDate >= :from and m.AddDate < :to order by m.MemberNum, m.Id", "shop", "", "from", day, "to", day.AddDays(1));
        }

        public IList<MemberInfo> GetAllMember(string shopCode)
        {
            return Query<MemberInfo>(Members + " order by m.MemberNum, m.Id", "shop", shopCode ?? "");
        }

        public IList<MemberInfo> GetBirthDaayMemberByData(DateTime date1, ChineseCalendarInfo ccl)
        {
            return NewGetBirthDaayMemberByData(date1, date1, ccl, ccl);
        }

        /// <summary>
        /// 生日在区间内：solar birthdays (Solar) whose month and day fall from date1 to date2, lunar
        /// ones (Lunar: Birthday holds the lunar month and day) from ccl to ccl2; a range may run
        /// over the new year.
        /// </summary>
        public IList<MemberInfo> NewGetBirthDaayMemberByData(DateTime date1, DateTime date2, ChineseCalendarInfo ccl, ChineseCalendarInfo ccl2)
        {
            return Birthdays("", date1, date2, ccl, ccl2);
        }

        public IList<MemberInfo> GetBirthDayMember(int num, string shopCode)
        {
            return NewGetBirthDayMember(num, 0, shopCode);
        }

        /// <summary>
        /// 生日提醒：birthdays from numTwo days ago to num days ahead.
        /// </summary>
        public IList<MemberInfo> NewGetBirthDayMember(int num, int numTwo, string shopCode)
        {
            DateTime from = DateTime.Today.AddDays(-numTwo), to = DateTime.Today.AddDays(num);
            return Birthdays(shopCode, from, to, new ChineseCalendarInfo(from), new ChineseCalendarInfo(to));
        }

        private IList<MemberInfo> Birthdays(string shopCode, DateTime date1, DateTime date2, ChineseCalendarInfo ccl, ChineseCalendarInfo ccl2)
        {
            return Query<MemberInfo>(Members + " and (m.Solar = true or m.Lunar = true) order by m.MemberNum, m.Id", "shop", shopCode ?? "")
                .Where(m => m.Solar && Within(m.Birthday, date1.Month, date1.Day, date2.Month, date2.Day)
                    || m.Lunar && Within(m.Birthday, ccl.LunarMonth, ccl.LunarDay, ccl2.LunarMonth, ccl2.LunarDay)).ToList();
        }

        private static bool Within(DateTime birthday, int fromMonth, int fromDay, int toMonth, int toDay)
        {
            int at = birthday.Month * 100 + birthday.Day, from = fromMonth * 100 + fromDay, to = toMonth * 100 + toDay;
            return from <= to ? at >= from && at <= to : at >= from || at <= to;
        }

        #endregion

        #region 欠款

        /// <summary>
        /// 欠款客户：members owing money or more.
        /// </summary>
        public IList<MemberData> GetArrearageMember(decimal money, string shopCode)
        {
            return Query<MemberData>(Debtors, "money", money, "shop", shopCode ?? "");
        }

        /// <summary>
        /// 欠款客户 whose arrears date is oneDay, twoDay or threeDay days ago.
        /// </summary>
        public IList<MemberData> GetArrearageMemberByDate(decimal money, string shopCode, int oneDay, int twoDay, int threeDay)
        {
            return GetArrearageMember(money, shopCode).Where(d => new[] { oneDay, twoDay, threeDay }.Contains((DateTime.Today - d.ArrearageTime.Date).Days)).ToList();
        }

        /// <summary>
        /// 欠款客户 owing for oneDay days or longer.
        /// </summary>
        public IList<MemberData> GetNewArrearageMemberByDate(decimal money, string shopCode, int oneDay)
        {
            return GetArrearageMember(money, shopCode).Where(d => (DateTime.Today - d.ArrearageTime.Date).TotalDays >= oneDay).ToList();
        }

        #endregion

        #region 已生成的提醒

        /// <summary>
        /// 某类提醒 in time order (the list is the local shop's, so shopCode does not narrow it).
        /// </summary>
        public IList<Remind> GetRemindOfDayAndDay(string typeName, string shopCode)
        {
            return Query<Remind>(Reminds + " order by r.RemindTime, r.Id", "type", typeName);
        }

        /// <summary>
        /// 预约提醒 due within the next hours.
        /// </summary>
        public IList<Remind> GetRemindOfTimeAndTime_YuYue(double beforeHorses)
        {
            return DueReminds("预约", beforeHorses, "");
        }

        /// <summary>
        /// 预约提醒 due within the next hours whose booking has not arrived yet.
        /// </summary>
        public IList<Remind> NewGetRemindOfTimeAndTime_YuYue(double beforeHorses)
        {
            return DueReminds("预约", beforeHorses, OpenBooking);
        }

        /// <summary>
        /// 今天的预约提醒 whose booking has not arrived yet.
        /// </summary>
        public IList<Remind> NewGetRemindOf_TodayYuYue()
        {
            return Query<Remind>(Reminds + " and r.RemindTime >= :from and r.RemindTime < :to" + OpenBooking + " order by r.RemindTime, r.Id",
                "type", "预约", "from", DateTime.Today, "to", DateTime.Today.AddDays(1));
        }

        public IList<Remind> GetConfigRemindOfTimeAndTime_YuYue(double beforeHorses)
        {
            return DueReminds("确认预约", beforeHorses, "");
        }

        public IList<Remind> NewGetConfigRemindOfTimeAndTime_YuYue(double beforeHorses)
        {
            return DueReminds("确认预约", beforeHorses, OpenBooking);
        }

        public IList<Remind> GetRemindOfTimeAndTime_Special(double beforeHorses)
        {
            return DueReminds("特殊", beforeHorses, "");
        }

        /// <summary>
        /// 特殊提醒 whose time has not passed.
        /// </summary>
        public IList<Remind> GetSpecialRemind()
        {
            return Query<Remind>(Reminds + " and r.RemindTime >= :now order by r.RemindTime, r.Id", "type", "特殊", "now", DateTime.Now);
        }

        private IList<Remind> DueReminds(string type, double hours, string condition)
        {
            DateTime now = DateTime.Now;
            return Query<Remind>(Reminds + " and r.RemindTime > :now and r.RemindTime <= :until" + condition + " order by r.RemindTime, r.Id", "type", type, "now", now, "until", now.AddHours(hours));
        }

        public Remind GetRemindByremindContent4(string reservationsNum)
        {
            return QueryFirst<Remind>(Reminds + " and r.RemindContent4 = :num order by r.Id", "type", "预约", "num", reservationsNum);
        }

        public Remind GetConfigRemindByremindContent4(string reservationsNum)
        {
            return QueryFirst<Remind>(Reminds + " and r.RemindContent4 = :num order by r.Id", "type", "确认预约", "num", reservationsNum);
        }

        public Remind GetRemindBySpecialId(int id)
        {
            return QueryFirst<Remind>(Reminds + " and r.SpcialRemindId = :id order by r.Id", "type", "特殊", "id", (long)id);
        }

        /// <summary>
        /// 悬浮框提醒：today's suspend reminders in time order.
        /// </summary>
        public ArrayList GetSuspendRemind()
        {
            return new ArrayList((ICollection)Query<SuspendRemind>("from SuspendRemind s where s.remindtime >= :from and s.remindtime < :to order by s.remindtime, s.Id",
                "from", DateTime.Today, "to", DateTime.Today.AddDays(1)));
        }

        #endregion

        #region 特殊提醒

        public IList<SpecialRemind> GetAllSpecialRemind()
        {
            return Query<SpecialRemind>("from SpecialRemind s order by s.RemindTime, s.Id");
        }

        /// <summary>
        /// 特殊提醒 of the shop from the day startTime to the day endTime.
        /// </summary>
        public IList<SpecialRemind> GetAllSpecialRemind(string shopCode, string startTime, string endTime)
        {
            return Query<SpecialRemind>("from SpecialRemind s where (:shop = '' or s.ShopCode = :shop) and s.RemindTime >= :from and s.RemindTime < :to order by s.RemindTime, s.Id",
                "shop", shopCode ?? "", "from", DateTime.Parse(startTime).Date, "to", DateTime.Parse(endTime).Date.AddDays(1));
        }

        public SpecialRemind GetSpecilRemindById(int id)
        {
            return QueryFirst<SpecialRemind>("from SpecialRemind s where s.Id = :id", "id", (long)id);
        }

        public IList<SpecialRemind> GetSpecilRemindByMemberCode(string memberCode)
        {
            return Query<SpecialRemind>("from SpecialRemind s where s.MemberCode = :member order by s.RemindTime, s.Id", "member", memberCode);
        }

        #endregion

        #region 删除

        public int DelAllRemind()
        {
            return Execute("delete from Remind");
        }

        /// <summary>
        /// 特殊提醒 whose time has passed.
        /// </summary>
        public int DelExpiredSpecialRemind()
        {
            return Execute("delete from SpecialRemind where RemindTime < :now", "now", DateTime.Now);
        }

        /// <summary>
        /// The booking's 预约 reminders whose time has passed.
        /// </summary>
        public int DelExpiredReservations(string reservationsNum)
        {
            return Execute("delete from Remind where TypeName = '预约' and RemindContent4 = :num and RemindTime < :now", "num", reservationsNum, "now", DateTime.Now);
        }

        /// <summary>
        /// All of the booking's 预约 reminders.
        /// </summary>
        public int NewDelExpiredReservations(string reservationsNum)
        {
            return Execute("delete from Remind where TypeName = '预约' and RemindContent4 = :num", "num", reservationsNum);
        }

        public int NewConfigDelExpiredReservations(string reservationsNum)
        {
            return Execute("delete from Remind where TypeName = '确认预约' and RemindContent4 = :num", "num", reservationsNum);
        }

        /// <summary>
        /// 预约到期：the booking's reminders (预约 and 确认预约) are over.
        /// </summary>
        public void UpdateReservation(string reservationCode)
        {
            Execute("delete from Remind where TypeName in ('预约', '确认预约') and RemindContent4 = :num", "num", reservationCode);
        }

        /// <summary>
        /// The special reminder with its 特殊 reminders: the special reminders deleted.
        /// </summary>
        public int DelExpiredSpecial(int id)
        {
            int count = 0;
            Write(session =>
            {
                session.CreateQuery("delete from Remind where TypeName = '特殊' and SpcialRemindId = :id").SetParameter("id", (long)id).ExecuteUpdate();
                count = session.CreateQuery("delete from SpecialRemind where Id = :id").SetParameter("id", (long)id).ExecuteUpdate();
            });
            return count;
        }

        public bool DelExpiredSpecial(Remind remind)
        {
            return TryWrite("提醒删除失败", session => session.Delete(remind));
        }

        public bool DelExpiredSpecial(SpecialRemind SpecialRemind)
        {
            return TryWrite("特殊提醒删除失败", session => session.Delete(SpecialRemind));
        }

        /// <summary>
        /// Runs the caller's SQL as given: the rows it changed.
        /// </summary>
        public int DeleteRemind(string executeSQL)
        {
            using (ISession session = OpenSession())
            {
                return session.CreateSQLQuery(executeSQL).ExecuteUpdate();
            }
        }

        /// <summary>
        /// Deletes the reminders whose Ids are listed, comma separated.
        /// </summary>
        public void DelRemind(string Ids)
        {
            List<long> ids = (Ids ?? "").Split(',').Select(s => s.Trim()).Where(s => s.Length > 0).Select(long.Parse).ToList();
            if (ids.Count > 0)
            {
                Execute("delete from Remind where Id in (:ids)", "ids", ids);
            }
        }

        #endregion
    }
}
