/*
 * Defines a custom times card type per shop: name and input code, the unit type it draws on, a
 * restriction held as an int code with its name, a price, an AllTimes count and a deletion flag.
 */
using System;

namespace XManager.Model
{
    /// <summary>
    /// 自定义次卡类型
    /// </summary>
    public class CustomizationTimesCardInfo : BasicInfo
    {
        public virtual string Code { get; set; }

        public virtual string ShopCode { get; set; }

        public virtual string UnitTypeCode { get; set; }

        public virtual string UnitTypeName { get; set; }

        public virtual string Name { get; set; }

        public virtual string InputCode { get; set; }

        public virtual bool DeleteState { get; set; }

        public virtual int RestrictCode { get; set; }

        public virtual string RestrictName { get; set; }

        public virtual decimal Price { get; set; }

        public virtual int AllTimes { get; set; }

        public virtual DateTime AddDate { get; set; }
    }
}
