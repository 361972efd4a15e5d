using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using XManager.DAL;

namespace XManager.Common
{
    /// <summary>
    /// 用户配置：reads XManager.settings.xml, which names the data folder and the database file
    /// of each connection target. Tests and tries point DataFolder at a folder of their own.
    /// </summary>
    public static class UserConfig
    {
        private static readonly object _sync = new object();
        private static string _dataFolder;
        private static Dictionary<ConnectionTargetType, string> _files;
        private static string _weChatNotifyUrl;

        /// <summary>
        /// 数据目录：database files and the log live here.
        /// </summary>
        public static string DataFolder
        {
            get
            {
                Load();
                return _dataFolder;
            }
            set
            {
                Load();
                _dataFolder = Path.GetFullPath(value);
            }
        }

        /// <summary>
        /// 微信通知地址：where WeChat template messages are posted; the setting WeChatNotifyUrl,
        /// else the service's own address. Tests point it at their own endpoint.
        /// </summary>
        public static string WeChatNotifyUrl
        {
            get
            {
                Load();
                return _weChatNotifyUrl;
            }
            set
            {
                Load();
                _weChatNotifyUrl = value;
            }
        }

        /// <summary>
        /// The database file of a connection target.
        /// </summary>
        public static string GetDatabaseFile(ConnectionTargetType target)
        {
            Load();
            string file;
            if (!_files.TryGetValue(target, out file))
            {
                throw new InvalidOperationException("XManager.settings.xml names no database file for " + target);
            }
            return Path.Combine(DataFolder, file);
        }

        /// <summary>
        /// 门店数据库连接字符串：a shop's data is in the local database.
        /// </summary>
        public static string GetConstring(string shopCode)
        {
            return "Data Source=" + GetDatabaseFile(DALBase.LocalConnectionTarget);
        }

        private static void Load()
        {
            lock (_sync)
            {
                if (_files != null)
                {
                    return;
                }
                XmlDocument settings = new XmlDocument();
                settings.Load(Path.Combine(AppContext.BaseDirectory, "XManager.settings.xml"));
                Dictionary<ConnectionTargetType, string> files = new Dictionary<ConnectionTargetType, string>();
                foreach (XmlElement connection in settings.SelectNodes("/XManagerSettings/Connection"))
                {
                    files[(ConnectionTargetType)Enum.Parse(typeof(ConnectionTargetType), connection.GetAttribute("target"))] = connection.GetAttribute("file");
                }
                XmlNode weChatNotifyUrl = settings.SelectSingleNode("/XManagerSettings/WeChatNotifyUrl");
                _weChatNotifyUrl = weChatNotifyUrl == null ? "http://weixin.notify.example/Admin/Api/SendTemplate.ashx" : weChatNotifyUrl.InnerText.Trim();
                _dataFolder = Path.GetFullPath(Path.Combine(AppContext.BaseDirectory, settings.SelectSingleNode("/XManagerSettings/DataFolder").InnerText));
                _files = files;
            }
        }
    }
}
