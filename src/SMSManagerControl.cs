/*
 * Reads and maintains SMS sending configuration records by forwarding to one SMSManagerDAL
 * instance. The list loaders return non-generic lists that callers must cast, while load(name)
 * returns a single SMSManager. Save and DeleteAll write through the same DAL, and the class keeps
 * no other state.
 */
using System;
using System.Collections.Generic;
using XManager.Common;
using XManager.DAL;
using XManager.Model;
using System.Collections;

namespace XManager.Logic
{
    /// <summary>
    /// 短信群发和发送接口
    /// </summary>
    public class SMSManagerControl : LogicBase
    {
        /// <summary>
        /// Created by a field initializer in both constructors; the connection target goes only to
        /// LogicBase.
        /// </summary>
        private SMSManagerDAL _sMSManagerDAL = new SMSManagerDAL();
        #region 构造函数

        public SMSManagerControl()
            : base()
        {
        }
        public SMSManagerControl(ConnectionTargetType connectionTarget)
            : base(connectionTarget)
        {
        }
        protected override Type TargetType
        {
            get
            {
                return typeof(SMSManager);
            }
        }
        #endregion

        #region 加载
        /// <summary>
        /// 获取有效的配置
        /// </summary>
        /// <returns></returns>
        public IList LoadValidList()
        {
            return _sMSManagerDAL.LoadValidList();
        }
        /// <summary>
        /// 获取指定类型的有效配置
        /// </summary>
        /// <param name="Type">短信类型</param>
        /// <returns></returns>
        public IList LoadValidListByType(int Type)
        {
            // The parameter named Type is an int code, not System.Type, and is passed through
            // unchanged.
            return _sMSManagerDAL.LoadValidListByType(Type);
        }
        /// <summary>
        /// 获取指定ID的有效配置
        /// </summary>
        /// <param name="ID">配置ID</param>
        /// <returns></returns>
        public IList LoadValidListByID(int ID)
        {
            // Returns a list even for a single ID, so callers must check its count.
            return _sMSManagerDAL.LoadValidListByID(ID);
        }
        /// <summary>
        /// 保存
        /// </summary>
        /// <param name="target"></param>
        public void Save(object target)
        {
            _sMSManagerDAL.Save(target);
        }
        #endregion
    

        #region 根据名称加载

        /// <summary>
        /// 根据短信内容选择短信类型
        /// </summary>
        /// <param name="name">短信类型描述</param>
        /// <returns></returns>
        public SMSManager load(string name)
        {
            // Lower-case load is a separate method from any Load member, since C# names are
            // case-sensitive.
            return _sMSManagerDAL.load(name);
        }
        #endregion

        #region 删除记录
        /// <summary>
        /// 清空记录
        /// </summary>
        public void DeleteAll()
        {
            // Takes no filter, so what it removes is fixed by the DAL, and nothing here asks the
            // caller to confirm.
            _sMSManagerDAL.DeleteAll();
        }
        #endregion
    }
}
