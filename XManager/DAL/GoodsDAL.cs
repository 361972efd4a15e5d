using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using XManager.Model;

namespace XManager.DAL
{
    /// <summary>
    /// 商品数据访问：goods and boxes (套盒). Lists give the valid (not deleted) goods ordered by
    /// code; methods without a shop code read the whole database of the target.
    /// </summary>
    public class GoodsDAL : DALBase
    {
        /// <summary>
        /// Valid goods; isBox null gives goods and boxes, an empty filter value matches all.
        /// </summary>
        private IList<GoodsInfo> Find(bool? isBox, string shopCode = null, string typeCode = null, string brandCode = null, bool? isSell = null, string codeStart = null)
        {
            HqlFilter filter = new HqlFilter("from GoodsInfo where DeleteState = false")
                .And("IsBox = :isBox", "isBox", isBox)
                .And("ShopCode = :shopCode", "shopCode", shopCode)
                .And("TypeCode = :typeCode", "typeCode", typeCode)
                .And("BrandCode = :brandCode", "brandCode", brandCode)
                .And("IsSell = :isSell", "isSell", isSell)
                .And("Code like :code", "code", string.IsNullOrEmpty(codeStart) ? null : codeStart + "%");
            return Query<GoodsInfo>(filter.Text("order by Code, Id"), filter.Args);
        }

        private IList<GoodsInfoHaveStorageNum> StockIn(IList<GoodsInfo> goods, string houseCode)
        {
            Dictionary<string, int> stock = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);
            foreach (GoodsStorageInfo row in Query<GoodsStorageInfo>("from GoodsStorageInfo where HouseCode = :house", "house", houseCode))
            {
                stock[row.GoodsCode] = row.StorageNum;
            }
            return goods.Select(g => new GoodsInfoHaveStorageNum
            {
                Code = g.Code, Name = g.Name, BrandName = g.BrandName, UnitName = g.UnitName, InputCode = g.InputCode,
                BarCode = g.BarCode, Price = g.Price, PurchasePrice = g.PurchasePrice,
                StorageNum = stock.ContainsKey(g.Code) ? stock[g.Code] : 0,
            }).ToList();
        }

        private GoodsInfo ByCode(string code, string shopCode, bool validOnly, bool? isBox = null)
        {
            HqlFilter filter = new HqlFilter("from GoodsInfo where Code = :code", "code", code)
                .And("ShopCode = :shopCode", "shopCode", shopCode)
                .And("DeleteState = :deleted", "deleted", validOnly ? (object)false : null)
                .And("IsBox = :isBox", "isBox", isBox);
            return QueryFirst<GoodsInfo>(filter.Text("order by Id"), filter.Args);
        }

        #region 查询

        /// <summary>
        /// The goods of that code in the shop, deleted or not.
        /// </summary>
        public GoodsInfo Load(string code, string shopCode)
        {
            return ByCode(code, shopCode, false);
        }

        public GoodsInfo LoadByGoods(string GoodsCode)
        {
            return ByCode(GoodsCode, null, false);
        }

        public GoodsInfo LoadByGoods(string GoodsCode, string shopCode)
        {
            return ByCode(GoodsCode, shopCode, false);
        }

        /// <summary>
        /// A valid goods or box of that code in the shop.
        /// </summary>
        public GoodsInfo NewLoadByGoods(string GoodsCode, string ShopCode)
        {
            return ByCode(GoodsCode, ShopCode, true);
        }

        public GoodsInfo LoadByGoodsBox(string GoodsCode, string ShopCode)
        {
            return ByCode(GoodsCode, ShopCode, false, true);
        }

        public GoodsInfo NewLoadGoodsInfo(long id, string shopcode)
        {
            return QueryFirst<GoodsInfo>("from GoodsInfo where Id = :id and ShopCode = :shopCode", "id", id, "shopCode", shopcode);
        }

        public GoodsInfo LoadGoodsByInputCode(string inputcode)
        {
            return QueryFirst<GoodsInfo>("from GoodsInfo where InputCode = :inputCode and DeleteState = false order by Code, Id", "inputCode", inputcode);
        }

        /// <summary>
        /// 商品单位名称, or null when there is no such goods.
        /// </summary>
        public string GetGoodsUnit(string Code)
        {
            GoodsInfo goods = ByCode(Code, null, false);
            return goods == null ? null : goods.UnitName;
        }

        public IList<GoodsInfo> LoadAllGoodsInfo(string shopCode)
        {
            return Find(null, shopCode);
        }

        public IList<GoodsInfo> LoadBoxList(string shopCode)
        {
            return Find(true, shopCode);
        }

        public IList<GoodsInfo> LoadBoxByShopCode(string shopCode)
        {
            return Find(true, shopCode);
        }

        public IList<GoodsInfo> LoadGoodsList()
        {
            return Find(false);
        }

