namespace XManager.Model
{
    public class MemorialDayName : BasicInfo
    {
    }
}
