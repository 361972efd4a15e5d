/*
 * Thin logic-layer wrapper for the Aftermarket model: every public method forwards straight to one
 * AftermartetDAL instance held in a field, so loading and saving behave exactly as that DAL does.
 */
using System;

namespace XManager.Logic
{
    public class AftermartetControl : LogicBase
    {
        private XManager.DAL.AftermartetDAL _aftermartetDAL = new XManager.DAL.AftermartetDAL();
        public AftermartetControl()
        {
        }
        /// <summary>
        /// Passes the connection target to LogicBase only; _aftermartetDAL is built by its own
        /// field initializer without it.
        /// </summary>
        public AftermartetControl(XManager.Common.ConnectionTargetType connectionTarget)
            : base(connectionTarget)
        {
        }
        protected override Type TargetType
        {
            get
            {
                return typeof(XManager.Model.Aftermarket);
            }
        }
        public XManager.Model.Aftermarket load()
        {
            return _aftermartetDAL.load();
        }
        public void Save(object target)
        {
            _aftermartetDAL.Save(target);
        }
        public void Update(object target)
        {
            _aftermartetDAL.Update(target);
        }
        public void SaveOrUpdate(object target)
        {
            _aftermartetDAL.SaveOrUpdate(target);
        }
    }
}
