/*
 * A store activity of ActiveType on DATE, naming the shop that added it and the one that last
 * changed it; Isuse flags it as in use.
 */
using System;

namespace XManager.Model
{
    /// <summary>
    /// 门店活动记录
    /// </summary>
    public class T_StoreActive : BasicInfo
    {
        public virtual string ActiveType { get; set; }

        public virtual DateTime AddDate { get; set; }

        /// <summary>
        /// Kept separate from AddDate, the time the row itself was added.
        /// </summary>
        public virtual DateTime DATE { get; set; }

        public virtual string CheckCode { get; set; }

        public virtual bool Isuse { get; set; }

        public virtual string ShopCode { get; set; }

        public virtual string ShopName { get; set; }

        public virtual string LastModifiedShopCode { get; set; }

        public virtual string LastModifiedShopName { get; set; }
    }
}
