using System;

namespace XManager.Model
{
    public class ConsumptionRoyalty : BasicInfo
    {
        public virtual string ConsumptionCode { get; set; }

        public virtual string EmployeeCode { get; set; }

        public virtual decimal MoneyOfRoyalty { get; set; }

        public virtual DateTime AddDate { get; set; }

        public virtual string ShopCode { get; set; }
    }
}
