/*
 * Looks up one UpdateDateInfo by shop code and code through a single DAL instance.
 */
using System;
using XManager.Common;
using XManager.Model;
using XManager.DAL;

namespace XManager.Logic
{
    public class UpdateDateControl : LogicBase
    {
        private UpdateDateDAL _updateDal = new UpdateDateDAL();

        protected override Type TargetType
        {
            get { return typeof(UpdateDateInfo); }
        }

        /// <summary>
        /// Arguments reach the DAL in the same order, shop code first.
        /// </summary>
        public UpdateDateInfo GetUpdateDateInfoByCode(string shopCode, string Code)
        {
            return _updateDal.GetUpdateDateInfoByCode(shopCode, Code);
        }
    }
}
