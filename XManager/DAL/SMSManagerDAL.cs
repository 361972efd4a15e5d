/*
 * Queries SMS settings and skips soft-deleted rows in every read. DeleteAll is the exception: it
 * removes every row.
 */
using System.Collections;
using XManager.Model;

namespace XManager.DAL
{
    /// <summary>
    /// 短信设置数据访问
    /// </summary>
    public class SMSManagerDAL : DALBase
    {
        public IList LoadValidList()
        {
            return (IList)Query<SMSManager>("from SMSManager where DeleteState = false order by Id");
        }

        public IList LoadValidListByType(int Type)
        {
            return (IList)Query<SMSManager>("from SMSManager where DeleteState = false and Type = :type order by Id", "type", Type);
        }

        public IList LoadValidListByID(int ID)
        {
            // Returns a list instead of a single object; the list is empty when the row is missing
            // or deleted. ID is widened to long before binding.
            return (IList)Query<SMSManager>("from SMSManager where DeleteState = false and Id = :id", "id", (long)ID);
        }

        /// <summary>
        /// 短信类型描述对应的有效设置，or null
        /// </summary>
        public SMSManager load(string name)
        {
            // When several valid rows share the name, the one with the lowest Id is returned.
            return QueryFirst<SMSManager>("from SMSManager where DeleteState = false and Name = :name order by Id", "name", name);
        }

        /// <summary>
        /// 清空记录
        /// </summary>
        public void DeleteAll()
        {
            // Deleted-state rows are removed too, and the affected count is ignored.
            Execute("delete from SMSManager");
        }
    }
}
