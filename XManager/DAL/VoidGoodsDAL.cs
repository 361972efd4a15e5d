using System;
using System.Collections.Generic;
using System.Linq;
using XManager.Model;

namespace XManager.DAL
{
    /// <summary>
    /// 作废商品数据访问
    /// </summary>
    public class VoidGoodsDAL : DALBase
    {
        private readonly GoodsStorageDAL _storageDAL = new GoodsStorageDAL();

        /// <summary>
        /// The shop's goods sale lines from the start day to the end day (of one ticket when
        /// given), leaving out cancelled tickets (both their lines and the "-" mirror lines).
        /// </summary>
        public IList<ConsumptionInformation> SearchConsumptionForVoidGoods(string ticketNum, DateTime start, DateTime end, string shopCode)
        {
            HqlFilter filter = new HqlFilter("from ConsumptionInformation c where c.ConsumptionType = :type and c.ShopCode = :shop and c.AddDate >= :start and c.AddDate < :end" + ConsumptionInfoDAL.ValidLine,
                    "type", "商品", "shop", shopCode, "start", start.Date, "end", end.Date.AddDays(1))
                .And("c.ConsumptionCode = :ticket", "ticket", ticketNum);
            return Query<ConsumptionInformation>(filter.Text("order by c.AddDate, c.Id"), filter.Args);
        }

        /// <summary>
        /// The shop's voided goods from the start day to the end day (of one sale ticket when
        /// given).
        /// </summary>
        public IList<VoidGoodsInformation> SearchVoidGoods(string ticketNum, DateTime start, DateTime end, string shopCode)
        {
            HqlFilter filter = new HqlFilter("from VoidGoodsInformation where ShopCode = :shop and AddDate >= :start and AddDate < :end",
                    "shop", shopCode, "start", start.Date, "end", end.Date.AddDays(1))
                .And("ConsumptionCode = :ticket", "ticket", ticketNum);
            return Query<VoidGoodsInformation>(filter.Text("order by AddDate, Id"), filter.Args);
        }

        public IList<VoidGoodsInformation> SearchVoidGoods(string ticketNum, string shopCode)
        {
            return Query<VoidGoodsInformation>("from VoidGoodsInformation where ConsumptionCode = :ticket and ShopCode = :shop order by Id", "ticket", ticketNum, "shop", shopCode);
        }

        /// <summary>
        /// Saves the voids, puts the goods back in stock (the given stock rows) and writes a change
        /// note (作废) for each void, in one transaction.
        /// </summary>
        public bool VoidGoods(IList<VoidGoodsInformation> cancellationVoidGoods, IList<GoodsStorageInfo> cancellationStorage)
        {
            _storageDAL.MatchRows(cancellationStorage);
            List<GoodsChangeNoteRegister> notes = new List<GoodsChangeNoteRegister>();
            foreach (VoidGoodsInformation item in cancellationVoidGoods)
            {
                GoodsStorageInfo stock = cancellationStorage == null ? null
                    : cancellationStorage.FirstOrDefault(s => string.Equals(s.GoodsCode, item.GoodsCode, StringComparison.OrdinalIgnoreCase) && string.Equals(s.HouseCode, item.HouseCode, StringComparison.OrdinalIgnoreCase));
                notes.Add(new GoodsChangeNoteRegister
                {
                    OperateType = "作废", Ticket = item.Code, ConsumptionCode = item.ConsumptionCode, GoodsCode = item.GoodsCode, GoodsName = item.GoodsName,
                    HouseCode = item.HouseCode, HouseName = item.HouseName, ChangeNum = item.Num, StorageNum = stock == null ? 0 : stock.StorageNum,
                    Price = item.Price, Total = item.Money, MemberCode = item.MemberCode, MemberName = item.MemberName, OperatorCode = item.OperatorCode,
                    OperatorName = item.OperatorName, ShopCode = item.ShopCode, ShopName = item.ShopName, AddDate = item.AddDate,
                });
            }
            return new XControl_Writer().AddInsertObject(cancellationVoidGoods).AddInsertOrUpdateObject(cancellationStorage).AddInsertObject(notes).SaveAndCommit();
        }

        /// <summary>
        /// 作废单号: ZF, today's date and the next four-digit number of the day.
        /// </summary>
        public string GetVoidGoodsCode()
        {
            return NextTicket("ZF", 4, "Code", "VoidGoodsInformation");
        }
    }
}
