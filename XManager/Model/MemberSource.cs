namespace XManager.Model
{
    public class MemberSource : BasicInfo
    {
    }
}
