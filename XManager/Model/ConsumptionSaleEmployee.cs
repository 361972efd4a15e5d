/*
 * Links one salesperson to a consumption by ConsumptionCode; a single EmployeeCode per row means a
 * ticket with two sellers needs two rows.
 */
using System;

namespace XManager.Model
{
    public class ConsumptionSaleEmployee : BasicInfo
    {
        public virtual string ConsumptionCode { get; set; }

        /// <summary>销售员编码</summary>
        public virtual string EmployeeCode { get; set; }

        /// <summary>销售员姓名</summary>
        public virtual string EmployeeName { get; set; }

        /// <summary>分店编码</summary>
        public virtual string ShopCode { get; set; }

        /// <summary>录入时间</summary>
        public virtual DateTime AddDate { get; set; }
    }
}
