/*
 * One row per card change of a member, stored in tbChangeCardLog; of the card's types, only the
 * previous type code is kept.
 */
using System;

namespace XManager.Model
{
    /// <summary>
    /// 换卡日志
    /// </summary>
    public class ChangeCardLog : BasicInfo
    {
        public virtual string MemberCode { get; set; }

        public virtual string MemberCardCode { get; set; }

        public virtual string OldMemberCardTypeCode { get; set; }

        public virtual string ShopCode { get; set; }

        public virtual DateTime AddDate { get; set; }
    }
}
