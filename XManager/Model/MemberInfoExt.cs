/*
 * Links a member code within a shop to one OpenId, with the time the link was added.
 */
using System;

namespace XManager.Model
{
    /// <summary>
    /// 扩展会员信息（微信绑定）
    /// </summary>
    public class MemberInfoExt : BasicInfo
    {
        public virtual string MemberCode { get; set; }

        public virtual string ShopCode { get; set; }

        public virtual string OpenId { get; set; }

        public virtual DateTime AddDate { get; set; }
    }
}
