/*
 * Logic-layer wrapper for automatic-send records: reading and appending send records, fetching a
 * message template by key, checking the auto-send flag and reading system configuration all
 * delegate to one AutoSendDAL field. No state beyond that field is kept, and no method here
 * depends on another being called first.
 */
using System;
using System.Collections.Generic;

using XManager.DAL;
using XManager.Model;

namespace XManager.Logic
{
    public class AutoSendControl : LogicBase
    {
        #region 构造函数

        public AutoSendControl()
        {
        }

        public AutoSendControl(XManager.Common.ConnectionTargetType connectionTarget)
            : base(connectionTarget)
        {
        }

        #endregion

        protected override Type TargetType
        {
            get
            {
                return typeof(AutoSendRecord);
            }
        }
        AutoSendDAL _autoSendDAL = new AutoSendDAL();

        /// <summary>
        /// 查询发送记录
        /// </summary>
        /// <returns></returns>
        public IList<AutoSendRecord> GetAutoSendRecord()
        {
            return _autoSendDAL.GetAutoSendRecord();
        }

        /// <summary>
        /// 插入记录
        /// </summary>
        /// <param name="_listAuto"></param>
        public void AddAutoSendRecord(IList<AutoSendRecord> _listAuto)
        {
            // The whole list is handed over in one call; a null or empty list reaches the DAL as
            // it is.
            _autoSendDAL.AddAutoSendRecord(_listAuto);
        }

        /// <summary>
        /// 取得模板
        /// </summary>
        /// <returns></returns>
        public MessageTemplate messageTemp(string keyName)
        {
            // keyName passes through unchanged; what comes back for an unknown key is up to the
            // DAL.
            return _autoSendDAL.messageTemp(keyName);
        }

        /// <summary>
        /// 检查自动发送
        /// </summary>
        /// <returns></returns>
        public bool CheckAutoSend()
        {
            // The true/false answer is the DAL's, unaltered.
            return _autoSendDAL.CheckAutoSend();
        }

        /// <summary>
        /// 获取系统参数
        /// </summary>
        /// <returns></returns>
        public IList<SystemConfig> SystemConfig()
        {
            // Returns the DAL's full configuration list; no filtering is done here.
            return _autoSendDAL.SystemConfig();
        }


        public void Save(object target)
        {
            _autoSendDAL.Save(target);
        }
        public void Update(object target)
        {
            _autoSendDAL.Update(target);
        }
        public void SaveOrUpdate(object target)
        {
            _autoSendDAL.SaveOrUpdate(target);
        }
    }
}
