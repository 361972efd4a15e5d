/*
 * Suspended tickets are saved, listed and deleted through SuspendRemindDAL, keyed by ticket code.
 * Each constructor also opens a session from LogicBase and stores it in _session. The four data
 * methods forward to the DAL and return its result unchanged.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using NHibernate;
using XManager.Model;
using XManager.DAL;
using XManager.Common;


namespace XManager.Logic
{
   public class SuspendRemindControl:LogicBase
   {
       private ISession _session;

        private SuspendRemindDAL _suspendRemindDAL = new SuspendRemindDAL();
        public SuspendRemindControl()
        {
            this._session = base.OpenSession();
        }

        public SuspendRemindControl(ConnectionTargetType connectionTarget)
            : base(connectionTarget)
        {
            // base(connectionTarget) runs before this body, so OpenSession is called after
            // LogicBase has already received the connection target.
            this._session = base.OpenSession();
        }


        protected override Type TargetType
        {
            get { return typeof(SuspendRemind); }
        }

        /// <summary>
        /// 保存被多线顾客开单挂起的单据
        /// </summary>
        /// <param name="suspendRemind"></param>
        /// <returns></returns>
        public bool SaveSuspendRemind(IList<SuspendRemind> suspendRemind)
        {
            // The whole list goes to the DAL in one call and the DAL's bool comes back as is. No
            // null or empty check happens here.
            return _suspendRemindDAL.SaveSuspendRemind(suspendRemind);
        }

        /// <summary>
        /// 当开单解挂时，调用删除存储在这个表里面的相应的单据号
        /// </summary>
        /// <param name="TicketCode"></param>
        /// <returns></returns>
        public bool DelSuspendRemind(string TicketCode)
        {
            return _suspendRemindDAL.DelSuspendRemind(TicketCode);
        }

        /// <summary>
        /// 根据单号导出tbSuspendRemind这个表存储的项目
        /// </summary>
        /// <param name="TicketCode"></param>
        /// <returns></returns>
        public IList<SuspendRemind> LoadInfo(string TicketCode)
        {
            return _suspendRemindDAL.LoadInfo(TicketCode);
        }
        

        /// <summary>
        /// 导出所有存储在tbSuspendRemind这个表里面的项目
        /// </summary>
        /// <returns></returns>
        public IList<SuspendRemind> LoadInfo()
        {
            // The parameterless overload takes no filter, while LoadInfo(TicketCode) above reaches
            // the DAL overload keyed by ticket.
            return _suspendRemindDAL.LoadInfo();
        }
    }

}
