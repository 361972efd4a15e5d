/*
 * Looks up and stores service-item types, series types and sale types. Every method forwards to
 * one UnitTypeDAL built with the instance, so the control adds no rules of its own. Its many
 * overloads differ only in whether a shop code, type code or name is passed along as a filter.
 * TargetType reports UnitType to LogicBase even though SaleType records pass through the same DAL.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using XManager.Common;
using XManager.DAL;
using XManager.Model;

namespace XManager.Logic
{
    /// <summary>
    /// 单项类型控制
    /// </summary>
    public class UnitTypeControl : LogicBase
    {
        /// <summary>
        /// Created without the connectionTarget given to the second constructor. Every method here
        /// uses it, for reads and writes alike.
        /// </summary>
        private UnitTypeDAL _unitTypeDAL = new UnitTypeDAL();

        /// <summary>
        /// 构建实例
        /// </summary>
        public UnitTypeControl()
            : base()
        {
        }
        public UnitTypeControl(ConnectionTargetType connectionTarget) : base(connectionTarget)
        {
        }

        protected override Type TargetType
        {
            get { return typeof(UnitType); }
        }

        /// <summary>
        /// 返回单项类型列表
        /// </summary>
        public IList<UnitType> LoadAll()
        {
            return _unitTypeDAL.LoadAll();
        }

        /// <summary>
        /// 取得项目类别列表
        /// </summary>
        public IList<UnitType> LoadUnitTypeList()
        {
            return _unitTypeDAL.LoadUnitTypeList();
        }

        /// <summary>
        /// With a shop code the list is narrowed to that shop; the parameterless overload below
        /// asks the DAL without one.
        /// </summary>
        public IList<UnitType> GetUnitTypeList(string shopCode)
        {
            return _unitTypeDAL.GetUnitTypeList(shopCode);
        }

        public IList<UnitType> GetUnitTypeList()
        {
            return _unitTypeDAL.GetUnitTypeList();
        }

        public SaleType LoadSaleType(long id)
        {
            return _unitTypeDAL.LoadSaleType(id);
        }
        public IList<SaleType> LoadSaleTypeList()
        {
            return _unitTypeDAL.LoadSaleTypeList();
        }
        public IList<UnitType> LoadUnitTypeList(string shopcode)
        {
            return _unitTypeDAL.LoadUnitTypeList(shopcode);
        }
        public IList<UnitType> LoadAllUnitTypeList()
        {
            return _unitTypeDAL.LoadAllUnitTypeList();
        }

        /// <summary>
        /// Looks a type up among all types by its code; the two-argument form adds a shop filter.
        /// </summary>
        public UnitType LoadUnitTypeFromAll(string code)
        {
            return _unitTypeDAL.LoadUnitTypeFromAll(code);
        }

        public UnitType LoadUnitTypeFromAll(string code, string shopcode)
        {
            return _unitTypeDAL.LoadUnitTypeFromAll(code,shopcode);
        }
        public IList<UnitType> LoadSeriesTypeList()
        {
            return _unitTypeDAL.LoadSeriesTypeList();
        }
        public IList<UnitType> LoadSeriesTypeList(string unitTypeCode)
        {
            return _unitTypeDAL.LoadSeriesTypeList(unitTypeCode);
        }
        /// <summary>
        /// Takes the same unitTypeCode argument as LoadSeriesTypeList but calls a different DAL
        /// method.
        /// </summary>
        public IList<UnitType> GetSeriesTypeList(string unitTypeCode)
        {
            return _unitTypeDAL.GetSeriesTypeList(unitTypeCode);
        }
        public IList<UnitType> GetSeriesTypeList(string unitTypeCode, string shopCode)
        {
            return _unitTypeDAL.GetSeriesTypeList(unitTypeCode,shopCode);
        }



        /// <summary>
        /// 保存项目类别
        /// </summary>
        /// <param name="unitType"></param>
        public void Save(UnitType unitType)
        {
            _unitTypeDAL.Save(unitType);
        }

        /// <summary>
        /// SaleType has its own overload, and it is handed to the DAL's Save just as UnitType is.
        /// </summary>
        public void Save(SaleType unitType)
        {
            _unitTypeDAL.Save(unitType);
        }



        /// <summary>
        /// 更新项目类别
        /// </summary>
        /// <param name="unitType"></param>
        public void Update(UnitType unitType)
        {
            _unitTypeDAL.Update(unitType);
        }

        /// <summary>
        /// NGetListByName takes a name, while NewGetListByName below takes a code. Each calls the
        /// DAL method of the same name.
        /// </summary>
        public IList<UnitType> NGetListByName(string name)
        {
            return _unitTypeDAL.NGetListByName(name);
        }

        public UnitType GetUnitTypeByName(string name)
        {
            return _unitTypeDAL.GetUnitTypeByName(name);
        }
        public UnitType GetSeriesTypeByName(string name)
        {
            return _unitTypeDAL.GetSeriesTypeByName(name);
        }
        public IList<UnitType> LoadUnitSeries(string shopcode)
        {
            return _unitTypeDAL.LoadUnitSeries(shopcode);
        }

        public IList<UnitType> NewGetListByName(string code)
        {
            return _unitTypeDAL.NewGetListByName(code);
        }

        #region   扩展方法
        
        /// <summary>
        /// C# picks an overload from the argument's compile-time type. A variable typed object
        /// comes here, while one typed UnitType or SaleType goes to the typed Save above.
        /// </summary>
        public void Save(object target)
        {
            _unitTypeDAL.Save(target);
        }

        public void Update(object target)
        {
            _unitTypeDAL.Update(target);
        }

        public void SaveOrUpdate(object target)
        {
            _unitTypeDAL.SaveOrUpdate(target);
        }

        #endregion
    }
}
