/*
 * Reads and saves version records, forwarding each call to one VersionDAL. The Version alias is
 * needed because using System also brings in System.Version. The alias makes the plain name
 * Version mean the model type in TargetType and in the return types.
 */
using System;
using XManager.Model;
using XManager.Common;
using XManager.DAL;
using NHibernate.Criterion;
using Version = XManager.Model.Version;
namespace XManager.Logic
{
    public class VersionControl : LogicBase
    {
        private VersionDAL _versionDAL = new VersionDAL();

        public VersionControl()
            : base()
        {
        }

        public VersionControl(ConnectionTargetType connectionTarget)
            : base(connectionTarget)
        {
        }

        protected override Type TargetType
        {
            get { return typeof(Version); }
        }


        //取得版本
        public Version GetCurrentVersion()
        {
           return _versionDAL.GetCurrentVersion();
        }

        //取得服务器版本
        public Version GetServerVersion()
        {
            return _versionDAL.GetServerVersion();
        }
        //取得指定Id的最小AddDate
        public DateTime GetMinIDAddDate()
        {
            // The DateTime comes straight from the DAL; nothing here adjusts it.
            return _versionDAL.GetMinIDAddDate();
        }


        #region   扩展方法
        public void Save(object target)
        {
            _versionDAL.Save(target);
        }

        public void Update(object target)
        {
            _versionDAL.Update(target);
        }

        public void SaveOrUpdate(object target)
        {
            _versionDAL.SaveOrUpdate(target);
        }
        #endregion
    }
}
