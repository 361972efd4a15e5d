/*
 * Reads the included-item rows that match a code, type, item and shop, and saves a list of them
 * through DataWriter.
 */
using System.Collections.Generic;
using XManager.Model;

namespace XManager.DAL
{
    /// <summary>
    /// 提成计算包含项目数据访问
    /// </summary>
    public class SaleAndServiceCulationContainItemsDAL : DALBase
    {
        public IList<SaleAndServiceCulationContainItems> GetSalesItemList(string strCode, string strType, string strItem, string ShopCode)
        {
            // All four values must match exactly, and the results come ordered by ItemCode.
            return Query<SaleAndServiceCulationContainItems>("from SaleAndServiceCulationContainItems x where x.Code = :code and x.Type = :type and x.Item = :item and x.ShopCode = :shop order by x.ItemCode, x.Id",
                "code", strCode, "type", strType, "item", strItem, "shop", ShopCode);
        }

        public bool SaveList(IList<SaleAndServiceCulationContainItems> Emp)
        {
            // Returns the result of SaveAndCommit for the whole list.
            return new DataWriter().AddInsertOrUpdateObject(Emp).SaveAndCommit();
        }
    }
}
