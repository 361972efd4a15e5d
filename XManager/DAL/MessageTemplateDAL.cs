/*
 * Lists, soft-deletes and saves SMS templates.
 */
using System.Collections;
using XManager.Model;

namespace XManager.DAL
{
    /// <summary>
    /// 短信模板数据访问
    /// </summary>
    public class MessageTemplateDAL : DALBase
    {
        /// <summary>
        /// 未删除的短信模板
        /// </summary>
        public IList GetAllMessageTemplate()
        {
            // The result is handed back as a non-generic IList; deleted templates are left out.
            return (IList)Query<MessageTemplate>("from MessageTemplate where DeleteState = false order by Id");
        }

        /// <summary>
        /// 删除短信模板：sets its delete state to 1.
        /// </summary>
        public void DelMessageTem(int id)
        {
            // This is a soft delete: the row stays but drops out of GetAllMessageTemplate. The int
            // Id is widened to long for the parameter.
            Execute("update MessageTemplate set DeleteState = true where Id = :id", "id", (long)id);
        }

        public void SaveTemp(MessageTemplate messageTemp)
        {
            SaveOrUpdate(messageTemp);
        }
    }
}
