/*
 * Holds one LAN IP address set for a shop. It has an in-use flag and a deletion flag, and records
 * the tick count, check code and shop of its last change.
 */
using System;

namespace XManager.Model
{
    /// <summary>
    /// 局域网配置
    /// </summary>
    public class LocalAddressIp : BasicInfo
    {
        public virtual string Ip { get; set; }

        public virtual string ShopCode { get; set; }

        public virtual string ShopName { get; set; }

        public virtual bool DeleteState { get; set; }

        /// <summary>
        /// The time of the last change, held as a tick count.
        /// </summary>
        public virtual long LastModifiedTicks { get; set; }

        public virtual string CheckCode { get; set; }

        public virtual string LastModifiedShopCode { get; set; }

        public virtual string LastModifiedShopName { get; set; }

        public virtual DateTime AddDate { get; set; }

        public virtual bool IsUse { get; set; }
    }
}
