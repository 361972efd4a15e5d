using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using XManager.Model;

namespace XManager.DAL
{
    /// <summary>
    /// 消费统计报表：valid ticket lines (neither cancelled nor a cancellation) from the start's day
    /// through the end's day; a filter given as "" or null does not apply. A department is an item
    /// category (UnitInfo.UnitTypeCode) or goods category (GoodsInfo.TypeCode); several may be given
    /// separated by commas.
    /// </summary>
    public class ConsumptionReportDAL : DALBase
    {
        internal const string InDepartment = "(c.ConsumeGoodsCode in (select u.Code from UnitInfo u where u.UnitTypeCode in (:dept)) or c.ConsumeGoodsCode in (select g.Code from GoodsInfo g where g.TypeCode in (:dept)))";
        private const string OfEmployee = "c.ConsumptionCode in (select r.ConsumptionCode from ConsumptionRoyalty r where r.EmployeeCode = :emp)";

        internal static HqlFilter Lines(string select, string entity, DateTime start, DateTime end, string memberCode, string shopCode)
        {
            return new HqlFilter(select + " from " + entity + " c where c.ConsumptionDate >= :start and c.ConsumptionDate < :end" + ConsumptionInfoDAL.Valid("c", entity), "start", start.Date, "end", end.Date.AddDays(1))
                .And("c.MemberCode = :member", "member", memberCode).And("c.ShopCode = :shop", "shop", shopCode);
        }

        private static HqlFilter Lines(DateTime start, DateTime end, string memberCode, string consumptionType, string shopCode, string department)
        {
            return Lines("", "ConsumptionInformation", start, end, memberCode, shopCode).And("c.ConsumptionType = :type", "type", consumptionType)
                .And(InDepartment, "dept", ConsumptionInfoDAL.Codes(department));
        }

        private IList<ConsumptionInformation> List(HqlFilter filter)
        {
            return Query<ConsumptionInformation>(filter.Text("order by c.ConsumptionDate, c.Id"), filter.Args);
        }

        private IList Rows(HqlFilter filter, string tail)
        {
            return (IList)Query<object[]>(filter.Text(tail), filter.Args);
        }

        #region 消耗品

        /// <summary>
        /// 按消耗品统计：the lines of the member (all members for "") of the consumption type.
        /// </summary>
        public IList<ConsumptionInformation> QueryConsumptionMatterReport(DateTime startDate, DateTime endDate, string memberCode, string consumptionType)
        {
            return List(Lines(startDate, endDate, memberCode, consumptionType, null, null));
        }

        public IList<ConsumptionInformation> QueryConsumptionMatterReport1(DateTime startDate, DateTime endDate, string memberCode, string consumptionType)
        {
            return List(Lines(startDate, endDate, memberCode, consumptionType, null, null));
        }

        public IList<ConsumptionInformation> QueryConsumptionMatterReport1(DateTime startDate, DateTime endDate, string memberCode, string consumptionType, string shopCode)
        {
            return List(Lines(startDate, endDate, memberCode, consumptionType, shopCode, null));
        }

        public IList<ConsumptionInformation> QConsumptionMatterReport(DateTime startDate, DateTime endDate, string memberCode, string consumptionType, string DepartmentCode)
        {
            return List(Lines(startDate, endDate, memberCode, consumptionType, null, DepartmentCode));
        }

        public IList<ConsumptionInformation> QConsumptionMatterReport(DateTime startDate, DateTime endDate, string memberCode, string consumptionType, string shopCode, string DepartmentCode)
        {
            return List(Lines(startDate, endDate, memberCode, consumptionType, shopCode, DepartmentCode));
        }

        /// <summary>
        /// 按消耗品汇总：rows [consumption type, goods/item code, name, quantity, money] per goods.
        /// </summary>
        public IList QConsumptionMatterReportNew(DateTime startDate, DateTime endDate, string memberCode, string shopCode, string DepartmentCode)
        {
            HqlFilter filter = Lines("select c.ConsumptionType, c.ConsumeGoodsCode, max(c.ConsumeGoodsName), sum(c.Number), sum(c.Sales)", "ConsumptionInformation", startDate, endDate, memberCode, shopCode)
                .And(InDepartment, "dept", ConsumptionInfoDAL.Codes(DepartmentCode));
            return Rows(filter, "group by c.ConsumptionType, c.ConsumeGoodsCode order by c.ConsumptionType, c.ConsumeGoodsCode");
        }

