using System;

namespace XManager.Model
{
    /// <summary>
    /// 今日回款：a repayment credited (业绩补扣) to the employee (a result row, not a table).
    /// </summary>
    public class PerformanceCompensationMsg
    {
        public string Code { get; set; }

        public string MemberCode { get; set; }

        public string MemberName { get; set; }

        public string Name { get; set; }

        public decimal Money { get; set; }

        public DateTime AddDate { get; set; }
    }
}
