/*
 * Reads shop-management entries by type code, by title and shop, or by the use flag, and counts
 * them, each as one HQL query ordered by type code or Id. The non-generic LoadByManaTypeCode wraps
 * the typed query for callers that take a plain IList.
 */
using System.Collections;
using System.Collections.Generic;
using XManager.Model;

namespace XManager.DAL
{
    /// <summary>
    /// 店务管理数据访问
    /// </summary>
    public class ShopManagementDAL : DALBase
    {
        public IList LoadByManaTypeCode(string ShopManagementTypeCode)
        {
            // The cast works only if the returned list also implements the non-generic IList.
            return (IList)GetShopManangementListByCode(ShopManagementTypeCode);
        }

        public ShopManagement LoadByTitle(string ShopManagementTitle, string shopcode)
        {
            return QueryFirst<ShopManagement>("from ShopManagement where Title = :title and ShopCode = :shopCode order by Id", "title", ShopManagementTitle, "shopCode", shopcode);
        }

        public IList<ShopManagement> GetShopManangementList()
        {
            return Query<ShopManagement>("from ShopManagement order by ShopManagementTypeCode, Id");
        }

        public IList<ShopManagement> GetShopManangementListByCode(string typeCode)
        {
            return Query<ShopManagement>("from ShopManagement where ShopManagementTypeCode = :typeCode order by Id", "typeCode", typeCode);
        }

        public int GetCount()
        {
            // HQL count(*) yields a long; it is narrowed to int here.
            return (int)Query<long>("select count(*) from ShopManagement")[0];
        }

        /// <summary>
        /// Isuse标记为使用的店务
        /// </summary>
        public IList<ShopManagement> GetShopManangementUseList()
        {
            // Isuse = true leaves out every row whose flag is false.
            return Query<ShopManagement>("from ShopManagement where Isuse = true order by ShopManagementTypeCode, Id");
        }
    }
}