        /// <summary>
        /// 消费记录：the member's lines (ConsumptionInformation) between the dates (yyyy-MM-dd).
        /// </summary>
        public IList GetConsumptionMatterReport(string startDate, string endDate, string memberCode, string shopCode)
        {
            return (IList)List(Lines("", "ConsumptionInformation", DateTime.Parse(startDate), DateTime.Parse(endDate), memberCode, shopCode));
        }

        /// <summary>
        /// The same from the ticket table named (tbConsumptionInformation, or tbCrossShopConsumptionInfo
        /// for lines of other shops' members), of members of membershopcode.
        /// </summary>
        public IList GetConsumptionMatterReport(string startDate, string endDate, string memberCode, string shopCode, string membershopcode, string tablename)
        {
            Type entity = XManagerMapping.EntityTypes.Single(t => string.Equals(XManagerMapping.TableName(t), tablename, StringComparison.OrdinalIgnoreCase)
                && (t == typeof(ConsumptionInformation) || t == typeof(CrossShopConsumptionInfo)));
            HqlFilter filter = Lines("select c", entity.Name, DateTime.Parse(startDate), DateTime.Parse(endDate), memberCode, shopCode).And("c.MemberShopCode = :memberShop", "memberShop", membershopcode);
            return (IList)Query<object>(filter.Text("order by c.ConsumptionDate, c.Id"), filter.Args);
        }

        /// <summary>
        /// 跨店消费：lines sold in consumptionShopCode to members of memberShopCode, from the copies
        /// kept of cross-shop sales (ForServer) or from this database's own lines.
        /// </summary>
        public IList GetCrossConsumptionMatterReportForServer(string startDate, string endDate, string memberCode, string consumptionShopCode, string memberShopCode)
        {
            return GetConsumptionMatterReport(startDate, endDate, memberCode, consumptionShopCode, memberShopCode, "tbCrossShopConsumptionInfo");
        }

        public IList GetCrossConsumptionMatterReport(string startDate, string endDate, string memberCode, string consumptionShopCode, string memberShopCode)
        {
            return GetConsumptionMatterReport(startDate, endDate, memberCode, consumptionShopCode, memberShopCode, "tbConsumptionInformation");
        }

        #endregion

        #region 预约数/进店数

        /// <summary>
        /// 预约数 (AppointOrTurn true): bookings of the shop on days of the window (cancelled ones,
        /// state 0, left out; the employee is not used). 进店数: the tickets the employee served.
        /// </summary>
        public long GetAppointOrTurnCount(bool AppointOrTurn, string employeeCode, DateTime startDate, DateTime endDate, string shopcode)
        {
            return AppointOrTurn ? Bookings("Reservations", "count(distinct r.ReservationsNum)", startDate, endDate, shopcode) : Visits(employeeCode, startDate, endDate, shopcode);
        }

        /// <summary>
        /// The same with bookings of the new booking board (NewReservations).
        /// </summary>
        public long GetAppointOrTurnCountNew(bool AppointOrTurn, string employeeCode, DateTime startDate, DateTime endDate, string shopcode)
        {
            return AppointOrTurn ? Bookings("NewReservations", "count(*)", startDate, endDate, shopcode) : Visits(employeeCode, startDate, endDate, shopcode);
        }

        public long GetAppointOrTurnCountOfAll(bool AppointOrTurn, DateTime startDate, DateTime endDate)
        {
            return GetAppointOrTurnCount(AppointOrTurn, null, startDate, endDate, null);
        }

        public long GetShopAppointOrTurnCountOfAll(bool AppointOrTurn, DateTime startDate, DateTime endDate, string shopcode)
        {
            return GetAppointOrTurnCount(AppointOrTurn, null, startDate, endDate, shopcode);
        }

