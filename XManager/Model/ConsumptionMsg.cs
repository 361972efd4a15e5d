using System;

namespace XManager.Model
{
    /// <summary>
    /// 今日消费：a consumption credited to the employee (a result row, not a table).
    /// </summary>
    public class ConsumptionMsg
    {
        public string Code { get; set; }

        public string MemberCode { get; set; }

        public string MemberName { get; set; }

        public string Name { get; set; }

        public decimal Money { get; set; }

        public DateTime AddDate { get; set; }
    }
}
