namespace XManager.Model
{
    public class ArrearageInfoDetail : BasicInfo
    {
    }
}
