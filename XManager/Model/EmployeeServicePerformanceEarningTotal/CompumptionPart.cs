using System;

namespace XManager.Model.EmployeeServicePerformanceEarningTotal
{
    /// <summary>
    /// 消费内容 (a row, not a table): one line of a ticket; Sales is the line's share of the
    /// ticket's total (0.3 for 300 of 1000), to be multiplied by a paid amount.
    /// </summary>
    public class CompumptionPart
    {
        public virtual string ConsumptionCode { get; set; }
        public virtual string ConsumeGoodsCode { get; set; }
        public virtual string ConsumeGoodsName { get; set; }
        public virtual string ConsumptionOrder { get; set; }
        public virtual string MemberCardCode { get; set; }
        public virtual decimal Sales { get; set; }
        public virtual decimal Price { get; set; }
        public virtual string Number { get; set; }
        public virtual DateTime Addtime { get; set; }
    }
}
