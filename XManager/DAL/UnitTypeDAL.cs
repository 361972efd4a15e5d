/*
 * Reads item categories (UnitType rows at Level 1), their series (Level 2, tied to a category by
 * ParentCode) and sale types, and saves or updates them through DALBase. The Categories and Series
 * prefixes limit most reads to undeleted rows. The FromAll lookups and LoadAllUnitTypeList include
 * deleted rows, and overloads without a shop code cover every shop. Several Get… methods only
 * delegate to the matching Load….
 */
using System.Collections.Generic;
using XManager.Model;

namespace XManager.DAL
{
    /// <summary>
    /// 单项类别数据访问：item categories (Level 1), their series (Level 2) and sale types.
    /// Valid = not deleted; the forms without a shop code read every shop.
    /// </summary>
    public class UnitTypeDAL : DALBase
    {
        /// <summary>
        /// Both prefixes end with a space so that "and …" or "order by …" can follow directly.
        /// </summary>
        private const string Categories = "from UnitType where Level = 1 and DeleteState = false ";
        private const string Series = "from UnitType where Level = 2 and DeleteState = false ";

        public void Save(UnitType unitType)
        {
            // The cast is needed: without it, overload resolution picks Save(UnitType) again and
            // the method calls itself without end instead of reaching the object overload.
            Save((object)unitType);
        }

        public void Save(SaleType saleType)
        {
            Save((object)saleType);
        }

        public void Update(UnitType unitType)
        {
            Update((object)unitType);
        }

        /// <summary>
        /// 有效的类别和系列
        /// </summary>
        public IList<UnitType> LoadAll()
        {
            // Ordering by Level lists every category before any series.
            return Query<UnitType>("from UnitType where DeleteState = false order by Level, Code");
        }

        public IList<UnitType> LoadUnitTypeList()
        {
            return Query<UnitType>(Categories + "order by Code");
        }

        public IList<UnitType> LoadUnitTypeList(string shopcode)
        {
            return Query<UnitType>(Categories + "and ShopCode = :shop order by Code", "shop", shopcode);
        }

        public IList<UnitType> GetUnitTypeList()
        {
            return LoadUnitTypeList();
        }

        public IList<UnitType> GetUnitTypeList(string shopCode)
        {
            return LoadUnitTypeList(shopCode);
        }

        /// <summary>
        /// 全部类别，包括已删除的
        /// </summary>
        public IList<UnitType> LoadAllUnitTypeList()
        {
            return Query<UnitType>("from UnitType where Level = 1 order by Code");
        }

        /// <summary>
        /// 按代码在全部类别和系列中查找 (deleted ones too)
        /// </summary>
        public UnitType LoadUnitTypeFromAll(string code)
        {
            // Both levels are searched. Undeleted rows sort first and then the lowest Id, so a
            // deleted category and a live series sharing a code resolve to the series.
            return QueryFirst<UnitType>("from UnitType where Code = :code order by DeleteState, Id", "code", code);
        }

        public UnitType LoadUnitTypeFromAll(string code, string shopcode)
        {
            return QueryFirst<UnitType>("from UnitType where Code = :code and ShopCode = :shop order by DeleteState, Id", "code", code, "shop", shopcode);
        }

        public IList<UnitType> LoadSeriesTypeList()
        {
            return Query<UnitType>(Series + "order by Code");
        }

        public IList<UnitType> LoadSeriesTypeList(string unitTypeCode)
        {
            // Series are found through ParentCode, which holds the category's code; rows from all
            // shops are read.
            return Query<UnitType>(Series + "and ParentCode = :parent order by Code", "parent", unitTypeCode);
        }

        public IList<UnitType> GetSeriesTypeList(string unitTypeCode)
        {
            return LoadSeriesTypeList(unitTypeCode);
        }

        public IList<UnitType> GetSeriesTypeList(string unitTypeCode, string shopCode)
        {
            return Query<UnitType>(Series + "and ParentCode = :parent and ShopCode = :shop order by Code", "parent", unitTypeCode, "shop", shopCode);
        }

        public IList<UnitType> LoadUnitSeries(string shopcode)
        {
            return Query<UnitType>(Series + "and ShopCode = :shop order by Code", "shop", shopcode);
        }

        /// <summary>
        /// 同名类别
        /// </summary>
        public IList<UnitType> NGetListByName(string name)
        {
            return Query<UnitType>(Categories + "and Name = :name order by Code", "name", name);
        }

        /// <summary>
        /// 同代码的类别或系列
        /// </summary>
        public IList<UnitType> NewGetListByName(string code)
        {
            // Both levels match, categories first, so a non-empty result means some undeleted
            // category or series already uses the code.
            return Query<UnitType>("from UnitType where DeleteState = false and Code = :code order by Level, Id", "code", code);
        }

        public UnitType GetUnitTypeByName(string name)
        {
            return QueryFirst<UnitType>(Categories + "and Name = :name order by Id", "name", name);
        }

        public UnitType GetSeriesTypeByName(string name)
        {
            return QueryFirst<UnitType>(Series + "and Name = :name order by Id", "name", name);
        }

        public SaleType LoadSaleType(long id)
        {
            // This looks up by Id alone, so a deleted sale type is still returned.
            return QueryFirst<SaleType>("from SaleType where Id = :id", "id", id);
        }

        public IList<SaleType> LoadSaleTypeList()
        {
            return Query<SaleType>("from SaleType where DeleteState = false order by Code");
        }
    }
}
