using System;

namespace XManager.Model
{
    /// <summary>
    /// 仓库：a shop's storeroom; one per shop is the default one that sales issue from.
    /// </summary>
    public class StoreroomInfo : BasicInfo
    {
        public virtual string Code { get; set; }

        public virtual string Name { get; set; }

        public virtual string ShopCode { get; set; }

        public virtual string ShopName { get; set; }

        /// <summary>默认仓库</summary>
        public virtual bool IsDefault { get; set; }

        public virtual string Memo { get; set; }

        public virtual bool DeleteState { get; set; }

        public virtual DateTime AddDate { get; set; }
    }
}
