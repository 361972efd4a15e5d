namespace XManager.Model
{
    /// <summary>
    /// 提成方式
    /// </summary>
    public class RoyaltyKind : BasicInfo
    {
    }
}
