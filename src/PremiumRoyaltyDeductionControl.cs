/*
 * Forwards commission and rebate records to PremiumRoyaltyDeductionDAL. Two SavePremiumRoyalty
 * overloads differ only in whether payment rows and a BKType string are passed along. Three
 * GetPremiumByDate overloads are chosen by argument count: year and month, year and month and shop
 * code, or a single ticket number. Year and month are strings throughout, so no numeric check
 * happens here.
 */
using System;
using System.Collections.Generic;
using XManager.Common;
using XManager.DAL;
using XManager.Model;
using System.Collections;

namespace XManager.Logic
{
    /// <summary>
    /// 提成扣率控信
    /// </summary>
    public class PremiumRoyaltyDeductionControl : LogicBase
    {
        /// <summary>
        /// Both constructors use this field initializer, so the connection target given to the base
        /// does not reach the DAL from this class.
        /// </summary>
        PremiumRoyaltyDeductionDAL _premiumRoyaltyDeductionDAL = new PremiumRoyaltyDeductionDAL();
        /// <summary>
        /// 构造函数
        /// </summary>
        public PremiumRoyaltyDeductionControl() { }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="connectionTarget">连接对象参数</param>
        public PremiumRoyaltyDeductionControl(ConnectionTargetType connectionTarget)
            : base(connectionTarget) { }

        /// <summary>
        /// 目标类型
        /// </summary>
        protected override System.Type TargetType
        {
            get { return typeof(XManager.Model.PremiumRoyaltyDeduction); }
        }


        /// <summary>
        /// 获取员工rate值
        /// </summary>
        /// <param name="employeeCode">员工code</param>
        /// <returns></returns>
        public IList<PremiumRoyaltyDeduction> GetPremiumRoyaltyDeduction(string employeeCode, string typeName)
        {
            // Filters by employee code and a type name, both passed unchanged.
            return _premiumRoyaltyDeductionDAL.GetPremiumRoyaltyDeduction(employeeCode, typeName);
        }


        /// <summary>
        /// 保存提成、返点等记录
        /// </summary>
        /// <param name="premiumRoyalty">提成、返点对象</param>
        /// <param name="consumption">消费信息对象</param>
        /// <param name="payDailylist">消费支付方式记录</param>
        public void SavePremiumRoyalty(PremiumRoyaltyDeduction premiumRoyalty, ConsumptionRoyalty consumption, IList<ConsumptionForPayMatter> payDailylist, string BKType)
        {
            // All four arguments go to the DAL in one call.
            _premiumRoyaltyDeductionDAL.SavePremiumRoyalty(premiumRoyalty, consumption, payDailylist, BKType);
        }

       /// <summary>
       /// Omits the payment rows and BKType, and otherwise forwards the same way as the
       /// four-argument overload.
       /// </summary>
       public void SavePremiumRoyalty(PremiumRoyaltyDeduction premiumRoyalty, ConsumptionRoyalty consumption)
        {
            _premiumRoyaltyDeductionDAL.SavePremiumRoyalty(premiumRoyalty, consumption);
        }
        /// <summary>
        /// 按日期加载提成记录 根据年、月查询
        /// </summary>
        /// <returns></returns>
        public IList<PremiumRoyaltyDeduction> GetPremiumByDate(string year, string month)
        {
            // No shop filter is passed, so any shop can match.
            return _premiumRoyaltyDeductionDAL.GetPremiumByDate(year, month);
        }

        /// <summary>
        /// 按日期段及提成类型加载提成记录 根据年、月、门店编码查找
        /// </summary>
        /// <returns></returns>
        public IList<PremiumRoyaltyDeduction> GetPremiumByDate(string year, string month, string shopcode)
        {
            // Adds the shop code to the year and month filter.
            return _premiumRoyaltyDeductionDAL.GetPremiumByDate(year, month,shopcode);
        }


        /// <summary>
        /// 保存
        /// </summary>
        /// <param name="target"></param>
        public void Save(object target)
        {
            _premiumRoyaltyDeductionDAL.Save(target);
        }

        /// <summary>
        /// 修改
        /// </summary>
        /// <param name="target"></param>
        public void Update(object target)
        {
            _premiumRoyaltyDeductionDAL.Update(target);
        }

        /// <summary>
        /// 保存或修改
        /// </summary>
        /// <param name="target"></param>
        public void SaveOrUpdate(object target)
        {
            _premiumRoyaltyDeductionDAL.SaveOrUpdate(target);
        }
        /// <summary>
        /// 按单号查询分成金额
        /// </summary>
        /// <param name="ArrearageTicket"></param>
        /// <returns></returns>
        public IList<PremiumRoyaltyDeduction> GetPremiumByDate(string ArrearageTicket)
        {
            // Although named for dates, this overload looks up by ticket number. A call with one
            // string lands here, not on a date query.
            return _premiumRoyaltyDeductionDAL.GetPremiumByDate(ArrearageTicket);
        }
    }
}
