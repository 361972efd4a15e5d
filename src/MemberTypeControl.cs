using System;
using System.Collections.Generic;
using XManager.Common;
using XManager.DAL;
using XManager.Model;
using System.Collections;

namespace XManager.Logic
{
    /// <summary>
    /// 客户类型控信
    /// </summary>
    public class MemberTypeControl : LogicBase
    {
        MemberTypeDAL _memberTypeDAL = new MemberTypeDAL();

        /// <summary>
        /// 构造函数
        /// </summary>
        public MemberTypeControl() { }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="connectionTarget">连接对象参数</param>
        public MemberTypeControl(ConnectionTargetType connectionTarget)
            : base(connectionTarget) { }

        /// <summary>
        /// 目标类型
        /// </summary>
        protected override System.Type TargetType
        {
            get { return typeof(XManager.Model.MemberType); }
        }

        /// <summary>
        /// 加载所有客户类型
        /// </summary>
        /// <returns></returns>
        public IList<XManager.Model.MemberType> LoadMemberTypeList()
        {
            return _memberTypeDAL.LoadMemberTypeList();
        }


        /// <summary>
        /// 根据客户类型和门店编码获得客户类型对象
        /// </summary>
        /// <param name="code">类型编码</param>
        /// <param name="shopCode">门店编码</param>
        /// <returns></returns>
        public MemberType LoadMemberTypeByCode(string code, string shopCode)
        {
            // A type is keyed by code and shop code together, so codes may repeat across shops.
            return _memberTypeDAL.LoadMemberTypeByCode(code, shopCode);
        }

        /// <summary>
        /// 修改客户类型最后加载日期
        /// </summary>
        /// <param name="id"></param>
        public void UpdateLoadMemberType(long id)
        {
            _memberTypeDAL.UpdateLoadMemberType(id);
        }


        /// <summary>
        /// 加载未删除客户类型
        /// </summary>
        /// <returns></returns>
        public IList<XManager.Model.MemberType> LoadMemberSource()
        {
            // Despite the name, this returns member types that are not deleted.
            return _memberTypeDAL.LoadMemberSource();
        }

        /// <summary>
        /// 根据客户类型编码加载客户类型
        /// </summary>
        /// <param name="code"></param>
        /// <returns></returns>
        public IList<XManager.Model.MemberType> LoadMemberTypeCode(string code)
        {
            return _memberTypeDAL.LoadMemberTypeCode(code);
        }

        /// <summary>
        /// 加载已删除的客户类型
        /// </summary>
        /// <returns></returns>
        public IList<XManager.Model.MemberType> dLoadMemberSource()
        {
            // Returns deleted member types, the counterpart of LoadMemberSource.
            return _memberTypeDAL.dLoadMemberSource();
        }


        /// <summary>
        /// 加载所有客户类型
        /// </summary>
        /// <returns></returns>
        public IList<XManager.Model.MemberType> LoadMemberTypeList(string shopCode)
        {
            // This is the shop-filtered form of LoadMemberTypeList().
            return _memberTypeDAL.LoadMemberTypeList(shopCode);
        }


        /// <summary>
        /// 保存客户类型
        /// </summary>
        /// <param name="memberType"></param>
        public void Save(XManager.Model.MemberType memberType)
        {
            _memberTypeDAL.Save(memberType);
        }

        /// <summary>
        /// 修改客户类型
        /// </summary>
        /// <param name="memberType"></param>
        public void Update(XManager.Model.MemberType memberType)
        {
            // Calls with a typed MemberType bind here rather than to Update(object).
            _memberTypeDAL.Update(memberType);
        }
        /// <summary>
        /// 通过名称加载客户类型
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public IList<XManager.Model.MemberType> GetListByName(string name)
        {
            return _memberTypeDAL.GetListByName(name);
        }

        /// <summary>
        /// 保存
        /// </summary>
        /// <param name="target"></param>
        public void Save(object target)
        {
            _memberTypeDAL.Save(target);
        }

        /// <summary>
        /// 修改
        /// </summary>
        /// <param name="target"></param>
        public void Update(object target)
        {
            _memberTypeDAL.Update(target);
        }

        /// <summary>
        /// 保存或修改
        /// </summary>
        /// <param name="target"></param>
        public void SaveOrUpdate(object target)
        {
            _memberTypeDAL.SaveOrUpdate(target);
        }
    }
}
