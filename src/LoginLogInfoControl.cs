/*
 * Builds, queries and saves login records for the LoginLogInfo entity. SetLoginLogInfo only fills
 * a new record in memory. The record is stored by passing it to Save, which turns any exception
 * into a logged false.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using XManager.Model;
using XManager.Common;

namespace XManager.Logic
{
    public class LoginLogInfoControl : LogicBase
    {
        protected override Type TargetType
        {
            get { return typeof(LoginLogInfo); }
        }

        public LoginLogInfo SetLoginLogInfo(string name, string code) {
            LoginLogInfo login = new LoginLogInfo();
            login.OperatorName = name;
            login.OperatorCode = code;
            // Formatting to seconds and parsing back drops the fractional second, while
            // LastModifiedTicks keeps full tick precision.
            login.LoginTime = DateTime.Parse(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
            login.AddDate = DateTime.Parse(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
            login.LastModifiedTicks = System.DateTime.Now.Ticks;
            login.LastModifiedShopCode = RunTimeData.Instance.LocalShop.ShopCode;
            login.LastModifiedShopName = RunTimeData.Instance.LocalShop.ShopName;
            login.SID = Guid.NewGuid();       
            return login;
        }

        public IList<LoginLogInfo> GetTodayLoginInfo(string startTime, string endTime)
        {
            // Both bounds are inclusive under between; quotes are doubled and a null bound becomes
            // an empty string.
            string hql = string.Format("from XManager.Model.LoginLogInfo where LoginTime between '{0}' and '{1}'", (startTime ?? "").Replace("'", "''"), (endTime ?? "").Replace("'", "''"));
            return LoadListFromHQL<LoginLogInfo>(hql);
        }

        public bool Save(LoginLogInfo login)
        {
            try
            {
                base.Save(login);
                return true;
            }
            catch (Exception ex)
            {
                XLog.WriteError("保存失败",ex);
                return false;
            }
        }
    }
}
