/*
 * Exposes consumption report queries and save operations by passing each call, with its arguments
 * unchanged, to one ConsumptionReportDAL held in a field. Nothing here filters, checks or reshapes
 * data. The DAL's result is returned as is, whether it is a typed list, an untyped IList or a
 * count. Most queries take a date range plus optional member, shop, department or employee codes.
 * Overloads differ only in which of these they pass on. Apart from that DAL instance, the class
 * keeps no state between calls.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using XManager.Common;
using XManager.Model;
using XManager.DAL;


namespace XManager.Logic
{
    /// <summary>
    /// 消费统计报表
    /// </summary>
    public class ConsumptionReportControl : LogicBase
    {
        /// <summary>
        /// Built with the DAL's parameterless constructor whichever constructor of this class runs.
        /// The ConnectionTargetType given to the second constructor goes only to LogicBase.
        /// </summary>
        private ConsumptionReportDAL _consumptionReportDAL = new ConsumptionReportDAL();

        public ConsumptionReportControl() { }
        /// <summary>
        /// Hands the connection target to LogicBase; nothing else in this class reads it.
        /// </summary>
        public ConsumptionReportControl(ConnectionTargetType connectionTarget) : base(connectionTarget) { }

        protected override Type TargetType
        {
            // Reports ConsumptionInformation to LogicBase as this control's entity type, the same
            // type the typed query methods return in their lists.
            get { return typeof(ConsumptionInformation); }
        }


        /// <summary>
        /// 按消耗品统计报表表头查询
        /// </summary>
        /// <param name="startDate">开始日期</param>
        /// <param name="endDate">结束日期</param>
        /// <param name="memberCode">会员编号</param>
        /// <param name="consumptionType">消费类型</param>
        /// <returns>消费列表</returns>
        public IList<ConsumptionInformation> QueryConsumptionMatterReport(DateTime startDate, DateTime endDate, string memberCode, string consumptionType)
        {
            return _consumptionReportDAL.QueryConsumptionMatterReport(startDate, endDate, memberCode, consumptionType);
        }

        /// <summary>
        /// Same inputs as QueryConsumptionMatterReport but routed to a separate DAL method, so
        /// changing one query leaves the other as it was.
        /// </summary>
        public IList<ConsumptionInformation> QueryConsumptionMatterReport1(DateTime startDate, DateTime endDate, string memberCode, string consumptionType)
        {
            return _consumptionReportDAL.QueryConsumptionMatterReport1(startDate, endDate, memberCode, consumptionType);
        }
        /// <summary>
        /// Adds a shop code argument; the four-filter form above passes no shop code at all.
        /// </summary>
        public IList<ConsumptionInformation> QueryConsumptionMatterReport1(DateTime startDate, DateTime endDate, string memberCode, string consumptionType,string shopCode)
        {
            return _consumptionReportDAL.QueryConsumptionMatterReport1(startDate, endDate, memberCode, consumptionType, shopCode);
        }

        /// <summary>
        /// Department-scoped variant with DepartmentCode in fifth position. The six-argument
        /// overload below inserts shopCode before it, so argument order changes when switching
        /// overloads.
        /// </summary>
        public IList<ConsumptionInformation> QConsumptionMatterReport(DateTime startDate, DateTime endDate, string memberCode, string consumptionType, string DepartmentCode)
        {
            return _consumptionReportDAL.QConsumptionMatterReport(startDate, endDate, memberCode, consumptionType, DepartmentCode);
        }
        /// <summary>
        /// 按消耗品统计报表表头查询
        /// </summary>
        /// <param name="startDate">开始日期</param>
        /// <param name="endDate">结束日期</param>
        /// <param name="memberCode">会员编号</param>
        /// <param name="consumptionType">消费类型</param>
        /// <param name="shopCode">门店编号</param>
        /// <param name="DepartmentCode">部门编号</param>
        /// <returns>消费列表</returns>
        public IList<ConsumptionInformation> QConsumptionMatterReport(DateTime startDate, DateTime endDate, string memberCode, string consumptionType, string shopCode, string DepartmentCode)
        {
            return _consumptionReportDAL.QConsumptionMatterReport(startDate, endDate, memberCode, consumptionType, shopCode, DepartmentCode);
        }

        /// <summary>
        /// Drops the consumption type argument and returns an untyped IList, so callers must cast
        /// each element to whatever the DAL puts in the list.
        /// </summary>
        public IList QConsumptionMatterReportNew(DateTime startDate, DateTime endDate, string memberCode, string shopCode, string DepartmentCode)
        {
            return _consumptionReportDAL.QConsumptionMatterReportNew(startDate, endDate, memberCode, shopCode, DepartmentCode);
        }

        /// <summary>
        /// 会员预约数/进店数
        /// </summary>
        /// <param name="AppointOrTurn">true :预约数，false:会员进店</param>
        /// <param name="employeeCode">AppointOrTurn为true时没用</param>
        public long GetAppointOrTurnCount(bool AppointOrTurn, string employeeCode, DateTime startDate, DateTime endDate, string shopcode)
        {
            // The count comes back as long, and all five arguments, employeeCode included, are
            // forwarded whatever the flag is.
            return _consumptionReportDAL.GetAppointOrTurnCount(AppointOrTurn, employeeCode, startDate, endDate, shopcode);
        }

        /// <summary>
        /// Whole-range count: only the flag and the two dates reach the DAL, with no shop or
        /// employee filter.
        /// </summary>
        public long GetAppointOrTurnCountOfAll(bool AppointOrTurn, DateTime startDate, DateTime endDate)
        {

            return _consumptionReportDAL.GetAppointOrTurnCountOfAll(AppointOrTurn, startDate, endDate);

        }

        /// <summary>
        /// Like GetAppointOrTurnCountOfAll but with one shop code passed as well.
        /// </summary>
        public long GetShopAppointOrTurnCountOfAll(bool AppointOrTurn, DateTime startDate, DateTime endDate, string shopcode)
        {
            return _consumptionReportDAL.GetShopAppointOrTurnCountOfAll(AppointOrTurn, startDate, endDate, shopcode);
        }

        /// <summary>
        /// Same arguments as GetAppointOrTurnCount, routed to the DAL's separate New query.
        /// </summary>
        public long GetAppointOrTurnCountNew(bool AppointOrTurn, string employeeCode, DateTime startDate, DateTime endDate, string shopcode)
        {
            return _consumptionReportDAL.GetAppointOrTurnCountNew(AppointOrTurn, employeeCode, startDate, endDate, shopcode);
        }


        /// <summary>
        /// Same arguments as GetShopAppointOrTurnCountOfAll, routed to the DAL's New query.
        /// </summary>
        public long GetShopAppointOrTurnCountOfAllNew(bool AppointOrTurn, DateTime startDate, DateTime endDate, string shopcode)
        {
            return _consumptionReportDAL.GetShopAppointOrTurnCountOfAllNew(AppointOrTurn, startDate, endDate, shopcode);
        }

        /// <summary>
        /// 保存
        /// </summary>
        /// <param name="target">保存的对象</param>
        public void Save(object target)
        {
            // No type check is done here; the object goes straight to the DAL.
            _consumptionReportDAL.Save(target);
        }


        /// <summary>
        /// 保存
        /// </summary>
        /// <param name="target">保存的对象</param>
        public void Update(object target)
        {
            // Calls the DAL's Update method with the object as given.
            _consumptionReportDAL.Update(target);
        }


        /// <summary>
        /// 保存
        /// </summary>
        /// <param name="target">保存的对象</param>
        public void SaveOrUpdate(object target)
        {
            // Calls the DAL's SaveOrUpdate, leaving the choice between insert and update to the
            // DAL.
            _consumptionReportDAL.SaveOrUpdate(target);
        }

        /// <summary>
        /// 获取消费记录
        /// </summary>
        public IList GetConsumptionMatterReport(string startDate, string endDate, string memberCode, string shopCode)
        {
            // Unlike the DateTime-based queries above, the dates here are strings. They are passed
            // through unparsed, so their format is whatever the caller builds.
            return _consumptionReportDAL.GetConsumptionMatterReport(startDate, endDate, memberCode, shopCode);
        }
        /// <summary>
        /// Adds a member shop code and a table name, both handed to the DAL unchanged.
        /// </summary>
        public IList GetConsumptionMatterReport(string startDate, string endDate, string memberCode, string shopCode, string membershopcode,string tablename)
        {
            return _consumptionReportDAL.GetConsumptionMatterReport(startDate, endDate, memberCode, shopCode, membershopcode,tablename);
        }

        /// <summary>
        /// Takes separate codes for the consumption shop and the member shop and forwards them to
        /// the DAL's ForServer query.
        /// </summary>
        public IList GetCrossConsumptionMatterReportForServer(string startDate, string endDate, string memberCode
            , string consumptionShopCode, string memberShopCode)
        {
            return _consumptionReportDAL.GetCrossConsumptionMatterReportForServer(startDate, endDate, memberCode, consumptionShopCode, memberShopCode);
        }

        /// <summary>
        /// Same arguments as GetCrossConsumptionMatterReportForServer but routed to a different DAL
        /// query.
        /// </summary>
        public IList GetCrossConsumptionMatterReport(string startDate, string endDate, string memberCode
            , string consumptionShopCode, string memberShopCode)
        {

            return _consumptionReportDAL.GetCrossConsumptionMatterReport(startDate, endDate, memberCode, consumptionShopCode, memberShopCode);

        }
        #region 市场分类

        /// <summary>
        /// 市场分类（消费卡续费、充值、转账、充次）
        /// </summary>
        public IList MarketClass(string shopCode, DateTime startTime, DateTime endTime, string employeeCode)
        {
            // Employee-filtered form; shopCode comes first here, before the time range, with the
            // employee code last.
            return _consumptionReportDAL.MarketClass( shopCode,  startTime,  endTime, employeeCode);
        }

        /// <summary>
        /// Same as the overload above without the employee filter.
        /// </summary>
        public IList MarketClass(string shopCode, DateTime startTime, DateTime endTime)
        {
            return _consumptionReportDAL.MarketClass(shopCode, startTime, endTime);
        }
        #endregion

        #region 员工销售
        /// <summary>
        /// Times are strings in this region, unlike MarketClass, and are forwarded without parsing.
        /// </summary>
        public IList EmployeeSale(string shopCode, string startTime, string endTime, string employeeCode)
        {
            return _consumptionReportDAL.EmployeeSale( shopCode,  startTime,  endTime, employeeCode);
        }
        /// <summary>
        /// Same arguments as EmployeeSale, routed to the DAL's APP query.
        /// </summary>
        public IList EmployeeSaleAPP(string shopCode, string startTime, string endTime, string employeeCode)
        {
            return _consumptionReportDAL.EmployeeSaleAPP(shopCode, startTime, endTime, employeeCode);
        }
        #endregion

        #region 员工项目服务
        /// <summary>
        /// Per-employee service query with string times, forwarded as given.
        /// </summary>
        public IList EmployeeService(string shopCode, string startTime, string endTime, string employeeCode)
        {
            return _consumptionReportDAL.EmployeeService( shopCode,  startTime,  endTime, employeeCode);
        }
        /// <summary>
        /// APP counterpart of EmployeeService with identical arguments.
        /// </summary>
        public IList EmployeeServiceAPP(string shopCode, string startTime, string endTime, string employeeCode)
        {
            return _consumptionReportDAL.EmployeeServiceAPP(shopCode, startTime, endTime, employeeCode);
        }
        #endregion
    }
}
