/*
 * Saves MessageInfo batches through one writer and fetches the failed ones through a new DAL on
 * each call.
 */
using System.Collections.Generic;
using XManager.Common;
using XManager.DAL;
using XManager.Model;

namespace XManager.Logic
{
    public class MessageControl : LogicBase
    {
        protected override System.Type TargetType
        {
            get { return typeof(MessageInfo); }
        }

        /// <summary>
        /// 保存日志到数据库
        /// </summary>
        /// <param name="messageInfoList"></param>
        public void Save(IList<MessageInfo> messageInfoList)
        {
            XControl_Writer writer = new XControl_Writer();
            // Each entity is queued as an insert, and all are committed together in one
            // SaveAndCommit; an empty list still reaches that call.
            foreach (MessageInfo entity in messageInfoList)
            {
                writer.AddInsertObject(entity);
            }
            // A failed save is only logged; this void method never tells the caller.
            if(!writer.SaveAndCommit())
                XLog.WriteError("推送日志保存失败",null);
        }

        /// <summary>
        /// 获取那些推送失败的日志列表
        /// </summary>
        /// <returns></returns>
        public IList<MessageInfo> GetSendFaileMessageList()
        {
            MessageInfoDAL infoDal=new MessageInfoDAL();
            return infoDal.GetSendFaileMessageList();
        }

    }
}
