/*
 * Serves two kinds of records through one UnitsTypeDAL: UnitsInfo, which TargetType reports to
 * LogicBase, and UnitType lists. Each method forwards its call unchanged and makes no checks of
 * its own. The plain and d-prefixed loaders, and the two Update methods that take a long id, each
 * call a separately named DAL method.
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
    public class UnitsTypeControl : LogicBase
    {
        /// <summary>
        /// Built by the field initializer without the connectionTarget given to the second
        /// constructor.
        /// </summary>
        private UnitsTypeDAL _unitsTypeDAL = new UnitsTypeDAL();

        /// <summary>
        /// 构建实例
        /// </summary>
        public UnitsTypeControl()
            : base()
        {
        }
        public UnitsTypeControl(ConnectionTargetType connectionTarget) : base(connectionTarget)
        {
        }

        protected override Type TargetType
        {
            get { return typeof(UnitsInfo); }
        }

        /// <summary>
        /// 返回单项类型列表
        /// </summary>
        public IList LoadAll()
        {
            return _unitsTypeDAL.LoadAll();
        }

        public IList<UnitsInfo> LoadUnitsInfo()
        {
            return _unitsTypeDAL.LoadUnitsInfo();
        }
        public IList<UnitsInfo> dLoadUnitsInfo()
        {
            return _unitsTypeDAL.dLoadUnitsInfo();
        }

        public IList<UnitType> LoadUnits()
        {
            return _unitsTypeDAL.LoadUnits();
        }
        public IList<UnitType> dLoadUnits()
        {
            return _unitsTypeDAL.dLoadUnits();
        }
        public IList<UnitType> dLoadUnits2()
        {
            return _unitsTypeDAL.dLoadUnits2();
        }
        public void UpdateLoadUnits(long id)
        {
            _unitsTypeDAL.UpdateLoadUnits(id);
        }

        public void UpdateLoadUnitsInfo(long id)
        {
            _unitsTypeDAL.UpdateLoadUnitsInfo(id);
        }

        public IList<UnitType> LoadUnitsCode(string code)
        {
            return _unitsTypeDAL.LoadUnitsCode(code);
        }

        /// <summary>
        /// This code lookup can return several UnitsInfo rows, while LoadUnitsInfoName returns a
        /// single one.
        /// </summary>
        public IList<UnitsInfo> LoadUnitsInfoCode(string code)
        {
            return _unitsTypeDAL.LoadUnitsInfoCode(code);
        }

        public UnitsInfo LoadUnitsInfoName(string name)
        {
            return _unitsTypeDAL.LoadUnitsInfoName(name);
        }

        public IList<UnitType> LoadUnits2()
        {
            return _unitsTypeDAL.LoadUnits2();
        }


        public IList LoadAll(string ShopCode)
        {
            return _unitsTypeDAL.LoadAll(ShopCode);
        }

        /// <summary>
        /// A UnitsInfo argument binds here by its compile-time type, and anything typed object goes
        /// to Save(object) below. Both reach the DAL's Save.
        /// </summary>
        public void Save(UnitsInfo unitsInfo)
        {
            _unitsTypeDAL.Save(unitsInfo);
        }

        #region   扩展方法

        public void Save(object target)
        {
            _unitsTypeDAL.Save(target);
        }

        public void Update(object target)
        {
            _unitsTypeDAL.Update(target);
        }

        public void SaveOrUpdate(object target)
        {
            _unitsTypeDAL.SaveOrUpdate(target);
        }

        #endregion
    }
}
