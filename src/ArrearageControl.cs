using System;
using System.Collections;
using System.Collections.Generic;

using XManager.DAL;
using XManager.Model;

namespace XManager.Logic
{
    /// <summary>
    /// Business layer for arrears tickets, their detail lines and repayments; every method forwards
    /// unchanged to a single ArrearageDAL instance, so all validation and transactions live in the
    /// DAL.
    /// </summary>
    public class ArrearageControl : LogicBase
    {
        
        /// <summary>
        /// One DAL instance per control; the constructor's connection target goes to the base class
        /// only, not to this field.
        /// </summary>
        private ArrearageDAL _arrearageDAL = new ArrearageDAL();
        #region 构造函数

        public ArrearageControl()
        {
        }

        public ArrearageControl(XManager.Common.ConnectionTargetType connectionTarget)
            : base(connectionTarget)
        {
        }

        #endregion

        protected override Type TargetType
        {
            get
            {
                return typeof(ArrearageInfo);
            }
        }


        /// <summary>
        /// 插入历史欠款单
        /// </summary>
        /// <param name="arrearage"></param>
        /// <returns></returns>
        public string Save(ArrearageInfo arrearage, MemberData memberData, IList<ConsumptionForPayMatter> payDailylist)
        {
            return _arrearageDAL.Save(arrearage, memberData, payDailylist);
        }

        /// <summary>
        /// 插入历史欠款单和历史欠款单明细
        /// </summary>
        /// <param name="arrearage"></param>
        /// <param name="memberData"></param>
        /// <param name="payDailylist"></param>
        /// <param name="memberCard"></param>
        /// <param name="arreInfoList"></param>
        /// <returns></returns>
        public string Save(ArrearageInfo arrearage, MemberData memberData, IList<ConsumptionForPayMatter> payDailylist, MemberCardInfo memberCard, List<ArrearageInfoDetail> arreInfoList)
        {
            return _arrearageDAL.Save(arrearage, memberData, payDailylist, memberCard, arreInfoList);
        }

        /// <summary>
        /// 根据会员编码获取欠款清单
        /// </summary>
        /// <param name="memberCode"></param>
        /// <returns></returns>
        public IList GetListByMemberCode(string memberCode)
        {
            return _arrearageDAL.GetListByMemberCode(memberCode);
        }

        /// <summary>
        /// 根据会员编码和门店编码获取欠款清单
        /// </summary>
        /// <param name="memberCode"></param>
        /// <param name="shopCode"></param>
        /// <returns></returns>
        public IList GetListByMemberCodeAndShopCode(string memberCode,string shopCode)
        {
            return _arrearageDAL.GetListByMemberCodeAndShopCode(memberCode, shopCode);
        }

        /// <summary>
        /// 根据会员编码获取门店欠款清单
        /// </summary>
        /// <param name="memberCode"></param>
        /// <param name="kind"></param>
        /// <returns></returns>
        public IList GetListByMemberCode(string memberCode, string kind)
        {
            return _arrearageDAL.GetListByMemberCode(memberCode, kind);
        }

        /// <summary>
        /// 根据消费单号，获取欠款单数据
        /// </summary>
        /// <param name="consumptionCode"></param>
        /// <returns></returns>
        public ArrearageInfo LoadByConsumptionCode(string consumptionCode)
        {
            return _arrearageDAL.LoadByConsumptionCode(consumptionCode);
        }



        /// <summary>
        /// 根据消费单号，获取欠款单数据（临时增加门店编码条件）
        /// </summary>
        /// <param name="consumptionCode">消费单号</param>
        /// <param name="shopCode">门店编码</param>
        /// <returns></returns>
        public ArrearageInfo LoadByConsumptionCodeByShopCode(string consumptionCode, string shopCode)
        {
            return _arrearageDAL.LoadByConsumptionCodeByShopCode(consumptionCode, shopCode);
        }



        /// <summary>
        /// 返回HQK欠款单号
        /// </summary>
        /// <returns></returns>
        public string GetArrearageTicketNum()
        {
            return _arrearageDAL.GetArrearageTicketNum();

        }

        /// <summary>
        /// 创建HQK单号
        /// </summary>
        /// <returns></returns>
        public string GetArrearageTicketNum1()
        {
            return _arrearageDAL.GetArrearageTicketNum1();
        }

        /// <summary>
        /// 获取欠款金额
        /// </summary>
        /// <param name="start"></param>
        /// <param name="end"></param>
        /// <param name="shopcode"></param>
        /// <returns></returns>
        public IList<ArrearageInfo> GetArrearageInfo(DateTime start, DateTime end, string shopcode)
        {
            return _arrearageDAL.GetArrearageInfo(start, end, shopcode);
        }


