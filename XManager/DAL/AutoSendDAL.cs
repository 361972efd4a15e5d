using System.Collections.Generic;
using XManager.Model;

namespace XManager.DAL
{
    /// <summary>
    /// 自动发送短信数据访问：its records, templates by name and the 自动发送 setting.
    /// </summary>
    public class AutoSendDAL : DALBase
    {
        public const string AutoSendKey = "自动发送";

        public IList<AutoSendRecord> GetAutoSendRecord()
        {
            return Query<AutoSendRecord>("from AutoSendRecord a order by a.SendDate, a.Id");
        }

        /// <summary>
        /// 插入记录，一个事务
        /// </summary>
        public void AddAutoSendRecord(IList<AutoSendRecord> _listAuto)
        {
            Write(session =>
            {
                foreach (AutoSendRecord record in _listAuto)
                {
                    session.Save(record);
                }
            });
        }

        /// <summary>
        /// 按名称取未删除的短信模板 (null when there is none)
        /// </summary>
        public MessageTemplate messageTemp(string keyName)
        {
            return QueryFirst<MessageTemplate>("from MessageTemplate m where m.Name = :name and m.DeleteState = false order by m.Id", "name", keyName);
        }

        /// <summary>
        /// 自动发送是否开启：a 自动发送 setting switched on.
        /// </summary>
        public bool CheckAutoSend()
        {
            return QueryFirst<SystemConfig>("from SystemConfig c where c.KeyName = :key and c.OnOff = true", "key", AutoSendKey) != null;
        }

        public IList<SystemConfig> SystemConfig()
        {
            return Query<SystemConfig>("from SystemConfig c order by c.KeyName, c.Id");
        }
    }
}
