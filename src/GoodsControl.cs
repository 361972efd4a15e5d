/*
 * Logic-layer facade for goods and box items. Nearly every method forwards its arguments unchanged
 * to the GoodsDAL in _goodscontroldal and returns that call's result. Instance() hands out one
 * lazily created shared object, though the public constructors still allow separate ones.
 * Load(string) first reads the current shop code through ShopInfoControl. SaveList runs its own
 * flow: it inserts each item through one XControl_Writer, generates a code for blank ones, adds a
 * default royalty row per job for box items, and commits once.
 */
using System.Collections.Generic;
using System.Collections;
using System;
using XManager.Model;
using XManager.DAL;
using XManager.Common;

namespace XManager.Logic
{
    public class GoodsControl : LogicBase
    {
        /// <summary>
        /// Static, so it is shared by every caller in the process; it stays null until Instance()
        /// is first called.
        /// </summary>
        private static GoodsControl _goodsstorage = null;
        private GoodsDAL _GoodsDAL = new GoodsDAL();
        /// <summary>
        /// Every method of this class that touches the data calls through this field.
        /// </summary>
        private GoodsDAL _goodscontroldal = new GoodsDAL();
        public GoodsControl()
        { }

        /// <summary>
        /// The target goes to LogicBase only; both DAL fields are still built with their own
        /// parameterless constructors.
        /// </summary>
        public GoodsControl(ConnectionTargetType connectionTarget)
            : base(connectionTarget)
        { }

        protected override Type TargetType => typeof(GoodsInfo);

        /// <summary>
        /// The first call builds the object with the parameterless constructor, and later calls
        /// return that same object. Objects made with new GoodsControl() are separate and are not
        /// stored here.
        /// </summary>
        public static GoodsControl Instance()
        {
            if (_goodsstorage == null)
            {
                _goodsstorage = new GoodsControl();
            }

            return _goodsstorage;
        }

        public GoodsInfo Load(string code, string shopCode)
        {
            // Both the goods code and the shop code are forwarded, so the lookup is scoped to that
            // shop.
            return _goodscontroldal.Load(code, shopCode);
        }

        public IList<GoodsInfo> LoadAllGoodsInfo(string shopCode)
        {
            return _goodscontroldal.LoadAllGoodsInfo(shopCode);
        }

        public IList<GoodsInfo> LoadBoxList(string shopCode)
        {
            return _goodscontroldal.LoadBoxList(shopCode);
        }

        /// <summary>
        /// No arguments and no shop scope; the overload below takes a code and a shop code.
        /// </summary>
        public IList<GoodsInfo> LoadGoodsList()
        {
            return _goodscontroldal.LoadGoodsList();
        }

        public IList<GoodsInfo> LoadGoodsList(string code, string shopcode)
        {
            return _goodscontroldal.LoadGoodsList(code, shopcode);
        }

        public IList<GoodsInfo> LoadGoodsListByCode(string shopcode)
        {
            return _goodscontroldal.LoadGoodsListByCode(shopcode);
        }

        public IList LoadGoodsNameCode()
        {
            return _goodscontroldal.LoadGoodsNameCode();
        }

        public GoodsInfo Load(string code)
        {
            // Each call creates a ShopInfoControl and calls its Load() to get ShopCode before the
            // goods lookup. Callers that already hold the shop code can call Load(code, shopCode)
            // directly.
            return _goodscontroldal.Load(code, new ShopInfoControl().Load().ShopCode);
        }

        public GoodsInfo LoadGoodsByInputCode(string inputcode)
        {
            // Looks up by input code with no shop argument.
            return _goodscontroldal.LoadGoodsByInputCode(inputcode);
        }

        public IList<GoodsInfo> LoadGoodsInfoAll(string code)
        {
            return _goodscontroldal.LoadGoodsInfoAll(code);
        }

