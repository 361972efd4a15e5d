using System;
using System.Collections.Generic;
using XManager.Model;

namespace XManager.DAL
{
    /// <summary>
    /// 检查记录数据访问
    /// </summary>
    public class CheckRecordDAL : DALBase
    {
        /// <summary>
        /// The records of a type (all types when empty) from the start day to the end day.
        /// </summary>
        public IList<CheckRecord> LoadRecord(string type, DateTime start, DateTime end)
        {
            HqlFilter filter = new HqlFilter("from CheckRecord where AddDate >= :start and AddDate < :end", "start", start.Date, "end", end.Date.AddDays(1))
                .And("Type = :type", "type", type);
            return Query<CheckRecord>(filter.Text("order by AddDate, Id"), filter.Args);
        }
    }
}
