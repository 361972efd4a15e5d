/*
 * SetKey returns a reader, so a key can be set and read in one chain, for example
 * SetKey(k).ReadBool().
 */
namespace XManager.Model
{
    /// <summary>
    /// 系统设置读取
    /// </summary>
    public interface ISystemConfigurationReader
    {
        ISystemConfigurationReader SetKey(string keyName);

        ISystemConfig ReadConfig();

        bool ReadBool();

        string ReadString();

        bool Refresh();
    }
}
