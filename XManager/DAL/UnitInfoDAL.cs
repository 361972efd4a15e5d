/*
 * Reads and writes service items and their per-job royalty rows through the DALBase query helpers.
 * Most reads extend the Valid prefix, so they see only undeleted items. The code lookups that must
 * still resolve old data (LoadByCode, Load with a default, UnitCodeExist) query UnitInfo directly
 * and include deleted rows. Item-plus-royalty writes go through Write so they land together, and
 * UpdateUnitInfoRoyalty adds the missing item-job royalty rows for the current items and royalty
 * jobs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using XManager.Common;
using XManager.Model;

namespace XManager.DAL
{
    /// <summary>
    /// 单项信息数据访问：service items (valid = not deleted) and their royalty rows.
    /// </summary>
    public class UnitInfoDAL : DALBase
    {
        /// <summary>
        /// The trailing space lets callers append "and …" or "order by …" directly, so every
        /// appended clause must start with one of those.
        /// </summary>
        private const string Valid = "from UnitInfo where DeleteState = false ";

        /// <summary>
        /// 保存单项及其提成：the item and its royalty rows in one transaction.
        /// </summary>
        public void Save(UnitInfo info, IList<UnitRoyalty> royalties)
        {
            // A null royalty list is treated as empty, so only the item is written.
            Write(session =>
            {
                session.Save(info);
                foreach (UnitRoyalty royalty in royalties ?? new List<UnitRoyalty>())
                {
                    session.Save(royalty);
                }
            });
        }

        /// <summary>
        /// 更新单项及其提成：new royalty rows are inserted, the others updated.
        /// </summary>
        public void Update(UnitInfo info, IList<UnitRoyalty> royalties)
        {
            Write(session =>
            {
                session.Update(info);
                foreach (UnitRoyalty royalty in royalties ?? new List<UnitRoyalty>())
                {
                    session.SaveOrUpdate(royalty);
                }
            });
        }

        /// <summary>
        /// 已删除的单项：the deleted items with this input code, to be restored.
        /// </summary>
        public IList<UnitInfo> LoadUnitInfoAll(string code)
        {
            // This is the reverse of Valid: only rows with DeleteState true match, so a live item
            // never appears here.
            return Query<UnitInfo>("from UnitInfo where DeleteState = true and InputCode = :code order by Code", "code", code);
        }

        /// <summary>
        /// 还原单项
        /// </summary>
        public void UpdateLoadUnitInfo(long id)
        {
            Execute("update UnitInfo set DeleteState = false where Id = :id", "id", id);
        }

        public IList LoadValidList(string shopcode)
        {
            // The cast works only if the list that Query returns also implements the non-generic
            // IList.
            return (IList)Query<UnitInfo>(Valid + "and ShopCode = :shop order by Code", "shop", shopcode);
        }

        public IList LoadValidList(string shopcode, string UnitSeriesCode)
        {
            return (IList)Query<UnitInfo>(Valid + "and ShopCode = :shop and UnitSeriesCode = :series order by Code", "shop", shopcode, "series", UnitSeriesCode);
        }

        public UnitInfo Load(string code)
        {
            return QueryFirst<UnitInfo>(Valid + "and Code = :code order by Id", "code", code);
        }

        /// <summary>
        /// 单项名称：the name of the item with this code, or strnull when there is none.
        /// </summary>
        public string Load(string name, string strnull)
        {
            // The parameter called name is matched against Code. Ordering by DeleteState puts
            // undeleted rows first, then the lowest Id. Example: for code "A01" with a deleted row
            // Id 3 and a valid row Id 7, the name of Id 7 comes back. With only the deleted row,
            // its name is still returned.
            UnitInfo info = QueryFirst<UnitInfo>("from UnitInfo where Code = :code order by DeleteState, Id", "code", name);
            return info == null ? strnull : info.Name;
        }

        public UnitInfo LoadByName(string UnitName)
        {
            return QueryFirst<UnitInfo>(Valid + "and Name = :name order by Id", "name", UnitName);
        }

        /// <summary>
        /// 分店内按代码取单项 (a deleted one too, so that old tickets still find theirs).
        /// </summary>
        public UnitInfo LoadByCode(string code, string shopCode)
        {
            // Within the shop, an undeleted item is preferred; among equals, the lowest Id wins.
            return QueryFirst<UnitInfo>("from UnitInfo where Code = :code and ShopCode = :shop order by DeleteState, Id", "code", code, "shop", shopCode);
        }

        public UnitInfo LoadUnitPrice(string code, string ShopCode)
        {
            // This delegates to LoadByCode, so a deleted item can be returned here too.
            return LoadByCode(code, ShopCode);
        }

        public UnitInfo LoadUnitByInputCode(string inputcode)
        {
            return QueryFirst<UnitInfo>(Valid + "and InputCode = :input order by Id", "input", inputcode);
        }

        public UnitRoyalty LoadUnitRoyalty(string unitCode, string jobCode)
        {
            return QueryFirst<UnitRoyalty>("from UnitRoyalty where UnitCode = :unit and JobCode = :job order by Id", "unit", unitCode, "job", jobCode);
        }

        public UnitRoyalty LoadUnitRoyalty(long id)
        {
            return QueryFirst<UnitRoyalty>("from UnitRoyalty where Id = :id", "id", id);
        }

        public IList<UnitInfo> LoadByUnitType(string code)
        {
            // There is no shop filter, so items of every shop with this category code are
            // returned.
            return Query<UnitInfo>(Valid + "and UnitTypeCode = :type order by Code", "type", code);
        }

        public IList<UnitInfo> LoadBySericeType(string code)
        {
            return Query<UnitInfo>(Valid + "and UnitSeriesCode = :series order by Code", "series", code);
        }

        public IList<UnitInfo> LoadByUnitInfoList(string shopCode)
        {
            return LoadByShopCode(shopCode);
        }

        public IList<UnitInfo> LoadByShopCode(string shopCode)
        {
            return Query<UnitInfo>(Valid + "and ShopCode = :shop order by Code", "shop", shopCode);
        }

        /// <summary>
        /// 分店全部单项，包括已删除的
        /// </summary>
        public IList<UnitInfo> LoadAllUnitInfo(string shopCode)
        {
            // Unlike LoadByShopCode, deleted items are included.
            return Query<UnitInfo>("from UnitInfo where ShopCode = :shop order by Code", "shop", shopCode);
        }

        /// <summary>
        /// 选定的单项：valid items of the shop with this code, category (type) and series (item);
        /// an empty choice does not narrow the list.
        /// </summary>
        public IList<UnitInfo> LoadSelectedUnitList(string code, string type, string item, string shopCode)
        {
            // Each filter name appears twice in the HQL. A null becomes "", which makes the ":x =
            // ''" branch true so the clause drops out. Example: code null, type "T1" and item ""
            // give the shop's valid items of category T1 in every series.
            return Query<UnitInfo>(Valid + "and ShopCode = :shop and (:code = '' or Code = :code) and (:type = '' or UnitTypeCode = :type) and (:item = '' or UnitSeriesCode = :item) order by Code",
                "shop", shopCode, "code", code ?? "", "type", type ?? "", "item", item ?? "");
        }

        public IList<UnitInfo> LoadUnitListByTypeAndSerice(string UnitTypeCode, string UnitSericeCode, string ShopCode)
        {
            // Empty or null arguments are not read as "any" here, so all three codes must match.
            return Query<UnitInfo>(Valid + "and UnitTypeCode = :type and UnitSeriesCode = :series and ShopCode = :shop order by Code",
                "type", UnitTypeCode, "series", UnitSericeCode, "shop", ShopCode);
        }

        /// <summary>
        /// 代码是否已用 (by any item, deleted ones included)
        /// </summary>
        public bool UnitCodeExist(string code)
        {
            // There is no DeleteState or shop condition, so a code held by a deleted item or by
            // another shop's item also counts as used.
            return QueryFirst<UnitInfo>("from UnitInfo where Code = :code", "code", code) != null;
        }

        /// <summary>
        /// 补齐提成项：every valid item gets a default royalty row (percent, zero; largess fixed)
        /// for each royalty job it has none for yet.
        /// </summary>
        public void UpdateUnitInfoRoyalty()
        {
            // These reads run before Write starts; only the inserts run inside it.
            IList<UnitInfo> units = Query<UnitInfo>(Valid + "order by Code");
            IList<JobInfo> jobs = Query<JobInfo>("from JobInfo where IsRoyalty = true order by Code");
            HashSet<string> bound = new HashSet<string>();
            // The set starts with every stored pair, including pairs for deleted items or for jobs
            // no longer marked IsRoyalty.
            foreach (object[] row in Query<object[]>("select UnitCode, JobCode from UnitRoyalty"))
            {
                bound.Add(row[0] + "\u0001" + row[1]);
            }
            Write(session =>
            {
                foreach (UnitInfo unit in units)
                {
                    foreach (JobInfo job in jobs)
                    {
                        // HashSet.Add returns false for a pair already present, so stored pairs
                        // are skipped. Adding the new key also stops two valid items that share a
                        // code from each getting a row for the same job. Example: 2 items, 3
                        // royalty jobs and 1 stored pair save 5 rows.
                        if (bound.Add(unit.Code + "\u0001" + job.Code))
                        {
                            session.Save(DefaultRoyalty(unit, job));
                        }
                    }
                }
            });
        }

        private static UnitRoyalty DefaultRoyalty(UnitInfo unit, JobInfo job)
        {
            // Cash, member-card and times-card royalties use Percent, and largess uses Changeless.
            // Each type's code and name are copied together from one CodeName, so the pair stays
            // consistent.
            CodeName percent = RoyaltyComputeType.Percent;
            return new UnitRoyalty
            {
                UnitCode = unit.Code, UnitName = unit.Name, JobCode = job.Code, JobName = job.Name,
                CashRoyaltyTypeCode = percent.Code, CashRoyaltyType = percent.Name,
                MemberCardRoyaltyTypeCode = percent.Code, MemberCardRoyaltyType = percent.Name,
                TimesCardRoyaltyTypeCode = percent.Code, TimesCardRoyaltyType = percent.Name,
                LargessRoyaltyTypeCode = RoyaltyComputeType.Changeless.Code, LargessRoyaltyType = RoyaltyComputeType.Changeless.Name,
                AddDate = DateTime.Now
            };
        }
    }
}
