using System;
using System.Collections;
using System.Collections.Generic;
using XManager.Model;

namespace XManager.DAL
{
    /// <summary>
    /// 盘点数据访问
    /// </summary>
    public class CheckInfoDAL : DALBase
    {
        public IList<StoreroomInfo> GetStoreRoom()
        {
            return Query<StoreroomInfo>("from StoreroomInfo where DeleteState = false order by IsDefault desc, Code, Id");
        }

        public IList<GoodsStorageInfo> GetGoodsStorage(string houseCode)
        {
            return Query<GoodsStorageInfo>("from GoodsStorageInfo where HouseCode = :house order by GoodsCode, Id", "house", houseCode);
        }

        /// <summary>
        /// A list holding the highest stock-take line Id (0 when there is none).
        /// </summary>
        public IList GetLastId()
        {
            return (IList)Query<long>("select coalesce(max(Id), 0) from CheckInfo");
        }

        /// <summary>
        /// Saves a stock-take in one transaction: its lines, the counted stock rows and both
        /// lists of change notes.
        /// </summary>
        public bool ResetAll(IList<CheckInfo> chekInfo, IList<GoodsStorageInfo> goodsStorageInfo, IList<GoodsChangeNoteRegister> goodsChangeNote, IList<GoodsChangeNoteRegister> goodsChangeNote1)
        {
            new GoodsStorageDAL().MatchRows(goodsStorageInfo);
            return new XControl_Writer().AddInsertOrUpdateObject(chekInfo).AddInsertOrUpdateObject(goodsStorageInfo)
                .AddInsertOrUpdateObject(goodsChangeNote).AddInsertOrUpdateObject(goodsChangeNote1).SaveAndCommit();
        }

        /// <summary>
        /// The valid goods (not boxes) a stock-take counts.
        /// </summary>
        public IList<GoodsInfo> GetGoodsInfoList()
        {
            return Query<GoodsInfo>("from GoodsInfo where DeleteState = false and IsBox = false order by Code, Id");
        }

        public IList<GoodsInfo> GetGoodsInfoListCode(string goodsCode)
        {
            return Query<GoodsInfo>("from GoodsInfo where Code = :code and DeleteState = false order by Id", "code", goodsCode);
        }

        public IList<GoodsStorageInfo> GetStorageInfo(string goodsCode, string houseCode)
        {
            return Query<GoodsStorageInfo>("from GoodsStorageInfo where GoodsCode = :goods and HouseCode = :house order by Id", "goods", goodsCode, "house", houseCode);
        }

        public IList GetCheckInfoList(string operatorCode, string Storage, DateTime start, DateTime end)
        {
            return GetCheckInfoList(operatorCode, Storage, start, end, null);
        }

        /// <summary>
        /// 盘点查询: one row per stock-take of (Code, HouseCode, HouseName, OperatorCode,
        /// OperatorName, date, line count, sum of DiffNum), from the start day to the end day.
        /// </summary>
        public IList GetCheckInfoList(string operatorCode, string Storage, DateTime start, DateTime end, string shopCode)
        {
            HqlFilter filter = new HqlFilter("select Code, HouseCode, HouseName, OperatorCode, OperatorName, max(AddDate), count(*), sum(DiffNum) from CheckInfo where AddDate >= :start and AddDate < :end",
                    "start", start.Date, "end", end.Date.AddDays(1))
                .And("OperatorCode = :operator", "operator", operatorCode)
                .And("HouseCode = :house", "house", Storage)
                .And("ShopCode = :shop", "shop", shopCode);
            return (IList)Query<object[]>(filter.Text("group by Code, HouseCode, HouseName, OperatorCode, OperatorName order by Code"), filter.Args);
        }

        public IList<CheckInfo> GetCheckInfoByCode(string code)
        {
            return GetCheckInfoByCode(code, null);
        }

        public IList<CheckInfo> GetCheckInfoByCode(string code, string shopCode)
        {
            HqlFilter filter = new HqlFilter("from CheckInfo where Code = :code", "code", code).And("ShopCode = :shop", "shop", shopCode);
            return Query<CheckInfo>(filter.Text("order by GoodsCode, Id"), filter.Args);
        }
    }
}
