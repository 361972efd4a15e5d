/*
 * Stores upload records of type UploadInfo and hands out group ids, forwarding every call to one
 * UploadInfoDAL created with the control.
 */
using System;
using XManager.Common;
using XManager.DAL;
using XManager.Model;

namespace XManager.Logic
{
    public class UploadInfoControl : LogicBase
    {
        private UploadInfoDAL _uploadInfoDAL = new UploadInfoDAL();

        public UploadInfoControl()
            : base()
        {
        }

        public UploadInfoControl(ConnectionTargetType connectionTarget) : base(connectionTarget)
        {
        }

        protected override Type TargetType
        {
            get { return typeof(UploadInfo); }
        }

        //返GroupID
        public long GenericGroupID()
        {
            // Returns a long straight from the DAL. This control neither checks nor caches the
            // value, so each call asks the DAL again.
            return _uploadInfoDAL.GenericGroupID();
        }

        #region   扩展方法
        public void Save(object target)
        {
            _uploadInfoDAL.Save(target);
        }

        public void Update(object target)
        {
            _uploadInfoDAL.Update(target);
        }

        public void SaveOrUpdate(object target)
        {
            _uploadInfoDAL.SaveOrUpdate(target);
        }
        #endregion
    }
}
