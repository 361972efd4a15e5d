/*
 * Logic-layer wrapper for BigItemOrBox records: saving a list, saving a list of deletions, loading
 * all items and reading an id value all forward to one BigItemOrBoxDAL field.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using XManager.DAL;
using XManager.Model;


namespace XManager.Logic
{
    public class BigItemOrBoxControl : LogicBase
    {
        #region 构造函数

        public BigItemOrBoxControl()
        {
        }

        /// <summary>
        /// Passes the connection target to LogicBase only; the DAL field is built without it.
        /// </summary>
        public BigItemOrBoxControl(XManager.Common.ConnectionTargetType connectionTarget)
            : base(connectionTarget)
        {
        }

        #endregion

        protected override Type TargetType
        {
            get
            {
                return typeof(BigItemOrBox);
            }
        }
        BigItemOrBoxDAL _BigItemOrBoxDAL = new BigItemOrBoxDAL();



        public bool SaveList(IList<BigItemOrBox> memorialDayManage)
        { 
            // The whole list goes to the DAL in one call and its bool result is returned.
            return _BigItemOrBoxDAL.SaveList(memorialDayManage);
        }


        /// <summary>
        /// 获取大项盒子
        /// </summary>
        /// <returns></returns>
        public IList LoadAllItem()
        { 
            // Non-generic IList; element type is set by the DAL.
            return _BigItemOrBoxDAL.LoadAllItem();
        }

        /// <summary>
        /// 获取大项盒子表中最大的大项盒子ID加1
        /// </summary>
        /// <returns></returns>
        public int GetBigItemOrBoxMaxId()
        { 
            return _BigItemOrBoxDAL.GetBigItemOrBoxMaxId();
        }

        public void SaveDeleteList(IList<BigItemOrBox> delBigitem)
        {
            // Items to remove are passed as one list; the method is void, so the DAL's outcome is
            // not reported back.
            _BigItemOrBoxDAL.SaveDeleteList(delBigitem);
        }
    }
}
