/*
 * Looks up a shop's service staff (CosmetologistInfo), either including or leaving out those
 * marked deleted, finds one by code and shop, and saves one through TryWrite.
 */
using System;
using System.Collections.Generic;
using XManager.Common;
using XManager.Model;

namespace XManager.DAL
{
    /// <summary>
    /// 服务员数据访问
    /// </summary>
    public class CosmetolotyDAL : DALBase
    {
        /// <summary>
        /// 门店的全部服务员，包括已删除的
        /// </summary>
        public IList<CosmetologistInfo> LoadByShopCode(string shopCode)
        {
            return Query<CosmetologistInfo>("from CosmetologistInfo where ShopCode = :shopCode order by Code, Id", "shopCode", shopCode);
        }

        /// <summary>
        /// 门店未删除的服务员
        /// </summary>
        public IList<CosmetologistInfo> LoadByShopCodeNoByDelete(string shopCode)
        {
            // Ordering by Code then Id keeps the order fixed when codes repeat.
            return Query<CosmetologistInfo>("from CosmetologistInfo where ShopCode = :shopCode and DeleteState = false order by Code, Id", "shopCode", shopCode);
        }

        public CosmetologistInfo LoadByCode(string code, string shopCode)
        {
            // When a code repeats within the shop, the lowest-Id row is returned.
            return QueryFirst<CosmetologistInfo>("from CosmetologistInfo where Code = :code and ShopCode = :shopCode order by Id", "code", code, "shopCode", shopCode);
        }

        /// <summary>
        /// 保存或更新，成功返回true
        /// </summary>
        public bool SaveActivity(CosmetologistInfo target)
        {
            // SaveOrUpdate inserts a new target or updates a stored one, and the message is passed
            // to TryWrite for the failure case.
            return TryWrite("服务员保存失败", session => session.SaveOrUpdate(target));
        }
    }
}
