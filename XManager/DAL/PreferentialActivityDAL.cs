/*
 * Reads a shop's preferential activities, either with deleted ones included or only undeleted
 * ones, or a single one by code. It saves one activity through a single write that reports failure
 * as false.
 */
using System;
using System.Collections.Generic;
using XManager.Common;
using XManager.Model;

namespace XManager.DAL
{
    /// <summary>
    /// 优惠活动数据访问
    /// </summary>
    public class PreferentialActivityDAL : DALBase
    {
        /// <summary>
        /// 门店的全部优惠活动，包括已删除的
        /// </summary>
        public IList<PreferentialActivity> LoadByShopCode(string shopCode)
        {
            return Query<PreferentialActivity>("from PreferentialActivity where ShopCode = :shopCode order by Code, Id", "shopCode", shopCode);
        }

        /// <summary>
        /// 门店未删除的优惠活动
        /// </summary>
        public IList<PreferentialActivity> LoadByShopCodeNoByDelete(string shopCode)
        {
            return Query<PreferentialActivity>("from PreferentialActivity where ShopCode = :shopCode and DeleteState = false order by Code, Id", "shopCode", shopCode);
        }

        public PreferentialActivity LoadByCode(string code, string shopCode)
        {
            // Ordered by Id, so a code repeated within the shop yields its lowest-Id activity.
            return QueryFirst<PreferentialActivity>("from PreferentialActivity where Code = :code and ShopCode = :shopCode order by Id", "code", code, "shopCode", shopCode);
        }

        /// <summary>
        /// 保存或更新，成功返回true
        /// </summary>
        public bool SaveActivity(PreferentialActivity target)
        {
            // SaveOrUpdate inserts a new activity or updates one that already has an identity, so
            // callers use this one method for both.
            return TryWrite("优惠活动保存失败", session => session.SaveOrUpdate(target));
        }
    }
}
