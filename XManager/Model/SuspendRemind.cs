/*
 * A reminder text for a suspended ticket, found by TicketCode, with its reminder time and its
 * start time.
 */
using System;

namespace XManager.Model
{
    /// <summary>
    /// 挂单提醒
    /// </summary>
    public class SuspendRemind : BasicInfo
    {
        public virtual string RemindContent { get; set; }

        public virtual string TicketCode { get; set; }

        public virtual DateTime remindtime { get; set; }

        public virtual DateTime startTime { get; set; }
    }
}
