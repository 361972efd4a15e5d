using System;

namespace XManager.Model
{
    /// <summary>
    /// 今日欠款：an arrearage on a ticket credited to the employee (a result row, not a table).
    /// </summary>
    public class ArrearageMsg
    {
        public string Code { get; set; }

        public string MemberCode { get; set; }

        public string MemberName { get; set; }

        public string Name { get; set; }

        public decimal Money { get; set; }

        public DateTime AddDate { get; set; }
    }
}
