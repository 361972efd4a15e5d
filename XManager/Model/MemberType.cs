namespace XManager.Model
{
    public class MemberType : BasicInfo
    {
    }
}
