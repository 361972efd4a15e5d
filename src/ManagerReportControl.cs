/*
 * Serves the manager overview report queries and a few persistence calls by handing each request
 * straight to the one ManagerReportDAL object this class creates. Every public method passes its
 * arguments unchanged and in the same order to the DAL method of the same name and returns its
 * result. Filtering, grouping and any handling of empty or null arguments therefore happen in the
 * DAL. Most queries come in families: a date-range form, a form that adds a shop code, and a "New"
 * form that also adds a department code. No state is kept beyond the DAL reference.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using XManager.Common;
using XManager.DAL;
using XManager.Model;
using Newtonsoft.Json;

namespace XManager.Logic
{
    /// <summary>
    /// 经理总览报表业务逻辑类层
    /// </summary>
    public class ManagerReportControl : LogicBase
    {
        /// <summary>
        /// 经理总览报表数据访问对象
        /// </summary>
        private ManagerReportDAL _ManagerReportDAL = new ManagerReportDAL();
        /// <summary>
        /// Leaves LogicBase on its parameterless path; the DAL field is created by its initializer
        /// whichever constructor runs.
        /// </summary>
        public ManagerReportControl() { }

        /// <summary>
        /// Hands the connection target to LogicBase; the body adds nothing else.
        /// </summary>
        public ManagerReportControl(ConnectionTargetType connectionTarget)
            : base(connectionTarget)
        {
        }

        protected override Type TargetType
        {
            // Reports CardModifiedLog to LogicBase as this class's entity type, whatever report
            // method is later called.
            get { return typeof(CardModifiedLog); }
        }

        /// <summary>
        /// 根据时间段和分店名称加载相应的日志记录明细
        /// </summary>
        /// <param name="start">起始时间</param>
        /// <param name="end">结束时间</param>
        public IList<CardModifiedLog> GetCardChangeInfomation(DateTime start, DateTime end) {
            // Date-range form with no shop filter.
            return _ManagerReportDAL.GetCardChangeInfomation(start, end);
        }

        /// <summary>
        /// Same query with a shop code, placed before the two dates.
        /// </summary>
        public IList<CardModifiedLog> GetCardChangeInfomation(string shopcode, DateTime start, DateTime end)
        {
            return _ManagerReportDAL.GetCardChangeInfomation(shopcode, start, end);
        }

        /// <summary>
        /// 根据时间段和商户类型加载相应的收银支出明细
        /// </summary>
        /// <param name="start">起始时间</param>
        /// <param name="end">结束时间</param>

        public IList<BusinessOutBalanceAndPay> GetBusinessOutBalanceAndPayInfo(DateTime start, DateTime end, string businessname, string nature, string ShopCode)
        {
            // businessname, nature and ShopCode reach the DAL as given, so whether an empty or
            // null value means no filter is decided there.
            return _ManagerReportDAL.GetBusinessOutBalanceAndPayInfo(start, end, businessname, nature, ShopCode);
        }

        /// <summary>
        /// 根据时间段和实体类型加载相应的保费提成扣率明细
        /// </summary>
        /// <param name="start">起始时间</param>
        /// <param name="end">结束时间</param>
        /// <param name="type">实体名称</param>
        public IList<PremiumRoyaltyDeduction> GetPermiumRoyaltyInfo(DateTime start, DateTime end, string type, string ShopCode)
        {
            // type and ShopCode are forwarded unchanged, and the result is typed, unlike the
            // date-grouped variant, which returns a non-generic IList.
            return _ManagerReportDAL.GetPermiumRoyaltyInfo(start, end, type, ShopCode);
        }

        public IList GetPermiumRoyaltyInfoGroupByDate(DateTime start, DateTime end, string ShopCode)
        {
            // Returns a non-generic IList whose element shape is set by the DAL, so callers must
            // cast each item themselves.
            return _ManagerReportDAL.GetPermiumRoyaltyInfoGroupByDate(start, end, ShopCode);
        }

        /// <summary>
        /// 根据时间段加载相应的金额次卡支付明细
        /// </summary>
        /// <param name="start">起始时间</param>
        /// <param name="end">结束时间</param>
        public IList<MemberTimesCardServiceMatter> LoadTimesCardService(DateTime start, DateTime end, string DepartMentCode)
        {
            // DepartMentCode is the last argument in both overloads; the shop-code overload puts
            // shopcode first.
            return _ManagerReportDAL.LoadTimesCardService(start, end, DepartMentCode);
        }

        public IList<MemberTimesCardServiceMatter> LoadTimesCardService(string shopcode, DateTime start, DateTime end, string DepartMentCode)
        {
            return _ManagerReportDAL.LoadTimesCardService(shopcode, start, end, DepartMentCode);
        }
        public IList<ConsumptionRoyalty> GetEmployeeName(string consumptionCode, string shopcode)
        {
            // Returns a list of ConsumptionRoyalty records for the given consumption code and
            // shop, not a single string.
            return _ManagerReportDAL.GetEmployeeName(consumptionCode, shopcode);
        }
        /// <summary>
        /// 根据时间段加载相应的会员卡消费明细
        /// </summary>
        /// <param name="start">起始时间</param>
        /// <param name="end">结束时间</param>
        public IList<ConsumptionInformation> LoadMemberCardConsumptionInfo(DateTime start, DateTime end, string DepartMentCode)
        {
            return _ManagerReportDAL.LoadMemberCardConsumptionInfo(start, end, DepartMentCode);
        }

        public IList<ConsumptionInformation> LoadMemberCardConsumptionInfo(DateTime start, string shopcode, DateTime end, string DepartMentCode)
        {
            // Here shopcode sits between start and end, unlike the times-card and card-change
            // overloads, where it comes first. Passing it first fails to compile, because no
            // overload takes a string before the first DateTime.
            return _ManagerReportDAL.LoadMemberCardConsumptionInfo(start, shopcode, end, DepartMentCode);
        }


        /// <summary>
        /// 根据时间段消费最高的次卡
        /// </summary>
        public IList GetBestTimesCard(DateTime startDate, DateTime endDate)
        {
            // The two-date form has no shop filter. The overload adding shopcode and the New form
            // adding departCode follow the same pattern for the best member card, best unit and
            // best goods queries.
            return _ManagerReportDAL.GetBestTimesCard(startDate, endDate);
        }

        public IList GetBestTimesCard(DateTime startDate, DateTime endDate, string shopcode)
        {
            return _ManagerReportDAL.GetBestTimesCard(startDate, endDate, shopcode);
        }


        public IList NewGetBestTimesCard(DateTime startDate, DateTime endDate, string shopcode, String departCode)
        {
            // departCode is a second filter next to shopcode, and both go to the DAL as given.
            return _ManagerReportDAL.NewGetBestTimesCard(startDate, endDate, shopcode, departCode);
        }


        /// <summary>
        /// 根据时间段消费最高的优惠卡
        /// </summary>
        public IList GetBestMemberCard(DateTime startDate, DateTime endDate)
        {
            return _ManagerReportDAL.GetBestMemberCard(startDate, endDate);
        }

        public IList GetBestMemberCard(DateTime startDate, DateTime endDate, string shopcode)
        {
            return _ManagerReportDAL.GetBestMemberCard(startDate, endDate, shopcode);
        }


        public IList NewGetBestMemberCard(DateTime startDate, DateTime endDate, string shopcode, String departCode)
        {
            return _ManagerReportDAL.NewGetBestMemberCard(startDate, endDate, shopcode, departCode);
        }




        public IList GetBestUnit(DateTime startDate, DateTime endDate)
        {
            return _ManagerReportDAL.GetBestUnit(startDate, endDate);
        }

        public IList GetBestUnit(DateTime startDate, DateTime endDate, string shopcode)
        {
            return _ManagerReportDAL.GetBestUnit(startDate, endDate, shopcode);
        }

        public IList NewGetBestUnit(DateTime startDate, DateTime endDate, string shopcode, String departCode, String unitCode)
        {
            // Adds unitCode as a fifth argument, the only New variant that takes one.
            return _ManagerReportDAL.NewGetBestUnit(startDate, endDate, shopcode, departCode, unitCode);
        }

        /// <summary>
        /// 获取门店会员信息
        /// </summary>
        public int GetMemberNums(string ShopCode)
        {
            // Returns a plain count from the DAL rather than a list.
            return _ManagerReportDAL.GetMemberNums(ShopCode);
        }
        /// <summary>
        /// 获取指定时间的开卡信息
        /// </summary>
        public IList GetUnitNums(string ShopCode, DateTime startDate, DateTime endDate)
        {
            // Returns a list, not a number, for the shop and date span, with the shop code before
            // the dates.
            return _ManagerReportDAL.GetUnitNums(ShopCode, startDate, endDate);
        }

        /// <summary>
        /// 根据时间段消费最高的物品
        /// </summary>
        public IList GetBestGoods(DateTime startDate, DateTime endDate)
        {
            return _ManagerReportDAL.GetBestGoods(startDate, endDate);
        }

        public IList GetBestGoods(DateTime startDate, DateTime endDate, string shopcode)
        {
            return _ManagerReportDAL.GetBestGoods(startDate, endDate, shopcode);
        }

        public IList NewGetBestGoods(DateTime startDate, DateTime endDate, string shopcode, String departCode)
        {
            return _ManagerReportDAL.NewGetBestGoods(startDate, endDate, shopcode, departCode);
        }

        /// <summary>
        /// 获取时间内最大消费的会员集合
        /// </summary>
        /// <param name="start">开始时间</param>
        /// <param name="end">结束时间</param>
        public IList GetMaxConsumptionMember(DateTime start, DateTime end, string ShopCode, bool isusedate)
        {
            // isusedate is passed through unchanged, and its effect on which dates the DAL filters
            // by is defined there. The three max-consumption variants share one parameter list and
            // differ only in the DAL method they call.
            return _ManagerReportDAL.GetMaxConsumptionMember(start, end, ShopCode, isusedate);
        }
        public IList GetMaxConsumptionMemberNew1(DateTime start, DateTime end, string ShopCode, bool isusedate)
        {
            return _ManagerReportDAL.GetMaxConsumptionMemberNew1(start, end, ShopCode, isusedate);
        }

        /// <summary>
        /// Same argument order as the other two variants, under different parameter names.
        /// </summary>
        public IList GetMaxConsumptionMemberNew(DateTime startDate, DateTime endDate, string shopCode, bool isusedate)
        {
            return _ManagerReportDAL.GetMaxConsumptionMemberNew(startDate, endDate, shopCode, isusedate);
        }

        /// <summary>
        /// 获取员工单据服务项目统计
        /// </summary>
        public IList GetEmployeeServiceUnit(DateTime start, DateTime end, string employeeCode, string shopcode)
        {
            return _ManagerReportDAL.GetEmployeeServiceUnit(start, end, employeeCode, shopcode);
        }

        /// <summary>
        /// 添加对象
        /// </summary>
        public void Save(object target)
        {
            // target is typed as object, so nothing here checks that it is a mapped entity; the
            // DAL call decides what it accepts.
            _ManagerReportDAL.Save(target);
        }
        /// <summary>
        /// 更新对象
        /// </summary>
        public void Update(object target)
        {
            _ManagerReportDAL.Update(target);
        }
        /// <summary>
        /// 添加、更新对象
        /// </summary>
        public void SaveOrUpdate(object target)
        {
            // The choice between insert and update is made in the DAL, not here.
            _ManagerReportDAL.SaveOrUpdate(target);
        }
        public IList GetMemberTimes(DateTime start, DateTime end, string shopCode)
        {
            // The date span comes before shopCode here, the reverse of GetUnitNums.
            return _ManagerReportDAL.GetMemberTimes(start, end,shopCode);
        }
    }
}
