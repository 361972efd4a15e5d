namespace XManager.Model
{
    public class Transmit : BasicInfo
    {
    }
}
