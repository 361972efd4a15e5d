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

        public virtual int TurnOrAppoint { get; set; }
    }
}
