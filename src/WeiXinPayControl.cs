/*
 * Handles WeiXinPay records by forwarding to one WeiXinPayDAL, with a typed Save and Load plus
 * object-based Save, Update and SaveOrUpdate.
 */
using System;
using XManager.Common;
using XManager.Model;
using XManager.DAL;
using NHibernate;

namespace XManager.Logic
{
    public class WeiXinPayControl : LogicBase
    {

        /// <summary>
        /// Set only by the parameterless constructor, so it is null after the connection-target
        /// constructor.
        /// </summary>
        private ISession _session;
        private WeiXinPayDAL _weiXinPayDAL = new WeiXinPayDAL();
        public WeiXinPayControl()
        {
            // OpenSession comes from LogicBase; the session it returns is kept in _session for the
            // life of this object.
            _session = OpenSession();
        }

        public WeiXinPayControl(ConnectionTargetType connectionTarget) : base(connectionTarget) { }

        protected override Type TargetType
        {
            get { return typeof(WeiXinPay); }
        }

        /// <summary>
        /// 保存
        /// </summary>
        /// <param name="weixinpay"></param>
        /// <returns></returns>
        public bool Save(WeiXinPay weixinpay)
        {
            // A WeiXinPay-typed argument binds here and gets a bool; the same object held as
            // object binds to Save(object), which returns nothing.
            return _weiXinPayDAL.Save(weixinpay);
        }

        /// <summary>
        /// 查询最新记录
        /// </summary>
        /// <returns></returns>
        public WeiXinPay Load(string code)
        {
            return _weiXinPayDAL.Load(code);
        }
        /// <summary>
        /// 由对象，创建插入一条数据
        /// </summary>
        /// <param name="target">Model.BasicInfo类或子类</param>
        public void Save(object target)
        {
            _weiXinPayDAL.Save(target);
        }
        /// <summary>
        /// 由对象，更新一条数据
        /// </summary>
        /// <param name="target">Model.BasicInfo类或子类</param>
        public void Update(object target)
        {
            _weiXinPayDAL.Update(target);
        }
        /// <summary>
        /// 由对象，保存或者更新数据
        /// </summary>
        /// <param name="target">Model.BasicInfo类或子类</param>
        public void SaveOrUpdate(object target)
        {
            _weiXinPayDAL.SaveOrUpdate(target);
        }


    }

}
