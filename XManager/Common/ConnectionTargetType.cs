namespace XManager.Common
{
    /// <summary>
    /// 数据库连接目标：1内网正式 2外网正式 3测试；GSI 为总部服务器。
    /// Each target's database file is named in XManager.settings.xml.
    /// </summary>
    public enum ConnectionTargetType
    {
        Intranet = 1,
        GSI = 4
    }
}
