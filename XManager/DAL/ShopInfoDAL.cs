/*
 * Reads shops and areas, and rewrites the shop code and name held in every mapped table. The
 * tables to touch are found by reflection: TablesWithColumns keeps the entity types that have the
 * named properties and maps them to table names. The update and count methods then run native SQL
 * once per table. The parameterless Load, which returns the first shop by Id, serves as the local
 * shop for GetLocalShop and for the bulk update.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using NHibernate;
using XManager.Model;

namespace XManager.DAL
{
    /// <summary>
    /// 门店信息数据访问
    /// </summary>
    public class ShopInfoDAL : DALBase
    {
        /// <summary>
        /// 读取第一个门店：the first shop record, which is the local shop.
        /// </summary>
        public ShopInfo Load()
        {
            return QueryFirst<ShopInfo>("from ShopInfo order by Id");
        }

        public ShopInfo Load(string shopCode)
        {
            return QueryFirst<ShopInfo>("from ShopInfo where ShopCode = :shopCode order by Id", "shopCode", shopCode);
        }

        public ShopInfo GetLocalShop()
        {
            return Load();
        }

        /// <summary>
        /// 查询地区：a blank code or name does not filter.
        /// </summary>
        public IList<ShopArea> GetShopArea(string areaCode, string areaName)
        {
            // Each value is trimmed and wrapped in %, so " 01 " becomes "%01%"; null or blank
            // gives "%%", which matches every non-null value.
            return Query<ShopArea>("from ShopArea where AreaCode like :areaCode and AreaName like :areaName order by AreaCode",
                "areaCode", "%" + (areaCode ?? "").Trim() + "%", "areaName", "%" + (areaName ?? "").Trim() + "%");
        }

        public IList<ShopInfo> GetListByGroup(string groupName)
        {
            return Query<ShopInfo>("from ShopInfo where GroupName = :groupName order by ShopCode", "groupName", groupName);
        }

        /// <summary>
        /// 更改数据库中全部表的店号和店名为本店的：returns the names of the tables changed.
        /// </summary>
        public IList updateAllTableShopNameShopCode()
        {
            ShopInfo shop = Load();
            // With no shop on record nothing is written and an empty list is returned.
            return shop == null ? new ArrayList() : UpdateShopColumns(shop.ShopCode, shop.ShopName);
        }

        public void updateAllTableShopNameShopCode(string shopCode, string shopName)
        {
            // Runs the same update with the given values; the list of changed tables is dropped.
            UpdateShopColumns(shopCode, shopName);
        }

        private IList UpdateShopColumns(string shopCode, string shopName)
        {
            // Only tables updated for ShopCode are recorded; the ShopName loop adds nothing to
            // this list.
            ArrayList tables = new ArrayList();
            Write(session =>
            {
                // Table names are built into the SQL text because they cannot be parameters. Both
                // loops run inside one Write callback, and with no where clause every row of each
                // table receives the value.
                foreach (string table in TablesWithColumns("ShopCode"))
                {
                    session.CreateSQLQuery("update " + table + " set ShopCode = :shopCode").SetString("shopCode", shopCode).ExecuteUpdate();
                    tables.Add(table);
                }
                foreach (string table in TablesWithColumns("ShopName"))
                {
                    session.CreateSQLQuery("update " + table + " set ShopName = :shopName").SetString("shopName", shopName).ExecuteUpdate();
                }
            });
            return tables;
        }

        /// <summary>
        /// 判断数据库中是否存在门店对应的表：true when some table holds rows of the shop.
        /// </summary>
        public bool GetAllTable(string shopcode)
        {
            using (ISession session = OpenSession())
            {
                // Any stops at the first table with a matching row. Convert.ToInt64 accepts
                // whichever numeric type the driver returns for count(*). The session is opened
                // without a transaction and disposed after the scan.
                return TablesWithColumns("ShopCode").Any(table =>
                    Convert.ToInt64(session.CreateSQLQuery("select count(*) from " + table + " where ShopCode = :shopCode")
                        .SetString("shopCode", shopcode).UniqueResult()) > 0);
            }
        }

        /// <summary>
        /// The mapped tables whose entities have all the given columns.
        /// </summary>
        internal static IList<string> TablesWithColumns(params string[] columns)
        {
            // A type qualifies when GetProperty finds a public property for every name; for
            // example ("ShopCode") keeps each entity with a ShopCode property. The SQL built from
            // this list uses the property name as the column name.
            return XManagerMapping.EntityTypes.Where(type => columns.All(c => type.GetProperty(c) != null))
                .Select(XManagerMapping.TableName).ToList();
        }
    }
}
