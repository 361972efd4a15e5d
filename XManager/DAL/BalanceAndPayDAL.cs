/*
 * Reads and writes income and expense entries, their per-shop category names and the items an
 * entry links to, all through HQL queries. Name lookups go through Names, which adds a fixed order
 * to an HqlFilter query. Item lookups go through Items, which wraps a condition between a fixed
 * from clause and order by. Writes that report success use TryWrite with a message; SaveName and
 * the Execute-based deletes do not. Category codes are strings, and GetId reads them as numbers to
 * find the highest.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using XManager.Model;

namespace XManager.DAL
{
    /// <summary>
    /// 营业外收支数据访问: the entries (BusinessOutBalanceAndPay), their category names
    /// (BusinessOutBalanceAndPayName, Code a number within the shop) and the items an entry can be
    /// linked to (MemberForGoodsChange, by Type).
    /// </summary>
    public class BalanceAndPayDAL : RecordDAL
    {
        private IList<BusinessOutBalanceAndPayName> Names(HqlFilter filter)
        {
            // The order clause is passed to the filter's Text, and the filter's Args become the
            // query parameters.
            return Query<BusinessOutBalanceAndPayName>(filter.Text("order by n.ShopCode, n.Id"), filter.Args);
        }

        private IList<MemberForGoodsChange> Items(string condition, params object[] args)
        {
            // condition is joined into the HQL as text, while its values are passed separately as
            // name/value args.
            return Query<MemberForGoodsChange>("from MemberForGoodsChange m where " + condition + " order by m.Id", args);
        }

        #region 收支

        /// <summary>
        /// 全部收支，按发生日期
        /// </summary>
        public IList<BusinessOutBalanceAndPay> GetAllBalanceAndPay()
        {
            return Query<BusinessOutBalanceAndPay>("from BusinessOutBalanceAndPay b order by b.HappenDate, b.Id");
        }

        public bool AddBusinessOutBalanceAndPay(BusinessOutBalanceAndPay balanceAndPay)
        {
            return TryWrite("收支保存失败", session => session.Save(balanceAndPay));
        }

        /// <summary>
        /// 门店某年某月发生的收支
        /// </summary>
        public IList<BusinessOutBalanceAndPay> GetList(string _shopcode, int year, int month)
        {
            DateTime start = new DateTime(year, month, 1);
            // A month runs from its 1st up to, but not including, the 1st of the next. For month
            // 12, AddMonths carries the end into January of the next year.
            return Query<BusinessOutBalanceAndPay>("from BusinessOutBalanceAndPay b where b.ShopCode = :shop and b.HappenDate >= :start and b.HappenDate < :end order by b.HappenDate, b.Id",
                "shop", _shopcode, "start", start, "end", start.AddMonths(1));
        }

        public bool NUpdate(object target)
        {
            return TryWrite("收支修改失败", session => session.Update(target));
        }

        #endregion

        #region 区分名称

        public IList<BusinessOutBalanceAndPayName> GetBalanceAndPayName()
        {
            return Names(new HqlFilter("from BusinessOutBalanceAndPayName n"));
        }

        public IList<BusinessOutBalanceAndPayName> GetBalanceAndPayName(string ShopCode)
        {
            return Names(new HqlFilter("from BusinessOutBalanceAndPayName n where n.ShopCode = :shop", "shop", ShopCode));
        }

        public IList<BusinessOutBalanceAndPayName> GetName()
        {
            return GetBalanceAndPayName();
        }

        public BusinessOutBalanceAndPayName GetNamebycode(string code, string shopcode)
        {
            // Returns only the first match, by shop then Id, or null when no name matches.
            return Names(new HqlFilter("from BusinessOutBalanceAndPayName n where n.Code = :code and n.ShopCode = :shop", "code", code, "shop", shopcode)).FirstOrDefault();
        }

        public BusinessOutBalanceAndPayName GetNamebyname(string name, string shopcode)
        {
            return Names(new HqlFilter("from BusinessOutBalanceAndPayName n where n.Name = :name and n.ShopCode = :shop", "name", name, "shop", shopcode)).FirstOrDefault();
        }

        /// <summary>
        /// Deletes the names of the code; returns how many.
        /// </summary>
        public int DelName(string code)
        {
            // Deletes by code across every shop, not only one.
            return Execute("delete from BusinessOutBalanceAndPayName n where n.Code = :code", "code", code);
        }

        public void SaveName(BusinessOutBalanceAndPayName name)
        {
            Save(name);
        }

        public bool NSaveName(BusinessOutBalanceAndPayName name)
        {
            return TryWrite("区分名称保存失败", session => session.Save(name));
        }

        /// <summary>
        /// The highest numeric Code of the shop's names (0 when there is none).
        /// </summary>
        public int GetId(string shopcode)
        {
            int number;
            // Codes that are not numbers count as 0. Example: codes "3", "12" and "A1" give 3, 12
            // and 0, so the result is 12. No codes at all give 0 through DefaultIfEmpty.
            return Query<string>("select n.Code from BusinessOutBalanceAndPayName n where n.ShopCode = :shop", "shop", shopcode)
                .Select(code => int.TryParse(code, out number) ? number : 0).DefaultIfEmpty(0).Max();
        }

        #endregion

        #region 关联项

        public IList<MemberForGoodsChange> GetMember(string type, string shopcode)
        {
            return Items("m.Type = :type and m.ShopCode = :shop", "type", type, "shop", shopcode);
        }

        /// <summary>
        /// Deletes the item of the Id; returns how many (0 when id is not a number).
        /// </summary>
        public int DeleteMember(string id)
        {
            long key;
            // Example: "15" deletes the item with Id 15, while "x" runs no delete and gives 0.
            return long.TryParse(id, out key) ? Execute("delete from MemberForGoodsChange m where m.Id = :id", "id", key) : 0;
        }

        public MemberForGoodsChange GetMemberById(string id, string type)
        {
            long key;
            // Both Id and Type must match; a non-numeric id gives null without a query.
            return long.TryParse(id, out key) ? Items("m.Id = :id and m.Type = :type", "id", key, "type", type).FirstOrDefault() : null;
        }

        public MemberForGoodsChange GetMemberByName(string name, string type)
        {
            // Returns the first item by Id with that name and type, or null.
            return Items("m.Name = :name and m.Type = :type", "name", name, "type", type).FirstOrDefault();
        }

        #endregion
    }
}
