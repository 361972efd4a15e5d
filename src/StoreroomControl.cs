/*
 * Storeroom, stock-level and stock-movement operations are exposed here as a thin logic layer over
 * StoreroomDAL. Each method other than the constructors and TargetType passes its arguments
 * unchanged, in the same order, to the same-named method of the single _storeroomDAL instance and
 * returns whatever that call returns. Filtering, validation and transaction handling therefore sit
 * in the DAL, not here. Overloads that add a shop code reach the DAL overload that also takes it,
 * and the shorter forms call the one without it. The class holds no state besides the DAL
 * reference, so calls need no particular order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using XManager.DAL;
using XManager.Model;
using XManager.Common;

namespace XManager.Logic
{
    public class StoreroomControl : LogicBase
    {
        /// <summary>
        /// A field initializer creates this before either constructor body runs. It is built with
        /// StoreroomDAL's parameterless constructor in both cases, so the connectionTarget given to
        /// the second constructor reaches only LogicBase.
        /// </summary>
        private StoreroomDAL _storeroomDAL = new StoreroomDAL();

        public StoreroomControl()
        {
        }

        public StoreroomControl(XManager.Common.ConnectionTargetType connectionTarget)
            : base(connectionTarget)
        {
        }

        /// <summary>
        /// Reports StoreroomInfo as this control's entity type, even though many methods here
        /// return GoodsStorageInfo or GoodsChangeNoteRegister objects instead.
        /// </summary>
        protected override Type TargetType
        {
            get { return typeof(StoreroomInfo); }
        }

        /// <summary>
        /// Returns a non-generic IList, so callers cast each element themselves. The same holds for
        /// every NLoadAll and LoadAll overload, GoodsPushSearch, GetGoodsOutActiveDateInfo,
        /// GetUnhourceList, GetWarehourceList and MemberStorageGoodsPushSearch.
        /// </summary>
        public IList LoadAll()
        {
            return _storeroomDAL.LoadAll();
        }

        /// <summary>
        /// Same shape as LoadAll but bound to the DAL's NLoadAll. This layer neither merges nor
        /// compares the two results.
        /// </summary>
        public IList NLoadAll()
        {
            return _storeroomDAL.NLoadAll();
        }

        /// <summary>
        /// 通过养生馆编号载入所有的仓库（按默认仓库排列）
        /// </summary>
        /// <returns></returns>
        public IList LoadAll(string ShopCode)
        {
            // The shop code is passed through as given. A null or empty code is not rejected here
            // and reaches the DAL unchanged.
            return _storeroomDAL.LoadAll(ShopCode);
        }

        public IList NLoadAll(string ShopCode)
        {
            return _storeroomDAL.NLoadAll(ShopCode); 
        }

        /// <summary>
        /// Returns a GoodsStorageInfo keyed only by goods code, not a StoreroomInfo. For a lookup
        /// tied to one store, LoadStoreage also takes the store code.
        /// </summary>
        public GoodsStorageInfo Load(string goodsCode)
        {
            return _storeroomDAL.Load(goodsCode);
        }

        /// <summary>
        /// A caller whose argument is statically typed StoreroomInfo binds to this overload. Any
        /// other type, or a StoreroomInfo held in an object variable, binds to Save(object) below,
        /// which reaches the DAL's object overload instead.
        /// </summary>
        public void Save(StoreroomInfo storeroom)
        {
            _storeroomDAL.Save(storeroom);
        }

        /// <summary>
        /// Takes the store's numeric id rather than a code, unlike most lookups in this class.
        /// </summary>
        public void SetDefaultStore(long id)
        {
            _storeroomDAL.SetDefaultStore(id);
        }

        /// <summary>
        /// 库存变动：入库
        /// </summary>
        /// <param name="changeList"></param>
        /// <param name="storeList"></param>
        public bool Warehourse(IList<GoodsChangeNoteRegister> changeList, IList<GoodsStorageInfo> storeList, IList<GoodsInfo> GoodsInfoList)
        {
            // The bool is the DAL's result, passed back unchanged. Nothing here checks that the
            // three lists are non-null or match one another; they reach the DAL as separate
            // arguments exactly as given.
            return _storeroomDAL.Warehourse(changeList, storeList, GoodsInfoList);
        }

        public bool SupplierReturns(IList<GoodsChangeNoteRegister> changeList, IList<GoodsStorageInfo> storeList, IList<GoodsInfo> GoodsInfoList)
        {
            // Same three-list argument shape and pass-through result as Warehourse, but bound to
            // the DAL's SupplierReturns.
            return _storeroomDAL.SupplierReturns(changeList, storeList, GoodsInfoList);
        }

        /// <summary>
        /// 库存变动：出库
        /// </summary>
        /// <param name="changeList"></param>
        /// <param name="storeList"></param>
        public bool Unhourse(IList<GoodsChangeNoteRegister> changeList, IList<GoodsStorageInfo> storeList)
        {
            // Unlike Warehourse and SupplierReturns, no goods list is taken; only change records
            // and storage rows reach the DAL.
            return _storeroomDAL.Unhourse(changeList, storeList);
        }

        public StoreroomInfo LoadDefaultOutStorage()
        {
            return _storeroomDAL.LoadDefaultOutStorage();
        }

        /// <summary>
        /// Needs both keys, goods code first and store code second. Both are strings, so swapping
        /// them still compiles.
        /// </summary>
        public GoodsStorageInfo LoadStoreage(string goodsCode, string storeCode)
        {
            return _storeroomDAL.LoadStoreage(goodsCode, storeCode);
        }

        /// <summary>
        /// Keyed by consumption code, while LoadStoreageChangeByTicket below is keyed by ticket
        /// code. Both return typed lists of change records.
        /// </summary>
        public IList<GoodsChangeNoteRegister> LoadStoreageChangeByConsumptionCode(string consumptionCode)
        {
            return _storeroomDAL.LoadStoreageChangeByConsumptionCode(consumptionCode);
        }

        public IList<GoodsChangeNoteRegister> LoadStoreageChangeByTicket(string ticket)
        {
            return _storeroomDAL.LoadStoreageChangeByTicket(ticket);
        }

        /// <summary>
        /// Five string parameters in a row. A transposed argument compiles without error and is
        /// sent to the DAL in the wrong position.
        /// </summary>
        public IList<GoodsStorageInfo> SearchStorage(string unitType, string brandType, string goodsCode, string storageRoomCode, string shopcode)
        {
            return _storeroomDAL.SearchStorage(unitType, brandType, goodsCode, storageRoomCode, shopcode);
        }

        /// <summary>
        /// Has no shop code. The overload below adds shopCode as the last argument and reaches the
        /// DAL overload that takes it.
        /// </summary>
        public IList<SearchStorageObjetHaveInputCode> SearchStorage1(string unitType, string brandType, string goodsCode, string storageRoomCode, bool isDisplayAll)
        {
            return _storeroomDAL.SearchStorage1(unitType, brandType, goodsCode, storageRoomCode, isDisplayAll);
        }


        public IList<SearchStorageObjetHaveInputCode> SearchStorage1(string unitType, string brandType, string goodsCode, string storageRoomCode, bool isDisplayAll, string shopCode)
        {
            return _storeroomDAL.SearchStorage1(unitType, brandType, goodsCode, storageRoomCode, isDisplayAll, shopCode);
        }

        /// <summary>
        /// Same parameter list as SearchStorage1 but bound to the DAL's SearchStorage2, so the two
        /// give different result sets for identical arguments only as far as the DAL makes them
        /// differ.
        /// </summary>
        public IList<SearchStorageObjetHaveInputCode> SearchStorage2(string unitType, string brandType, string goodsCode, string storageRoomCode, bool isDisplayAll)
        {
            return _storeroomDAL.SearchStorage2(unitType, brandType, goodsCode, storageRoomCode, isDisplayAll);
        }

        /// <summary>
        /// 根据商品是否启用库存查询
        /// </summary>
        /// <param name="unitType"></param>
        /// <param name="brandType"></param>
        /// <param name="goodsCode"></param>
        /// <param name="storageRoomCode"></param>
        /// <param name="isDisplayAll"></param>
        /// <param name="shopCode"></param>
        /// <returns></returns>
        public IList<SearchStorageObjetHaveInputCode> SearchStorage2(string unitType, string brandType, string goodsCode, string storageRoomCode, bool isDisplayAll, string shopCode)
        {
            return _storeroomDAL.SearchStorage2(unitType, brandType, goodsCode, storageRoomCode, isDisplayAll, shopCode);
        }

        /// <summary>
        /// The prefix is passed as given, and the whole ticket number string comes from the DAL.
        /// </summary>
        public string GetStoreTicketNum(string prefix)
        {
            return _storeroomDAL.GetStoreTicketNum(prefix);
        }

        /// <summary>
        /// dtStart and dtEnd pass through unchanged, including any time-of-day part. Nothing here
        /// checks that dtStart is not after dtEnd.
        /// </summary>
        public IList<GoodsChangeNoteRegister> GoodsChangeSearch(string brandCode, DateTime dtStart, DateTime dtEnd, string storageRoomCode, string goods, string ticketCode, string type)
        {
            return _storeroomDAL.GoodsChangeSearch(brandCode, dtStart, dtEnd, storageRoomCode, goods, ticketCode, type);
        }

        public IList<GoodsChangeNoteRegister> GoodsChangeSearch(string brandCode, DateTime dtStart, DateTime dtEnd, string storageRoomCode, string goods, string ticketCode, string type, string shopCode)
        {
            return _storeroomDAL.GoodsChangeSearch(brandCode, dtStart, dtEnd, storageRoomCode, goods, ticketCode, type, shopCode);
        }

        /// <summary>
        /// 非会员卡库存分店查询
        /// </summary>
        /// <param name="brandCode"></param>
        /// <param name="dtStart"></param>
        /// <param name="dtEnd"></param>
        /// <param name="storageRoomCode"></param>
        /// <param name="goods"></param>
        /// <param name="ticketCode"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        public IList GoodsPushSearch(string brandCode, DateTime dtStart, DateTime dtEnd, string storageRoomCode, string goods, string ticketCode, string type)
        {
            return _storeroomDAL.GoodsPushSearch(brandCode, dtStart, dtEnd, storageRoomCode, goods, ticketCode, type);
        }

        public IList GoodsPushSearch(string brandCode, DateTime dtStart, DateTime dtEnd, string storageRoomCode, string goods, string ticketCode, string type, string shopCode)
        {
            return _storeroomDAL.GoodsPushSearch(brandCode, dtStart, dtEnd, storageRoomCode, goods, ticketCode, type, shopCode);
        }

        public IList<GoodsStorageInfo> GetGoodsStorageList(string storageRoomCode)
        {
            return _storeroomDAL.GetGoodsStorageList(storageRoomCode);
        }

        /// <summary>
        /// 库存货品调拨
        /// </summary>
        /// <param name="changeList"></param>
        /// <param name="storageList"></param>
        public bool InventoryTransfer(IList<GoodsChangeNoteRegister> changeList, IList<GoodsStorageInfo> storageList)
        {
            // Same pass-through bool as the other stock movements. Neither list is checked here.
            return _storeroomDAL.InventoryTransfer(changeList, storageList);
        }

        /// <summary>
        /// The argument order is ticket, start, end, handler code, outgoing store code, then
        /// incoming store code. The last two are both strings, so swapping them compiles without
        /// error.
        /// </summary>
        public IList<GoodsChangeNoteRegister> SearchGoodsTransfersList(string ticket, DateTime startDate, DateTime endDate, string jingShouRenCode, string hourseForOut, string hourseForIn)
        {
            return _storeroomDAL.SearchGoodsTransfersList(ticket, startDate,endDate,jingShouRenCode,hourseForOut,hourseForIn);

        }

        public IList<GoodsChangeNoteRegister> SearchGoodsTransfersList(string ticket, DateTime startDate, DateTime endDate, string jingShouRenCode, string hourseForOut, string hourseForIn, string shopCode)
        {
            return _storeroomDAL.SearchGoodsTransfersList(ticket, startDate, endDate, jingShouRenCode, hourseForOut, hourseForIn, shopCode);
        }


        /// <summary>
        /// Unlike the overload that takes a consumption code, this one takes no argument and
        /// returns nothing; it only triggers the DAL's parameterless method.
        /// </summary>
        public void LoadStoreageChangeByConsumptionCode()
        {
            this._storeroomDAL.LoadStoreageChangeByConsumptionCode();
        }


        /// <summary>
        /// Same parameter type as Load(goodsCode), but bound to a different DAL method.
        /// </summary>
        public GoodsStorageInfo selectOneByGoodCode(string GoodsCode)
        {
            return this._storeroomDAL.selectOneByGoodCode(GoodsCode);
        }

        #region 修改商品名称，更新库存中商品名称不会自动修改

        /// <summary>
        /// Takes the whole GoodsStorageInfo object rather than a code and a name.
        /// </summary>
        public void updateStoreageByModifyGoodsName(GoodsStorageInfo goodsStorageInfo)
        {
              _storeroomDAL.updateStoreageByModifyGoodsName(goodsStorageInfo);
        }

        #endregion

        /// <summary>
        /// Save, Update and SaveOrUpdate accept object, so any type compiles. No type check happens
        /// here, and the argument reaches the DAL typed as object.
        /// </summary>
        public void Save(object target)
        {
            this._storeroomDAL.Save(target);
        }

        public void Update(object target)
        {
            this._storeroomDAL.Update(target);
        }

        public void SaveOrUpdate(object target)
        {
            this._storeroomDAL.SaveOrUpdate(target);
        }

        public IList GetGoodsOutActiveDateInfo(string shopcode)
        {
            return this._storeroomDAL.GetGoodsOutActiveDateInfo(shopcode);
        }

        /// <summary>
        /// GetUnhourceList and GetWarehourceList share the parameter list of date, shop code and
        /// storage code, and differ only in the DAL method they reach.
        /// </summary>
        public IList GetUnhourceList(DateTime date, string shopCode, string storageCode)
        {
            return this._storeroomDAL.GetUnhourceList(date, shopCode, storageCode);
        }

        public IList GetWarehourceList(DateTime date, string shopCode, string storageCode)
        {
            return this._storeroomDAL.GetWarehourceList(date, shopCode, storageCode);
        }

        /// <summary>
        /// 会员储值卡库存查询
        /// </summary>
        /// <param name="unitType"></param>
        /// <param name="brandType"></param>
        /// <param name="goodsCode"></param>
        /// <param name="storageRoomCode"></param>
        /// <param name="isDisplayAll"></param>
        /// <param name="shopCode"></param>
        /// <returns></returns>
        public IList<SearchStorageObjetHaveInputCode> SearchMemberStorage1(string unitType, string brandType, string goodsCode, string storageRoomCode, bool isDisplayAll, string shopCode)
        {
            // Same six parameters as the shop-code SearchStorage1 and SearchStorage2 overloads,
            // bound to the DAL's SearchMemberStorage1.
            return _storeroomDAL.SearchMemberStorage1(unitType, brandType, goodsCode, storageRoomCode, isDisplayAll, shopCode);
        }

        /// <summary>
        /// 会员储值卡库存分店查询
        /// </summary>
        /// <param name="MemberCode"></param>
        /// <param name="dtStart"></param>
        /// <param name="dtEnd"></param>
        /// <param name="Employee"></param>
        /// <param name="OutType"></param>
        /// <param name="ticketCode"></param>
        /// <param name="shopCode"></param>
        /// <returns></returns>
        public IList MemberStorageGoodsPushSearch(string MemberCode, DateTime dtStart, DateTime dtEnd, string Employee, string OutType, string ticketCode, string shopCode)
        {
            // Member code comes first and shop code last, with five values between them. As in
            // GoodsPushSearch, the result is a non-generic IList.
            return _storeroomDAL.MemberStorageGoodsPushSearch(MemberCode, dtStart, dtEnd, Employee, OutType, ticketCode, shopCode);

        }
    }
}
