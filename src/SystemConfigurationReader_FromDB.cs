/*
 * System settings are read by key, scoped to the local shop's code. The parameterless constructor
 * looks up the local shop and keeps its code. A caller then calls SetKey, which returns the same
 * instance, and chains a read such as ReadBool, ReadString or ReadConfig; each of these passes the
 * stored key and shop code to SystemConfigurationReader_FromDBDAL. ReadSkin, GetConfigByKey and
 * GetConfigByMac do not use the stored shop code.
 */
using System;
using System.Collections.Generic;
using XManager.DAL;
using XManager.Common;
using XManager.Model;

namespace XManager.Logic
{
    /// <summary>
    /// 从DB中读取系统设置。
    /// 描述：
    /// 从数据库中读取系统设置的数据。
    /// </summary>
    public class SystemConfigurationReader_FromDB : LogicBase, ISystemConfigurationReader
    {

        #region 构造方法
        public SystemConfigurationReader_FromDB()
        {
            // If no local shop is found, _shopCode keeps its initial empty value.
            ShopInfo localShop = new ShopInfoControl().GetLocalShop();
            if (localShop != null)
            {
                this._shopCode = new ShopInfoControl().GetLocalShop().ShopCode;
            }            
        }

        /// <summary>
        /// This constructor never looks up the local shop, so _shopCode stays empty for the
        /// shop-scoped reads.
        /// </summary>
        public SystemConfigurationReader_FromDB(ConnectionTargetType connectionTarget)
            : base(connectionTarget)
        {
        }
        #endregion

        #region 方法
        /// <summary>
        /// Changes instance state. The key stays set until the next SetKey, so interleaved SetKey
        /// and read calls on one instance read under whichever key was set last.
        /// </summary>
        public ISystemConfigurationReader SetKey(string keyName)
        {
            _keyName = keyName;
            return this;
        }

        public ISystemConfig ReadSkin()
        {
            // Only the stored key is passed, without the shop code that ReadConfig adds.
            return _systemConfigurationReader_FromDBDAL.LoadSkin(_keyName);
           
        }
        #endregion

        #region 属性

        private string _shopCode = "";
        public ISystemConfig ReadConfig()
        {
            return _systemConfigurationReader_FromDBDAL.Load(_keyName, _shopCode);
        }

        public bool ReadBool()
        {
            return _systemConfigurationReader_FromDBDAL.ReadBool(_keyName, _shopCode);
        }

        public string ReadString()
        {
            return _systemConfigurationReader_FromDBDAL.ReadString(_keyName, _shopCode);
        }

        #endregion

        private SystemConfigurationReader_FromDBDAL _systemConfigurationReader_FromDBDAL = new SystemConfigurationReader_FromDBDAL();

        private string _keyName = "";
        private static volatile SortedList<string, SystemConfig> _configList;
        private static object _lock = new object();

        /// <summary>
        /// 获取指定系统设置的列表。格式为<系统设置名称, 系统设置>
        /// </summary>
        public static SortedList<string, SystemConfig> ConfigList
        {
            get { return _configList; }
        }

        /// <summary>
        /// 刷新系统设置的列表。
        /// </summary>
        public bool Refresh()
        {
            return true;
        }


        public IList<SystemConfig> GetConfigByKey(string key)
        {
            return _systemConfigurationReader_FromDBDAL.GetConfigByKey(key);
        }

        public SystemConfig GetConfigByKey(string key, string shopCode)
        {
            return _systemConfigurationReader_FromDBDAL.GetConfigByKey(key, shopCode);
        }
        /// <summary>
        /// Takes the key as an argument instead of using the one from SetKey, but still adds the
        /// stored shop code.
        /// </summary>
        public SystemConfig Load(string key)
        {
            return _systemConfigurationReader_FromDBDAL.Load(key,_shopCode);
        }

        public ISystemConfig GetConfigByMac(string mac)
        {
            return _systemConfigurationReader_FromDBDAL.GetConfigByMac(mac);
        }



        protected override Type TargetType
        {
            get { return typeof(SystemConfig); }
        }
    }
}
