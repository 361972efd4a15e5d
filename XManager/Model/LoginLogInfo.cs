/*
 * Records one operator login, by code and name. It keeps the login time, the time added, and the
 * tick count and shop of the last change.
 */
using System;

namespace XManager.Model
{
    /// <summary>
    /// 登录日志
    /// </summary>
    public class LoginLogInfo : BasicInfo
    {
        public virtual string OperatorName { get; set; }

        public virtual string OperatorCode { get; set; }

        public virtual DateTime LoginTime { get; set; }

        public virtual DateTime AddDate { get; set; }

        public virtual long LastModifiedTicks { get; set; }

        public virtual string LastModifiedShopCode { get; set; }

        public virtual string LastModifiedShopName { get; set; }
    }
}
