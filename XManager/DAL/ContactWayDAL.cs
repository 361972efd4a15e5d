/*
 * Reads shop contact details (ContactWay) in one of three ways: every row ordered by shop then Id,
 * one shop's rows ordered by Id, or only that shop's first row.
 */
using System.Collections.Generic;
using XManager.Model;

namespace XManager.DAL
{
    /// <summary>
    /// 联系方式数据访问
    /// </summary>
    public class ContactWayDAL : DALBase
    {
        public IList<ContactWay> Load()
        {
            return LoadAllContactWay();
        }

        public IList<ContactWay> LoadAllContactWay()
        {
            return Query<ContactWay>("from ContactWay order by ShopCode, Id");
        }

        public IList<ContactWay> LoadAllContactWay(string shopCode)
        {
            return Query<ContactWay>("from ContactWay where ShopCode = :shopCode order by Id", "shopCode", shopCode);
        }

        /// <summary>
        /// 门店的联系方式：the first of the shop, or null.
        /// </summary>
        public ContactWay LoadContactWay(string shopCode)
        {
            // Because of the Id ordering, the lowest-Id row is the one returned when a shop has
            // several.
            return QueryFirst<ContactWay>("from ContactWay where ShopCode = :shopCode order by Id", "shopCode", shopCode);
        }
    }
}
