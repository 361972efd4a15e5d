using System;

namespace XManager.Model
{
    /// <summary>
    /// 单据记录：a ticket code and what was recorded for it.
    /// </summary>
    public class TicketRecord : BasicInfo
    {
        public virtual string TicketCode { get; set; }

        public virtual string Content { get; set; }

        public virtual string ShopCode { get; set; }

        public virtual DateTime AddDate { get; set; }
    }
}
