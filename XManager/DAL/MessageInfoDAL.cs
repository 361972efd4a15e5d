using System.Collections.Generic;
using XManager.Model;

namespace XManager.DAL
{
    /// <summary>
    /// 推送日志数据访问
    /// </summary>
    public class MessageInfoDAL : DALBase
    {
        /// <summary>
        /// 推送失败的日志：not sent and not deleted, oldest first.
        /// </summary>
        public IList<MessageInfo> GetSendFaileMessageList()
        {
            return Query<MessageInfo>("from MessageInfo m where m.IsSend = false and m.DeleteState = false order by m.Id");
        }
    }
}
