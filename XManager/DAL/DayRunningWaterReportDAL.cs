using System;
using System.Collections;

namespace XManager.DAL
{
    /// <summary>
    /// 日流水账：what valid tickets (neither cancelled nor a cancellation) of a shop took in, from
    /// the start's day through the end's day. A filter given as "" or null does not apply.
    /// </summary>
    public class DayRunningWaterReportDAL : DALBase
    {
        private const string OfTicket = "p.ConsumptionCode in (select c.ConsumptionCode from ConsumptionInformation c where ";

        /// <summary>
        /// 消费类型：rows [consumption type, goods/item/card name, quantity, money] of the lines of the
        /// consumption type (type) and name (timesCardName) on tickets paid by the pay type (typeDetail, by name).
        /// </summary>
        public IList GetConsumptionTypeInfo(DateTime start, DateTime end, string shopCode, string timesCardName, string type, string typeDetail)
        {
            HqlFilter filter = ConsumptionReportDAL.Lines("select c.ConsumptionType, c.ConsumeGoodsName, sum(c.Number), sum(c.Sales)", "ConsumptionInformation", start, end, null, shopCode)
                .And("c.ConsumeGoodsName = :name", "name", timesCardName).And("c.ConsumptionType = :type", "type", type)
                .And("c.ConsumptionCode in (select p.ConsumptionCode from ConsumptionForPayMatter p where p.PayTypeName = :pay)", "pay", typeDetail);
            return (IList)Query<object[]>(filter.Text("group by c.ConsumptionType, c.ConsumeGoodsName order by c.ConsumptionType, c.ConsumeGoodsName"), filter.Args);
        }

        /// <summary>
        /// 进账明细：rows [ticket, date, member, pay type, money] of the payments by the pay type
        /// (typeDetail) on tickets of the member with a line of the consumption type (type).
        /// </summary>
        public IList GetBaseInFieldDetailInfo(DateTime start, DateTime end, string shopCode, string memberCode, string type, string typeDetail)
        {
            HqlFilter filter = Payments("select p.ConsumptionCode, p.AddDate, (select max(c.MemberCode) from ConsumptionInformation c where c.ConsumptionCode = p.ConsumptionCode), p.PayTypeName, p.Money",
                start, end, shopCode, memberCode).And(OfTicket + "c.ConsumptionType = :type)", "type", type).And("p.PayTypeName = :pay", "pay", typeDetail);
            return (IList)Query<object[]>(filter.Text("order by p.AddDate, p.Id"), filter.Args);
        }

        /// <summary>
        /// 进账汇总：rows [pay type, tickets, money] per pay type.
        /// </summary>
        public IList GetBaseInFieldCollectInfo(DateTime start, DateTime end, string shopCode, string memberCode)
        {
            HqlFilter filter = Payments("select p.PayTypeName, count(distinct p.ConsumptionCode), sum(p.Money)", start, end, shopCode, memberCode);
            return (IList)Query<object[]>(filter.Text("group by p.PayTypeName order by p.PayTypeName"), filter.Args);
        }

        private static HqlFilter Payments(string select, DateTime start, DateTime end, string shopCode, string memberCode)
        {
            return new HqlFilter(select + " from ConsumptionForPayMatter p where p.AddDate >= :start and p.AddDate < :end" + ConsumptionInfoDAL.Valid("p", "ConsumptionForPayMatter"), "start", start.Date, "end", end.Date.AddDays(1))
                .And("p.ShopCode = :shop", "shop", shopCode).And(OfTicket + "c.MemberCode = :member)", "member", memberCode);
        }
    }
}
