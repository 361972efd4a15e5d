using System;
using System.Collections;
using System.Collections.Generic;
using XManager.Model;

namespace XManager.DAL
{
    /// <summary>
    /// 月结数据访问: a date stands for its month.
    /// </summary>
    public class MonthlyStorgeGoodsInfoDAL : DALBase
    {
        private static DateTime MonthStart(DateTime date)
        {
            return new DateTime(date.Year, date.Month, 1);
        }

        private IList<MonthlyStorgeGoodsInfo> Month(DateTime date, string shopCode)
        {
            return Query<MonthlyStorgeGoodsInfo>("from MonthlyStorgeGoodsInfo where ShopCode = :shop and MonthlyDate >= :start and MonthlyDate < :end order by GoodsCode, Id",
                "shop", shopCode, "start", MonthStart(date), "end", MonthStart(date).AddMonths(1));
        }

        /// <summary>
        /// Saves the month's rows and the setting (such as the last closed month) together.
        /// </summary>
        public bool SaveDataInfo(IList<MonthlyStorgeGoodsInfo> closingStockGoodsInfo, ISystemConfig systemConfig)
        {
            return new XControl_Writer().AddInsertOrUpdateObject(closingStockGoodsInfo).AddInsertOrUpdateObject(systemConfig).SaveAndCommit();
        }

        public bool UpdateDataInfo(IList<MonthlyStorgeGoodsInfo> closingStockGoodsInfo)
        {
            return new XControl_Writer().AddUpdateObject(closingStockGoodsInfo).SaveAndCommit();
        }

        public bool InsertDataInfo(IList<MonthlyStorgeGoodsInfo> closingStockGoodsInfo)
        {
            return new XControl_Writer().AddInsertObject(closingStockGoodsInfo).SaveAndCommit();
        }

        /// <summary>
        /// The shop's closed rows of the month.
        /// </summary>
        public IList LoadInfo(DateTime SelDate, string ShopCode)
        {
            return (IList)Month(SelDate, ShopCode);
        }

        /// <summary>
        /// 本月入账: rows of (GoodsCode, GoodsName, quantity in, quantity out) of the shop's stock
        /// changes in the month; transfers between its storerooms leave the shop's stock as it is.
        /// </summary>
        public IList MonthlyStorgeInfolist(DateTime SelDate, string ShopCode)
        {
            return (IList)Query<object[]>("select GoodsCode, GoodsName, sum(case when ChangeNum > 0 then ChangeNum else 0 end), sum(case when ChangeNum < 0 then -ChangeNum else 0 end) "
                + "from GoodsChangeNoteRegister where ShopCode = :shop and AddDate >= :start and AddDate < :end and (OperateType is null or OperateType <> :transfer) "
                + "group by GoodsCode, GoodsName order by GoodsCode",
                "shop", ShopCode, "start", MonthStart(SelDate), "end", MonthStart(SelDate).AddMonths(1), "transfer", "调拨");
        }

        /// <summary>
        /// Whether the shop's month is already closed.
        /// </summary>
        public bool IsCheckMonthly(DateTime SelDate, string ShopCode)
        {
            return Month(SelDate, ShopCode).Count > 0;
        }

        /// <summary>
        /// The shop's closed months, latest first.
        /// </summary>
        public IList GetInventoryDate(string ShopCode)
        {
            return (IList)Query<DateTime>("select distinct MonthlyDate from MonthlyStorgeGoodsInfo where ShopCode = :shop order by MonthlyDate desc", "shop", ShopCode);
        }

        public MonthlyStorgeGoodsInfo GetMonthlyStorgeGoodsInfo(string goodscode, DateTime SelDate, string Shopcode)
        {
            return QueryFirst<MonthlyStorgeGoodsInfo>("from MonthlyStorgeGoodsInfo where GoodsCode = :goods and ShopCode = :shop and MonthlyDate >= :start and MonthlyDate < :end order by Id",
                "goods", goodscode, "shop", Shopcode, "start", MonthStart(SelDate), "end", MonthStart(SelDate).AddMonths(1));
        }
    }
}