        /// <summary>
        /// 加载选定类型、品牌和店铺的商品
        /// </summary>
        /// <param name="code"></param>
        /// <param name="type"></param>
        /// <param name="item"></param>
        /// <param name="shopCode"></param>
        /// <returns></returns>
        public IList<GoodsInfo> LoadSelectedGoodsList(string code, string type, string item, string shopCode)
        {
            return _goodscontroldal.LoadSelectedGoodsList(code, type, item, shopCode);
        }

        /// <summary>
        /// 加载某店铺的商品
        /// </summary>
        /// <param name="shopCode"></param>
        /// <returns></returns>
        public IList<GoodsInfo> LoadGoodsByShopCode(string shopCode)
        {
            return _goodscontroldal.LoadGoodsByShopCode(shopCode);
        }

        /// <summary>
        /// 加载选定类型、品牌和店铺的商品
        /// </summary>
        /// <param name="code"></param>
        /// <param name="type"></param>
        /// <param name="item"></param>
        /// <param name="shopCode"></param>
        /// <returns></returns>
        public IList<GoodsInfo> LoadSelectedBoxList(string code, string type, string item, string shopCode)
        {
            // Same four arguments as LoadSelectedGoodsList, but calls the DAL's box query.
            return _goodscontroldal.LoadSelectedBoxList(code, type, item, shopCode);
        }

        /// <summary>
        /// 加载某店铺的商品
        /// </summary>
        /// <param name="shopCode"></param>
        /// <returns></returns>
        public IList<XManager.Model.GoodsInfo> LoadBoxByShopCode(string shopCode)
        {
            return _goodscontroldal.LoadBoxByShopCode(shopCode);

        }

        /// <summary>
        /// 取得行业名称和行业类型
        /// </summary>
        /// <param name="code"></param>
        /// <returns></returns>
        public IList<GoodsInfo> LoadGoodsInfoBoxAll(string code)
        {
            return _goodscontroldal.LoadGoodsInfoBoxAll(code);
        }

        public void UpdateLoadGoodsInfo(long id)
        {
            // Takes only the numeric id and returns nothing; the change it makes is defined by the
            // DAL.
            _goodscontroldal.UpdateLoadGoodsInfo(id);
        }

        public GoodsInfo NewLoadGoodsInfo(long id, string shopcode)
        {
            // Numeric id plus shop code, returning one item.
            return _goodscontroldal.NewLoadGoodsInfo(id, shopcode);
        }

        public string GetGoodsUnit(string Code)
        {
            return _goodscontroldal.GetGoodsUnit(Code);
        }

        public void Save(GoodsInfo goods)
        {
            // Chosen when the argument is statically GoodsInfo. An argument typed object binds to
            // Save(object) further down instead.
            _goodscontroldal.Save(goods);
        }

        public void Save(GoodsInfo goods, IList<BoxRoyalty> royalty)
        {
            // Passes the item and its royalty rows together in one DAL call.
            _goodscontroldal.Save(goods, royalty);
        }

        public IList<GoodsInfo> LoadSellGoods(bool isSell)
        {
            return _goodscontroldal.LoadSellGoods(isSell);
        }

        public string GenericGoodsCode(GoodsInfo goods)
        {
            // SaveList also calls this, for items whose code is blank after trimming.
            return _goodscontroldal.GenericGoodsCode(goods);
        }

        public IList<GoodsInfo> LoadByUnitType(string unitTypeCode)
        {
            return _goodscontroldal.LoadByUnitType(unitTypeCode);
        }

        public IList<GoodsInfo> LoadByBrand(string brandCode)
        {
            return _goodscontroldal.LoadByBrand(brandCode);
        }

        public IList LoadByBrandCode(string brandCode)
        {
            return _goodscontroldal.LoadByBrandCode(brandCode);
        }

        /// <summary>
        /// 获取除套盒外的商品
        /// </summary>
        /// <param name="brandCode">商品品牌编号</param>
        /// <param name="str"></param>
        /// <returns></returns>
        public IList LoadByBrandCode(string brandCode, string str)
        {
            // The second argument, str, is forwarded unchanged; how it narrows the result is up to
            // the DAL.
            return _goodscontroldal.LoadByBrandCode(brandCode, str);
        }

