namespace XManager.Model
{
    /// <summary>
    /// 系统设置写入
    /// </summary>
    public interface ISystemConfigurationWriter
    {
        bool Flash();
    }
}
