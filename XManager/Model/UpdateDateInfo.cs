/*
 * Stores an update date against a Code within a shop; the DateTime keeps the time of day too.
 */
using System;

namespace XManager.Model
{
    /// <summary>
    /// 更新日期
    /// </summary>
    public class UpdateDateInfo : BasicInfo
    {
        public virtual string ShopCode { get; set; }

        public virtual string Code { get; set; }

        public virtual DateTime UpdateDate { get; set; }
    }
}