        /// <summary>
        /// 通过品牌加载商品,不加载套盒
        /// </summary>
        /// <param name="brandCode"></param>
        /// <returns></returns>
        public IList<GoodsInfo> LoadGoodsNoBoxByBrand(string brandCode)
        {
            return _goodscontroldal.LoadGoodsNoBoxByBrand(brandCode);
        }

        /// <summary>
        /// 通过品牌加载商品
        /// </summary>
        /// <param name="brandCode"></param>
        /// <param name="IsSell"></param>
        /// <returns></returns>
        public IList<GoodsInfo> LoadByBrand(string brandCode, bool IsSell)
        {
            // Brand plus a sell flag; the one-argument LoadByBrand has no sell flag.
            return _goodscontroldal.LoadByBrand(brandCode, IsSell);
        }


        /// <summary>
        /// 根据商品code获取 商品Code  商品Name 单位Name
        /// </summary>
        /// <param name="GoodsCode"></param>
        /// <returns></returns>
        public GoodsInfo LoadByGoodsBox(string GoodsCode, string ShopCode)
        {
            return _goodscontroldal.LoadByGoodsBox(GoodsCode, ShopCode);
        }

        /// <summary>
        /// 根据商品code获取 商品Code  商品Name 单位Name
        /// </summary>
        /// <param name="GoodsCode"></param>
        /// <returns></returns>
        public GoodsInfo NewLoadByGoods(string GoodsCode, string ShopCode)
        {
            return _goodscontroldal.NewLoadByGoods(GoodsCode, ShopCode);
        }

        /// <summary>
        /// 根据商品code获取 商品Code  商品Name 单位Name
        /// </summary>
        /// <param name="GoodsCode"></param>
        /// <returns></returns>
        public GoodsInfo LoadByGoods(string GoodsCode)
        {
            return _goodscontroldal.LoadByGoods(GoodsCode);
        }

        public GoodsInfo LoadByGoods(string GoodsCode, string shopCode)
        {
            return _goodscontroldal.LoadByGoods(GoodsCode, shopCode);
        }

        /// <summary>
        /// 通过品牌加载商品
        /// </summary>
        /// <param name="brandCode"></param>
        /// <param name="IsSell"></param>
        /// <returns></returns>
        public IList NLoadByBrand(string brandCode, bool IsSell, string storagenum)
        {
            // The storagenum argument is forwarded last; the overload below drops the sell flag.
            return _goodscontroldal.NLoadByBrand(brandCode, IsSell, storagenum);
        }
        public IList NLoadByBrand(string brandCode, string storagenum)
        {
            return _goodscontroldal.NLoadByBrand(brandCode, storagenum);
        }


        public bool ishvaedata(string typ, string employeecode, string storageroomcode, string goodscode, int goodsnum, decimal price)
        {
            // All six values go to the DAL unchanged, and its bool is returned as is.
            return _goodscontroldal.ishvaedata(typ, employeecode, storageroomcode, goodscode, goodsnum, price);
        }

        public IList<GoodsInfo> LoadGoodsBoxByBrand(string brandCode)
        {
            return _goodscontroldal.LoadGoodsBoxByBrand(brandCode);
        }

        public IList LoadValidList()
        {
            return _goodscontroldal.LoadValidList();
        }

        public IList<GoodsInfoHaveStorageNum> LoadGoodsInfoList(string housecode)
        {
            // Typed list keyed by a house code.
            return _goodscontroldal.LoadGoodsInfoList(housecode);
        }

        public IList LoadValidGoodsListWithoutBox()
        {
            return _goodscontroldal.LoadValidGoodsListWithoutBox();
        }

        public IList LoadValidBoxGoodsList()
        {
            return _goodscontroldal.LoadValidBoxGoodsList();
        }

