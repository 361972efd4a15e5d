namespace XManager.Model
{
    public class Refundment : BasicInfo
    {
    }
}