        /// <summary>
        /// 获取欠款项目金额（不包含补卡产生的欠款项目）
        /// </summary>
        /// <param name="memberCardCode"></param>
        /// <returns></returns>
        public int GetArreageByMemberCard(string memberCardCode)
        {
            return _arrearageDAL.GetArreageByMemberCard(memberCardCode);
        }


        /// <summary>
        /// 获取补卡交来未销的卡项目数
        /// </summary>
        /// <param name="memberCardCode"></param>
        /// <returns></returns>
        public int GetArreageOfAfterFillCard(string memberCardCode)
        {
            return _arrearageDAL.GetArreageOfAfterFillCard(memberCardCode);
        }


        /// <summary>
        /// 日营业统计——顾问报表——还款
        /// </summary>
        /// <param name="start"></param>
        /// <param name="end"></param>
        /// <param name="employee"></param>
        /// <param name="shopcode"></param>
        /// <returns></returns>
        public IList GetCustomUReypayment(DateTime start, DateTime end, string employee, string shopcode)
        {
            return _arrearageDAL.GetCustomUReypayment(start, end, employee, shopcode);
        }

        /// <summary>
        /// 日营业统计——顾问报表——还款
        /// </summary>
        /// <param name="start"></param>
        /// <param name="end"></param>
        /// <param name="employee"></param>
        /// <param name="shopcode"></param>
        /// <param name="Kind">还款类型，0：正常或取消欠款；1：欠款减免；2：欠款过户</param>
        /// <returns></returns>
        public IList GetCustomUReypayment(DateTime start, DateTime end, string employee, string shopcode, string Kind, bool IsDisplay)
        {
            return _arrearageDAL.GetCustomUReypayment(start, end, employee, shopcode, Kind, IsDisplay);
        }
        /// <summary>
        /// 获取会员最新欠款信息
        /// </summary>
        /// <param name="memberCode"></param>
        /// <param name="shopCode"></param>
        /// <returns></returns>
        public ArrearageInfo GetArrearageLast(string memberCode, string shopCode) 
        {
            return _arrearageDAL.GetArrearageLast(memberCode, shopCode);
        }
        /// <summary>
        /// 检查切换门店后，该账项对应的消费单后是否含有欠款账项
        /// </summary>
        /// <param name="ticketCode"></param>
        /// <param name="shopCode"></param>
        /// <returns></returns>
        public bool CheckConsumptionArrearage(string ticketCode, string shopCode)
        {
            return _arrearageDAL.CheckConsumptionArrearage(ticketCode, shopCode);
        }

        /// <summary>
        /// 检查切换门店后，该账项对应的欠款主单是否是别人的门店的
        /// </summary>
        /// <param name="ticketCode"></param>
        /// <param name="shopCode"></param>
        /// <returns></returns>
        public bool CheckArrearageInfo(string ticketCode, string shopCode)
        {
            return _arrearageDAL.CheckArrearageInfo(ticketCode, shopCode);
        }

        /// <summary>
        /// 根据欠单单号获取信息
        /// </summary>
        /// <param name="ticket"></param>
        /// <returns></returns>
        public ArrearageInfo GetArrageInfo(string ticket)
        {
            return _arrearageDAL.GetArrageInfo(ticket);
        }
        /// <summary>
        /// Untyped Save, Update and SaveOrUpdate accept any object and pass it straight to the DAL
        /// with no type check here.
        /// </summary>
        public void Save(object target)
        {
            _arrearageDAL.Save(target);
        }
        public void Update(object target)
        {
            _arrearageDAL.Update(target);
        }
        public void SaveOrUpdate(object target)
        {
            _arrearageDAL.SaveOrUpdate(target);
        }

        /// <summary>
        /// 明细查看中的查询方法
        /// </summary>
        /// <param name="Stardate"></param>
        /// <param name="Enddate"></param>
        /// <param name="shopcode"></param>
        /// <returns></returns>
        public IList SerchArrearageInfo(DateTime Stardate,DateTime Enddate,string shopcode,bool isusedate)
        {
            return _arrearageDAL.SerchArrearageInfo(Stardate, Enddate, shopcode, isusedate);
        }

        /// <summary>
        /// 欠款查看中的查询方法--按日期查询
        /// </summary>
        /// <param name="Stardate"></param>
        /// <param name="Enddate"></param>
        /// <returns></returns>
        public IList<ArrearageInfo> SerchArrearageInfo(DateTime Stardate, DateTime Enddate)
        {
            return _arrearageDAL.SerchArrearageInfo(Stardate, Enddate);
        }

