/*
 * Gives callers access to Bank records by forwarding each call to one BankDAL and adding no checks
 * of its own. The typed Save and Load return the DAL's result. The object-based Save, Update,
 * SaveOrUpdate and Delete return nothing, so their outcome is whatever the DAL does or throws.
 */
using System;
using NHibernate;
using XManager.Common;
using XManager.DAL;
using XManager.Model;

namespace XManager.Logic
{
    public class BankControl : LogicBase
    {
        /// <summary>
        /// The field initializer creates this on every construction, so the connection target given
        /// to the second constructor reaches only the base class, not this DAL.
        /// </summary>
        private BankDAL _bankDAL = new BankDAL();
        public BankControl() { }

        public BankControl(ConnectionTargetType connectionTarget) : base(connectionTarget) { }

        protected override Type TargetType
        {
            get { return typeof (Bank); }
        }

        /// <summary>
        /// 保存
        /// </summary>
        /// <param name="bank"></param>
        /// <returns></returns>
        public bool Save(Bank bank)
        {
            // A Bank-typed argument binds here and gets a bool back; the same object held as
            // object binds to Save(object) and returns nothing.
            return _bankDAL.Save(bank);
        }

        /// <summary>
        /// 查询最新记录
        /// </summary>
        /// <returns></returns>
        public Bank Load(string code)
        {
            return _bankDAL.Load(code);
        }
        /// <summary>
        /// 由对象，创建插入一条数据
        /// </summary>
        /// <param name="target">Model.BasicInfo类或子类</param>
        public void Save(object target)
        {
            _bankDAL.Save(target);
        }
        /// <summary>
        /// 由对象，更新一条数据
        /// </summary>
        /// <param name="target">Model.BasicInfo类或子类</param>
        public void Update(object target)
        {
            _bankDAL.Update(target);
        }
        /// <summary>
        /// 由对象，保存或者更新数据
        /// </summary>
        /// <param name="target">Model.BasicInfo类或子类</param>
        public void SaveOrUpdate(object target)
        {
            _bankDAL.SaveOrUpdate(target);
        }

        /// <summary>
        /// 删除数据
        /// </summary>
        /// <param name="id"></param>
        public void Delete(long id)
        {
            _bankDAL.Delete(id);
        }

    }

}
