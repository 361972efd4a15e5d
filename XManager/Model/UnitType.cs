namespace XManager.Model
{
    public class UnitType : BasicInfo
    {
    }
}
