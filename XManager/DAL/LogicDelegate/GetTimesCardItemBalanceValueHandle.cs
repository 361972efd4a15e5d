using XManager.Model;

namespace XManager.DAL.LogicDelegate
{
    /// <summary>
    /// 取次卡项目余额：the caller's rule for the money value still left on a times-card item, which
    /// the data access applies when it creates, rebuilds or restores a times card.
    /// </summary>
    public delegate decimal GetTimesCardItemBalanceValueHandle(MemberTimesCardItem item);
}
