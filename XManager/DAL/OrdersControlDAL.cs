/*
 * Reads and deletes hand-board orders (OrderInfo) by board, goods or Id through HQL queries. Lists
 * come in Id order within each board.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using XManager.Model;

namespace XManager.DAL
{
    /// <summary>
    /// 手牌点单数据访问
    /// </summary>
    public class OrdersControlDAL : DALBase
    {
        public IList<OrderInfo> Load(string handboardcode)
        {
            return Query<OrderInfo>("from OrderInfo where HandBoardCode = :board order by Id", "board", handboardcode);
        }

        public IList<OrderInfo> Load()
        {
            return Query<OrderInfo>("from OrderInfo order by HandBoardCode, Id");
        }

        /// <summary>
        /// Whether an order of that goods on the hand board was deleted.
        /// </summary>
        public bool Delete(string HandBoardCode, string GoodsCode)
        {
            // Removes every order of that goods on the board, so repeated rows of one goods go
            // together. The result is true when Execute reports more than zero rows.
            return Execute("delete OrderInfo where HandBoardCode = :board and GoodsCode = :goods", "board", HandBoardCode, "goods", GoodsCode) > 0;
        }

        public bool Delete(long Id)
        {
            return Execute("delete OrderInfo where Id = :id", "id", Id) > 0;
        }

        /// <summary>
        /// Deletes the orders taken before today.
        /// </summary>
        public bool DeleteBefore()
        {
            // DateTime.Today is midnight of the current day, so orders added at any time today
            // stay. True is returned whatever Execute reports.
            Execute("delete OrderInfo where AddDate < :today", "today", DateTime.Today);
            return true;
        }

        /// <summary>
        /// The hand-board codes that hold orders.
        /// </summary>
        public IList LoadByHandBoardCode()
        {
            return (IList)Query<string>("select distinct HandBoardCode from OrderInfo order by HandBoardCode");
        }

        public OrderInfo LoadOrderInfo(string HandBoardCode, string GoodsCode)
        {
            // Ordered by Id, so when a board holds the goods more than once, the lowest-Id order
            // is the one returned.
            return QueryFirst<OrderInfo>("from OrderInfo where HandBoardCode = :board and GoodsCode = :goods order by Id", "board", HandBoardCode, "goods", GoodsCode);
        }

        public OrderInfo LoadOrderInfoById(long Id)
        {
            return QueryFirst<OrderInfo>("from OrderInfo where Id = :id", "id", Id);
        }
    }
}
