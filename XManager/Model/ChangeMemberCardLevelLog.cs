/*
 * Records a member card's level change in tbChangeMemberCardLevelLog; unlike ChangeCardLog, it
 * keeps no previous type code.
 */
using System;

namespace XManager.Model
{
    /// <summary>
    /// 会员卡换等级日志
    /// </summary>
    public class ChangeMemberCardLevelLog : BasicInfo
    {
        public virtual string MemberCode { get; set; }

        public virtual string MemberCardCode { get; set; }

        public virtual string ShopCode { get; set; }

        public virtual DateTime AddDate { get; set; }
    }
}
