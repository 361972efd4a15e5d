namespace XManager.Model
{
    /// <summary>
    /// 售后信息
    /// </summary>
    public class Aftermarket : BasicInfo
    {
    }
}
