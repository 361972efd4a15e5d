/*
 * A change made to a times card, found by TimesCardCode, with a free-text Memo, the operator who
 * made it, the shop and when it was added.
 */
using System;

namespace XManager.Model
{
    /// <summary>
    /// 次卡变动记录
    /// </summary>
    public class TimesCardChangeInfo : BasicInfo
    {
        public virtual string Memo { get; set; }

        public virtual string OperaterCode { get; set; }

        public virtual string OperaterName { get; set; }

        public virtual string TimesCardCode { get; set; }

        public virtual string ShopCode { get; set; }

        public virtual DateTime AddDate { get; set; }
    }
}
