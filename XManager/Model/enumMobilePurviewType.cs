namespace XManager.Model
{
    /// <summary>
    /// 手机推送权限类型：MobilePurview.Type holds the number as text.
    /// </summary>
    public enum enumMobilePurviewType
    {
        员工端满意度短信 = 1,
        座席端满意度短信 = 2,
        工作分配短信 = 3
    }
}
