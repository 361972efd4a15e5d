using System;

namespace XManager.Model
{
    /// <summary>
    /// 会员卡级别设置 (table mMemberCardLevelSetup); codes 999, 998 and 997 are the gift-card levels.
    /// </summary>
    public class MemberCardLevelSetup : BasicInfo
    {
        public virtual string Code { get; set; }

        public virtual string Name { get; set; }

        public virtual string InputCode { get; set; }

        public virtual string ShopCode { get; set; }

        public virtual bool DeleteState { get; set; }

        public virtual bool SpecalTag { get; set; }

        /// <summary>
        /// 所属部门编码，逗号分隔
        /// </summary>
        public virtual string DepartmentForCardCode { get; set; }

        public virtual string DepartmentForCard { get; set; }

        public virtual DateTime AddDate { get; set; }
    }
}
