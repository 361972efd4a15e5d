/*
 * Wraps one MerchantInfoDAL per instance: every load and Save forwards to it, while TargetType
 * binds LogicBase to MerchantInfo. The two LoadAllMerchanInfo overloads differ only in whether a
 * shop code is passed on to the DAL.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using XManager.Model;
using XManager.DAL;

namespace XManager.Logic
{
    public class MerchantInfoControl : LogicBase
    {
        MerchantInfoDAL _merchantInfoDAL = new MerchantInfoDAL();

        public IList<MerchantInfo> Load()
        {
            return _merchantInfoDAL.Load();
        }

        protected override Type TargetType
        {
            get { return typeof(MerchantInfo); }
        }

        public IList<MerchantInfo> LoadAllMerchanInfo(string shopCode)
        {
            return _merchantInfoDAL.LoadAllMerchanInfo(shopCode);
        }

        public MerchantInfo LoadMerchanInfo(string shopCode)
        {
            return _merchantInfoDAL.LoadMerchanInfo(shopCode);
        }

        public IList<MerchantInfo> LoadAllMerchanInfo()
        {
            return _merchantInfoDAL.LoadAllMerchanInfo();
        }

        public void Save(MerchantInfo merchant) {
            _merchantInfoDAL.Save(merchant);
        }
    }
}
