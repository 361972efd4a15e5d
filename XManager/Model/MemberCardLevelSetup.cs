namespace XManager.Model
{
    /// <summary>
    /// 会员卡级别设置 (table mMemberCardLevelSetup): a card level and the department its sales count for.
    /// </summary>
    public class MemberCardLevelSetup : BasicInfo
    {
        public virtual string Code { get; set; }

        public virtual bool DeleteState { get; set; }

        public virtual string DepartmentForCard { get; set; }

        public virtual string DepartmentForCardCode { get; set; }

        public virtual string Name { get; set; }

        public virtual string ShopCode { get; set; }

        public virtual string InputCode { get; set; }

        public virtual bool SpecalTag { get; set; }
    }
}