        /// <summary>
        /// The shop's goods whose code starts with the given code.
        /// </summary>
        public IList<GoodsInfo> LoadGoodsList(string code, string shopcode)
        {
            return Find(false, shopcode, codeStart: code);
        }

        public IList<GoodsInfo> LoadGoodsListByCode(string shopcode)
        {
            return Find(false, shopcode);
        }

        public IList<GoodsInfo> LoadGoodsByShopCode(string shopCode)
        {
            return Find(false, shopCode);
        }

        /// <summary>
        /// Rows of (Code, Name) of the valid goods.
        /// </summary>
        public IList LoadGoodsNameCode()
        {
            return (IList)Query<object[]>("select Code, Name from GoodsInfo where DeleteState = false and IsBox = false order by Code");
        }

        /// <summary>
        /// The goods of a type (部门).
        /// </summary>
        public IList<GoodsInfo> LoadGoodsInfoAll(string code)
        {
            return Find(false, typeCode: code);
        }

        public IList<GoodsInfo> LoadGoodsInfoBoxAll(string code)
        {
            return Find(true, typeCode: code);
        }

        /// <summary>
        /// Goods of the shop by code start, type and brand (item); an empty value matches all.
        /// </summary>
        public IList<GoodsInfo> LoadSelectedGoodsList(string code, string type, string item, string shopCode)
        {
            return Find(false, shopCode, type, item, codeStart: code);
        }

        public IList<GoodsInfo> LoadSelectedBoxList(string code, string type, string item, string shopCode)
        {
            return Find(true, shopCode, type, item, codeStart: code);
        }

        public IList<GoodsInfo> LoadGoodsListWithoutBoxByTypeAndBrand(string GoodsTypeCode, string GoodsBrandCode, string ShopCode)
        {
            return Find(false, ShopCode, GoodsTypeCode, GoodsBrandCode);
        }

        public IList<GoodsInfo> LoadBoxListWithoutGoodsByTypeAndBrand(string GoodsTypeCode, string GoodsBrandCode, string ShopCode)
        {
            return Find(true, ShopCode, GoodsTypeCode, GoodsBrandCode);
        }

        public IList<GoodsInfo> LoadSellGoods(bool isSell)
        {
            return Find(null, isSell: isSell);
        }

        public IList<GoodsInfo> LoadByUnitType(string unitTypeCode)
        {
            return Find(null, typeCode: unitTypeCode);
        }

        public IList<GoodsInfo> LoadByBrand(string brandCode)
        {
            return Find(null, brandCode: brandCode);
        }

        public IList<GoodsInfo> LoadByBrand(string brandCode, bool IsSell)
        {
            return Find(null, brandCode: brandCode, isSell: IsSell);
        }

        public IList LoadByBrandCode(string brandCode)
        {
            return (IList)Find(null, brandCode: brandCode);
        }

        /// <summary>
        /// 除套盒外的商品; str only selects this overload.
        /// </summary>
        public IList LoadByBrandCode(string brandCode, string str)
        {
            return (IList)Find(false, brandCode: brandCode);
        }

        public IList<GoodsInfo> LoadGoodsNoBoxByBrand(string brandCode)
        {
            return Find(false, brandCode: brandCode);
        }

        public IList<GoodsInfo> LoadGoodsBoxByBrand(string brandCode)
        {
            return Find(true, brandCode: brandCode);
        }

        /// <summary>
        /// The brand's goods (on sale or not) with their stock in the storeroom
        /// (GoodsInfoHaveStorageNum rows).
        /// </summary>
        public IList NLoadByBrand(string brandCode, bool IsSell, string storagenum)
        {
            return (IList)StockIn(Find(false, brandCode: brandCode, isSell: IsSell), storagenum);
        }

        public IList NLoadByBrand(string brandCode, string storagenum)
        {
            return (IList)StockIn(Find(false, brandCode: brandCode), storagenum);
        }

        public IList<GoodsInfoHaveStorageNum> LoadGoodsInfoList(string housecode)
        {
            return StockIn(Find(false), housecode);
        }

        public IList LoadValidList()
        {
            return (IList)Find(null);
        }

        public IList LoadValidList(string ShopCode)
        {
            return (IList)Find(null, ShopCode);
        }

        public IList LoadValidList(string ShopCode, string BrandCode)
        {
            return (IList)Find(null, ShopCode, brandCode: BrandCode);
        }

        public IList LoadValidGoodsListWithoutBox()
        {
            return (IList)Find(false);
        }

        public IList LoadValidGoodsListWithoutBox(string ShopCode)
        {
            return (IList)Find(false, ShopCode);
        }

        public IList LoadValidGoodsListWithoutBox(string ShopCode, string BrandCode)
        {
            return (IList)Find(false, ShopCode, brandCode: BrandCode);
        }

