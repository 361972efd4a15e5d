/*
 * Reads brand types by code, name, unit type and shop, several of them only those not marked
 * deleted, and can restore a deleted one. Lists of mixed codes come back by Code then Id, and
 * single lookups take the lowest Id.
 */
using System.Collections.Generic;
using XManager.Model;

namespace XManager.DAL
{
    /// <summary>
    /// 品牌类型数据访问
    /// </summary>
    public class BrandTypeDAL : DALBase
    {
        public IList<BrandType> LoadValidList()
        {
            return Query<BrandType>("from BrandType where DeleteState = false order by Code, Id");
        }

        public IList<BrandType> LoadBrandTypeCode(string code)
        {
            // Includes deleted rows, unlike LoadValidList.
            return Query<BrandType>("from BrandType where Code = :code order by Id", "code", code);
        }

        /// <summary>
        /// 未删除的品牌类型
        /// </summary>
        public IList<BrandType> LoadMemberSource()
        {
            return LoadValidList();
        }

        /// <summary>
        /// 已删除的品牌类型
        /// </summary>
        public IList<BrandType> dLoadMemberSource()
        {
            return Query<BrandType>("from BrandType where DeleteState = true order by Code, Id");
        }

        /// <summary>
        /// 还原已删除的品牌类型
        /// </summary>
        public void UpdateLoadBrandType(long id)
        {
            // Only DeleteState is cleared; an Id with no row changes nothing.
            Execute("update BrandType set DeleteState = false where Id = :id", "id", id);
        }

        public IList<BrandType> LoadByUnitType(string unitTypeCode)
        {
            // Searches across every shop; the overload below adds the shop.
            return Query<BrandType>("from BrandType where UnitTypeCode = :unitType and DeleteState = false order by Code, Id", "unitType", unitTypeCode);
        }

        public IList<BrandType> LoadByUnitType(string unitTypeCode, string shopcode)
        {
            return Query<BrandType>("from BrandType where UnitTypeCode = :unitType and ShopCode = :shopCode and DeleteState = false order by Code, Id",
                "unitType", unitTypeCode, "shopCode", shopcode);
        }

        public BrandType Load(string code)
        {
            // Deleted rows can match; when several share the code, the lowest Id wins.
            return QueryFirst<BrandType>("from BrandType where Code = :code order by Id", "code", code);
        }

        public BrandType LoadByName(string name, string UnitTypeCode)
        {
            // Matches within a unit type, not a shop, and includes deleted rows.
            return QueryFirst<BrandType>("from BrandType where Name = :name and UnitTypeCode = :unitType order by Id", "name", name, "unitType", UnitTypeCode);
        }
    }
}
