/*
 * Records one employee's commission on one consumption line, found by ConsumptionCode,
 * ConsumptionOrder and ConsumeGoodsCode, with the employee's job, the commission in MoneyOfRoyalty
 * and the amount it was figured from.
 */
using System;

namespace XManager.Model
{
    public class ConsumptionRoyalty : BasicInfo
    {
        public virtual DateTime AddDate { get; set; }

        public virtual string ConsumeGoodsCode { get; set; }

        public virtual string ConsumptionCode { get; set; }

        public virtual string ConsumptionOrder { get; set; }

        public virtual string ConsumptionType { get; set; }

        public virtual string EmployeeCode { get; set; }

        public virtual string EmployeeName { get; set; }

        public virtual decimal MoneyOfRoyalty { get; set; }

        public virtual string ShopCode { get; set; }
        public virtual decimal Price { get; set; }

        /// <summary>
        /// An int, unlike the 点排/轮排 text that IsAppoint holds on the part rows.
        /// </summary>
        public virtual int TurnOrAppoint { get; set; }

        /// <summary>消费内容（补扣行以补扣类型开头，如业绩补扣）</summary>
        public virtual string ConsumptionName { get; set; }

        /// <summary>职务编码</summary>
        public virtual string JobCode { get; set; }

        /// <summary>职务名称</summary>
        public virtual string JobName { get; set; }

        /// <summary>计算业绩金额</summary>
        public virtual decimal CalculateMoney { get; set; }
    }
}
