using System;

namespace XManager.Model
{
    /// <summary>
    /// 收支区分名称：a category of income/expense entries; Code is a number within the shop.
    /// </summary>
    public class BusinessOutBalanceAndPayName : BasicInfo
    {
        public virtual string Code { get; set; }

        public virtual string Name { get; set; }

        /// <summary>收入 or 支出</summary>
        public virtual string Nature { get; set; }

        public virtual string ShopCode { get; set; }

        public virtual DateTime AddDate { get; set; }
    }
}
