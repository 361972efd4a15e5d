/*
 * Stores member anniversaries and picks out the ones coming up. Every query except the lookup by
 * Id builds on the Valid prefix, so soft-deleted rows are skipped. Next-occurrence ordering and
 * the reminder window are computed in memory over GetMemorialDayManageList. NextDay moves each
 * stored date to its next yearly recurrence.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using XManager.Common;
using XManager.Model;

namespace XManager.DAL
{
    /// <summary>
    /// 会员纪念日数据访问
    /// </summary>
    public class MemorialDayManageDAL : DALBase
    {
        private const string Valid = "from MemorialDayManage where DeleteState = false";

        public bool Save(MemorialDayManage memorialDayManage)
        {
            // Going through SaveList gives a single row the same write path and failure handling.
            return SaveList(new List<MemorialDayManage> { memorialDayManage });
        }

        /// <summary>
        /// 保存或更新各行，一个事务；成功返回true
        /// </summary>
        public bool SaveList(IList<MemorialDayManage> memorialDayManage)
        {
            return TryWrite("纪念日保存失败", session =>
            {
                foreach (MemorialDayManage item in memorialDayManage)
                {
                    session.SaveOrUpdate(item);
                }
            });
        }

        /// <summary>
        /// 会员的生日纪念日
        /// </summary>
        public MemorialDayManage LoadBirthday(string memberCode)
        {
            // The name must match this text exactly, and the shop is ignored.
            return QueryFirst<MemorialDayManage>(Valid + " and MemberCode = :code and MemorialDayName = '生日' order by Id", "code", memberCode);
        }

        public IList LoadByMemberCode(string memberCode)
        {
            return (IList)Query<MemorialDayManage>(Valid + " and MemberCode = :code order by MemorialDate, Id", "code", memberCode);
        }

        public MemorialDayManage LoadDayById(string Id)
        {
            // long.Parse throws on a non-numeric Id; deleted rows are not skipped here.
            return QueryFirst<MemorialDayManage>("from MemorialDayManage where Id = :id", "id", long.Parse(Id));
        }

        /// <summary>
        /// 本店的纪念日；会员编号为空时全店
        /// </summary>
        public IList<MemorialDayManage> GetMemorialDayManageList(string shopCode, string memberCode)
        {
            return Query<MemorialDayManage>(Valid + " and ShopCode = :shop and (:code = '' or MemberCode = :code) order by MemberCode, MemorialDate, Id",
                "shop", shopCode, "code", memberCode ?? "");
        }

        /// <summary>
        /// 同上，按从今天起下一次纪念日的先后排
        /// </summary>
        public IList<MemorialDayManage> GetNewMemorialDayManageList(string shopCode, string memberCode)
        {
            DateTime today = DateTime.Today;
            // today is read once, so all rows share one reference day; the stable OrderBy keeps
            // the query order among ties.
            return GetMemorialDayManageList(shopCode, memberCode).OrderBy(m => NextDay(m.MemorialDate, today)).ToList();
        }

        /// <summary>
        /// 本店未删除的纪念日名称
        /// </summary>
        public IList<MemorialDayName> GetMemorialDayNameList(string shopCode)
        {
            return Query<MemorialDayName>("from MemorialDayName where DeleteState = false and ShopCode = :shop order by Code, Id", "shop", shopCode);
        }

        public int GetMemorialDayManageDataCount()
        {
            // count(*) yields a long, narrowed to int; it counts the non-deleted rows of every
            // shop.
            return (int)Query<long>("select count(*) " + Valid)[0];
        }

        /// <summary>
        /// 本店在提醒日（yyyy-MM-dd）到其后RemindDays天内有纪念日的行
        /// </summary>
        public IList<MemorialDayManage> GetMemorialDayManageListRemind(string shopCode, string remindTime)
        {
            DateTime day = DateTime.Parse(remindTime).Date;
            // With RemindDays 3, an anniversary 2 days after the remind day is in and one 4 days
            // after is out. One on the remind day itself is in, because NextDay accepts from
            // itself. A negative RemindDays never qualifies.
            return GetMemorialDayManageList(shopCode, "").Where(m => NextDay(m.MemorialDate, day) <= day.AddDays(m.RemindDays)).ToList();
        }

        /// <summary>
        /// 纪念日在from当天或之后的下一次
        /// </summary>
        private static DateTime NextDay(DateTime date, DateTime from)
        {
            for (int year = from.Year; ; year++)
            {
                // Clamping to the month's length turns a 29th-of-February date into the 28th in
                // common years instead of throwing. The next year's candidate is always later than
                // from, so the loop ends by its second pass. A from with a time of day would push
                // a same-day anniversary to the next year.
                DateTime next = new DateTime(year, date.Month, Math.Min(date.Day, DateTime.DaysInMonth(year, date.Month)));
                if (next >= from)
                {
                    return next;
                }
            }
        }
    }
}
