using System;
using System.Collections.Generic;
using XManager.Common;
using XManager.DAL;
using XManager.Model;

namespace XManager.Logic
{
    /// <summary>
    /// 客户来自控信
    /// </summary>
    public class MemberSourceControl : LogicBase
    {
        MemberSourceDAL _memberSourceDAL = new MemberSourceDAL();

        /// <summary>
        /// 构造函数
        /// </summary>
        public MemberSourceControl() { }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="connectionTarget">连接对象参数</param>
        public MemberSourceControl(ConnectionTargetType connectionTarget)
            : base(connectionTarget) { }

        /// <summary>
        /// 目标类型
        /// </summary>
        protected override System.Type TargetType
        {
            get { return typeof(XManager.Model.MemberSource); }
        }

        /// <summary>
        /// 加载所有客户来自
        /// </summary>
        /// <returns></returns>
        public IList<XManager.Model.MemberSource> LoadMemberSourceList()
        {
            // This overload takes no shop filter. The shopcode overload below narrows the list to
            // one shop.
            return _memberSourceDAL.LoadMemberSourceList();
        }
        /// <summary>
        /// 加载所有客户来自
        /// </summary>
        /// <returns></returns>
        public IList<XManager.Model.MemberSource> LoadMemberSourceList(string shopcode)
        {
            return _memberSourceDAL.LoadMemberSourceList(shopcode);
        }
        /// <summary>
        /// 加载未删除所有客户来自
        /// </summary>
        /// <returns></returns>
        public IList<XManager.Model.MemberSource> LoadMemberSource()
        {
            return _memberSourceDAL.LoadMemberSource();
        }

        /// <summary>
        /// 修改客户来自最后加载日期
        /// </summary>
        /// <param name="id"></param>
        public void UpdateLoadMemberSource(long id)
        {
            _memberSourceDAL.UpdateLoadMemberSource(id);
        }
  
        /// <summary>
        /// 加载已删除的客户来自
        /// </summary>
        /// <returns></returns>
        public IList<XManager.Model.MemberSource> dLoadMemberSource()
        {
            // Returns only deleted sources, the counterpart of LoadMemberSource.
            return _memberSourceDAL.dLoadMemberSource();
        }

        /// <summary>
        /// 根据编码加载客户来自
        /// </summary>
        /// <param name="code"></param>
        /// <returns></returns>
        public IList<XManager.Model.MemberSource> LoadMemberSourceCode(string code)
        {
            return _memberSourceDAL.LoadMemberSourceCode(code);
        }

        /// <summary>
        /// 保存客户来自
        /// </summary>
        /// <param name="memberSource"></param>
        public void Save(XManager.Model.MemberSource memberSource)
        {
            // Calls with a typed MemberSource bind here rather than to Save(object). Both end in
            // the DAL.
            _memberSourceDAL.Save(memberSource);
        }

        /// <summary>
        /// 修改客户来自
        /// </summary>
        /// <param name="memberSource"></param>
        public void Update(XManager.Model.MemberSource memberSource)
        {
            _memberSourceDAL.Update(memberSource);
        }

        /// <summary>
        /// 根据客户来自编码和门店编码获得客户来自对象
        /// </summary>
        /// <param name="code"></param>
        /// <param name="shopCode"></param>
        /// <returns></returns>
        public MemberSource GetMemberSoource(string code, string shopCode)
        {
            // A source is identified by its code together with the shop code, so the same code can
            // exist in different shops.
            return _memberSourceDAL.GetMemberSoource(code, shopCode);
        }
        public IList<MemberSource> GetListByName(string name)
        {
            // Lookup by name, used for example to check for duplicate names.
            return _memberSourceDAL.GetListByName(name);
        }
        /// <summary>
        /// 保存
        /// </summary>
        /// <param name="target"></param>
        public void Save(object target)
        {
            _memberSourceDAL.Save(target);
        }

        /// <summary>
        /// 修改
        /// </summary>
        /// <param name="target"></param>
        public void Update(object target)
        {
            _memberSourceDAL.Update(target);
        }

        /// <summary>
        /// 保存或修改
        /// </summary>
        /// <param name="target"></param>
        public void SaveOrUpdate(object target)
        {
            _memberSourceDAL.SaveOrUpdate(target);
        }
    }
}
