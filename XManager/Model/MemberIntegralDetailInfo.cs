namespace XManager.Model
{
    public class MemberIntegralDetailInfo : BasicInfo
    {
    }
}