        public long GetShopAppointOrTurnCountOfAllNew(bool AppointOrTurn, DateTime startDate, DateTime endDate, string shopcode)
        {
            return GetAppointOrTurnCountNew(AppointOrTurn, null, startDate, endDate, shopcode);
        }

        private long Bookings(string entity, string count, DateTime start, DateTime end, string shopCode)
        {
            HqlFilter filter = new HqlFilter("select " + count + " from " + entity + " r where r.TheDate >= :start and r.TheDate < :end and (r.ReservationState is null or r.ReservationState <> '0')",
                "start", start.Date, "end", end.Date.AddDays(1)).And("r.ShopCode = :shop", "shop", shopCode);
            return Query<long>(filter.Text(""), filter.Args)[0];
        }

        private long Visits(string employeeCode, DateTime start, DateTime end, string shopCode)
        {
            HqlFilter filter = Lines("select count(distinct c.ConsumptionCode)", "ConsumptionInformation", start, end, null, shopCode).And(OfEmployee, "emp", employeeCode);
            return Query<long>(filter.Text(""), filter.Args)[0];
        }

        #endregion

        #region 市场分类 员工销售 员工服务

        /// <summary>
        /// 市场分类：rows [consumption type, tickets, money] of the shop (of the employee's tickets).
        /// </summary>
        public IList MarketClass(string shopCode, DateTime startTime, DateTime endTime, string employeeCode)
        {
            HqlFilter filter = Lines("select c.ConsumptionType, count(distinct c.ConsumptionCode), sum(c.Sales)", "ConsumptionInformation", startTime, endTime, null, shopCode).And(OfEmployee, "emp", employeeCode);
            return Rows(filter, "group by c.ConsumptionType order by c.ConsumptionType");
        }

        public IList MarketClass(string shopCode, DateTime startTime, DateTime endTime)
        {
            return MarketClass(shopCode, startTime, endTime, null);
        }

        /// <summary>
        /// 员工销售：rows [employee, name, consumption type, lines, money] of the employees' commission
        /// rows on sales (goods and cards); the APP form [employee, name, lines, money].
        /// </summary>
        public IList EmployeeSale(string shopCode, string startTime, string endTime, string employeeCode)
        {
            return Staff("r.ConsumptionType", "r.ConsumptionType not in ('项目', '次卡服务')", shopCode, startTime, endTime, employeeCode);
        }

        public IList EmployeeSaleAPP(string shopCode, string startTime, string endTime, string employeeCode)
        {
            return Staff(null, "r.ConsumptionType not in ('项目', '次卡服务')", shopCode, startTime, endTime, employeeCode);
        }

        /// <summary>
        /// 员工项目服务：rows [employee, name, item code, services, money] of services (items and
        /// times-card services); the APP form [employee, name, services, money].
        /// </summary>
        public IList EmployeeService(string shopCode, string startTime, string endTime, string employeeCode)
        {
            return Staff("r.ConsumeGoodsCode", "r.ConsumptionType in ('项目', '次卡服务')", shopCode, startTime, endTime, employeeCode);
        }

        public IList EmployeeServiceAPP(string shopCode, string startTime, string endTime, string employeeCode)
        {
            return Staff(null, "r.ConsumptionType in ('项目', '次卡服务')", shopCode, startTime, endTime, employeeCode);
        }

        private IList Staff(string by, string kind, string shopCode, string startTime, string endTime, string employeeCode)
        {
            string group = "r.EmployeeCode" + (by == null ? "" : ", " + by);
            HqlFilter filter = new HqlFilter("select r.EmployeeCode, max(r.EmployeeName), " + (by == null ? "" : by + ", ") + "count(*), sum(r.Price) from ConsumptionRoyalty r where r.AddDate >= :start and r.AddDate < :end and " + kind
                + ConsumptionInfoDAL.Valid("r", "ConsumptionRoyalty"), "start", DateTime.Parse(startTime).Date, "end", DateTime.Parse(endTime).Date.AddDays(1))
                .And("r.ShopCode = :shop", "shop", shopCode).And("r.EmployeeCode = :emp", "emp", employeeCode);
            return Rows(filter, "group by " + group + " order by " + group);
        }

        #endregion
    }
}
