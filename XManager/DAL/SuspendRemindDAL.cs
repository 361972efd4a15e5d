/*
 * Saves, deletes and lists suspend reminders keyed by TicketCode; each write goes through TryWrite
 * with its own failure message, and each read is ordered by remindtime and then Id.
 */
using System.Collections.Generic;
using XManager.Model;

namespace XManager.DAL
{
    /// <summary>
    /// 挂单提醒数据访问 (tbSuspendRemind), in remind time order.
    /// </summary>
    public class SuspendRemindDAL : RecordDAL
    {
        /// <summary>
        /// Saves each reminder of the list in turn inside a single TryWrite call and returns that
        /// call's success flag.
        /// </summary>
        public bool SaveSuspendRemind(IList<SuspendRemind> suspendRemind)
        {
            return TryWrite("挂单提醒保存失败", session =>
            {
                foreach (SuspendRemind remind in suspendRemind)
                {
                    session.Save(remind);
                }
            });
        }

        /// <summary>
        /// Deletes the ticket's reminders: true when that ran, whether or not there were any.
        /// </summary>
        public bool DelSuspendRemind(string TicketCode)
        {
            return TryWrite("挂单提醒删除失败", session => session.CreateQuery("delete from SuspendRemind r where r.TicketCode = :ticket").SetParameter("ticket", TicketCode).ExecuteUpdate());
        }

        public IList<SuspendRemind> LoadInfo(string TicketCode)
        {
            // Id breaks ties between reminders that share a remindtime, so the order stays the
            // same from call to call.
            return Query<SuspendRemind>("from SuspendRemind r where r.TicketCode = :ticket order by r.remindtime, r.Id", "ticket", TicketCode);
        }

        public IList<SuspendRemind> LoadInfo()
        {
            return Query<SuspendRemind>("from SuspendRemind r order by r.remindtime, r.Id");
        }
    }
}