        public IList LoadValidList(string ShopCode)
        {
            // Shop-scoped form of LoadValidList; the next overload adds a brand code.
            return _goodscontroldal.LoadValidList(ShopCode);
        }

        public IList LoadValidList(string ShopCode, string BrandCode)
        {
            return _goodscontroldal.LoadValidList(ShopCode, BrandCode);
        }

        public IList LoadValidGoodsListWithoutBox(string ShopCode)
        {
            return _goodscontroldal.LoadValidGoodsListWithoutBox(ShopCode);
        }

        public IList LoadValidGoodsListWithoutBox(string ShopCode, string BrandCode)
        {
            return _goodscontroldal.LoadValidGoodsListWithoutBox(ShopCode, BrandCode);
        }

        public IList LoadValidBoxGoodsList(string ShopCode)
        {
            return _goodscontroldal.LoadValidBoxGoodsList(ShopCode);
        }

        public IList LoadValidBoxGoodsListForBrandCode(string ShopCode, string BrandCode)
        {
            // Has its own name because LoadValidBoxGoodsList(string, string) below already takes
            // two strings, and a second overload with the same parameter types could not be
            // declared.
            return _goodscontroldal.LoadValidBoxGoodsListForBrandCode(ShopCode, BrandCode);
        }

        public IList LoadValidBoxGoodsList(string ShopCode, string depart)
        {
            // The second argument here is a department, not a brand; see
            // LoadValidBoxGoodsListForBrandCode for the brand filter.
            return _goodscontroldal.LoadValidBoxGoodsList(ShopCode, depart);
        }

        public IList<GoodsInfo> Search(string text, bool isSell)
        {
            // Text and sell flag are forwarded unchanged; matching is done by the DAL.
            return _goodscontroldal.Search(text, isSell);
        }

        public int DeleteELROLINGoods(string goodsCode)
        {
            // Returns the DAL's int; this layer does not interpret it.
            return _goodscontroldal.DeleteELROLINGoods(goodsCode);
        }


        /// <summary>
        /// 检测商品条码是否存在
        /// </summary>
        /// <param name="barCode"></param>
        /// <returns></returns>
        public int CheckGoodsBarCode(string barCode)
        {
            // The int result is passed through unchanged.
            return _goodscontroldal.CheckGoodsBarCode(barCode);
        }

        public void Save(object target)
        {
            // Chosen only when the argument is not statically GoodsInfo; SaveList uses the writer
            // instead of this method.
            _goodscontroldal.Save(target);
        }

        public void Update(object target)
        {
            _goodscontroldal.Update(target);
        }
        public void SaveOrUpdate(object target)
        {
            _goodscontroldal.SaveOrUpdate(target);
        }

        public IList<BoxRoyalty> GetBoxRoyalty(string goodCode)
        {
            // All royalty rows for one goods code; the overload below picks one by job code.
            return _goodscontroldal.GetBoxRoyalty(goodCode);
        }

        public BoxRoyalty GetBoxRoyalty(string goodcode, string jobCode)
        {
            return _goodscontroldal.GetBoxRoyalty(goodcode, jobCode);
        }

        /// <summary>
        /// 通过code获取套盒提成
        /// </summary>
        /// <param name="boxRoyCode"></param>
        /// <returns></returns>
        public BoxRoyalty GetBoxRoyaltyByCode(string boxRoyCode)
        {
            // Looks up by royalty code. SaveList sets that code to the row Id padded to four
            // digits.
            return _goodscontroldal.GetBoxRoyaltyByCode(boxRoyCode);
        }

        public IList<GoodsInfo> LoadGoodsListWithoutBoxByTypeAndBrand(string GoodsTypeCode, string GoodsBrandCode, string ShopCode)
        {
            // Type, brand and shop codes are forwarded in that order.
            return _goodscontroldal.LoadGoodsListWithoutBoxByTypeAndBrand(GoodsTypeCode, GoodsBrandCode, ShopCode);
        }

