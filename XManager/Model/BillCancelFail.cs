namespace XManager.Model
{
    public class BillCancelFail : BasicInfo
    {
    }
}
