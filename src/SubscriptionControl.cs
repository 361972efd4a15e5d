/*
 * Member stored-value subscription records are saved and queried through one SubscriptionDAL
 * instance. Every method besides the constructors and TargetType forwards its arguments unchanged
 * to the same-named DAL method and returns its result. The class therefore keeps no state beyond
 * that reference and imposes no call order. Several queries return a non-generic IList, which
 * leaves element casts to the caller.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using XManager.DAL;
using XManager.Model;
using XManager.Common;

namespace XManager.Logic
{
    public class SubscriptionControl : LogicBase
    {
        /// <summary>
        /// Built by a field initializer with no arguments under both constructors, so
        /// connectionTarget reaches only LogicBase.
        /// </summary>
        private SubscriptionDAL _subscriptionDAL = new SubscriptionDAL();

        public SubscriptionControl()
        {
        }

        public SubscriptionControl(XManager.Common.ConnectionTargetType connectionTarget)
            : base(connectionTarget)
        {
        }

        protected override Type TargetType
        {
            get { return typeof(SubscriptionInfo); }
        }

        /// <summary>
        /// Hands the subscription, member data and pay-matter lines to the DAL in one call and
        /// returns the DAL's string result unchanged. A three-argument call binds here, while a
        /// single argument binds to Save(object).
        /// </summary>
        public string Save(SubscriptionInfo subscription, MemberData memberData, IList<ConsumptionForPayMatter> payDailylist)
        {
            return _subscriptionDAL.Save(subscription, memberData, payDailylist);
        }

        /// <summary>
        /// 查询会员各类储值（年卡储值，月卡储值，小时卡储值，充值卡储值，iii卡储值）
        /// </summary>
        /// <param name="text"></param>
        /// <returns></returns>
        public IList LoadListByKind(String text)
        {
            return _subscriptionDAL.LoadListByKind(text);
        }

        /// <summary>
        /// 查询会员(当前)所有有效的储值卡记录
        /// </summary>
        /// <param name="memberCode">会员CODE</param>
        /// <returns></returns>
        public IList GetListByMemberCode(String memberCode)
        {
            // The one-argument and two-argument GetListByMemberCode overloads reach different DAL
            // overloads; the second adds a kind string.
            return _subscriptionDAL.GetListByMemberCode(memberCode);
        }

        /// <summary>
        /// 查询会员各类储值（年卡储值，月卡储值，小时卡储值，充值卡储值，iii卡储值）
        /// </summary>
        /// <param name="start">开始日期</param>
        /// <param name="end">结束日期</param>
        /// <param name="memberCode">会员CODE</param>
        /// <param name="shopcode">中心馆CODE</param>
        /// <returns></returns>
        public IList GetSubScriptionInfo(DateTime start, DateTime end, string memberCode, string shopcode)
        {
            return _subscriptionDAL.GetSubScriptionInfo(start, end, memberCode, shopcode);
        }

        /// <summary>
        /// 查询会员各类储值（年卡储值，月卡储值，小时卡储值，充值卡储值，iii卡储值）
        /// </summary>
        /// <param name="start">开始日期</param>
        /// <param name="end">结束日期</param>
        /// <param name="memberCode">会员CODE</param>
        /// <param name="shopcode">中心馆CODE</param>
        /// <param name="kind">“储值”的智能提示(属于此智能提示的才被查询)</param>
        /// <returns></returns>
        public IList GetSubScriptionInfo(DateTime start, DateTime end, string memberCode, string shopcode, string kind)
        {
            // Identical to the four-argument overload, except that kind is passed as an extra last
            // argument.
            return _subscriptionDAL.GetSubScriptionInfo(start, end, memberCode, shopcode, kind);
        }

        /// <summary>
        /// 用传入的中心馆编号查询该记录是否被删除过和被调职过
        /// </summary>
        /// <param name="memberCode"></param>
        /// <param name="shopCode"></param>
        /// <returns></returns>
        public IList GetListByMemberCodeAndShopCode(String memberCode, String shopCode)
        {
            return _subscriptionDAL.GetListByMemberCodeAndShopCode(memberCode, shopCode);
        }

        /// <summary>
        /// 查询会员A储值（充值卡储值）是否有余额
        /// </summary>
        /// <param name="memberCode">会员CODE</param>
        /// <param name="kind">卡类型</param>
        /// <returns></returns>
        public IList GetListByMemberCode(String memberCode, String kind)
        {
            return _subscriptionDAL.GetListByMemberCode(memberCode, kind);
        }

        /// <summary>
        /// Returns a single SubscriptionInfo, not a list.
        /// </summary>
        public SubscriptionInfo LoadByConsumptionCode(string consumptionCode)
        {
            return _subscriptionDAL.LoadByConsumptionCode(consumptionCode);
        }

        /// <summary>
        /// Accepts any type at compile time. A SubscriptionInfo passed on its own binds here,
        /// because the typed Save needs three arguments.
        /// </summary>
        public void Save(object target)
        {
            this._subscriptionDAL.Save(target);
        }

        public void Update(object target)
        {
            this._subscriptionDAL.Update(target);
        }

        public void SaveOrUpdate(object target)
        {
            this._subscriptionDAL.SaveOrUpdate(target);
        }
    }
}