        /// <summary>
        /// 欠款查看中的查询方法--按单号查询
        /// </summary>
        /// <param name="TicketNum"></param>
        /// <returns></returns>
        public IList<ArrearageInfo> SerchArrearageInfo(string TicketNum)
        {
            return _arrearageDAL.SerchArrearageInfo(TicketNum);
        }

        /// <summary>
        /// 查询欠款账务信息
        /// </summary>
        /// <param name="markenumber"></param>
        /// <returns></returns>
        public ArrearageInfo SerOneArrearage(string markenumber)
        {
            return _arrearageDAL.SerOneArrearage(markenumber);
        }

        /// <summary>
        /// 查询欠款账务明细信息
        /// </summary>
        /// <param name="markenumber"></param>
        /// <returns></returns>
        public IList<ConsumptionForPayMatter> SerOnePayMatter(string markenumber)
        {
            return _arrearageDAL.SerOnePayMatter(markenumber);
        }

        /// <summary>
        /// 查询关联会员信息
        /// </summary>
        /// <param name="MemberCode"></param>
        /// <returns></returns>
        public MemberData SerOnememberdate(string MemberCode)
        {
            return _arrearageDAL.SerOnememberdate(MemberCode);
        }

        /// <summary>
        /// 读取会员卡信息
        /// </summary>
        /// <param name="code"></param>
        /// <returns></returns>
        public MemberCardInfo SerOnemembercardinfo(String code)
        {
            return _arrearageDAL.SerOnemembercardinfo(code);
        }

        /// <summary>
        /// 保存账务信息，不带会员卡数据
        /// </summary>
        /// <param name="pusharrearage"></param>
        /// <param name="list"></param>
        /// <param name="membercardinfo"></param>
        /// <param name="memberdate"></param>
        /// <returns></returns>
        public bool btsave(ArrearageInfo pusharrearage, IList<ConsumptionForPayMatter> list, MemberCardInfo membercardinfo, MemberData memberdate)
        {
            return _arrearageDAL.btsave(pusharrearage,list,membercardinfo,memberdate);
        }
        /// <summary>
        /// 保存账务信息，带会员卡数据
        /// </summary>
        /// <param name="pusharrearage"></param>
        /// <param name="list"></param>
        /// <param name="membercardinfo"></param>
        /// <param name="memberdate"></param>
        /// <param name="isExist"></param>
        /// <param name="arrInfoDetailList"></param>
        /// <returns></returns>
        public bool btsave(ArrearageInfo pusharrearage, IList<ConsumptionForPayMatter> list, MemberCardInfo membercardinfo, MemberData memberdate,bool isExist,IList<ArrearageInfoDetail> arrInfoDetailList)
        {
            return _arrearageDAL.btsave(pusharrearage, list, membercardinfo, memberdate, isExist, arrInfoDetailList);
        }
        /// <summary>
        /// 获取欠款账务归还期限(计算)
        /// </summary>
        /// <param name="memberdata"></param>
        /// <param name="lap"></param>
        /// <returns></returns>
        public DateTime GeteArrearageDateStillOwedCancellation(MemberData memberdata, List<ArrearagePrice> lap)
        {
            return _arrearageDAL.GeteArrearageDateStillOwedCancellation(memberdata, lap);
        }
        /// <summary>
        /// 获取欠款账务归还期限(计算)--自适应新需求
        /// </summary>
        /// <param name="memberdata"></param>
        /// <param name="lap"></param>
        /// <returns></returns>
        public DateTime GeteArrearageDate(MemberData memberdata, List<ArrearagePrice> lap)
        {
            return _arrearageDAL.GeteArrearageDate(memberdata, lap);
        }

        /// <summary>
        /// 获取欠款账务归还期限(计算)--自适应新需求,重新计算全部期限
        /// </summary>
        /// <param name="memberdata"></param>
        /// <param name="lap"></param>
        /// <returns></returns>
        public DateTime GeteArrearageDateResetAll(MemberData memberdata, List<ArrearagePrice> lap)
        {
            return _arrearageDAL.GeteArrearageDateResetAll(memberdata, lap);
        }

