/*
 * Reads units of measure (UnitsInfo) and item categories and series (UnitType at Level 1 and 2),
 * each as an undeleted list or a deleted list, and restores deleted rows by clearing DeleteState.
 * Two private helpers build the lists, and the public methods choose the level and the deleted
 * flag.
 */
using System.Collections;
using System.Collections.Generic;
using XManager.Model;

namespace XManager.DAL
{
    /// <summary>
    /// 计量单位数据访问：units of measure, and the item categories (Units) and series (Units2)
    /// with their deleted (d…) twins and restore.
    /// </summary>
    public class UnitsTypeDAL : DALBase
    {
        private IList<UnitType> UnitTypes(int level, bool deleted)
        {
            // Level 1 gives categories and 2 gives series; deleted true gives the rows the d…
            // methods offer for restore.
            return Query<UnitType>("from UnitType where Level = :level and DeleteState = :deleted order by Code", "level", level, "deleted", deleted);
        }

        private IList<UnitsInfo> Units(bool deleted)
        {
            return Query<UnitsInfo>("from UnitsInfo where DeleteState = :deleted order by Code", "deleted", deleted);
        }

        public void Save(UnitsInfo unitsInfo)
        {
            // The cast sends the call to the object overload; without it this method would call
            // itself.
            Save((object)unitsInfo);
        }

        public IList LoadAll()
        {
            return (IList)Units(false);
        }

        public IList LoadAll(string ShopCode)
        {
            // Only this overload filters by shop; LoadAll() returns the units of every shop.
            return (IList)Query<UnitsInfo>("from UnitsInfo where DeleteState = false and ShopCode = :shop order by Code", "shop", ShopCode);
        }

        public IList<UnitsInfo> LoadUnitsInfo()
        {
            return Units(false);
        }

        public IList<UnitsInfo> dLoadUnitsInfo()
        {
            return Units(true);
        }

        public IList<UnitType> LoadUnits()
        {
            return UnitTypes(1, false);
        }

        public IList<UnitType> dLoadUnits()
        {
            return UnitTypes(1, true);
        }

        public IList<UnitType> LoadUnits2()
        {
            return UnitTypes(2, false);
        }

        public IList<UnitType> dLoadUnits2()
        {
            return UnitTypes(2, true);
        }

        /// <summary>
        /// 还原类别或系列
        /// </summary>
        public void UpdateLoadUnits(long id)
        {
            // There is no Level condition, so the same call restores a category or a series. An Id
            // that matches nothing updates no row.
            Execute("update UnitType set DeleteState = false where Id = :id", "id", id);
        }

        /// <summary>
        /// 还原计量单位
        /// </summary>
        public void UpdateLoadUnitsInfo(long id)
        {
            Execute("update UnitsInfo set DeleteState = false where Id = :id", "id", id);
        }

        public IList<UnitType> LoadUnitsCode(string code)
        {
            // Both levels match, with categories listed first.
            return Query<UnitType>("from UnitType where DeleteState = false and Code = :code order by Level, Id", "code", code);
        }

        public IList<UnitsInfo> LoadUnitsInfoCode(string code)
        {
            return Query<UnitsInfo>("from UnitsInfo where DeleteState = false and Code = :code order by Id", "code", code);
        }

        public UnitsInfo LoadUnitsInfoName(string name)
        {
            return QueryFirst<UnitsInfo>("from UnitsInfo where DeleteState = false and Name = :name order by Id", "name", name);
        }
    }
}
