using System;
using System.Collections.Generic;
using XManager.Model;

namespace XManager.DAL
{
    /// <summary>
    /// 单据记录数据访问
    /// </summary>
    public class TicketRecordDAL : DALBase
    {
        /// <summary>
        /// The newest record of the ticket, or null.
        /// </summary>
        public TicketRecord Load(string ticketCode)
        {
            return QueryFirst<TicketRecord>("from TicketRecord t where t.TicketCode = :ticket order by t.AddDate desc, t.Id desc", "ticket", ticketCode);
        }

        /// <summary>
        /// Records of the period (whole days), oldest first, of the tickets containing ticketCode
        /// when it is given.
        /// </summary>
        public IList<TicketRecord> GetTicketInfo(string ticketCode, DateTime startTime, DateTime endTime)
        {
            HqlFilter filter = new HqlFilter("from TicketRecord t where t.AddDate >= :start and t.AddDate < :end", "start", startTime.Date, "end", endTime.Date.AddDays(1))
                .AndLike("t.TicketCode like :ticket", "ticket", ticketCode);
            return Query<TicketRecord>(filter.Text("order by t.AddDate, t.Id"), filter.Args);
        }
    }
}
