/*
 * Records and reads royalty log entries by forwarding each call to one RoyaltyLogDAL instance and
 * returning its result unchanged. Writes go in as a list or a single object. Reads filter by date
 * range, ticket and shop code.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using XManager.Common;
using XManager.DAL;
using XManager.Model;
using XManager;
namespace XManager.Logic
{
    /// <summary>
    /// 提成记录
    /// </summary>
    public class RoyaltyLogControl : LogicBase
    {
        /// <summary>
        /// Built by a field initializer for both constructors; the connection target reaches only
        /// LogicBase.
        /// </summary>
        RoyaltyLogDAL _royaltyLogDAL = new RoyaltyLogDAL();

        public RoyaltyLogControl()
            : base()
        {
        }
        public RoyaltyLogControl(ConnectionTargetType connectionTarget)
            : base(connectionTarget)
        {

        }
        protected override Type TargetType
        {
            get
            {
                return typeof(RoyaltyLog);
            }
        }        

        /// <summary>
        /// 保存提成记录
        /// </summary>
        /// <param name="_RoyaltyLog"></param>
        /// <returns></returns>
        public bool SaveRoyaltyLog(IList<RoyaltyLog> _RoyaltyLog)
        {
            // Returns one flag from the DAL for the whole list; no per-item result comes back.
            return _royaltyLogDAL.SaveRoyaltyLog(_RoyaltyLog);
        }


        public void Update(object target)
        {
            _royaltyLogDAL.Update(target);
        }
        public void SaveOrUpdate(object target)
        {
            _royaltyLogDAL.SaveOrUpdate(target);
        }

        public IList<RoyaltyLog> Load(DateTime start,DateTime end,string ticket,string shopcode,string logflag)
        {
            // Differs from LoadRoyaltyList only by the extra logflag string, which is passed to
            // the DAL unchanged.
            return _royaltyLogDAL.Load(start, end, ticket, shopcode, logflag);
        }

        /// <summary>
        /// 获取提成列表
        /// </summary>
        /// <param name="start">开始时间</param>
        /// <param name="end">结束时间</param>
        /// <param name="ticket">消费单号</param>
        /// <param name="shopcode">门店编码</param>
        /// <returns></returns>
        public IList<RoyaltyLog> LoadRoyaltyList(DateTime start, DateTime end, string ticket, string shopcode)
        {
            return _royaltyLogDAL.LoadRoyaltyList(start, end, ticket, shopcode);
        }
    }
}
