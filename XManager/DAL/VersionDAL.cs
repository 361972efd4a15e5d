using System;
using XManager.Common;
using Version = XManager.Model.Version;

namespace XManager.DAL
{
    /// <summary>
    /// 版本数据访问: the newest version row of the local database, or of the GSI server.
    /// </summary>
    public class VersionDAL : DALBase
    {
        public VersionDAL()
        {
        }

        public VersionDAL(ConnectionTargetType connectionTarget)
            : base(connectionTarget)
        {
        }

        public Version GetCurrentVersion()
        {
            return QueryFirst<Version>("from Version order by Id desc");
        }

        public Version GetServerVersion()
        {
            return new VersionDAL(ConnectionTargetType.GSI).GetCurrentVersion();
        }

        /// <summary>
        /// 取得最小Id的AddDate：when the first version was installed; DateTime.MinValue without one.
        /// </summary>
        public DateTime GetMinIDAddDate()
        {
            Version first = QueryFirst<Version>("from Version order by Id");
            return first == null ? DateTime.MinValue : first.AddDate;
        }
    }
}
