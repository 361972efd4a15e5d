/*
 * Reads merchant rows, either all of them or by shop, and saves one through the base class.
 */
using System.Collections.Generic;
using XManager.Model;

namespace XManager.DAL
{
    /// <summary>
    /// 商户信息数据访问
    /// </summary>
    public class MerchantInfoDAL : DALBase
    {
        public IList<MerchantInfo> Load()
        {
            return LoadAllMerchanInfo();
        }

        public IList<MerchantInfo> LoadAllMerchanInfo()
        {
            return Query<MerchantInfo>("from MerchantInfo order by Id");
        }

        public IList<MerchantInfo> LoadAllMerchanInfo(string shopCode)
        {
            return Query<MerchantInfo>("from MerchantInfo where ShopCode = :shopCode order by Id", "shopCode", shopCode);
        }

        public MerchantInfo LoadMerchanInfo(string shopCode)
        {
            // Deleted state is not checked; when a shop has several rows, order by Id settles
            // which comes first.
            return QueryFirst<MerchantInfo>("from MerchantInfo where ShopCode = :shopCode order by Id", "shopCode", shopCode);
        }

        public void Save(MerchantInfo merchant)
        {
            // The object cast sends the call to the Save(object) overload; without it this method
            // would call itself forever.
            Save((object)merchant);
        }
    }
}
