/*
 * Saves, lists and deletes big item or box rows, each batch inside one write, and gives the next
 * box id from the highest BoxId.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using XManager.Common;
using XManager.Model;

namespace XManager.DAL
{
    /// <summary>
    /// 大项盒子数据访问
    /// </summary>
    public class BigItemOrBoxDAL : DALBase
    {
        /// <summary>
        /// 保存或更新各行，一个事务；成功返回true
        /// </summary>
        public bool SaveList(IList<BigItemOrBox> memorialDayManage)
        {
            return TryWrite("大项盒子保存失败", session =>
            {
                foreach (BigItemOrBox item in memorialDayManage)
                {
                    session.SaveOrUpdate(item);
                }
            });
        }

        public IList LoadAllItem()
        {
            return (IList)Query<BigItemOrBox>("from BigItemOrBox order by BoxId, Id");
        }

        /// <summary>
        /// 最大的大项盒子ID加1 (1 when there is none)
        /// </summary>
        public int GetBigItemOrBoxMaxId()
        {
            // max over no rows gives null, so an empty table yields 0 + 1 = 1, and a highest BoxId
            // of 7 yields 8.
            int? max = Query<int?>("select max(BoxId) from BigItemOrBox")[0];
            return (max ?? 0) + 1;
        }

        /// <summary>
        /// 删除各行，一个事务
        /// </summary>
        public void SaveDeleteList(IList<BigItemOrBox> delBigitem)
        {
            Write(session =>
            {
                foreach (BigItemOrBox item in delBigitem)
                {
                    // Merge ties a possibly detached item to this session, and the merged copy is
                    // the one deleted.
                    session.Delete(session.Merge(item));
                }
            });
        }
    }
}
