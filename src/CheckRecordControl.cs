/*
 * CheckRecordControl is a thin logic-layer wrapper that passes CheckRecord queries and writes
 * straight to a CheckRecordDAL instance. It reports CheckRecord as its TargetType to LogicBase.
 */
using System;
using System.Collections.Generic;
using XManager.Model;
using XManager.DAL;
using XManager.Common;

namespace XManager.Logic
{
    public class CheckRecordControl : LogicBase
    {
        /// <summary>
        /// 操作接口
        /// </summary>
        private CheckRecordDAL _checkRecordDAL = new CheckRecordDAL();

        public CheckRecordControl()
        {
        }

        public CheckRecordControl(ConnectionTargetType connectionTarget)
            : base(connectionTarget)
        {
        }

        protected override Type TargetType
        {
            get
            {
                return typeof(CheckRecord);
            }
        }

        /// <summary>
        /// The type and the start/end range are handed to the DAL unchanged, and the method adds no
        /// validation of its own.
        /// </summary>
        public IList<CheckRecord> LoadRecord(string type, DateTime start, DateTime end)
        {
            return _checkRecordDAL.LoadRecord(type, start, end);
        }

        /// <summary>
        /// Save, Update and SaveOrUpdate take an untyped object and forward it without checking
        /// that it is a CheckRecord.
        /// </summary>
        public void Save(object target)
        {
            _checkRecordDAL.Save(target);
        }

        public void Update(object target)
        {
            _checkRecordDAL.Update(target);
        }

        public void SaveOrUpdate(object target)
        {
            _checkRecordDAL.SaveOrUpdate(target);
        }
    }
}
