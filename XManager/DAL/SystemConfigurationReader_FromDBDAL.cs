using System.Collections.Generic;
using XManager.Model;

namespace XManager.DAL
{
    /// <summary>
    /// 系统设置数据访问. A setting of a shop is its row for the key; without one, the key's row
    /// with a blank shop code, which applies to every shop.
    /// </summary>
    public class SystemConfigurationReader_FromDBDAL : DALBase
    {
        public SystemConfig Load(string keyName, string shopCode)
        {
            return QueryFirst<SystemConfig>("from SystemConfig where KeyName = :keyName and (ShopCode = :shopCode or ShopCode is null or ShopCode = '') order by case when ShopCode = :shopCode then 0 else 1 end, Id",
                "keyName", keyName, "shopCode", shopCode ?? "");
        }

        public ISystemConfig LoadSkin(string keyName)
        {
            return QueryFirst<SystemConfig>("from SystemConfig where KeyName = :keyName order by Id", "keyName", keyName);
        }

        public bool ReadBool(string keyName, string shopCode)
        {
            SystemConfig config = Load(keyName, shopCode);
            return config != null && config.OnOff;
        }

        public string ReadString(string keyName, string shopCode)
        {
            SystemConfig config = Load(keyName, shopCode);
            return config == null ? "" : config.Value1;
        }

        public IList<SystemConfig> GetConfigByKey(string keyName)
        {
            return Query<SystemConfig>("from SystemConfig where KeyName = :keyName order by Id", "keyName", keyName);
        }

        public SystemConfig GetConfigByKey(string keyName, string shopCode)
        {
            return Load(keyName, shopCode);
        }

        /// <summary>
        /// 按机器MAC地址读取设置：a machine's settings are kept under its MAC address as the key.
        /// </summary>
        public ISystemConfig GetConfigByMac(string mac)
        {
            return LoadSkin(mac);
        }
    }
}
