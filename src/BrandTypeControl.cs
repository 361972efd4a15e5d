/*
 * Gives callers BrandType lookups and writes by forwarding each call unchanged to one
 * BrandTypeDAL. Lookups come either as lists, filtered by code, unit type, shop or a mark on the
 * row, or as single records found by code or by name and unit type. Writes accept either a typed
 * BrandType or any object. No state is kept beside the DAL field, so calls may be made in any
 * order, and the results, nulls and exceptions are exactly those of the DAL.
 */
using System;
using XManager.DAL;
using XManager.Common;
using XManager.Model;

namespace XManager.Logic
{
    public class BrandTypeControl : LogicBase
    {
        /// <summary>
        /// The field initializer builds this DAL, so the connection target of the second
        /// constructor goes only to LogicBase.
        /// </summary>
        private BrandTypeDAL _brandTypeDAL = new BrandTypeDAL();
        public BrandTypeControl() { }

        public BrandTypeControl(ConnectionTargetType connectionTarget)
            : base(connectionTarget)
        { }

        /// <summary>
        /// Reports BrandType to LogicBase as this control's entity type.
        /// </summary>
        protected override Type TargetType
        {
            get { return typeof(BrandType); }
        }

        /// <summary>
        /// 装载BrandType没有被标记的数据
        /// </summary>
        /// <returns></returns>
        public System.Collections.Generic.IList<BrandType> LoadValidList()
        {
            return _brandTypeDAL.LoadValidList();
        }

        /// <summary>
        /// 装载BrandCode的到对象
        /// </summary>
        /// <returns></returns>
        public System.Collections.Generic.IList<BrandType> LoadBrandTypeCode(string code)
        {
            // Returns a list even though it looks up by one code; compare Load(code), which
            // returns a single BrandType.
            return _brandTypeDAL.LoadBrandTypeCode(code);
        }

        /// <summary>
        /// 保存BrandType对象到数据库
        /// </summary>
        /// <param name="brandType">brandType对象</param>
        public void Save(BrandType brandType)
        {
            // A BrandType-typed argument binds here; the same object held as object binds to
            // Save(object), which goes to the DAL's object overload instead.
            _brandTypeDAL.Save(brandType);
        }

        /// <summary>
        /// 加载会员种类
        /// </summary>
        /// <returns></returns>
        public System.Collections.Generic.IList<BrandType> LoadMemberSource()
        {
            return _brandTypeDAL.LoadMemberSource();
        }
        /// <summary>
        /// 显示未标记的会员卡类型
        /// </summary>
        /// <param name="id"></param>
        public void UpdateLoadBrandType(long id)
        {
            // Takes only a numeric id and returns nothing, so callers cannot see from here whether
            // any row changed.
            _brandTypeDAL.UpdateLoadBrandType(id);
        }

        /// <summary>
        /// 通过联系人查客户
        /// </summary>
        /// <returns></returns>
        public System.Collections.Generic.IList<BrandType> dLoadMemberSource()
        {
            return _brandTypeDAL.dLoadMemberSource();
        }

        /// <summary>
        /// 根据可获取的机构类型，加载其显示的BrandType
        /// </summary>
        /// <param name="unitTypeCode">获取名称的值</param>
        /// <returns></returns>
        public System.Collections.Generic.IList<BrandType> LoadByUnitType(string unitTypeCode)
        {
            // The one-argument form passes no shop code; use the overload below to pass one.
            return _brandTypeDAL.LoadByUnitType(unitTypeCode);
        }

        /// <summary>
        /// 根据可获取的机构类型，加载其显示的BrandType
        /// </summary>
        /// <param name="unitTypeCode">获取名称的值</param>
        /// <returns></returns>
        public System.Collections.Generic.IList<BrandType> LoadByUnitType(string unitTypeCode, string shopcode)
        {
            return _brandTypeDAL.LoadByUnitType(unitTypeCode, shopcode);
        }


        public BrandType Load(string code)
        {
            return _brandTypeDAL.Load(code);
        }
        /// <summary>
        /// 根据名称和机构类型，加载BrandType
        /// </summary>
        /// <param name="UnitTypeCode">机构类型</param>
        /// <returns></returns>
        public BrandType LoadByName(string name, string UnitTypeCode)
        {
            return _brandTypeDAL.LoadByName(name, UnitTypeCode);
        }
        /// <summary>
        /// 由对象，创建插入一条数据
        /// </summary>
        /// <param name="target">Model.BasicInfo类或子类</param>
        public void Save(object target)
        {
            _brandTypeDAL.Save(target);
        }
        /// <summary>
        /// 由对象，更新一条数据
        /// </summary>
        /// <param name="target">Model.BasicInfo类或子类</param>
        public void Update(object target)
        {
            _brandTypeDAL.Update(target);
        }
        /// <summary>
        /// 由对象，保存或者更新数据
        /// </summary>
        /// <param name="target">Model.BasicInfo类或子类</param>
        public void SaveOrUpdate(object target)
        {
            _brandTypeDAL.SaveOrUpdate(target);
        }
    }
}
