using System;
using System.Collections.Generic;
using System.Collections;
using XManager.DAL;
using XManager.Common;
using XManager.Model;

namespace XManager.Logic
{
    /// <summary>
    /// Business logic for base types, scoped optionally by shop.
    /// </summary>
    public class BaseTypeControl : LogicBase
    {
        private BaseTypeDAL _baseTypeDAL = new BaseTypeDAL();
        public BaseTypeControl() { }

        public BaseTypeControl(ConnectionTargetType connectionTarget) : base(connectionTarget) { }

        protected override Type TargetType
        {
            get { return typeof(BaseType); }
        }

        #region IBaseTypeControl 成员
        /// <summary>
        /// 添加对象
        /// </summary>
        /// <param name="baseType"></param>
        public void Save(BaseType baseType)
        {
            _baseTypeDAL.Save(baseType);
        }

        /// <summary>
        /// 更新对象
        /// </summary>
        /// <param name="baseType"></param>
        public void Update(BaseType baseType)
        {
            _baseTypeDAL.Update(baseType);
        }

        /// <summary>
        /// 根据基本类型名，查询出所有的类型
        /// </summary>
        /// <param name="basetypename">基本类型名</param>
        /// <returns></returns>
        public IList<BaseType> LoadTypeList(string basetypename)
        {
            return _baseTypeDAL.LoadTypeList(basetypename);
        }

        /// <summary>
        /// GetSignBaseType
        /// </summary>
        /// <param name="typecode">typecode</param>
        /// <param name="shopcode">shopcode</param>
        /// <returns></returns>
        public BaseType GetSignBaseType(string typecode, string shopcode)
        {
            return _baseTypeDAL.GetSignBaseType(typecode, shopcode);
        }

        /// <summary>
        /// GetSignBaseTypeByName
        /// </summary>
        /// <param name="typename">typename</param>
        /// <param name="shopcode">shopcode</param>
        /// <returns></returns>
        public BaseType GetSignBaseTypeByName(string typename, string shopcode)
        {
            return _baseTypeDAL.GetSignBaseTypeByName(typename, shopcode);
        }
        /// <summary>
        /// 根据基本类型名，查询出所有的类型
        /// </summary>
        /// <param name="basetypename">基本类型名</param>
        /// <returns></returns>
        public IList<BaseType> LoadOneTypeList(string basetypename, string shopcode)
        {
            return _baseTypeDAL.LoadOneTypeList(basetypename, shopcode);
        }

        /// <summary>
        /// 根据子类型查询父类型下的所有子类型
        /// </summary>
        /// <param name="basetypename">基本类型名</param>
        /// <returns>BaseType List</returns>
        public IList LoadTypeList(string basetypename, string shopcode)
        {
            return _baseTypeDAL.LoadTypeList(basetypename, shopcode);
        }

        #endregion


        /// <summary>
        /// 由对象，创建插入一条数据
        /// </summary>
        /// <param name="target">BaseType类或子类</param>
        public void Save(object target)
        {
            _baseTypeDAL.Save(target);
        }
        /// <summary>
        /// 由对象，更新一条数据
        /// </summary>
        /// <param name="target">BaseType类或子类</param>
        public void Update(object target)
        {
            _baseTypeDAL.Update(target);
        }
        /// <summary>
        /// 由对象，保存或者更新数据
        /// </summary>
        /// <param name="target">BaseType类或子类</param>
        public void SaveOrUpdate(object target)
        {
            _baseTypeDAL.SaveOrUpdate(target);
        }

        /// <summary>
        /// 判断类型名是否已经存在
        /// </summary>
        /// <param name="type">类型</param>
        /// <param name="basetype">基本类型代码</param>
        /// <param name="name">类型名</param>
        /// <param name="withoutId">除去自己的类型id</param>
        /// <returns></returns>
        public bool Exists(Type type, string basetype, string name, int withoutId)
        {
            return _baseTypeDAL.Exists(type, basetype, name, withoutId);
        }

        /// <summary>
        /// 判断类型名是否已经存在
        /// </summary>
        /// <param name="type">类型</param>
        /// <param name="basetype">基本类型代码</param>
        /// <param name="name">类型名</param>
        /// <param name="withoutId">除去自己的类型id</param>
        /// <returns></returns>
        public bool Exists(Type type, string basetype, string name, int withoutId, string shopcode)
        {
            return _baseTypeDAL.Exists(type, basetype, name, withoutId, shopcode);
        }
    }
}
