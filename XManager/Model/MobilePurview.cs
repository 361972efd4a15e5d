namespace XManager.Model
{
    public class MobilePurview : BasicInfo
    {
    }
}
