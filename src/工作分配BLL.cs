/*
 * Gives work-assignment lists by reading a threshold from database configuration by key,
 * converting it and passing it to a new 工作分配DAL query. When the config entry for a key is missing,
 * the arrears, times-card and card-expiry lists pass 0 days in its place. MemberLost reads three
 * values for its lost-customer window, with defaults of 7, 15 and 30 for a missing entry or an
 * empty value, and asks MemberControl for members in that window at the current shop.
 */
using System;
using System.Collections.Generic;
using XManager.Model;
using System.Collections;
using XManager.DAL;
using XManager.Common;

namespace XManager.Logic
{
    public class 工作分配BLL
    {
        /// <summary>
        /// 欠费顾客
        /// </summary>
        /// <returns></returns>
        public IList<IDictionary<string, object>> Get欠款顾客List()
        {
            // Value1 of the arrears entry is converted to an int and passed as the DAL threshold.
            // A value that cannot be converted makes Convert.ToInt32 throw.
            ISystemConfig systemConfig = new SystemConfigurationReader_FromDB().SetKey("欠款").ReadConfig();
            if (systemConfig != null)
                return new 工作分配DAL().Get欠款顾客List(Convert.ToInt32(systemConfig.Value1));
            return new 工作分配DAL().Get欠款顾客List(0);
        }

        public IList<IDictionary<string, object>> Get次卡剩余次数List()
        {
            // Same pattern as arrears, using the remaining-times entry. A missing entry means a
            // threshold of 0.
            ISystemConfig systemConfig = new SystemConfigurationReader_FromDB().SetKey("次卡剩余次数").ReadConfig();
            if (systemConfig != null)
                return new 工作分配DAL().Get次卡剩余次数List(Convert.ToInt32(systemConfig.Value1));
            return new 工作分配DAL().Get次卡剩余次数List(0);
        }

        public IList<IDictionary<string, object>> Get会员卡将到期List()
        {
            // The card-expiry date is now plus the configured number of days. For example, a
            // value of 10 gives a date 10 days ahead.
            ISystemConfig systemConfig = new SystemConfigurationReader_FromDB().SetKey("卡到期").ReadConfig();
            if (systemConfig != null)
                return new 工作分配DAL().Get会员卡将到期List(DateTime.Now.AddDays(Convert.ToInt32(systemConfig.Value1)));
            // With no config entry the date is simply the current time, since AddDays(0) adds
            // nothing.
            return new 工作分配DAL().Get会员卡将到期List(DateTime.Now.AddDays(0));

        }

        public IList<MemberControl.STRMember> MemberLost()
        {
            string[] systemitem_ShopCode=null;
            ISystemConfig systemConfig = new SystemConfigurationReader_FromDB().SetKey("顾客流失").ReadConfig();
            // Each of the three values falls back on its own when the entry is missing or that
            // value is an empty string. For example, Value1 "10" with an empty Value2 and Value3
            // gives 10, 15 and 30.
            int lostTimeBegin = systemConfig == null ? 7 : Convert.ToInt32((systemConfig.Value1 == "" ? "7" : systemConfig.Value1));
            int lostTimeEnd = systemConfig == null ? 15 : Convert.ToInt32((systemConfig.Value2 == "" ? "15" : systemConfig.Value2));
            int zeroTime = systemConfig == null ? 30 : Convert.ToInt32((systemConfig.Value3 == "" ? "30" : systemConfig.Value3));

            // Formatting the current time to whole seconds and parsing it again drops the
            // sub-second part. The shop code comes from loading the current ShopInfoControl, and
            // the shop-code array is passed as null.
            IList<MemberControl.STRMember>  list = MemberControl.Instance().NewGetMemberListForLost(lostTimeBegin, lostTimeEnd, zeroTime, false, "", "", 
                "", "", DateTime.Parse(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")), "", "", new ShopInfoControl().Load().ShopCode, systemitem_ShopCode);
            return list;
        }
    }
}
