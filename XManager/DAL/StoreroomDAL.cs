/*
 * Reads storerooms, stock rows and stock change notes, and writes stock movements. Queries with
 * optional criteria are built with HqlFilter: And adds a condition with its parameter, and passing
 * null in place of a value leaves that condition out, which the validOnly and isDisplayAll
 * switches rely on. Text appends the query tail and Args supplies the parameters. Every movement
 * method goes through Move, where the GoodsStorageDAL field handles the stock rows before a single
 * writer stores notes, stock and goods. All change-note searches start from Changes, which sets
 * the whole-day date range.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using XManager.Model;

namespace XManager.DAL
{
    /// <summary>
    /// 仓库与库存变动数据访问. Every stock movement writes its change notes, the changed stock
    /// rows (one per goods, shop and storeroom) and any changed goods in one transaction.
    /// </summary>
    public class StoreroomDAL : DALBase
    {
        /// <summary>
        /// Shared helper used for single stock-row lookups and for handling stock rows in Move.
        /// </summary>
        private readonly GoodsStorageDAL _storageDAL = new GoodsStorageDAL();

        #region 仓库

        private IList Storerooms(bool validOnly, string shopCode)
        {
            // The 1 = 1 base gives the optional conditions a where clause to join even when none
            // applies. When validOnly is true the filter adds DeleteState = false; otherwise null
            // is passed, so deleted storerooms stay in the result.
            HqlFilter filter = new HqlFilter("from StoreroomInfo where 1 = 1")
                .And("DeleteState = :deleted", "deleted", validOnly ? (object)false : null)
                .And("ShopCode = :shop", "shop", shopCode);
            // IsDefault desc puts true before false, so the default storeroom comes first, then
            // the rest by Code.
            return (IList)Query<StoreroomInfo>(filter.Text("order by IsDefault desc, Code, Id"), filter.Args);
        }

        /// <summary>
        /// Valid storerooms, the default one first.
        /// </summary>
        public IList LoadAll()
        {
            return Storerooms(true, null);
        }

        public IList LoadAll(string ShopCode)
        {
            return Storerooms(true, ShopCode);
        }

        /// <summary>
        /// All storerooms, deleted ones too, the default one first.
        /// </summary>
        public IList NLoadAll()
        {
            return Storerooms(false, null);
        }

        public IList NLoadAll(string ShopCode)
        {
            return Storerooms(false, ShopCode);
        }

        public void Save(StoreroomInfo storeroom)
        {
            SaveOrUpdate(storeroom);
        }

        /// <summary>
        /// Makes the storeroom the only default one of its shop.
        /// </summary>
        public void SetDefaultStore(long id)
        {
            Write(session =>
            {
                // Get yields null for an unknown id, and reading ShopCode would then throw, so the
                // id must exist.
                StoreroomInfo storeroom = session.Get<StoreroomInfo>(id);
                // Clearing the shop's flags must come first; if done afterwards it would also
                // clear the flag just set.
                session.CreateQuery("update StoreroomInfo set IsDefault = false where ShopCode = :shop")
                    .SetParameter("shop", storeroom.ShopCode).ExecuteUpdate();
                session.CreateQuery("update StoreroomInfo set IsDefault = true where Id = :id").SetParameter("id", id).ExecuteUpdate();
            });
        }

        /// <summary>
        /// 默认出库仓库
        /// </summary>
        public StoreroomInfo LoadDefaultOutStorage()
        {
            // The query is not limited to one shop: among all non-deleted default storerooms, the
            // one with the lowest Id wins.
            return QueryFirst<StoreroomInfo>("from StoreroomInfo where IsDefault = true and DeleteState = false order by Id");
        }

        #endregion

        #region 库存

        /// <summary>
        /// The goods' stock row in the default storeroom.
        /// </summary>
        public GoodsStorageInfo Load(string goodsCode)
        {
            StoreroomInfo storeroom = LoadDefaultOutStorage();
            // Returns null without querying stock when no valid default storeroom exists.
            return storeroom == null ? null : LoadStoreage(goodsCode, storeroom.Code);
        }

        public GoodsStorageInfo LoadStoreage(string goodsCode, string storeCode)
        {
            // Passes null for the shop, so only the goods and storeroom codes select the row.
            return _storageDAL.GetGoodsStorageInfo(goodsCode, null, storeCode);
        }

        public GoodsStorageInfo selectOneByGoodCode(string GoodsCode)
        {
            // Takes the row with the lowest Id across all storerooms and shops, not the default
            // storeroom's row.
            return QueryFirst<GoodsStorageInfo>("from GoodsStorageInfo where GoodsCode = :goods order by Id", "goods", GoodsCode);
        }

        public IList<GoodsStorageInfo> GetGoodsStorageList(string storageRoomCode)
        {
            return Query<GoodsStorageInfo>("from GoodsStorageInfo where HouseCode = :house order by GoodsCode, Id", "house", storageRoomCode);
        }

        /// <summary>
        /// Gives the stock rows of a goods its new name.
        /// </summary>
        public void updateStoreageByModifyGoodsName(GoodsStorageInfo goodsStorageInfo)
        {
            // One statement renames every stock row of that goods code, in all storerooms.
            Execute("update GoodsStorageInfo set GoodsName = :name where GoodsCode = :goods", "name", goodsStorageInfo.GoodsName, "goods", goodsStorageInfo.GoodsCode);
        }

        /// <summary>
        /// The shop's valid goods past their active date (有效期).
        /// </summary>
        public IList GetGoodsOutActiveDateInfo(string shopcode)
        {
            // ActiveDate < today keeps goods whose date has passed; a date equal to today does not
            // count as expired, and a null date matches nothing.
            return (IList)Query<GoodsInfo>("from GoodsInfo where ShopCode = :shop and DeleteState = false and ActiveDate < :today order by ActiveDate, Code",
                "shop", shopcode, "today", DateTime.Today);
        }

        /// <summary>
        /// Stock rows by goods type, brand, goods (code or name), storeroom and shop; an empty
        /// value matches all.
        /// </summary>
        public IList<GoodsStorageInfo> SearchStorage(string unitType, string brandType, string goodsCode, string storageRoomCode, string shopcode)
        {
            // Type and brand are tested through GoodsInfo subqueries by code only, so a stock row
            // matches if any goods with that code has the type or brand. AndLike gives a partial
            // match on code or name.
            HqlFilter filter = new HqlFilter("from GoodsStorageInfo s where 1 = 1")
                .And("s.GoodsCode in (select g.Code from GoodsInfo g where g.TypeCode = :type)", "type", unitType)
                .And("s.GoodsCode in (select g.Code from GoodsInfo g where g.BrandCode = :brand)", "brand", brandType)
                .AndLike("(s.GoodsCode like :goods or s.GoodsName like :goods)", "goods", goodsCode)
                .And("s.HouseCode = :house", "house", storageRoomCode)
                .And("s.ShopCode = :shop", "shop", shopcode);
            return Query<GoodsStorageInfo>(filter.Text("order by s.GoodsCode, s.HouseCode"), filter.Args);
        }

        /// <summary>
        /// Stock rows with their goods; without isDisplayAll only rows holding stock.
        /// </summary>
        private IList<SearchStorageObjetHaveInputCode> StorageRows(string unitType, string brandType, string goodsCode, string storageRoomCode, bool isDisplayAll, string shopCode, string goodsCondition)
        {
            // The join pairs stock with goods by both code and shop. goodsCondition is appended as
            // raw HQL and must start with " and ", for example " and g.IsStorage = true". When
            // isDisplayAll is true, null is passed for StorageNum <> 0, so zero-stock rows are
            // kept; otherwise they are dropped.
            HqlFilter filter = new HqlFilter("select s, g from GoodsStorageInfo s, GoodsInfo g where s.GoodsCode = g.Code and s.ShopCode = g.ShopCode" + goodsCondition)
                .And("g.TypeCode = :type", "type", unitType)
                .And("g.BrandCode = :brand", "brand", brandType)
                .AndLike("(g.Code like :goods or g.Name like :goods or g.InputCode like :goods)", "goods", goodsCode)
                .And("s.HouseCode = :house", "house", storageRoomCode)
                .And("s.ShopCode = :shop", "shop", shopCode)
                .And("s.StorageNum <> :zero", "zero", isDisplayAll ? (object)null : 0);
            List<SearchStorageObjetHaveInputCode> rows = new List<SearchStorageObjetHaveInputCode>();
            // Each result is an object[] in select order: [0] the stock row, [1] its goods.
            foreach (object[] pair in Query<object[]>(filter.Text("order by g.Code, s.HouseCode"), filter.Args))
            {
                GoodsStorageInfo s = (GoodsStorageInfo)pair[0];
                GoodsInfo g = (GoodsInfo)pair[1];
                // Names, codes, prices and stock limits come from the goods; storeroom, shop and
                // quantity come from the stock row.
                rows.Add(new SearchStorageObjetHaveInputCode
                {
                    GoodsCode = g.Code, GoodsName = g.Name, InputCode = g.InputCode, BarCode = g.BarCode, BrandName = g.BrandName,
                    TypeName = g.TypeName, UnitName = g.UnitName, HouseCode = s.HouseCode, HouseName = s.HouseName, ShopCode = s.ShopCode,
                    StorageNum = s.StorageNum, MinStock = g.MinStock, MaxStock = g.MaxStock, PurchasePrice = g.PurchasePrice,
                });
            }
            return rows;
        }

        public IList<SearchStorageObjetHaveInputCode> SearchStorage1(string unitType, string brandType, string goodsCode, string storageRoomCode, bool isDisplayAll)
        {
            // An empty goodsCondition adds nothing, and a null shop code leaves out the shop
            // condition.
            return StorageRows(unitType, brandType, goodsCode, storageRoomCode, isDisplayAll, null, "");
        }

        public IList<SearchStorageObjetHaveInputCode> SearchStorage1(string unitType, string brandType, string goodsCode, string storageRoomCode, bool isDisplayAll, string shopCode)
        {
            return StorageRows(unitType, brandType, goodsCode, storageRoomCode, isDisplayAll, shopCode, "");
        }

        /// <summary>
        /// Only goods that keep stock (启用库存).
        /// </summary>
        public IList<SearchStorageObjetHaveInputCode> SearchStorage2(string unitType, string brandType, string goodsCode, string storageRoomCode, bool isDisplayAll)
        {
            return StorageRows(unitType, brandType, goodsCode, storageRoomCode, isDisplayAll, null, " and g.IsStorage = true");
        }

        public IList<SearchStorageObjetHaveInputCode> SearchStorage2(string unitType, string brandType, string goodsCode, string storageRoomCode, bool isDisplayAll, string shopCode)
        {
            return StorageRows(unitType, brandType, goodsCode, storageRoomCode, isDisplayAll, shopCode, " and g.IsStorage = true");
        }

        /// <summary>
        /// 会员储值卡库存: the stock of member stored-value cards.
        /// </summary>
        public IList<SearchStorageObjetHaveInputCode> SearchMemberStorage1(string unitType, string brandType, string goodsCode, string storageRoomCode, bool isDisplayAll, string shopCode)
        {
            return StorageRows(unitType, brandType, goodsCode, storageRoomCode, isDisplayAll, shopCode, " and g.IsMemberCard = true");
        }

        #endregion

        #region 库存变动

        private bool Move(IList<GoodsChangeNoteRegister> changeList, IList<GoodsStorageInfo> storeList, IList<GoodsInfo> goodsList)
        {
            _storageDAL.MatchRows(storeList);
            // MatchRows must run before the rows are queued. The writer takes the notes through
            // AddInsertObject, the stock through AddInsertOrUpdateObject and the goods through
            // AddUpdateObject, and the method returns what SaveAndCommit returns.
            return new XControl_Writer().AddInsertObject(changeList).AddInsertOrUpdateObject(storeList).AddUpdateObject(goodsList).SaveAndCommit();
        }

        /// <summary>
        /// 入库: the notes, the new stock and the goods (such as a new purchase price).
        /// </summary>
        public bool Warehourse(IList<GoodsChangeNoteRegister> changeList, IList<GoodsStorageInfo> storeList, IList<GoodsInfo> GoodsInfoList)
        {
            return Move(changeList, storeList, GoodsInfoList);
        }

        /// <summary>
        /// 退货给供应商
        /// </summary>
        public bool SupplierReturns(IList<GoodsChangeNoteRegister> changeList, IList<GoodsStorageInfo> storeList, IList<GoodsInfo> GoodsInfoList)
        {
            return Move(changeList, storeList, GoodsInfoList);
        }

        /// <summary>
        /// 出库
        /// </summary>
        public bool Unhourse(IList<GoodsChangeNoteRegister> changeList, IList<GoodsStorageInfo> storeList)
        {
            // Outgoing stock changes no goods record, so null is passed in place of the goods
            // list.
            return Move(changeList, storeList, null);
        }

        /// <summary>
        /// 调拨: the note and the stock rows of both storerooms.
        /// </summary>
        public bool InventoryTransfer(IList<GoodsChangeNoteRegister> changeList, IList<GoodsStorageInfo> storageList)
        {
            // storageList carries the rows of both the source and the target storeroom; no goods
            // list is passed.
            return Move(changeList, storageList, null);
        }

        /// <summary>
        /// 库存单号: prefix, today's date and the next four-digit number of the day.
        /// </summary>
        public string GetStoreTicketNum(string prefix)
        {
            // Today's numbers are counted from the Ticket column of GoodsChangeNoteRegister.
            return NextTicket(prefix, 4, "Ticket", "GoodsChangeNoteRegister");
        }

        #endregion

        #region 库存变动查询

        public IList<GoodsChangeNoteRegister> LoadStoreageChangeByConsumptionCode(string consumptionCode)
        {
            // One consumption can produce several notes; all of them are returned, ordered by Id.
            return Query<GoodsChangeNoteRegister>("from GoodsChangeNoteRegister where ConsumptionCode = :code order by Id", "code", consumptionCode);
        }

        /// <summary>
        /// Takes no code and gives nothing back, so there is nothing for it to read.
        /// </summary>
        public void LoadStoreageChangeByConsumptionCode()
        {
        }

        public IList<GoodsChangeNoteRegister> LoadStoreageChangeByTicket(string ticket)
        {
            return Query<GoodsChangeNoteRegister>("from GoodsChangeNoteRegister where Ticket = :ticket order by Id", "ticket", ticket);
        }

        /// <summary>
        /// Change notes from the start day to the end day (whole days).
        /// </summary>
        private static HqlFilter Changes(DateTime dtStart, DateTime dtEnd)
        {
            // Both ends are cut to midnight and the end is moved one day on with a strict <, so
            // the whole end day is included. For example, a start of day D at 10:00 and an end of
            // day D+2 at 09:00 give D 00:00 ≤ AddDate < D+3 00:00.
            return new HqlFilter("from GoodsChangeNoteRegister n where n.AddDate >= :start and n.AddDate < :end", "start", dtStart.Date, "end", dtEnd.Date.AddDays(1));
        }

        private static HqlFilter Changes(string brandCode, DateTime dtStart, DateTime dtEnd, string storageRoomCode, string goods, string ticketCode, string type, string shopCode)
        {
            // Brand is tested through a GoodsInfo subquery by code; goods is a partial match on
            // code or name.
            return Changes(dtStart, dtEnd)
                .And("n.GoodsCode in (select g.Code from GoodsInfo g where g.BrandCode = :brand)", "brand", brandCode)
                .And("n.HouseCode = :house", "house", storageRoomCode)
                .AndLike("(n.GoodsCode like :goods or n.GoodsName like :goods)", "goods", goods)
                .And("n.Ticket = :ticket", "ticket", ticketCode)
                .And("n.OperateType = :type", "type", type)
                .And("n.ShopCode = :shop", "shop", shopCode);
        }

        public IList<GoodsChangeNoteRegister> GoodsChangeSearch(string brandCode, DateTime dtStart, DateTime dtEnd, string storageRoomCode, string goods, string ticketCode, string type)
        {
            // Null shop code: no shop condition is added.
            return GoodsChangeSearch(brandCode, dtStart, dtEnd, storageRoomCode, goods, ticketCode, type, null);
        }

        public IList<GoodsChangeNoteRegister> GoodsChangeSearch(string brandCode, DateTime dtStart, DateTime dtEnd, string storageRoomCode, string goods, string ticketCode, string type, string shopCode)
        {
            HqlFilter filter = Changes(brandCode, dtStart, dtEnd, storageRoomCode, goods, ticketCode, type, shopCode);
            return Query<GoodsChangeNoteRegister>(filter.Text("order by n.AddDate, n.Id"), filter.Args);
        }

        /// <summary>
        /// 非会员卡库存变动汇总: rows of (GoodsCode, GoodsName, OperateType, sum of ChangeNum, sum of
        /// Total) for goods that are not member cards.
        /// </summary>
        public IList GoodsPushSearch(string brandCode, DateTime dtStart, DateTime dtEnd, string storageRoomCode, string goods, string ticketCode, string type)
        {
            return GoodsPushSearch(brandCode, dtStart, dtEnd, storageRoomCode, goods, ticketCode, type, null);
        }

        public IList GoodsPushSearch(string brandCode, DateTime dtStart, DateTime dtEnd, string storageRoomCode, string goods, string ticketCode, string type, string shopCode)
        {
            HqlFilter filter = Changes(brandCode, dtStart, dtEnd, storageRoomCode, goods, ticketCode, type, shopCode);
            // The select list is placed before filter.Text, whose text starts with "from", and the
            // member-card exclusion, group by and order by go into the tail. Each row is an
            // object[] of five values.
            return (IList)Query<object[]>("select n.GoodsCode, n.GoodsName, n.OperateType, sum(n.ChangeNum), sum(n.Total) "
                + filter.Text("and n.GoodsCode not in (select g.Code from GoodsInfo g where g.IsMemberCard = true) group by n.GoodsCode, n.GoodsName, n.OperateType order by n.GoodsCode, n.OperateType"), filter.Args);
        }

        /// <summary>
        /// 会员储值卡库存变动: the change notes of member-card goods by member, handler, type,
        /// ticket and shop.
        /// </summary>
        public IList MemberStorageGoodsPushSearch(string MemberCode, DateTime dtStart, DateTime dtEnd, string Employee, string OutType, string ticketCode, string shopCode)
        {
            HqlFilter filter = Changes(dtStart, dtEnd)
                .And("n.MemberCode = :member", "member", MemberCode)
                .And("n.EmployeeCode = :employee", "employee", Employee)
                .And("n.OperateType = :type", "type", OutType)
                .And("n.Ticket = :ticket", "ticket", ticketCode)
                .And("n.ShopCode = :shop", "shop", shopCode);
            // Unlike GoodsPushSearch there is no grouping: single notes are returned, and only for
            // member-card goods.
            return (IList)Query<GoodsChangeNoteRegister>(filter.Text("and n.GoodsCode in (select g.Code from GoodsInfo g where g.IsMemberCard = true) order by n.AddDate, n.Id"), filter.Args);
        }

        public IList<GoodsChangeNoteRegister> SearchGoodsTransfersList(string ticket, DateTime startDate, DateTime endDate, string jingShouRenCode, string hourseForOut, string hourseForIn)
        {
            return SearchGoodsTransfersList(ticket, startDate, endDate, jingShouRenCode, hourseForOut, hourseForIn, null);
        }

        /// <summary>
        /// 调拨记录 by ticket, dates, handler (经手人), out and in storeroom and shop.
        /// </summary>
        public IList<GoodsChangeNoteRegister> SearchGoodsTransfersList(string ticket, DateTime startDate, DateTime endDate, string jingShouRenCode, string hourseForOut, string hourseForIn, string shopCode)
        {
            // OperateType is fixed to 调拨; HouseCode holds the outgoing storeroom and InHouseCode
            // the receiving one.
            HqlFilter filter = Changes(startDate, endDate)
                .And("n.OperateType = :type", "type", "调拨")
                .And("n.Ticket = :ticket", "ticket", ticket)
                .And("n.EmployeeCode = :employee", "employee", jingShouRenCode)
                .And("n.HouseCode = :out", "out", hourseForOut)
                .And("n.InHouseCode = :in", "in", hourseForIn)
                .And("n.ShopCode = :shop", "shop", shopCode);
            return Query<GoodsChangeNoteRegister>(filter.Text("order by n.AddDate, n.Id"), filter.Args);
        }

        private IList DayList(string type, DateTime date, string shopCode, string storageCode)
        {
            // Passing the same date as both start and end gives one whole day, midnight to
            // midnight; type must equal the OperateType text stored on the notes.
            HqlFilter filter = Changes(date, date)
                .And("n.OperateType = :type", "type", type)
                .And("n.ShopCode = :shop", "shop", shopCode)
                .And("n.HouseCode = :house", "house", storageCode);
            return (IList)Query<GoodsChangeNoteRegister>(filter.Text("order by n.AddDate, n.Id"), filter.Args);
        }

        /// <summary>
        /// 当日出库记录
        /// </summary>
        public IList GetUnhourceList(DateTime date, string shopCode, string storageCode)
        {
            return DayList("出库", date, shopCode, storageCode);
        }

        /// <summary>
        /// 当日入库记录
        /// </summary>
        public IList GetWarehourceList(DateTime date, string shopCode, string storageCode)
        {
            return DayList("入库", date, shopCode, storageCode);
        }

        #endregion
    }
}