        public IList<GoodsInfo> LoadBoxListWithoutGoodsByTypeAndBrand(string GoodsTypeCode, string GoodsBrandCode, string ShopCode)
        {
            return _goodscontroldal.LoadBoxListWithoutGoodsByTypeAndBrand(GoodsTypeCode, GoodsBrandCode, ShopCode);
        }

        /// <summary>
        /// 查询商品编号是否存在
        /// </summary>
        /// <param name="code"></param>
        /// <returns></returns>
        public bool GoodsCodeExist(string code)
        {
            // The bool comes straight from the DAL.
            return _goodscontroldal.GoodsCodeExist(code);
        }

        /// <summary>
        /// 批量保存
        /// </summary>
        /// <param name="targetList"></param>
        /// <returns></returns>
        public bool SaveList(IList<GoodsInfo> targetList)
        {
            // One writer for the whole batch; every item and royalty row below is queued on it. An
            // empty list goes straight to SaveAndCommit.
            XControl_Writer writer = new XControl_Writer();

            foreach (GoodsInfo obj in targetList)
            {
                writer.AddInsertObject(obj);
                // Saved before the blank-code check, so GenericGoodsCode runs on an item that has
                // already been passed to the writer.
                writer.Save();
                // The code is trimmed before the test, so a code of only spaces counts as blank;
                // any non-blank code is kept.
                if (obj.Code.Trim().Length == 0)
                {
                    obj.Code = GenericGoodsCode(obj);//生成code
                }
                // Box items get one royalty row for each job the next call returns; if no jobs
                // come back, none are added.
                if (obj.IsBox)
                {
                    // A new JobInfoControl and a fresh job list are fetched for each box item in
                    // the batch.
                    JobInfoControl jobControl = new JobInfoControl();
                    IList<JobInfo> jobs = jobControl.GetListByRoyaltyAndType();

                    foreach (JobInfo jtype in jobs)
                    {
                        BoxRoyalty royalty = new BoxRoyalty();
                        // BoxRoyaltyCode and GoodCode both start as the goods code; BoxRoyaltyCode
                        // is replaced after the row is saved.
                        royalty.BoxRoyaltyCode = royalty.GoodCode = obj.Code;
                        royalty.Name = obj.Name;
                        royalty.JobCode = jtype.Code;
                        royalty.JobName = jtype.Name;
                        // Cash royalty defaults to the Percent compute type, with its appoint and
                        // turn values set to "0".
                        royalty.CashRoyaltyTypeCode = RoyaltyComputeType.Percent.Code.ToString();
                        royalty.CashRoyaltyType = RoyaltyComputeType.Percent.Name;
                        royalty.CashRoyaltyappoint = "0";
                        royalty.CashRoyaltyTurn = "0";
                        // Largess royalty defaults to the Changeless compute type, also with "0"
                        // values.
                        royalty.Largessroyaltytypecode = RoyaltyComputeType.Changeless.Code.ToString();
                        royalty.Largessroyaltytype = RoyaltyComputeType.Changeless.Name;
                        royalty.Largessroyaltyappoint = "0";
                        royalty.LargessroyaltyTurn = "0";
                        royalty.Adddate = DateTime.Now;
                        // Every generated row gets these same fixed operator values.
                        royalty.Operatorcode = "9999";
                        royalty.Operatorname = "a";
                        royalty.Deletestate = false;

                        // Queued as insert-or-update and saved at once, before its Id is read.
                        writer.AddInsertOrUpdateObject(royalty).Save();
                        // Pads the Id to at least four digits: Id 42 gives "0042", and 12345 stays
                        // "12345".
                        royalty.BoxRoyaltyCode = royalty.Id.ToString("0000");
                    }
                }
            }

            // The bool returned is the writer's commit result for all items and royalty rows
            // queued in the loop.
            return writer.SaveAndCommit();
        }
    }
}
