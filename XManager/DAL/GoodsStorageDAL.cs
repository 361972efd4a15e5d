using System;
using System.Collections.Generic;
using XManager.Model;

namespace XManager.DAL
{
    /// <summary>
    /// 库存帐户数据访问：one stock row per goods, shop and storeroom.
    /// </summary>
    public class GoodsStorageDAL : DALBase
    {
        public GoodsStorageInfo GetGoodsStorageInfo(string goodscode, string shopCode, string housecode)
        {
            HqlFilter filter = new HqlFilter("from GoodsStorageInfo where GoodsCode = :goods and HouseCode = :house", "goods", goodscode, "house", housecode)
                .And("ShopCode = :shop", "shop", shopCode);
            return QueryFirst<GoodsStorageInfo>(filter.Text("order by Id"), filter.Args);
        }

        /// <summary>
        /// A new stock row (Id 0) for a goods, shop and storeroom that already has one takes that
        /// row's Id, so saving it updates the one row instead of adding a second.
        /// </summary>
        internal void MatchRows(IEnumerable<GoodsStorageInfo> rows)
        {
            if (rows == null)
            {
                return;
            }
            foreach (GoodsStorageInfo row in rows)
            {
                GoodsStorageInfo existing = row.Id == 0 ? GetGoodsStorageInfo(row.GoodsCode, row.ShopCode, row.HouseCode) : null;
                if (existing != null)
                {
                    row.Id = existing.Id;
                    row.SID = existing.SID;
                }
            }
        }
    }
}
