namespace XManager.Model
{
    public class MessageTemplate : BasicInfo
    {
    }
}
