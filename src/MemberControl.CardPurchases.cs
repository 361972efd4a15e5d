/*
 * Records card sales and new members by queuing inserts and updates on one XControl_Writer per
 * operation and committing them with SaveAndCommit. A times-card purchase, a member-card purchase
 * or a new member is inserted first, and writer.Save() is called before its Id is read. That Id is
 * formatted into a readable code ("ck", "hyk", "zs" or plain digits), and the code and the
 * consumption ticket are then copied onto dependent rows. Those rows are arrearage, integral,
 * coupon, subscription, relation, WeChat payment and POS bank-card rows. The POS variants add a
 * POSRelationTicket when a bank-card pay ticket is present, and the query helpers open and close
 * their own NHibernate session.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using XManager.Model;
using XManager.Common;
using XManager.SMSInterface;
using System.Data.SqlTypes;
using XManager.DAL;
using NHibernate;
using XManager.Model.ServiceModel;
using Newtonsoft.Json;

namespace XManager.Logic
{   
    public partial class MemberControl : LogicBase
    {
        /// <summary>
        /// 顾客申请会员卡包含的业务表(新 包含积分表 次卡表 欠款表 优惠券表)
        /// </summary>
        /// <param name="memberCard"></param>
        /// <param name="timesCard"></param>
        /// <param name="metterList"></param>
        /// <param name="memberData"></param>
        /// <param name="consumption"></param>
        /// <param name="royaltyList"></param>
        /// <param name="payMatterList"></param>
        /// <param name="changeList"></param>
        /// <param name="largessList"></param>
        /// <param name="totalRoyaltyList"></param>
        /// <param name="arrearage"></param>
        /// <param name="_memberIntegralDetailInfo"></param>
        /// <param name="serviceMatterList"></param>
        /// <param name="couponInfo"></param>
        /// <param name="couponLogInfo"></param>
        /// <param name="suspendObject"></param>
        /// <param name="subscriptionInfo"></param>
        /// <param name="royaltyLog"></param>
        /// <param name="r_memtimescard"></param>
        /// <returns></returns>
        public bool NewApplyCard(MemberCardInfo memberCard, MemberTimesCard timesCard, IList<MemberTimesCardItem> metterList, MemberData memberData, ConsumptionInformation consumption, IList<ConsumptionRoyalty> royaltyList, IList<ConsumptionForPayMatter> payMatterList, IList<TimesCardChangeInfo> changeList, IList<MemberCardInfo> largessList, IList<TotalRoyalty> totalRoyaltyList, ArrearageInfo arrearage, XManager.Model.MemberIntegralDetailInfo _memberIntegralDetailInfo, IList<MemberTimesCardServiceMatter> serviceMatterList, CouponInfo couponInfo, CouponLogInfo couponLogInfo, OperationSuspend suspendObject, SubscriptionInfo subscriptionInfo, RoyaltyLog royaltyLog, r_MemberTimesCard r_memtimescard)
        {
            // Every row of this times-card purchase goes through this one writer. The Save call
            // partway down comes before timesCard.Id is read to build its code, and SaveAndCommit
            // at the end gives the method its result.
            XControl_Writer writer = new XControl_Writer();

            // When consumption is null this stays empty, and that empty value is then copied onto
            // the times card, its items, the subscription and the service-matter rows.
            string ticket="";//消费单号

            if (consumption != null)
            {
                // ConsumptionControl is given the same writer, so the consumption header, its
                // royalty rows and its pay rows are queued into this batch.
                ConsumptionControl c_control = new ConsumptionControl(writer);
                // SetGoodsCode gets timesCard.Code as the caller passed it. The generated "ck"
                // code only exists after writer.Save below, and is then written to
                // consumption.ConsumeGoodsCode.
                c_control.Add(consumption)
                    .AddRange(royaltyList)
                    .AddRange(payMatterList)
                    .SetGoodsCode(timesCard.Code);
                c_control.Save();
                // The ticket is read only after c_control.Save(), and every later row that needs
                // the consumption number copies this value.
                ticket = consumption.ConsumptionCode;
            }
            // Only the first pay row's WeiXin ticket is looked at. When it is non-empty and a
            // WeiXinPay record loads, that record is stamped with the consumption ticket so the
            // WeChat payment points at this sale.
            if (payMatterList != null && payMatterList.Count > 0)
            {
                WeiXinPay weixinpay = null;
                if (payMatterList[0].WeiXinTicketCode != "")
                {
                    weixinpay = new WeiXinPayControl().Load(payMatterList[0].WeiXinTicketCode);

                }
                if (weixinpay != null)
                {
                    weixinpay.ConsumptionCode = ticket;
                    writer.AddUpdateObject(weixinpay);
                }
            }

            if (subscriptionInfo != null)
            {
                // The subscription row is inserted with the consumption ticket.
                subscriptionInfo.Ticket = ticket;
                writer.AddInsertObject(subscriptionInfo);
            }

            if (memberCard != null)   //存储卡信息
            {
                writer.AddUpdateObject(memberCard);
            }
            // memberData is queued for update whether or not a member card was passed.
            writer.AddUpdateObject(memberData);  //存储会员主数据


            //存储协同-包含关系到会员次卡中
            timesCard.ConsumptionCode = ticket;
            // The times card is queued before the writer's Save call below, which is the order
            // needed to read its Id.
            writer.AddInsertObject(timesCard); //存储次卡信息

            //添加协同-次卡与组合卡之间的关系 2014-05-04
            if (r_memtimescard != null)
            {
                writer.AddInsertObject(r_memtimescard);
            }
          
            // Save runs here, before timesCard.Id is read on the next line; the item, change,
            // integral and relation rows queued after it all use the code built from that Id.
            writer.Save();
            // The letters c and k are copied literally and the zeros pad the Id to five digits.
            // For example, Id 42 gives "ck00042", while Id 123456 gives "ck123456" because longer
            // numbers are not cut.
            timesCard.Code = timesCard.Id.ToString("ck00000");
            if (consumption != null)
            {
                consumption.ConsumeGoodsCode = timesCard.Code;
            }

            // metterList is iterated without a null check, so callers must pass a list; an empty
            // list simply adds no items. Each item is linked to the new card code and the ticket.
            foreach (MemberTimesCardItem item in metterList)
            {
                item.TimesCardCode = timesCard.Code;
                item.ConsumptionCode = ticket;
                writer.AddInsertObject(item);
            }
            if (changeList != null)
            {
                foreach (TimesCardChangeInfo tci in changeList) 
                {
                    tci.TimesCardCode = timesCard.Code;
                    // The operator recorded on each transfer row is whoever RunTimeData holds as
                    // the current operator when this runs.
                    tci.OperaterCode = RunTimeData.Instance.CurrentOperator.EmployeeNum;
                    tci.OperaterName = RunTimeData.Instance.CurrentOperator.Name;
                    writer.AddInsertObject(tci);
                }
            }
            if (largessList != null && largessList.Count > 0)
            {
                // The whole gift-card list is handed to the writer as one update.
                writer.AddUpdateObject(largessList);
            }
            if (totalRoyaltyList != null && totalRoyaltyList.Count > 0)
            {
                // Total royalty rows go through AddInsertOrUpdateObject, so existing totals and
                // new ones are queued the same way.
                writer.AddInsertOrUpdateObject(totalRoyaltyList);
            }

              if (arrearage != null)//存储欠款信息
            {
                // The arrearage row takes its ticket from consumption directly rather than from
                // the local ticket variable.
                arrearage.Ticket = consumption.ConsumptionCode;
                writer.AddInsertObject(arrearage);
            }
              //赋值购买的会员卡编号
              if (memberCard != null)
              {
                  // These fields are set on the same consumption object that was queued earlier
                  // through ConsumptionControl.
                  consumption.MemberCardCode = memberCard.Code;
                  consumption.MemberCardTypeName = memberCard.MemberCardTypeName;
              }
              if (suspendObject != null)
                  writer.AddUpdateObject(suspendObject);
              if (_memberIntegralDetailInfo != null)
              {
                  // The integral record ties the points to both the consumption ticket and the
                  // newly generated times-card code.
                  _memberIntegralDetailInfo.Ticket = consumption.ConsumptionCode;
                  _memberIntegralDetailInfo.ConsumeCode = timesCard.Code;
                  writer.AddInsertObject(_memberIntegralDetailInfo);
              }
              //存储关系表数据
              if (serviceMatterList != null && serviceMatterList.Count > 0)
              {  
                  //生成一个新的主单号关系表中用 生成的时间关系表对应的数据都放到一块 并且和次卡以65开头的编号对应不上来 6位
                  string ticketNUm = GenerateTimesCardCode();
                  // The single number from GenerateTimesCardCode is shared by every relation row
                  // in this loop, so one purchase's rows carry the same TicketNum.
                  foreach (MemberTimesCardServiceMatter mtcsm in serviceMatterList)
                  {
                      mtcsm.TicketNum = ticketNUm;
                     mtcsm.TimesCardCode = timesCard.Code;
                     mtcsm.EntityCardCode = timesCard.EntityCardCode;
                      writer.AddInsertObject(mtcsm);
                  }
              }
              // The coupon rows are stored only when a coupon with a code is passed in.
              if (couponInfo != null && couponInfo.CouponCode!=null)
              {  
                  //存储优惠信息
                  if (couponInfo != null)
                  {
                      // The used coupon is marked with the ticket of the sale it was spent on
                      // before its update is queued.
                      couponInfo.CousumpTicket = consumption.ConsumptionCode;
                      writer.AddUpdateObject(couponInfo);
                  }
                  if (couponLogInfo != null)
                  {
                      writer.AddInsertObject(couponLogInfo);
                  }
              }

              if (royaltyLog != null)
              {
                  // The royalty log is tied to the same consumption ticket as the other rows.
                  royaltyLog.Ticket = consumption.ConsumptionCode;
                  writer.AddInsertObject(royaltyLog);
              }

              // The boolean from SaveAndCommit is the method's result.
              return writer.SaveAndCommit();
              
        }

        /// <summary>
        /// pos专用 顾客申请会员卡包含的业务表(新 包含积分表 次卡表 欠款表 优惠券表)
        /// </summary>
        /// <param name="memberCard">会员卡表</param>
        /// <param name="timesCard">次卡信息主表</param>
        /// <param name="metterList">次卡详情数据</param>
        /// <param name="memberData">会员数据表</param>
        /// <param name="consumption">消费单主表</param>
        /// <param name="royaltyList">消费单业绩、提成数据表</param>
        /// <param name="payMatterList">消费单消费实付数据表</param>
        /// <param name="changeList">次卡转账表</param>
        /// <param name="largessList">卡赠送表</param>
        /// <param name="totalRoyaltyList">累计提成表</param>
        /// <param name="arrearage">欠款数据表</param>
        /// <param name="_memberIntegralDetailInfo">积分数据表</param>
        /// <param name="serviceMatterList">关系关联表</param>
        /// <param name="couponInfo">优惠券表</param>
        /// <param name="couponLogInfo">优惠券日志表</param>
        /// <param name="suspendObject">挂单表</param>
        /// <param name="subscriptionInfo">预约明细表</param>
        /// <param name="royaltyLog">销售提成日志表</param>
        /// <param name="r_memtimescard">次卡和组合卡关系表</param>
        /// <param name="prt">第3方银行卡POS卡信息</param>
        /// <returns></returns>
        public bool POSApplyCard(MemberCardInfo memberCard, MemberTimesCard timesCard, IList<MemberTimesCardItem> metterList, MemberData memberData, ConsumptionInformation consumption, IList<ConsumptionRoyalty> royaltyList, IList<ConsumptionForPayMatter> payMatterList, IList<TimesCardChangeInfo> changeList, IList<MemberCardInfo> largessList, IList<TotalRoyalty> totalRoyaltyList, ArrearageInfo arrearage, XManager.Model.MemberIntegralDetailInfo _memberIntegralDetailInfo, IList<MemberTimesCardServiceMatter> serviceMatterList, CouponInfo couponInfo, CouponLogInfo couponLogInfo, OperationSuspend suspendObject, SubscriptionInfo subscriptionInfo, RoyaltyLog royaltyLog,r_MemberTimesCard r_memtimescard,POSTicketEntity prt)
        {
            // The POS variant repeats the times-card purchase above step by step. Before
            // committing, it also adds a row linking the third-party bank-card payment ticket to
            // this sale.
            XControl_Writer writer = new XControl_Writer();

            string ticket="";//消费单号

            if (consumption != null)
            {
                ConsumptionControl c_control = new ConsumptionControl(writer);
                c_control.Add(consumption)
                    .AddRange(royaltyList)
                    .AddRange(payMatterList)
                    .SetGoodsCode(timesCard.Code);
                c_control.Save();
                // As in the non-POS version, the ticket is read only after the consumption rows
                // have been saved through c_control.
                ticket = consumption.ConsumptionCode;
            }
            if (payMatterList != null && payMatterList.Count > 0)
            {
                WeiXinPay weixinpay = null;
                if (payMatterList[0].WeiXinTicketCode != "")
                {
                    weixinpay = new WeiXinPayControl().Load(payMatterList[0].WeiXinTicketCode);
                   
                }
                if (weixinpay != null)
                {
                    weixinpay.ConsumptionCode = ticket;
                    writer.AddUpdateObject(weixinpay);
                }
            }

            if (subscriptionInfo != null)
            {
                subscriptionInfo.Ticket = ticket;
                writer.AddInsertObject(subscriptionInfo);
            }

            if (memberCard != null)   //存储卡信息
            {
                writer.AddUpdateObject(memberCard);
            }
            writer.AddUpdateObject(memberData);  //存储会员主数据


            //存储协同-包含关系到会员次卡中
            timesCard.ConsumptionCode = ticket;
            // The times card must be queued before the writer's Save call below so its Id can be
            // read for the "ck" code.
            writer.AddInsertObject(timesCard); //存储次卡信息

            //添加协同-次卡与组合卡之间的关系 2014-05-04
            if (r_memtimescard != null)
            {
                writer.AddInsertObject(r_memtimescard);
            }
          
            writer.Save();
            // Same format as above: Id 7 gives "ck00007".
            timesCard.Code = timesCard.Id.ToString("ck00000");
            if (consumption != null)
            {
                consumption.ConsumeGoodsCode = timesCard.Code;
            }
            // metterList must be non-null here too; each item receives the new card code and the
            // ticket.
            foreach (MemberTimesCardItem item in metterList)
            {
                item.TimesCardCode = timesCard.Code;
                item.ConsumptionCode = ticket;
                writer.AddInsertObject(item);
            }
            if (changeList != null)
            {
                foreach (TimesCardChangeInfo tci in changeList)
                {
                    tci.TimesCardCode = timesCard.Code;
                    tci.OperaterCode = RunTimeData.Instance.CurrentOperator.EmployeeNum;
                    tci.OperaterName = RunTimeData.Instance.CurrentOperator.Name;
                    writer.AddInsertObject(tci);
                }
            }
            if (largessList != null && largessList.Count > 0)
            {
                writer.AddUpdateObject(largessList);
            }
            if (totalRoyaltyList != null && totalRoyaltyList.Count > 0)
            {
                writer.AddInsertOrUpdateObject(totalRoyaltyList);
            }

              if (arrearage != null)//存储欠款信息
            {
                arrearage.Ticket = consumption.ConsumptionCode;
                writer.AddInsertObject(arrearage);
            }
              //赋值购买的会员卡编号
              if (memberCard != null)
              {
                  consumption.MemberCardCode = memberCard.Code;
                  consumption.MemberCardTypeName = memberCard.MemberCardTypeName;
              }
              if (suspendObject != null)
                  writer.AddUpdateObject(suspendObject);
              if (_memberIntegralDetailInfo != null)
              {
                  _memberIntegralDetailInfo.Ticket = consumption.ConsumptionCode;
                  _memberIntegralDetailInfo.ConsumeCode = timesCard.Code;
                  writer.AddInsertObject(_memberIntegralDetailInfo);
              }
              //存储关系表数据
              if (serviceMatterList != null && serviceMatterList.Count > 0)
              {
                  // One generated number is shared by all relation rows of this purchase.
                  string ticketNUm = GenerateTimesCardCode();
                  foreach (MemberTimesCardServiceMatter mtcsm in serviceMatterList)
                  {
                      mtcsm.TicketNum = ticketNUm;
                      mtcsm.TimesCardCode = timesCard.Code;
                      mtcsm.EntityCardCode = timesCard.EntityCardCode;
                      writer.AddInsertObject(mtcsm);
                  }
              }
              // The coupon update and its log row are only queued inside this guard.
              if (couponInfo != null && couponInfo.CouponCode != null)
              {
                  //存储优惠信息
                  if (couponInfo != null)
                  {
                      couponInfo.CousumpTicket = consumption.ConsumptionCode;
                      writer.AddUpdateObject(couponInfo);
                  }
                  if (couponLogInfo != null)
                  {
                      writer.AddInsertObject(couponLogInfo);
                  }
              }

              if (royaltyLog != null)
              {
                  royaltyLog.Ticket = consumption.ConsumptionCode;
                  // The royalty log carries the consumption ticket.
                  writer.AddInsertObject(royaltyLog);
              }

              //添加银行卡和POS机单号关系表------(注意：这里表格中缺少POS订单号字段对应到LargessTicket 及 (ticket:POS机订单号))
              //20150412
              if (prt!=null&&prt.bankCardPayTicket!="")//说明使用了银行卡 需要进行关系关联
              {
                  // The relation row records the bank-card ticket, the sale's consumption code and
                  // the local shop, which is read from RunTimeData for both the owning and the
                  // last-modifying shop.
                  POSRelationTicket posRaleObj = new POSRelationTicket();
                      posRaleObj.AddDate = DateTime.Now;
                      posRaleObj.BankCardPayTicket = prt.bankCardPayTicket;
                      // CheckCode is stored empty at creation.
                      posRaleObj.CheckCode = "";
                      posRaleObj.TicketCode = consumption.ConsumptionCode;
                      posRaleObj.ShopCode = RunTimeData.Instance.LocalShop.ShopCode;
                      posRaleObj.ShopName = RunTimeData.Instance.LocalShop.ShopName;
                      // SID gets a new Guid for each relation row.
                      posRaleObj.SID = Guid.NewGuid();
                      // DateTime.Now is read separately for AddDate and for LastModifiedTicks, so
                      // the two values can differ slightly.
                      posRaleObj.LastModifiedTicks = DateTime.Now.Ticks;
                      posRaleObj.LastModifiedShopCode = RunTimeData.Instance.LocalShop.ShopCode;
                      posRaleObj.LastModifiedShopName = RunTimeData.Instance.LocalShop.ShopName;
                  writer.AddInsertObject(posRaleObj);
              }


              // The commit result covers the POS relation row along with every other queued row.
              return writer.SaveAndCommit();
              
        }


        /// <summary>
        /// 会员办卡
        /// </summary>
        /// <param name="memberCode">会员编码</param>
        /// <param name="entityCode">卡编号</param>
        public void ApplyCard(string memberCode, string entityCode)
        {
            // Gives the member and all of their member cards and times cards the same physical
            // card number, then commits them together.
            MemberCardControl c = new MemberCardControl();
            XControl_Writer writer = new XControl_Writer();
            ShopInfo shop = new ShopInfoControl().Load();
            // GetMemberData returns null when no row matches, so the member must exist for the
            // local shop's code before this is called.
            MemberData memberData = this.GetMemberData(memberCode, shop.ShopCode);
            memberData.EntityCardCode = entityCode;
            writer.AddUpdateObject(memberData);
            // Member cards are loaded by memberData.ShopCode and times cards by shop.ShopCode.
            // These match when a shop code was used in the lookup, but when shop.ShopCode is empty
            // GetMemberData matches any shop.
            IList<MemberCardInfo> memberCardList = c.LoadMemberCardListByMember(memberCode, memberData.ShopCode);
            foreach (MemberCardInfo card in memberCardList)
            {
                card.EntityCardCode = entityCode;
                // Each loaded card is queued for update with the new entity card code.
                writer.AddUpdateObject(card);
            }
            IList<MemberTimesCard> timesCardList = c.LoadMemberTimesCardListByMember(memberCode, shop.ShopCode);
            foreach (MemberTimesCard times in timesCardList)
            {
                times.EntityCardCode = entityCode;
                writer.AddUpdateObject(times);
            }
            // The returned commit flag is not passed back to the caller.
            writer.SaveAndCommit();
        }

        /// <summary>
        /// 会员办卡
        /// </summary>
        /// <param name="memberCard"></param>
        /// <param name="memberData"></param>
        /// <param name="consumption"></param>
        /// <param name="royaltyList"></param>
        /// <param name="payDailyList"></param>
        /// <param name="largessList"></param>
        /// <param name="largessInfo"></param>
        /// <param name="totalRoyaltyList"></param>
        /// <param name="arrearage"></param>
        /// <param name="_memberIntegralDetailInfo"></param>
        public bool ApplyCard(MemberCardInfo memberCard, MemberData memberData, ConsumptionInformation consumption, IList<ConsumptionRoyalty> royaltyList, IList<ConsumptionForPayMatter> payDailyList, IList<MemberCardInfo> largessList, LargessInfo largessInfo, IList<TotalRoyalty> totalRoyaltyList, ArrearageInfo arrearage, XManager.Model.MemberIntegralDetailInfo _memberIntegralDetailInfo)
        {
            // The member card is inserted and the writer's Save is called before anything else, so
            // memberCard.Id can be read to build its code.
            XControl_Writer writer = new XControl_Writer();
            //保存等级卡基本信息
            writer.AddInsertObject(memberCard);
            writer.Save();
            // The letters h, y and k are copied literally and the Id is padded to five digits, so
            // Id 42 gives "hyk00042".
            memberCard.Code = memberCard.Id.ToString("hyk00000");
            //更新会员主表数据
            writer.AddUpdateObject(memberData);
            //保存消费数据
            ConsumptionControl c_control = new ConsumptionControl(writer);
            // The consumption rows are queued on the shared writer. Unlike the times-card
            // purchase, no goods code is set here.
            c_control.Add(consumption)
                .AddRange(royaltyList)
                .AddRange(payDailyList);
            c_control.Save();

            //保存赠送卡
            if (largessList != null && largessList.Count > 0)
            {
                writer.AddUpdateObject(largessList);
            }
            if (largessInfo != null)
            {
                // The gift record gets its own number from LargessControl, and LinkTicket ties it
                // back to this sale's consumption code.
                string ticket = new LargessControl().GetLargessTicket();
                largessInfo.Ticket = ticket;
                largessInfo.LinkTicket = consumption.ConsumptionCode;
                writer.AddInsertObject(largessInfo);
            }

            // totalRoyaltyList is passed to the writer as given.
            writer.AddInsertOrUpdateObject(totalRoyaltyList);

            if (arrearage != null)//存储欠款信息
            {
                arrearage.Ticket = consumption.ConsumptionCode;
                writer.AddInsertObject(arrearage);
            }
            //赋值购买的会员卡编号
            if (memberCard != null)
            {
                // The sale records the code built from the card's Id and the card's type name.
                consumption.MemberCardCode = memberCard.Code;
                consumption.MemberCardTypeName = memberCard.MemberCardTypeName;
            }

            if (_memberIntegralDetailInfo != null) {
                // Points are tied to the new "hyk" card code and the consumption ticket.
                _memberIntegralDetailInfo.ConsumeCode = memberCard.Code;
                _memberIntegralDetailInfo.Ticket = consumption.ConsumptionCode;
                writer.AddInsertObject(_memberIntegralDetailInfo);
            }
            // The commit result is the method's return value.
            return writer.SaveAndCommit();
        }

        /// <summary>
        /// 会员办卡（新）(加入官方验证的接口)
        /// </summary>
        /// <param name="memberCard"></param>
        /// <param name="memberData"></param>
        /// <param name="consumption"></param>
        /// <param name="royaltyList"></param>
        /// <param name="payDailyList"></param>
        /// <param name="largessList"></param>
        /// <param name="largessInfo"></param>
        /// <param name="totalRoyaltyList"></param>
        /// <param name="arrearage"></param>
        /// <param name="_memberIntegralDetailInfo"></param>
        /// <param name="couponLogInfo">优惠券日志表</param>
        ///<param name="couponInfo">优惠券表</param>
        ///<param name="suspendObject">挂单表</param>
        /// <returns></returns>
        public bool NewApplyCard(MemberCardInfo memberCard, MemberData memberData, ConsumptionInformation consumption, IList<ConsumptionRoyalty> royaltyList, IList<ConsumptionForPayMatter> payDailyList, IList<MemberCardInfo> largessList, LargessInfo largessInfo, IList<TotalRoyalty> totalRoyaltyList, ArrearageInfo arrearage, XManager.Model.MemberIntegralDetailInfo _memberIntegralDetailInfo, CouponLogInfo couponLogInfo, CouponInfo couponInfo, OperationSuspend suspendObject, SubscriptionInfo subscriptionInfo)
        {
            // Follows the member-card ApplyCard above, and adds the WeChat payment link,
            // suspended-order update, subscription and coupon rows.
            XControl_Writer writer = new XControl_Writer();
            //保存等级卡基本信息
            writer.AddInsertObject(memberCard);
            writer.Save();
            memberCard.Code = memberCard.Id.ToString("hyk00000");
            //更新会员主表数据
            writer.AddUpdateObject(memberData);
            //保存消费数据
            ConsumptionControl c_control = new ConsumptionControl(writer);
            c_control.Add(consumption)
                .AddRange(royaltyList)
                .AddRange(payDailyList);
            c_control.Save();

            //保存赠送卡
            if (largessList != null && largessList.Count > 0)
            {
                writer.AddUpdateObject(largessList);
            }
            if (largessInfo != null)
            {
                string ticket = new LargessControl().GetLargessTicket();
                largessInfo.Ticket = ticket;
                largessInfo.LinkTicket = consumption.ConsumptionCode;
                writer.AddInsertObject(largessInfo);
            }
            // Only the first pay row is checked for a WeChat ticket; a loaded WeiXinPay record is
            // linked to the consumption code.
            if (payDailyList != null && payDailyList.Count > 0)
            {

                WeiXinPay weixinpay = null;
                if (payDailyList[0].WeiXinTicketCode != "")
                {
                    weixinpay = new WeiXinPayControl().Load(payDailyList[0].WeiXinTicketCode);

                }
                if (weixinpay != null)
                {
                    weixinpay.ConsumptionCode = consumption.ConsumptionCode;
                    writer.AddUpdateObject(weixinpay);
                }
            }
            // totalRoyaltyList is passed to the writer as given, as in ApplyCard.
            writer.AddInsertOrUpdateObject(totalRoyaltyList);

            if (arrearage != null)//存储欠款信息
            {
                arrearage.Ticket = consumption.ConsumptionCode;
                writer.AddInsertObject(arrearage);
            }
            //赋值购买的会员卡编号
            if (memberCard != null)
            {
                consumption.MemberCardCode = memberCard.Code;
                consumption.MemberCardTypeName = memberCard.MemberCardTypeName;
            }
            if (suspendObject != null)
                writer.AddUpdateObject(suspendObject);
            // The subscription row takes the consumption code as its ticket.
            if (subscriptionInfo != null)
            {
                subscriptionInfo.Ticket = consumption.ConsumptionCode;
                writer.AddInsertObject(subscriptionInfo);
            }
            if (_memberIntegralDetailInfo != null)
            {
                // Points link to the generated card code, which exists because the card was saved
                // at the start.
                _memberIntegralDetailInfo.ConsumeCode = memberCard.Code;
                _memberIntegralDetailInfo.Ticket = consumption.ConsumptionCode;
                writer.AddInsertObject(_memberIntegralDetailInfo);
            }
            // The coupon rows are stored only when a coupon with a code is passed in.
            if (couponInfo != null && couponInfo.CouponCode != null)
            {
                if (couponInfo != null)
                {
                    // The used coupon is stamped with this sale's consumption code.
                    couponInfo.CousumpTicket = consumption.ConsumptionCode;
                    writer.AddUpdateObject(couponInfo);
                }
                if (couponLogInfo != null)
                {
                    writer.AddInsertObject(couponLogInfo);
                }
            }
            // Everything queued since the last Save is committed here and the result returned.
            return writer.SaveAndCommit();
          
        }

        
     public bool POSApplyCard(MemberCardInfo memberCard, MemberData memberData, ConsumptionInformation consumption, IList<ConsumptionRoyalty> royaltyList, IList<ConsumptionForPayMatter> payDailyList, IList<MemberCardInfo> largessList, LargessInfo largessInfo, IList<TotalRoyalty> totalRoyaltyList, ArrearageInfo arrearage, XManager.Model.MemberIntegralDetailInfo _memberIntegralDetailInfo, CouponLogInfo couponLogInfo, CouponInfo couponInfo, OperationSuspend suspendObject, SubscriptionInfo subscriptionInfo, POSTicketEntity pte) 
     {
            // POS variant of the member-card NewApplyCard: it runs the same steps and then adds a
            // bank-card relation row when a bank-card pay ticket is present.
            XControl_Writer writer = new XControl_Writer();
            //保存等级卡基本信息
            writer.AddInsertObject(memberCard);
            writer.Save();
            // Id 3 gives "hyk00003"; this code is built only after the Save above has run.
            memberCard.Code = memberCard.Id.ToString("hyk00000");
            //更新会员主表数据
            writer.AddUpdateObject(memberData);
            //保存消费数据
            ConsumptionControl c_control = new ConsumptionControl(writer);
            c_control.Add(consumption)
                .AddRange(royaltyList)
                .AddRange(payDailyList);
            // Consumption, royalty and pay rows are saved through the shared writer before any row
            // reads the consumption code.
            c_control.Save();

            //保存赠送卡
            if (largessList != null && largessList.Count > 0)
            {
                writer.AddUpdateObject(largessList);
            }
            if (largessInfo != null)
            {
                string ticket = new LargessControl().GetLargessTicket();
                largessInfo.Ticket = ticket;
                largessInfo.LinkTicket = consumption.ConsumptionCode;
                writer.AddInsertObject(largessInfo);
            }
            if (payDailyList != null && payDailyList.Count > 0)
            {

                WeiXinPay weixinpay = null;
                if (payDailyList[0].WeiXinTicketCode != "")
                {
                    // The WeiXinPay record is looked up by the first pay row's WeChat ticket only.
                    weixinpay = new WeiXinPayControl().Load(payDailyList[0].WeiXinTicketCode);

                }
                if (weixinpay != null)
                {
                    weixinpay.ConsumptionCode = consumption.ConsumptionCode;
                    writer.AddUpdateObject(weixinpay);
                }
              
            }
            // totalRoyaltyList is passed to the writer as given.
            writer.AddInsertOrUpdateObject(totalRoyaltyList);

            if (arrearage != null)//存储欠款信息
            {
                arrearage.Ticket = consumption.ConsumptionCode;
                writer.AddInsertObject(arrearage);
            }
            //赋值购买的会员卡编号
            if (memberCard != null)
            {
                consumption.MemberCardCode = memberCard.Code;
                consumption.MemberCardTypeName = memberCard.MemberCardTypeName;
            }
            if (suspendObject != null)
                writer.AddUpdateObject(suspendObject);
            if (subscriptionInfo != null)
            {
                subscriptionInfo.Ticket = consumption.ConsumptionCode;
                writer.AddInsertObject(subscriptionInfo);
            }
            if (_memberIntegralDetailInfo != null)
            {
                // Points are tied to the generated card code and the ticket.
                _memberIntegralDetailInfo.ConsumeCode = memberCard.Code;
                _memberIntegralDetailInfo.Ticket = consumption.ConsumptionCode;
                writer.AddInsertObject(_memberIntegralDetailInfo);
            }
            if (couponInfo != null && couponInfo.CouponCode != null)
            {
                if (couponInfo != null)
                {
                    couponInfo.CousumpTicket = consumption.ConsumptionCode;
                    writer.AddUpdateObject(couponInfo);
                }
                if (couponLogInfo != null)
                {
                    writer.AddInsertObject(couponLogInfo);
                }
            }

            //添加银行卡和POS机单号关系表------(注意：这里表格中缺少POS订单号字段对应到LargessTicket 及 (ticket:POS机订单号))
              if (pte!=null&&pte.bankCardPayTicket!="")//说明使用了银行卡 需要进行关系关联
              {
                  // The fields match those in the times-card POS variant: the local shop from
                  // RunTimeData, an empty CheckCode, a new Guid for SID and the current ticks.
                  POSRelationTicket posRaleObj = new POSRelationTicket();
                      posRaleObj.AddDate = DateTime.Now;
                      posRaleObj.BankCardPayTicket = pte.bankCardPayTicket;
                      posRaleObj.CheckCode = "";
                      posRaleObj.TicketCode = consumption.ConsumptionCode;
                      posRaleObj.ShopCode = RunTimeData.Instance.LocalShop.ShopCode;
                      posRaleObj.ShopName = RunTimeData.Instance.LocalShop.ShopName;
                      posRaleObj.SID = Guid.NewGuid();
                      posRaleObj.LastModifiedTicks = DateTime.Now.Ticks;
                      posRaleObj.LastModifiedShopCode = RunTimeData.Instance.LocalShop.ShopCode;
                      posRaleObj.LastModifiedShopName = RunTimeData.Instance.LocalShop.ShopName;
                  writer.AddInsertObject(posRaleObj);
              }

            // The commit covers the POS relation row as well.
            return writer.SaveAndCommit();
     }

        /// <summary>
        /// 根据会员编号获取会员信息
        /// </summary>
        /// <param name="memberCode"></param>
        /// <param name="shopCode"></param>
        /// <returns></returns>
        public MemberData GetMemberData(string memberCode, string shopCode)
        {
            // The session is opened here and closed right after the query, before the result is
            // returned.
            ISession session = OpenSession();
            // An empty shopCode drops the shop filter, so the member is matched by member code
            // alone across shops.
            if (shopCode != "")
            {
                // SetAnsiString binds both parameters as non-Unicode strings.
                IList<MemberData> list = session.CreateQuery("from XManager.Model.MemberData where MemberCode=:code and ShopCode=:shopCode")
                    .SetAnsiString("code", memberCode).SetAnsiString("shopCode", shopCode).List<MemberData>();
                session.Close();
                if (list.Count == 0)
                    return null;
                // The first row of the list is returned. With no ORDER BY, which row comes first
                // when several match is up to the database.
                return list[0];
            }
            else
            {
                IList<MemberData> list = session.CreateQuery("from XManager.Model.MemberData where MemberCode=:code")
                    .SetAnsiString("code", memberCode).List<MemberData>();
                session.Close();
                if (list.Count == 0)
                    return null;
                return list[0];
            }
        }
        /// <summary>
        /// 根据商品Code和门店Code来获取商品调价单Code
        /// </summary>
        /// <param name="goodscode"></param>
        /// <param name="shopCode"></param>
        /// <param name="ticket"></param>
        /// <returns></returns>
        public GoodsChangeNoteRegister GetGoodsChangeNoteRegister(string goodscode, string shopCode,string ticket)
        {
            // UniqueResult returns null when no row matches goods, shop and ticket, and NHibernate
            // throws when more than one does.
            ISession session = OpenSession();
          
          GoodsChangeNoteRegister gcnr=  session.CreateQuery("from XManager.Model.GoodsChangeNoteRegister where GoodsCode=:goodscode and shopcode=:shopCode and Ticket=:ticket ")
                    .SetAnsiString("goodscode", goodscode).SetAnsiString("ticket", ticket).SetAnsiString("shopCode", shopCode).UniqueResult<GoodsChangeNoteRegister>();
                session.Close();
                if (gcnr == null)
                    return null;
                return gcnr;
            
        }

        /// <summary>
        /// 根据会员资料获取相应的欠款信息
        /// </summary>
        /// <param name="memberCode">会员卡编码</param>
        /// <param name="shopCode">门店编码</param>
        /// <returns></returns>
        public ArrearageInfo GetArrearageData(string memberCode, string shopCode, bool IsInit)
        {
            // IsInit picks between arrearage rows whose Kind equals the literal in the query and
            // rows with any other Kind.
            ISession session = OpenSession();
            if (IsInit)
            {
                // Rows are matched by member code and shop code, plus the Kind literal.
                IList<ArrearageInfo> list = session.CreateQuery("from XManager.Model.ArrearageInfo where MemberCode=:code and ShopCode=:shopCode and Kind='欠款消费(初始化)' ")
                        .SetAnsiString("code", memberCode).SetAnsiString("shopCode", shopCode).List<ArrearageInfo>();
                session.Close();
                if (list.Count == 0)
                    return null;
                // Null means no row matched; otherwise the first row is returned, in the order the
                // database gives.
                return list[0];
            }
            else
            {
                // The else branch uses the same filters with the Kind test negated.
                IList<ArrearageInfo> list = session.CreateQuery("from XManager.Model.ArrearageInfo where MemberCode=:code and ShopCode=:shopCode and Kind<>'欠款消费(初始化)' ")
                    .SetAnsiString("code", memberCode).SetAnsiString("shopCode", shopCode).List<ArrearageInfo>();
                session.Close();
                if (list.Count == 0)
                    return null;
                return list[0];
            }
        }

        /// <summary>
        /// 创建会员
        /// </summary>
        /// <param name="member"></param>
        /// <param name="data"></param>
        public void Save(MemberInfo member, MemberData data,ELROLINMemberCode memberCodeObject, IList<TelBook> telBookList) 
        {
            // Creates a member with three gift cards. The member's Id, read after the writer's
            // Save call, becomes the member number used by the data row, the cards and the
            // phone-book rows.
            XControl_Writer writer = new XControl_Writer();
            writer.AddInsertObject(member);
            // The member's Id is read only after this Save call; the photo path and member number
            // below are built from it.
            writer.Save();
            // PhotoPath must not be null here, since its Length is read. For example, a path
            // "photos/" with Id 15 becomes "photos/15.jpg".
            if (member.PhotoPath.Length > 0)   //有照片路径 存储会员ID+.jpg
            {
                member.PhotoPath = member.PhotoPath + member.Id.ToString() + ".jpg";
            }
            // The Id is padded to five digits, so Id 15 gives "00015", and the same value goes to
            // MemberNum and to the data row's MemberCode.
            String num = member.Id.ToString("00000");
            member.MemberNum = num;
            data.MemberCode = num;
            writer.AddInsertObject(data);
 
            // The first of three gift cards; each is inserted and the writer's Save is called
            // before its Id is used for a "zs" code.
            MemberCardInfo memberCard = NewLargessCard(member);
            writer.AddInsertObject(memberCard);
            writer.Save();
            memberCard.MemberName = member.Name;
            memberCard.MemberCode = member.MemberNum;
            memberCard.MemberCardTypeCode = "999";
            memberCard.MemberCardTypeName = "赠送卡";
            // Id 8 gives "zs00008"; z and s are copied literally.
            memberCard.Code = memberCard.Id.ToString("zs00000");

            // The variable is reused: the previous card was already handed to the writer and stays
            // queued.
            memberCard = NewLargessCard(member);
            writer.AddInsertObject(memberCard);
            writer.Save();
            // This card, type "998", keeps OnlyBuyUnitState true from NewLargessCard and turns
            // OnlyBuyGoodsState off.
            memberCard.OnlyBuyGoodsState = false;
            memberCard.MemberName = member.Name;
            memberCard.MemberCode = member.MemberNum;
            memberCard.MemberCardTypeCode = "998";
            memberCard.MemberCardTypeName = "赠送卡（只能买项目）";
            memberCard.Code = memberCard.Id.ToString("zs00000");

            memberCard = NewLargessCard(member);
            writer.AddInsertObject(memberCard);
            writer.Save();
            // This card, type "997", keeps OnlyBuyGoodsState true and turns OnlyBuyUnitState off.
            memberCard.OnlyBuyUnitState = false;
            memberCard.MemberName = member.Name;
            memberCard.MemberCode = member.MemberNum;
            memberCard.MemberCardTypeCode = "997";
            memberCard.MemberCardTypeName = "赠送卡（只能买商品）";
            memberCard.Code = memberCard.Id.ToString("zs00000");
            // The ELROLIN code row is updated with the new member number only for an ELROLIN
            // client that passed a code object.
            if (RunTimeData.Instance.IsELROLINClient&&memberCodeObject!=null)
            {
                ELROLINMemberCode yssm = memberCodeObject;
                if (yssm != null)
                {
                    yssm.顾客编号 = member.MemberNum;
                }
                writer.AddUpdateObject(yssm);
            }

            // Each phone-book entry is given the new member's Id, number and name before insert.
            if (telBookList != null && telBookList.Count > 0)
            {
                foreach (TelBook tb in telBookList)
                {
                    tb.MemberId = member.Id;
                    tb.MemberCode = member.MemberNum;
                    tb.MemberName = member.Name;
                    writer.AddInsertObject(tb);
                }
            }

            // Member, data, gift cards, the ELROLIN row and phone-book rows are committed
            // together.
            writer.SaveAndCommit();
        }

        /// <summary>
        /// 新建赠送卡
        /// </summary>
        /// <returns></returns>
        private MemberCardInfo NewLargessCard(MemberInfo member)
        {
            // Builds an unsaved gift card (Id 0) for the member's shop with a zero balance and an
            // active state. Both purchase-limit flags start true and the rebates start at 100. The
            // nullification date is SqlDateTime's largest value. AddDate and TransactCardDate are
            // the current time formatted to whole seconds and parsed back, so the fraction of a
            // second is dropped: 10:15:30.789 becomes 10:15:30.
            MemberCardInfo memberCard = new MemberCardInfo()
            {
                Id = 0,
                ShopCode = member.ShopCode,
                ShopName = member.ShopName,
                AddDate = DateTime.Parse(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")),
                CardBalance = 0,
                CardState = true,
                Code = "",
                EntityCardCode = "",
                GoodsRebate = 100,
                MemberCardTypeCode = "",
                MemberCardTypeName = "",
                MemberCode = "",
                MemberName = "",
                NullificationDate = SqlDateTime.MaxValue.Value,
                OldCardCode = "",
                OnlyBuyGoodsState = true,
                OnlyBuyUnitState = true,
                SavingNum = 0,
                SavingSum = 0,
                TransactCardDate = DateTime.Parse(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")),
                UnitRebate = 100,

                TimesCardRebate = 100
            };
            // The caller fills in the member name, member code, card type and code after saving
            // the card.
            return memberCard;
        }

    }
}
