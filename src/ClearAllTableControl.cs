/*
 * ClearAllTableControl is a thin logic-layer wrapper that forwards table-clearing and save calls
 * to a ClearAllTableDAL instance. It reports SystemConfig as its TargetType to LogicBase.
 */
using System;
using XManager.Model;
using XManager.DAL;
using XManager.Common;

namespace XManager.Logic
{
    public class ClearAllTableControl : LogicBase
    {
        /// <summary>
        /// 操作接口
        /// </summary>
        private ClearAllTableDAL _clearAllTableDAL = new ClearAllTableDAL();

        public ClearAllTableControl()
        {
        }

        public ClearAllTableControl(ConnectionTargetType connectionTarget)
            : base(connectionTarget)
        {
        }

        protected override Type TargetType
        {
            get
            {
                return typeof(SystemConfig);
            }
        }

        /// <summary>
        /// Each of the three clearing methods delegates to the DAL method of the same name. Which
        /// tables each one touches is decided entirely by the DAL.
        /// </summary>
        public void ClearAllTalble()
        {
            _clearAllTableDAL.ClearAllTalble();
        }

        /// <summary>
        /// Untyped objects are passed through to the DAL without any type check.
        /// </summary>
        public void Save(object target)
        {
            _clearAllTableDAL.Save(target);
        }

        public void Update(object target)
        {
            _clearAllTableDAL.Update(target);
        }

        public void SaveOrUpdate(object target)
        {
            _clearAllTableDAL.SaveOrUpdate(target);
        }

        public void ClearPartTable()
        {
            _clearAllTableDAL.ClearPartTable();
        }

        public void ClearThreeTable()
        {
            _clearAllTableDAL.ClearThreeTable();
        }
    }
}