        /// <summary>
        /// 获取欠款账务归还期限(计算)--自适应新需求--补款功能特殊
        /// </summary>
        /// <param name="memberdata"></param>
        /// <param name="lap"></param>
        /// <returns></returns>
        public DateTime GeteArrearageDateForStillOwed(MemberData memberdata, List<ArrearagePrice> lap)
        {
            return _arrearageDAL.GeteArrearageDateForStillOwed(memberdata, lap);
        }
        /// <summary>
        /// 按会员编码查询欠款账务信息
        /// </summary>
        /// <param name="memberCode">会员编码</param>
        /// <returns></returns>
        public IList<ArrearageInfo> SerchArrearageInfoByMemberCode(string memberCode)
        {
            return _arrearageDAL.SerchArrearageInfoByMemberCode(memberCode);
        }

        /// <summary>
        /// 按会员编码和HQK获取欠款账务信息
        /// </summary>
        /// <param name="memberCode"></param>
        /// <param name="ticket"></param>
        /// <returns></returns>
        public IList<ArrearageInfo> SerchArrearageInfoByMemberCodeAndTicket(string memberCode, string ticket)
        {
            return _arrearageDAL.SerchArrearageInfoByMemberCodeAndTicket(memberCode, ticket);
        }

        /// <summary>
        /// 按会员编码获取最后一条欠款数据
        /// </summary>
        /// <param name="membercode"></param>
        /// <returns></returns>
        public ArrearageInfo GetLastHQK(string membercode)
        {
            return _arrearageDAL.GetLastHQK(membercode);
        }
        /// <summary>
        /// Takes no filter and returns whatever set of members the DAL query selects.
        /// </summary>
        public IList<MemberData> SerchArrearageMemberData()
        {
            return _arrearageDAL.SerchArrearageMemberData();
        }

        /// <summary>
        /// 保存HQK下的补款明细
        /// </summary>
        /// <param name="arreInfoList"></param>
        /// <returns></returns>
        public bool SaveArrearageInfoDetail(List<ArrearageInfoDetail> arreInfoList)
        {
            return _arrearageDAL.SaveArrearageInfoDetail(arreInfoList);
        }

        /// <summary>
        /// 查询会员下所对应的欠款信息
        /// </summary>
        /// <param name="membercode"></param>
        /// <param name="shopcode"></param>
        /// <returns></returns>
        public IList<ArrearageInfo> GetArrearageConsumInfo(string membercode, string shopcode)
        {
            return _arrearageDAL.GetArrearageConsumInfo(membercode, shopcode);
        }

        /// <summary>
        /// 查询HQK下所对应的欠款信息
        /// </summary>
        /// <param name="ticket"></param>
        /// <returns></returns>
        public IList<ArrearageInfoDetail> GetArrearageConsumInfoDetail(string ticket)
        {
            return _arrearageDAL.GetArrearageConsumInfoDetail(ticket);
        }

        /// <summary>
        /// 查询HQK下所对应的欠款信息
        /// </summary>
        /// <param name="ticket"></param>
        /// <returns></returns>
        public IList<ArrearageInfoDetail> GetArrearageConsumInfoDetailAll(string ticket)
        {
            return _arrearageDAL.GetArrearageConsumInfoDetailAll(ticket);
        }

        /// <summary>
        /// 根据会员查询HQK下所包含的历史欠款信息
        /// </summary>
        /// <param name="MemberCode"></param>
        /// <returns></returns>
        public IList<ArrearageInfoDetail> GetArrearageHistoryInfoDetailAllByMemberCode(string MemberCode)
        {
            return _arrearageDAL.GetArrearageHistoryInfoDetailAllByMemberCode(MemberCode);
        }

        /// <summary>
        /// 根据HQK查询被取消欠款的单号信息
        /// </summary>
        /// <param name="HqkTicket"></param>
        /// <returns></returns>
        public IList<ArrearageInfoDetail> GetArrearageConsumInfoDetailByHqkTicketInCancell(string HqkTicket)
        {
            return _arrearageDAL.GetArrearageConsumInfoDetailByHqkTicketInCancell(HqkTicket);
        }
        /// <summary>
        /// 查询该HQK单号，属于当前卡对应的消费单号，即对应的消费单号是否属于该会员
        /// </summary>
        /// <param name="Ticket"></param>
        /// <returns></returns>
        public IList<ArrearageInfoDetail> GetArrearageConsumInfoDetailByTicket(string Ticket)
        {
            return _arrearageDAL.GetArrearageConsumInfoDetailByTicket(Ticket);
        }
        /// <summary>
        /// 查询该HQK单号，属于当前卡对应的消费单号，而且不是当前HQK单
        /// </summary>
        /// <param name="Ticket"></param>
        /// <returns></returns>
        public IList<ArrearageInfoDetail> GetArrearageConsumInfoDetailByNotTicket(string Ticket)
        {
            return _arrearageDAL.GetArrearageConsumInfoDetailByNotTicket(Ticket);
        }
    }
}
