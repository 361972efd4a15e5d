using System;
using System.Collections.Generic;
using XManager.Model;

namespace XManager.DAL
{
    /// <summary>
    /// 消费单号与销售单的查询：ticket codes are "xf", the date and a three-digit number of the day
    /// (xf20240115001, 13 characters as the reports' SQL cuts them); a cancelled ticket's mirror rows
    /// carry its code followed by "-".
    /// </summary>
    public class ConsumptionDAL : DALBase
    {
        private static readonly string[] _ticketTables = { "ConsumptionInformation", "ConsumptionForPayMatter", "ConsumptionRoyalty" };

        /// <summary>
        /// 全部提成记录，按录入顺序
        /// </summary>
        public IList<ConsumptionRoyalty> GetConsumptionRoyalty()
        {
            return Query<ConsumptionRoyalty>("from ConsumptionRoyalty order by Id");
        }

        /// <summary>
        /// 下一个消费单号：one past the highest number of the day on the ticket tables.
        /// </summary>
        public string GetConsumptionCode()
        {
            return NextTicket("xf", 3, "ConsumptionCode", _ticketTables);
        }

        /// <summary>
        /// 下一个跨店消费单号 ("kdxf" and the date), a sequence of its own.
        /// </summary>
        public string GetCrossConsumptionCode()
        {
            return NextTicket("kdxf", 3, "ConsumptionCode", _ticketTables);
        }

        /// <summary>
        /// 消费单赠送的会员卡的卡号 ("" when the ticket gave none).
        /// </summary>
        public string GetMemberCardIsPresenter(string consumpCode, string shopCode)
        {
            MemberCardInfo card = new ConsumptionInfoDAL().MemberCardIsPresenter(consumpCode, shopCode);
            return card == null ? "" : card.Code;
        }
    }

    /// <summary>
    /// 跨店消费单号对照 (the lookup ConsumptionControl.SaveCross uses).
    /// </summary>
    public class ConsumptionInfoControlDAL : ConsumptionInfoDAL
    {
    }
}
