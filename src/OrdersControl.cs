/*
 * Forwards order queries and deletes for OrderInfo to one OrdersControlDAL created with each
 * instance, and returns the DAL's results unchanged. The constructor overload taking a
 * ConnectionTargetType passes it to the LogicBase constructor.
 */
using System;
using System.Collections.Generic;
using XManager.DAL;
using System.Collections;
using XManager.Model;
using XManager.Common;

namespace XManager.Logic
{
    public class OrdersControl:LogicBase 
    {
            #region 接口实现
   
            private OrdersControlDAL orderscontroldal = new OrdersControlDAL();

            public OrdersControl()
            { 
            }

            public OrdersControl(ConnectionTargetType connectionTarget) : base(connectionTarget) 
            {
            }

        #region IOrders Members

        protected override System.Type TargetType
        {
            get {  return typeof(OrderInfo); }
        }


        public IList<OrderInfo> Load(string handboardcode)
        {
            return orderscontroldal.Load(handboardcode);  
        }


        public IList<OrderInfo> Load()
        {
            return orderscontroldal.Load();
        }

        /// <summary>
        /// Deletes by HandBoardCode and GoodsCode together; the bool result comes straight from the
        /// DAL.
        /// </summary>
        public bool Delete(string HandBoardCode, string GoodsCode)
        {
            return orderscontroldal.Delete(HandBoardCode, GoodsCode);
        }

        /// <summary>
        /// Overload that deletes by Id instead of by the code pair.
        /// </summary>
        public bool Delete(Int64 Id)
        {
            return orderscontroldal.Delete(Id);
        }

        public bool DeleteBefore()
        {
            return orderscontroldal.DeleteBefore();
        }

        public IList LoadByHandBoardCode()
        {
             return orderscontroldal.LoadByHandBoardCode();
        }

        public OrderInfo LoadOrderInfo(string HandBoardCode, string GoodsCode)
        {
            return orderscontroldal.LoadOrderInfo(HandBoardCode, GoodsCode);
        }

        #endregion

        #region IOrders Members


        public OrderInfo LoadOrderInfoById(Int64 Id)
        {
            return orderscontroldal.LoadOrderInfoById(Id);
        }

        #endregion

        #endregion
    }
}
