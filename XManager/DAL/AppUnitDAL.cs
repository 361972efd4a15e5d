/*
 * Reads and saves a shop's AppUnitInfo records through DALBase's query helpers; lists are ordered
 * by Code and then Id, so rows sharing a Code come out in Id order.
 */
using System;
using System.Collections.Generic;
using XManager.Common;
using XManager.Model;

namespace XManager.DAL
{
    /// <summary>
    /// 扫码送优惠券数据访问
    /// </summary>
    public class AppUnitDAL : DALBase
    {
        /// <summary>
        /// 门店的全部扫码送优惠券，包括已删除的
        /// </summary>
        public IList<AppUnitInfo> LoadByShopCode(string shopCode)
        {
            return Query<AppUnitInfo>("from AppUnitInfo where ShopCode = :shopCode order by Code, Id", "shopCode", shopCode);
        }

        /// <summary>
        /// 门店未删除的扫码送优惠券
        /// </summary>
        public IList<AppUnitInfo> LoadByShopCodeNoByDelete(string shopCode)
        {
            return Query<AppUnitInfo>("from AppUnitInfo where ShopCode = :shopCode and DeleteState = false order by Code, Id", "shopCode", shopCode);
        }

        public AppUnitInfo LoadByCode(string code, string shopCode)
        {
            // When several rows share the code in the shop, the one with the lowest Id is
            // returned.
            return QueryFirst<AppUnitInfo>("from AppUnitInfo where Code = :code and ShopCode = :shopCode order by Id", "code", code, "shopCode", shopCode);
        }

        /// <summary>
        /// 保存或更新，成功返回true
        /// </summary>
        public bool SaveActivity(AppUnitInfo target)
        {
            // SaveOrUpdate inserts a new target or updates a stored one, so the same call serves
            // both creating and editing.
            return TryWrite("扫码送优惠券保存失败", session => session.SaveOrUpdate(target));
        }
    }
}
