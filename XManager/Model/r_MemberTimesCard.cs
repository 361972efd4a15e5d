namespace XManager.Model
{
    public class r_MemberTimesCard : BasicInfo
    {
    }
}