        public IList LoadValidBoxGoodsList()
        {
            return (IList)Find(true);
        }

        public IList LoadValidBoxGoodsList(string ShopCode)
        {
            return (IList)Find(true, ShopCode);
        }

        /// <summary>
        /// The shop's boxes of a department (type).
        /// </summary>
        public IList LoadValidBoxGoodsList(string ShopCode, string depart)
        {
            return (IList)Find(true, ShopCode, depart);
        }

        public IList LoadValidBoxGoodsListForBrandCode(string ShopCode, string BrandCode)
        {
            return (IList)Find(true, ShopCode, brandCode: BrandCode);
        }

        /// <summary>
        /// Valid goods on sale (or not) whose code, name, input code or bar code holds the text.
        /// </summary>
        public IList<GoodsInfo> Search(string text, bool isSell)
        {
            return Query<GoodsInfo>("from GoodsInfo where DeleteState = false and IsSell = :isSell and (Code like :text or Name like :text or InputCode like :text or BarCode like :text) order by Code, Id",
                "isSell", isSell, "text", "%" + text + "%");
        }

        #endregion

        #region 校验

        /// <summary>
        /// 条码已用的有效商品数
        /// </summary>
        public int CheckGoodsBarCode(string barCode)
        {
            return (int)Query<long>("select count(*) from GoodsInfo where BarCode = :barCode and DeleteState = false", "barCode", barCode)[0];
        }

        /// <summary>
        /// Whether any goods, deleted or not, has that code.
        /// </summary>
        public bool GoodsCodeExist(string code)
        {
            return Query<long>("select count(*) from GoodsInfo where Code = :code", "code", code)[0] > 0;
        }

        /// <summary>
        /// Whether a stock change of that type, handler, storeroom, goods, quantity and price is
        /// already recorded.
        /// </summary>
        public bool ishvaedata(string typ, string employeecode, string storageroomcode, string goodscode, int goodsnum, decimal price)
        {
            return Query<long>("select count(*) from GoodsChangeNoteRegister where OperateType = :type and EmployeeCode = :employee and HouseCode = :house and GoodsCode = :goods and (ChangeNum = :num or ChangeNum = :negative) and Price = :price",
                "type", typ, "employee", employeecode, "house", storageroomcode, "goods", goodscode, "num", goodsnum, "negative", -goodsnum, "price", price)[0] > 0;
        }

        #endregion

        #region 保存

        /// <summary>
        /// Saves a new goods or the changes of a loaded one.
        /// </summary>
        public void Save(GoodsInfo goods)
        {
            SaveOrUpdate(goods);
        }

        /// <summary>
        /// Saves a box and its commission rows in one transaction.
        /// </summary>
        public void Save(GoodsInfo goods, IList<BoxRoyalty> royalty)
        {
            Write(session =>
            {
                session.SaveOrUpdate(goods);
                foreach (BoxRoyalty item in royalty)
                {
                    item.GoodCode = goods.Code;
                    session.SaveOrUpdate(item);
                }
            });
        }

        /// <summary>
        /// 生成商品编号：the goods' Id (or the next number) as four digits, stepping on past codes
        /// already in use.
        /// </summary>
        public string GenericGoodsCode(GoodsInfo goods)
        {
            long number = goods.Id > 0 ? goods.Id : Query<long>("select count(*) from GoodsInfo")[0] + 1;
            while (GoodsCodeExist(number.ToString("0000")))
            {
                number++;
            }
            return number.ToString("0000");
        }

        /// <summary>
        /// 还原：marks a deleted goods valid again.
        /// </summary>
        public void UpdateLoadGoodsInfo(long id)
        {
            Execute("update GoodsInfo set DeleteState = false where Id = :id", "id", id);
        }

        /// <summary>
        /// Removes the goods of that code (in every shop); returns how many rows went.
        /// </summary>
        public int DeleteELROLINGoods(string goodsCode)
        {
            return Execute("delete GoodsInfo where Code = :code", "code", goodsCode);
        }

        #endregion

        #region 套盒提成

        public IList<BoxRoyalty> GetBoxRoyalty(string goodCode)
        {
            return Query<BoxRoyalty>("from BoxRoyalty where GoodCode = :code and Deletestate = false order by JobCode, Id", "code", goodCode);
        }

        public BoxRoyalty GetBoxRoyalty(string goodcode, string jobCode)
        {
            return QueryFirst<BoxRoyalty>("from BoxRoyalty where GoodCode = :code and JobCode = :jobCode and Deletestate = false order by Id", "code", goodcode, "jobCode", jobCode);
        }

        public BoxRoyalty GetBoxRoyaltyByCode(string boxRoyCode)
        {
            return QueryFirst<BoxRoyalty>("from BoxRoyalty where BoxRoyaltyCode = :code order by Id", "code", boxRoyCode);
        }

        #endregion
    }
}
