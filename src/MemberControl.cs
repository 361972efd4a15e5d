/*
 * Looks up members and settles member-card transactions, with one cached instance for each
 * connection target, created under a lock in Instance. Read methods take one of three paths: they
 * delegate to MemberDAL, build SQL strings whose values pass through EscapeSql and load them
 * through the base helpers, or run HQL with bound ANSI string parameters on a session they open
 * and close. Write methods queue updates and inserts on a new XControl_Writer and finish with one
 * SaveAndCommit. The settlement methods call ConsumptionControl.Save first, then copy
 * consumption.ConsumptionCode onto the dependent records before committing. MemberList flattens
 * joined MemberInfo and MemberData rows into ExtentMember objects and appends them to a private
 * list.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using System.Text;
using XManager.Common;
using XManager.DAL;
using XManager.Model;

namespace XManager.Logic
{
    /// <summary>
    /// 会员Control
    /// </summary>
    public partial class MemberControl : LogicBase
    {
        /// <summary>
        /// Gives the LogicBase base class the entity type this control works with, which is
        /// MemberInfo.
        /// </summary>
        protected override Type TargetType
        {
            get
            {
                return typeof(MemberInfo);
            }
        }

        /// <summary>
        /// Each instance creates its own MemberDAL, and the three name- and shop-based lookups
        /// below pass straight through to it.
        /// </summary>
        private MemberDAL _memberDAL=new MemberDAL();
        /// <summary>
        /// A static cache that holds one MemberControl per connection target. It is created lazily
        /// and read only inside the lock in the Instance overloads.
        /// </summary>
        private static Dictionary<ConnectionTargetType, MemberControl> _memberControlList;
        /// <summary>
        /// Results of MemberList are appended here. The field starts null, so the constructor gives
        /// every new instance an empty list.
        /// </summary>
        private IList<ExtentMember> _extentMemberList = null;

        /// <summary>
        /// The constructor is private, so instances come only from the Instance overloads, which
        /// place them in the static cache.
        /// </summary>
        private MemberControl(ConnectionTargetType connectionTarget)
            : base(connectionTarget)
        {
            if (_extentMemberList == null)
            {
                _extentMemberList = new List<ExtentMember>();
            }
        }

        /// <summary>
        /// Doubles each single quote so that a value stays inside a '...' SQL literal. For example,
        /// ab'c becomes ab''c. Null stays null, and string.Format writes null as empty text, so the
        /// literal becomes ''.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Returns the cached instance for DALBase.LocalConnectionTarget and creates it on first
        /// use.
        /// </summary>
        public static MemberControl Instance()
        {
            // The null check, the insert and the lookup all run under one lock, so concurrent
            // callers get the same instance and Add never sees a duplicate key.
            lock (_lock)
            {
                if (_memberControlList == null)
                {
                    _memberControlList = new Dictionary<ConnectionTargetType, MemberControl>();
                }
                // The key is checked before Add because Dictionary.Add throws when the key already
                // exists.
                if (!_memberControlList.ContainsKey(DALBase.LocalConnectionTarget))
                {
                    _memberControlList.Add(DALBase.LocalConnectionTarget, new MemberControl(DALBase.LocalConnectionTarget));
                }
                return _memberControlList[DALBase.LocalConnectionTarget];
            }
        }

        /// <summary>
        /// Works like the parameterless overload but uses the caller's target as the key. Each
        /// distinct target therefore gets its own instance and its own MemberDAL.
        /// </summary>
        public static MemberControl Instance(ConnectionTargetType connectionTarget)
        {
            lock (_lock)
            {
                if (_memberControlList == null)
                {
                    _memberControlList = new Dictionary<ConnectionTargetType, MemberControl>();
                }
                if (!_memberControlList.ContainsKey(connectionTarget))
                {
                    _memberControlList.Add(connectionTarget, new MemberControl(connectionTarget));
                }
                return _memberControlList[connectionTarget];
            }
        }

        /// <summary>
        /// Returns the list of members with this name in the given shop, as MemberDAL supplies it.
        /// </summary>
        public IList<MemberInfo> GetByName(string name, string shopCode)
        {
            return _memberDAL.GetByName(name, shopCode);
        }

        /// <summary>
        /// Returns every member MemberDAL holds for the shop code.
        /// </summary>
        public IList<MemberInfo> GetMemberListByShopcode(string shopCode)
        {
            return _memberDAL.GetMemberListByShopcode(shopCode);
        }

        //根据用户姓名获取会员信息
        public MemberInfo GetByName(string name)
        {
            // Looks up a single member by name alone, with no shop filter.
            return _memberDAL.GetByName(name);
        }

        public MemberInfo GetByMobile(string mobile, string shopCode)
        {

            // A session is opened before the SQL helper runs, as the other raw-SQL lookups here
            // also do.
            OpenSession();
            // Both values are escaped and placed inside quotes. The table alias t1 in the SQL is
            // the alias passed to LoadObjectFromSQL.
            string sql = string.Format("select * from tbmemberinfo  t1 where t1.shopCode='{0}' and t1.mobile='{1}'", EscapeSql(shopCode), EscapeSql(mobile));
            return LoadObjectFromSQL<MemberInfo>(sql, "t1");

        }
        /// <summary>
        /// 查询会员消费信息详情（用MemberData联系）
        /// </summary>
        /// <param name="mobile"></param>
        /// <param name="MemberName"></param>
        /// <returns></returns>
        public MemberData GetByMobileAndName(string mobile, string MemberName)
        {

            OpenSession();
            // Joins member data to member info by membercode = membernum and keeps the data rows
            // whose owner matches both the mobile and the name.
            string sql = string.Format("select tbMemberData.* from tbMemberData  inner join tbmemberinfo on tbMemberData.membercode=tbmemberinfo.membernum  where  tbmemberinfo.mobile = '{0}' and tbmemberinfo.name = '{1}'", EscapeSql(mobile), EscapeSql(MemberName));
            return LoadObjectFromSQL<MemberData>(sql, "t1");

        }

        /// <summary>
        /// 从Member表中得到介绍人的信息
        /// </summary>
        /// <param name="parentmembercode"></param>
        /// <returns></returns>
        public IList<MemberInfo> GetBykedaike(string parentmembercode)
        {

            OpenSession();
            // Returns the members whose parentmembercode equals the given code, which are the
            // members linked to that code as their parent.
            string sql = string.Format("select * from tbmemberinfo where parentmembercode='{0}'", EscapeSql(parentmembercode));
            return LoadListFroSQL<MemberInfo>(sql, "t1");

        }
        /// <summary>
        /// 查询该店的会员介绍人总数
        /// </summary>
        /// <param name="shopcode"></param>
        /// <returns></returns>
        public object GetByCount(string shopcode)
        {
            OpenSession();
            // Counts the distinct non-empty parentmembercode values in one shop. The result comes
            // back as the untyped object from ExecuteSQLForSingle, so the caller must convert it.
            string sql = string.Format("select count(distinct  parentmembercode) from tbmemberinfo where parentmembercode!='' and shopcode='"+EscapeSql(shopcode)+"'");
            return ExecuteSQLForSingle(sql);
        }

        /// <summary>
        /// 储值卡转卡
        /// </summary>
        /// <param name="memberDate"></param>
        /// <param name="newMemberCardList"></param>
        /// <param name="log"></param>
        /// <returns></returns>
        public string ChangeCard(MemberData memberDate, IList newMemberCardList,
        IList timesCardList, IList timesCardItemList, CardModifiedLog log, IList<ChangeCardLog> changecardloglist,
        IList renMemberCardList, IList renTimesCardList, IList renTimesCardItemList, IList renarreagelist,
        IList renchangecardList, IList renChangeMemberCardLeveList, IList renConsumptionInformationList,
        IList renLargessInfoList, IList renMemberTimesCardServiceMatterList, IList renRefundmentList)
        {
            // Every change in a card transfer is queued on this single writer, and nothing is
            // written until SaveAndCommit at the end.
            XControl_Writer writer = new XControl_Writer();
            //更新会员信息
            writer.AddUpdateObject(memberDate);
            //更新会员卡
            writer.AddUpdateObject(newMemberCardList);
            //添加转卡log
            foreach (ChangeCardLog changecardlog in changecardloglist)
            {
                // For each transfer log, this finds the new card whose type code equals the log's
                // old type code and stores that card's Code on the log. For example, if the log's
                // old type is A and the new cards have types A and B, the log gets the code of the
                // type A card. When several cards match, the last one wins. When none match,
                // MemberCardCode is left as passed in.
                foreach (MemberCardInfo memcard in newMemberCardList)
                {
                    if (changecardlog.OldMemberCardTypeCode == memcard.MemberCardTypeCode)
                    {
                        changecardlog.MemberCardCode = memcard.Code;
                    }
                }
            }
            // The transfer logs are inserted only after the loop above has filled in their card
            // codes.
            writer.AddInsertObject(changecardloglist);
            //添加转入卡信息
            writer.AddInsertObject(renMemberCardList);
            // The cards and times-card rows carried into the new card are inserted, while the
            // related histories below are updated in place.
            writer.AddInsertObject(renTimesCardList);
            writer.AddInsertObject(renTimesCardItemList);

            //添加转入卡欠款信息
            writer.AddUpdateObject(renarreagelist);

            //添加转入卡转卡历史
            writer.AddUpdateObject(renchangecardList);

            // The card-level history, consumption, largess, service item and refund lists for the
            // carried-over card are queued as updates, like the arrears and transfer history
            // above.
            writer.AddUpdateObject(renChangeMemberCardLeveList);
            writer.AddUpdateObject(renConsumptionInformationList);
            writer.AddUpdateObject(renLargessInfoList);
            writer.AddUpdateObject(renMemberTimesCardServiceMatterList);
            writer.AddUpdateObject(renRefundmentList);

            // The member's own times cards and their items are updated after all the carried-over
            // records have been queued.
            writer.AddUpdateObject(timesCardList);
            writer.AddUpdateObject(timesCardItemList);
            //插入会员卡转卡log
            log.SID = Guid.Empty;
            // The modification log is the last insert and is queued after its SID is set to
            // Guid.Empty.
            writer.AddInsertObject(log);
            writer.SaveAndCommit();
            // Builds the return code from the literal bk, today's date as yyyyMMdd and log.Id
            // padded to three digits, read after the commit. For example, Id 7 gives bk, then the
            // date, then 007. An Id of 1000 or more keeps all its digits.
            return ("bk" + DateTime.Now.ToString("yyyyMMdd") + log.Id.ToString("000"));
        }
        /// <summary>
        /// 会员卡储值消费结算
        /// </summary>
        /// <param name="consumption"></param>
        /// <param name="payDailylist"></param>
        /// <returns></returns>
        public bool CardBalanceChange(MemberCardInfo memberCard, IList<CardModifiedLog> loglist, MemberData memberData,
            ConsumptionInformation consumption, IList<ConsumptionForPayMatter> payDailylist, LargessInfo largessInfo,
            IList<ConsumptionRoyalty> royaltyList, IList<TotalRoyalty> totalRoyaltyList,
             SubscriptionInfo subscript,ArrearageInfo arrearage,XManager.Model.MemberIntegralDetailInfo memberIntegralDetailInfo,
             OperationSuspend suspendObject)
        {
            // One writer collects the member, card, log, consumption, subscription, arrears,
            // suspended-order, largess, royalty and points changes, so that the final
            // SaveAndCommit writes them in one call.
            XControl_Writer writer = new XControl_Writer();

            //修改会员信息
            writer.AddUpdateObject(memberData);
            //修改会员卡金额信息
            writer.AddUpdateObject(memberCard);
            //添加金额变动log
            writer.AddInsertObject(loglist);

            // ConsumptionControl is built on the same writer. Add queues the consumption, and
            // AddRange adds the payment and royalty lists.
            ConsumptionControl cc= new ConsumptionControl(writer);
            //消费信息结算
            cc.Add(consumption)
                //结算细节   
                .AddRange(payDailylist)
                //提成
                .AddRange(royaltyList);
            // Save runs before consumption.ConsumptionCode is read on the next lines, and that
            // code is then copied onto the dependent records.
            cc.Save();

            //消费单号
            string consumptionticket = consumption.ConsumptionCode;


            //预约结算
            if (subscript != null)
            {
                // The subscription takes the consumption code as its ticket. A null subscription
                // is skipped.
                subscript.Ticket = consumptionticket;
                writer.AddInsertObject(subscript);
            }

            //欠账信息
            if (arrearage != null)
            {
                // Arrears are tied to the same consumption code, and none are recorded when the
                // argument is null.
                arrearage.Ticket = consumptionticket;
                writer.AddInsertObject(arrearage);
            }



            //套打单删除
            if (suspendObject != null)
            {
                // The suspended-order record is queued as an update, not an insert, and only when
                // one is passed.
                writer.AddUpdateObject(suspendObject);
            }
          
            //赠送信息
            if (largessInfo != null)
            {
                // The largess record gets its own ticket from LargessControl, and LinkTicket
                // points it back to the consumption.
                string ticketcode = (new LargessControl()).GetLargessTicket();
                largessInfo.Ticket = ticketcode;
                largessInfo.LinkTicket = consumption.ConsumptionCode;
                writer.AddInsertObject(largessInfo);
            }
            
            //更新提成
            writer.AddInsertOrUpdateObject(totalRoyaltyList);

            //会员积分信息
            if (memberIntegralDetailInfo != null)
            {
                // The points detail row is stamped with the consumption code so it can be traced
                // to this sale.
                memberIntegralDetailInfo.Ticket = consumptionticket;
                writer.AddInsertObject(memberIntegralDetailInfo);
            }
            // The caller receives the result of SaveAndCommit as this method's result.
            return writer.SaveAndCommit();

        }
        /// <summary>
        /// 会员储值卡消费结算【优惠券版】
        /// </summary>
        /// <param name="memberCard"></param>
        /// <param name="loglist"></param>
        /// <param name="memberData"></param>
        /// <param name="consumption"></param>
        /// <param name="payDailylist"></param>
        /// <param name="largessInfo"></param>
        /// <param name="royaltyList"></param>
        /// <param name="totalRoyaltyList"></param>
        /// <param name="subscript"></param>
        /// <param name="arrearage"></param>
        /// <param name="memberIntegralDetailInfo"></param>
        /// <param name="couponInfo"></param>
        /// <param name="couponLogInfo"></param>
        /// <param name="suspendObject"></param>
        /// <returns></returns>
        public bool NewCardBalanceChange(MemberCardInfo memberCard, IList<CardModifiedLog> loglist, MemberData memberData,
         ConsumptionInformation consumption, IList<ConsumptionForPayMatter> payDailylist, LargessInfo largessInfo,
         IList<ConsumptionRoyalty> royaltyList, IList<TotalRoyalty> totalRoyaltyList,
          SubscriptionInfo subscript, ArrearageInfo arrearage, XManager.Model.MemberIntegralDetailInfo memberIntegralDetailInfo,
          CouponInfo couponInfo, CouponLogInfo couponLogInfo, OperationSuspend suspendObject)
        {
            // Follows CardBalanceChange, and adds the WeChat payment link and the coupon update
            // and coupon log. Here the suspended-order update is queued after the points detail.
            XControl_Writer writer = new XControl_Writer();

            //修改会员信息
            writer.AddUpdateObject(memberData);
            //修改会员卡金额信息
            writer.AddUpdateObject(memberCard);
            //添加金额变动log
            writer.AddInsertObject(loglist);

            // The consumption, payment items and royalties go through ConsumptionControl on the
            // shared writer before the consumption code is read.
            ConsumptionControl cc = new ConsumptionControl(writer);
            //消费信息结算
            cc.Add(consumption)
                //结算细节   
                .AddRange(payDailylist)
                //提成
                .AddRange(royaltyList);
            cc.Save();

            //消费单号
            string consumptionticket = consumption.ConsumptionCode;
          
            //预约结算
            if (subscript != null)
            {
                // The subscription ticket is set from the consumption code, and a null
                // subscription is ignored.
                subscript.Ticket = consumptionticket;
                writer.AddInsertObject(subscript);
            }

            //扣费 如果是微信消费则需要更新最后消费 --code start
            if ((payDailylist != null) && (payDailylist.Count > 0))
            {
                // Only the first payment item is checked for a WeChat ticket. An empty
                // WeiXinTicketCode means there is no WeChat record to load.
                WeiXinPay weiXinPayModel2 = null;
                if (payDailylist[0].WeiXinTicketCode != "")
                {
                    WeiXinPayControl weiXincontrol = new WeiXinPayControl();
                    // Loads the stored WeChat payment by its ticket code. When nothing is found,
                    // the model stays null and no update is queued.
                    weiXinPayModel2 = weiXincontrol.Load(payDailylist[0].WeiXinTicketCode);
                }
                if (weiXinPayModel2 != null)
                {
                    // Writes the consumption code onto the WeChat payment, so that payment points
                    // to this sale after the commit.
                    weiXinPayModel2.ConsumptionCode = consumptionticket;
                    writer.AddUpdateObject(weiXinPayModel2);
                }
            }
            // --code end
            
          
            //欠账信息
            if (arrearage != null)
            {
                // Arrears are stamped with the consumption code and inserted only when supplied.
                arrearage.Ticket = consumptionticket;
                writer.AddInsertObject(arrearage);
            }

            //赠送信息
            if (largessInfo != null)
            {
                // A separate largess ticket is generated, and LinkTicket ties the largess back to
                // this consumption.
                string ticketcode = (new LargessControl()).GetLargessTicket();
                largessInfo.Ticket = ticketcode;
                largessInfo.LinkTicket = consumption.ConsumptionCode;
                writer.AddInsertObject(largessInfo);
            }

            //更新提成
            writer.AddInsertOrUpdateObject(totalRoyaltyList);

            //会员积分信息
            if (memberIntegralDetailInfo != null)
            {
                // The points detail carries the consumption code as its ticket.
                memberIntegralDetailInfo.Ticket = consumptionticket;
                writer.AddInsertObject(memberIntegralDetailInfo);
            }

            //套打单删除
            if (suspendObject != null)
            {
                // The suspended-order record is updated when one is passed.
                writer.AddUpdateObject(suspendObject);
            }

            //优惠卷信息修改
            if (couponInfo.CouponName != null)
            {
                // couponInfo must not be null because its CouponName is read directly. A null
                // CouponName means no coupon was used, and otherwise the coupon records the
                // consumption code in CousumpTicket.
                couponInfo.CousumpTicket = consumptionticket;
                writer.AddUpdateObject(couponInfo);
            }

            //优惠券日志存储
            if (couponLogInfo.OperatorContent != null)
            {
                // couponLogInfo must also be a non-null object. A log row is inserted only when
                // OperatorContent has been set.
                writer.AddInsertObject(couponLogInfo);
            }
            // Returns the result of the single SaveAndCommit for all the queued changes.
            return writer.SaveAndCommit();

        }

        /// <summary>
        /// POS机储值卡消费结算【优惠券版】
        /// </summary>
        /// <param name="memberCard"></param>
        /// <param name="loglist"></param>
        /// <param name="memberData"></param>
        /// <param name="consumption"></param>
        /// <param name="payDailylist"></param>
        /// <param name="largessInfo"></param>
        /// <param name="royaltyList"></param>
        /// <param name="totalRoyaltyList"></param>
        /// <param name="subscript"></param>
        /// <param name="arrearage"></param>
        /// <param name="memberIntegralDetailInfo"></param>
        /// <param name="couponInfo"></param>
        /// <param name="couponLogInfo"></param>
        /// <param name="suspendObject"></param>
        /// <param name="pte"></param>
        /// <returns></returns>
        public bool POSCardBalanceChange(MemberCardInfo memberCard, IList<CardModifiedLog> loglist, MemberData memberData,
         ConsumptionInformation consumption, IList<ConsumptionForPayMatter> payDailylist, LargessInfo largessInfo,
         IList<ConsumptionRoyalty> royaltyList, IList<TotalRoyalty> totalRoyaltyList,
          SubscriptionInfo subscript, ArrearageInfo arrearage, XManager.Model.MemberIntegralDetailInfo memberIntegralDetailInfo,
          CouponInfo couponInfo, CouponLogInfo couponLogInfo, OperationSuspend suspendObject,XManager.Model.ServiceModel.POSTicketEntity pte)
        {
            // Repeats NewCardBalanceChange step for step, then records the POS bank-card ticket
            // when one is present.
            XControl_Writer writer = new XControl_Writer();

            //修改会员信息
            writer.AddUpdateObject(memberData);
            //修改会员卡金额信息
            writer.AddUpdateObject(memberCard);
            //添加金额变动log
            writer.AddInsertObject(loglist);

            // The consumption and its payment and royalty lists are queued through
            // ConsumptionControl on this writer.
            ConsumptionControl cc = new ConsumptionControl(writer);
            //消费信息结算
            cc.Add(consumption)
                //结算细节   
                .AddRange(payDailylist)
                //提成
                .AddRange(royaltyList);
            cc.Save();

            //消费单号
            string consumptionticket = consumption.ConsumptionCode;

            //预约结算
            if (subscript != null)
            {
                // The subscription is linked to the consumption code and inserted.
                subscript.Ticket = consumptionticket;
                writer.AddInsertObject(subscript);
            }

            //微信扣费更新关联单号 --code start
            if ((payDailylist != null) && (payDailylist.Count > 0))
            {
                WeiXinPay weiXinPayModel2 = null;
                // As in NewCardBalanceChange, only the first payment item's WeChat ticket is
                // looked at, and an empty code skips the lookup.
                if (payDailylist[0].WeiXinTicketCode != "")
                {
                    WeiXinPayControl weiXincontrol = new WeiXinPayControl();
                    weiXinPayModel2 = weiXincontrol.Load(payDailylist[0].WeiXinTicketCode);
                }
                if (weiXinPayModel2 != null)
                {
                    // The loaded WeChat payment gets the consumption code and is queued for
                    // update.
                    weiXinPayModel2.ConsumptionCode = consumptionticket;
                    writer.AddUpdateObject(weiXinPayModel2);
                }
            }
            // --code end

            //欠账信息
            if (arrearage != null)
            {
                // Arrears are inserted with the consumption code as their ticket.
                arrearage.Ticket = consumptionticket;
                writer.AddInsertObject(arrearage);
            }

            //赠送信息
            if (largessInfo != null)
            {
                // The largess gets a fresh ticket and links back through the consumption code.
                string ticketcode = (new LargessControl()).GetLargessTicket();
                largessInfo.Ticket = ticketcode;
                largessInfo.LinkTicket = consumption.ConsumptionCode;
                writer.AddInsertObject(largessInfo);
            }

            //更新提成
            writer.AddInsertOrUpdateObject(totalRoyaltyList);

            //会员积分信息
            if (memberIntegralDetailInfo != null)
            {
                // The points detail is stamped with the consumption code.
                memberIntegralDetailInfo.Ticket = consumptionticket;
                writer.AddInsertObject(memberIntegralDetailInfo);
            }

            //套打单删除
            if (suspendObject != null)
            {
                // The suspended-order record is queued as an update.
                writer.AddUpdateObject(suspendObject);
            }

            //优惠卷信息修改
            if (couponInfo.CouponName != null)
            {
                // The coupon is updated only when CouponName is set, and couponInfo itself must be
                // non-null.
                couponInfo.CousumpTicket = consumptionticket;
                writer.AddUpdateObject(couponInfo);
            }

            //优惠券日志存储
            if (couponLogInfo.OperatorContent != null)
            {
                // The coupon log is inserted only when OperatorContent is set.
                writer.AddInsertObject(couponLogInfo);
            }

            //POS机刷卡结算信息
            if (pte != null && pte.bankCardPayTicket != "")
            {
                //添加一条POSRelationTicket记录 ,这样方便      查询信用卡结算刷卡信息记录
                POSRelationTicket posRelationTicket = new POSRelationTicket();
                // The relation row is created only when pte is non-null and its bankCardPayTicket
                // is not the empty string. It links that bank-card ticket to the consumption code.
                posRelationTicket.AddDate = System.DateTime.Now;
                posRelationTicket.BankCardPayTicket = pte.bankCardPayTicket;
                posRelationTicket.CheckCode = "";
                posRelationTicket.TicketCode = consumption.ConsumptionCode;//关联Consumptionticket的单号
                // Shop code and name come from the local shop in RunTimeData and are written both
                // as the owner and as the last modifier.
                posRelationTicket.ShopCode = XManager.RunTimeData.Instance.LocalShop.ShopCode;
                posRelationTicket.ShopName = XManager.RunTimeData.Instance.LocalShop.ShopName;
                // A new SID and the current tick count are assigned before the row is queued for
                // insert.
                posRelationTicket.SID = System.Guid.NewGuid();
                posRelationTicket.LastModifiedTicks = System.DateTime.Now.Ticks;
                posRelationTicket.LastModifiedShopCode = XManager.RunTimeData.Instance.LocalShop.ShopCode;
                posRelationTicket.LastModifiedShopName = XManager.RunTimeData.Instance.LocalShop.ShopName;
                writer.AddInsertObject(posRelationTicket);
            }
            // Returns the result of the single commit.
            return writer.SaveAndCommit();

        }
        /// <summary>
        /// 储值卡退款
        /// </summary>
        /// <param name="memberData"></param>
        /// <param name="memberCard"></param>
        /// <param name="refundment"></param>
        /// <param name="log"></param>
        /// <returns></returns>
        public bool Refundment(MemberData memberData, MemberCardInfo memberCard, Refundment refundment, CardModifiedLog log)
        {
            // Updates the member and the card, and inserts the refund and its log, all on one
            // writer.
            XControl_Writer writer = new XControl_Writer();
            //更新会员信息
            writer.AddUpdateObject(memberData);
            //更新会员卡
            writer.AddUpdateObject(memberCard);
            //插入退款记录
            writer.AddInsertObject(refundment);
            //插入退款log
            writer.AddInsertObject(log);

            // The member, card, refund and log changes are committed together. This method returns
            // what the commit reports.
            return writer.SaveAndCommit();
        }

        /// <summary>
        /// 退款单号
        /// </summary>
        /// <returns></returns>
        public string GetRefundmentTicketCode()
        {
            //获取当天退款单数量

            string sql = string.Format
                ("select count(*) from tbRefundment where TicketCode like '{0}'", string.Format("tk{0}%",
                DateTime.Today.ToString("yyyyMMdd")));
            // The value 1 is replaced on the next line by the count of today's refunds plus one.
            int ticketno = 1;

            // Counts refunds whose TicketCode starts with tk and today's yyyyMMdd, then adds one.
            // For example, four such refunds give 5.
            ticketno = Convert.ToInt32(ExecuteSQLForSingle(sql)) + 1;


            // Formats tk, the date and the sequence padded to three digits, so 5 becomes 005. A
            // sequence of 1000 or more keeps all its digits.
            return string.Format("tk{0}{1}", DateTime.Today.ToString("yyyyMMdd"), ticketno.ToString("000"));
        }

        /// <summary>
        /// 计次消费退卡 and  修改次数
        /// </summary>
        /// <returns></returns>
        public bool RestitutionCard(MemberData memberData, MemberTimesCard timesCard, IList<MemberTimesCardItem> list,
            CardModifiedLog log, Refundment refundmen,TimesCardChangeInfo timeCardChange)
        {
            // Queues the member, the times card, its item counts, the change record, the log and
            // the refund on one writer.
            XControl_Writer writer = new XControl_Writer();
            //更新会员信息
            writer.AddUpdateObject(memberData);
            //更新计次卡状态
            writer.AddUpdateObject(timesCard);
            //更新计次卡一级项目次数
            writer.AddUpdateObject(list);
            //计次退卡记录表
            writer.AddInsertObject(timeCardChange);
            //插入计次退卡log
            writer.AddInsertObject(log);
            //插入站点退款
            writer.AddInsertObject(refundmen);


            // The member, times card, item counts, change record, log and refund go in one commit.
            // The commit result is returned.
            return writer.SaveAndCommit();
        }

        /// <summary>
        /// 调卡
        /// </summary>
        /// <param name="memberCard"></param>
        /// <param name="log"></param>
        /// <param name="cmclog"></param>
        /// <returns></returns>
        /// 
        public string ChangeCardLevel(MemberCardInfo memberCard, CardModifiedLog log,ChangeMemberCardLevelLog cmclog)
        {
            ///更新调卡信息
            XControl_Writer writer = new XControl_Writer();
            // The card is updated, and the modification log and the level-change log are both
            // inserted.
            writer.AddUpdateObject(memberCard);
            writer.AddInsertObject(log);
            writer.AddInsertObject(cmclog);
            // The result of SaveAndCommit is not used here. The method returns a code built from
            // the log.
            writer.SaveAndCommit();
            // Builds the code from tj, today's date and log.Id padded to three digits, read after
            // the commit. For example, Id 12 gives tj, then the date, then 012.
            return ("tj" + DateTime.Now.ToString("yyyyMMdd") + log.Id.ToString("000"));
        }
        /// <summary>
        /// Finds member data by entity card code and name, and returns the first match or null.
        /// </summary>
        public MemberData LoadMemberDataByEntityCodeAndName(string entityCode, string MemberName)
        {
            NHibernate.ISession session = this.OpenSession();
           
            // The HQL takes both values as named parameters bound with SetAnsiString, so they are
            // not spliced into the query text.
            IList<MemberData> results= session.CreateQuery("from XManager.Model.MemberData where EntityCardCode=:entityCode and Name=:MemberName").SetAnsiString("entityCode",
                entityCode).SetAnsiString("MemberName",MemberName ).List<MemberData>();
            // The session is closed before returning, so the entity handed back is no longer
            // attached to a session.
            session.Close();
            // An empty result gives null. When there are several matches, the first one returned
            // by the query is used.
            if (results.Count <= 0)
            {
                return null;
            }
            return results[0];
        }
        /// <summary>
        /// 会员录入时候的查询
        /// </summary>
        /// <returns></returns>
        public int GetMemberCardInfo()
        {
            // Reads the highest id in tbMemberInfo to suggest the next number.
            string sql = "select max(id) from tbMemberInfo ";
            NHibernate.ISQLQuery query = this.OpenSession().CreateSQLQuery(sql);
            // MAX over an empty table yields NULL, so an empty table gives 1.
            if (query.List()[0] == null)
            {
                return 1;
            }
            // Otherwise the result is the maximum plus one. For example, a maximum id of 41 gives
            // 42.
            return (int.Parse((query.List()[0]).ToString())+1);
        }
        /// <summary>
        /// 会员卡登录的时候查询用
        /// </summary>
        /// <returns></returns>

        public MemberData LoadMemberData(string entityCode)
        {
            // Matches on entity card code in every shop and returns the first match or null.
            NHibernate.ISession session = this.OpenSession();
            IList<MemberData> results = session.CreateQuery("from XManager.Model.MemberData where EntityCardCode=:entityCode").SetAnsiString("entityCode",
                entityCode).List<MemberData>();
            session.Close();
            if (results.Count <= 0)
            {
                return null;
            }
            return results[0];
        }
        /// <summary>
        /// 根据手机号或者会员卡号查询会员信息
        /// </summary>
        /// <param name="entityCode"></param>
        /// <returns></returns>
        public IList<MemberData> LoadMemberDataByMobileOrEntity(string entityCode)
        {
            NHibernate.ISession session = this.OpenSession();
            // The same input is compared with both the member's mobile and the data row's entity
            // card code, so either one finds the member. The subquery is aliased t1 to match the
            // alias given to LoadListFroSQL.
            string SQLString = string.Format("select t1.* from (select md.* from tbmemberdata md inner join tbmemberinfo mi on md.membercode=mi.membernum where  mi.mobile='{0}' or md.entitycardcode='{0}') t1",
                 EscapeSql(entityCode));
            // Every match is returned, which can include rows from different shops.
            IList<MemberData> memberInfo = this.LoadListFroSQL<MemberData>(SQLString, "t1");
            session.Close();
            return memberInfo;
        }
        /// <summary>
        /// 根据手机号或者会员卡号和shopCode查询会员信息列表
        /// </summary>
        /// <param name="entityCode"></param>
        /// <returns></returns>
        public IList<MemberData> LoadMemberDataByMobileOrEntityAndShopCode(string entityCode,string shopCode)
        {
            NHibernate.ISession session = this.OpenSession();
            // This narrows the mobile-or-card search: the card code must be non-empty, the info
            // and data rows must be in the same shop, the member must have deletestate 0, and the
            // data must be in the given shop.
            string SQLString = string.Format("select t1.*  from (select md.* from tbmemberdata md inner join tbmemberinfo mi on md.membercode=mi.membernum where md.entitycardcode!='' and  (mi.mobile='{0}' or md.entitycardcode='{0}')   and mi.shopcode=md.shopcode  and mi.deletestate=0 and md.shopcode='{1}' ) t1",
                 EscapeSql(entityCode),EscapeSql(shopCode));
            IList<MemberData> memberInfo = this.LoadListFroSQL<MemberData>(SQLString, "t1");
            session.Close();
            return memberInfo;
        }
        /// <summary>
        /// 根据手机号或者会员卡及门店编码查询会员信息
        /// </summary>
        /// <param name="entityCode"></param>
        /// <param name="shopCode"></param>
        /// <returns></returns>
        public IList<MemberInfo> LoadMemberInfoByMobileOrEntityAndShopCode(string entityCode, string shopCode)
        {
            NHibernate.ISession session = this.OpenSession();
            // Uses the same filter as LoadMemberDataByMobileOrEntityAndShopCode but selects the
            // MemberInfo columns, so it returns member info rows.
            string SQLString = string.Format("select t1.* from (select mi.* from tbmemberdata md inner join tbmemberinfo mi on md.membercode=mi.membernum where md.entitycardcode!='' and  (mi.mobile='{0}' or md.entitycardcode='{0}')   and mi.shopcode=md.shopcode  and mi.deletestate=0 and md.shopcode='{1}') t1 ",
                 EscapeSql(entityCode), EscapeSql(shopCode));
            IList<MemberInfo> memberInfo = this.LoadListFroSQL<MemberInfo>(SQLString, "t1");
            session.Close();
            return memberInfo;
        }

        /// <summary>
        /// 确定查询该会员为总店的会员（已解决）
        /// </summary>
        /// <param name="memberCode"></param>
        /// <returns></returns>
        public MemberData NewLoadMemberData(string memberCode, string shopCode)
        {
            // Matches member code and shop code together and returns the first match or null.
            NHibernate.ISession session = this.OpenSession();
            IList<MemberData> results = session.CreateQuery("from XManager.Model.MemberData where MemberCode=:memberCode and ShopCode=:shopCode").SetAnsiString("memberCode",
                memberCode).SetAnsiString("shopCode", shopCode).List<MemberData>();
            session.Close();

            if (results.Count <= 0)
            {
                return null;
            }
            return results[0];
        }
        public MemberData NewLoadMemberData(string memberCode)
        {
            NHibernate.ISession session = this.OpenSession();
            // Without a shop filter this can match data rows from several shops, and it returns
            // whichever comes first.
            IList<MemberData> results = session.CreateQuery("from XManager.Model.MemberData where MemberCode=:memberCode ").SetAnsiString("memberCode",
                memberCode).List<MemberData>();
            session.Close();

            if (results.Count <= 0)
            {
                return null;
            }
            return results[0];
        }
        /// <summary>
        /// 根据编号查询
        /// </summary>
        /// <param name="memberCode"></param>
        /// <returns></returns>
        public MemberInfo LoadMemberInfo(string memberCode)
        {
            NHibernate.ISession session = this.OpenSession();
            // Looks up member info by MemberNum in every shop and returns the first row or null.
            IList<MemberInfo> results = session.CreateQuery("from XManager.Model.MemberInfo where MemberNum=:memberCode ").SetAnsiString("memberCode",
                memberCode).List<MemberInfo>();
            session.Close();

            if (results.Count <= 0)
            {
                return null;
            }
            return results[0];
        }
        /// <summary>
        /// 带门店的查询会员信息（已解决），一个会员可能有很多门店，所以只能加门店
        /// </summary>
        /// <param name="memberCode"></param>
        /// <returns></returns>
        public MemberInfo LoadMemberInfo(string memberCode,string shopCode)
        {
            NHibernate.ISession session = this.OpenSession();
            // Adds the shop to the match, because the same MemberNum can appear in several shops.
            IList<MemberInfo> results = session.CreateQuery("from XManager.Model.MemberInfo where MemberNum=:memberCode and shopCode=:shopCode ").SetAnsiString("memberCode",
                memberCode).SetAnsiString("shopCode",shopCode).List<MemberInfo>();
            session.Close();

            if (results.Count <= 0)
            {
                return null;
            }
            return results[0];
        }
        /// <summary>
        /// 从MemberData中查询会员记录
        /// </summary>
        /// <param name="entityCode"></param>
        /// <returns></returns>
        public MemberData LoadMemberData(string entityCode,string shopCode)
        {
            NHibernate.ISession session = this.OpenSession();
            // Matches the entity card code within one shop and returns the first match or null.
            IList<MemberData> results = session.CreateQuery("from XManager.Model.MemberData where EntityCardCode=:entityCode and ShopCode=:shopCode").SetAnsiString("entityCode",
                entityCode).SetAnsiString("shopCode", shopCode).List<MemberData>();
            session.Close();
            if (results.Count <= 0)
            {
                return null;
            }
            return results[0];
        }

        public IList<MemberData> LoadMemberDataList(string shopCode)
        {
            NHibernate.ISession session = this.OpenSession();
            // Returns all member data rows for the shop. The list may be empty but is not null.
            IList<MemberData> results = session.CreateQuery("from XManager.Model.MemberData  where ShopCode=:shopCode").SetAnsiString("shopCode",
                shopCode).List<MemberData>();
            session.Close();
            return results;
        }

        /// <summary>
        /// 查询在线是否存在该实体会员卡
        /// </summary>
        /// <param name="EntityCardCode"></param>
        /// <param name="ShopCode"></param>
        /// <returns></returns>
        public bool CheckEntityCardForOnline(string EntityCardCode, string ShopCode)
        {
            // Returns true only when no member data outside the given shop uses this entity card
            // code. Rows in the given shop are not counted.
            bool IsExist = false;
            NHibernate.ISession session = this.OpenSession();
            IList<MemberData> results = session.CreateQuery("from XManager.Model.MemberData where EntityCardCode=:entityCode and ShopCode <> :shopCode").SetAnsiString("entityCode",
                EntityCardCode).SetAnsiString("shopCode", ShopCode).List<MemberData>();
            session.Close();
            // For example, if the card code is used only in the same shop, the count is 0 and the
            // method returns true. If the code is used in any other shop, it returns false.
            if (results.Count == 0)
            {
                IsExist = true;
            }
            else
            {
                IsExist = false;
            }
            return IsExist;
        }

        public IList<MemberInfo> LoadValidList(string shopCode)
        {
            NHibernate.ISession session = this.OpenSession();
            // Returns the members of the shop whose DeleteState is 0.
            IList<MemberInfo> results = session.CreateQuery("from XManager.Model.MemberInfo where DeleteState=0 and ShopCode=:shopCode").SetAnsiString("shopCode",
                shopCode).List<MemberInfo>();
            session.Close();
            return results;
        }

        public IList<TelBook> LoadAllTelBook()
        {
            // Loads every row of dbo.tbTelBook, mapping the columns through the table name used as
            // the alias.
            string sql = @"select * from dbo.tbTelBook";
            return LoadListFroSQL<TelBook>(sql, "tbTelBook");
        }

        /// <summary>
        /// 通知该门店会员信息是否有更新
        /// </summary>
        /// <param name="Id1"></param>
        /// <param name="Id2"></param>
        /// <returns></returns>
        public bool isRefresh(long Id1,long Id2)
        {
            string sql = "";
            // Counts rows whose id is greater than both values, which means greater than the
            // larger one. For example, Id1 = 10 and Id2 = 15 count the rows with id above 15. The
            // values are numbers, so they are added without quotes.
            sql = " select count(*) from tbMemberInfo where id > "+Id1+" and id > "+Id2 + "";
            if (Convert.ToInt32(ExecuteSQLForSingle(sql)) > 0)
            {
                return true;
            }
            return false;
        }


        /// <summary>
        ///会员联系方式查询
        /// </summary>
        /// <param name="member"></param>
        public void MemberList(MemberInfo member)
        {
            // This method returns nothing. Its results are appended to _extentMemberList and build
            // up across calls on the same instance.
            NHibernate.ISession session = this.OpenSession();
            StringBuilder sb = new StringBuilder();
            // Selecting two entities makes each HQL result row an object array, with MemberInfo at
            // index 0 and MemberData at index 1.
            sb.Append(" from XManager.Model.MemberInfo as info,XManager.Model.MemberData as data");
            // Pairs info and data by member number and by the same shop, keeps only undeleted
            // members, and limits the results to the given member.
            sb.Append(" where info.MemberNum=data.MemberCode and DeleteState=0 and info.ShopCode=data.ShopCode and info.MemberNum=:memberNum");
            IList list = session.CreateQuery(sb.ToString()).SetAnsiString("memberNum", member.MemberNum).List();
            session.Close();
            if (list != null)
            {
                // Each row becomes one ExtentMember, so a member with data in several shops
                // produces several entries.
                foreach (object[] o in list)
                {
                    ExtentMember extentMember = new ExtentMember();
                    MemberInfo memberInfo = o[0] as MemberInfo;
                    MemberData memberData = o[1] as MemberData;
                    extentMember.AddDate = memberInfo.AddDate;
                    extentMember.Address = memberInfo.Address;
                    extentMember.CheckCode = memberInfo.CheckCode;
                    extentMember.Birthday = memberInfo.Birthday;
                    extentMember.DeleteState = memberInfo.DeleteState;
                    // The entity card code is the only field taken from MemberData. Everything
                    // else comes from MemberInfo.
                    extentMember.EntityCardCode = memberData.EntityCardCode;
                    extentMember.Id = memberInfo.Id;
                    extentMember.LastModifiedShopCode = memberInfo.LastModifiedShopCode;
                    extentMember.LastModifiedShopName = memberInfo.LastModifiedShopName;
                    extentMember.LastModifiedTicks = memberInfo.LastModifiedTicks;
                    extentMember.LastServerEmployeeName = memberInfo.LastServerEmployeeName;
                    extentMember.LastServiceEmployeeCode = memberInfo.LastServiceEmployeeCode;
                    extentMember.LastServiceEmployeeName = memberInfo.LastServiceEmployeeName;
                    extentMember.Lunar = memberInfo.Lunar;
                    extentMember.MemberNum = memberInfo.MemberNum;
                    extentMember.Memo = memberInfo.Memo;
                    extentMember.Mobile = memberInfo.Mobile;
                    extentMember.Name = memberInfo.Name;
                    extentMember.Nickname = memberInfo.Nickname;
                    extentMember.Phone = memberInfo.Phone;
                    extentMember.Photo = memberInfo.Photo;
                    extentMember.PhotoPath = memberInfo.PhotoPath;
                    extentMember.Sex = memberInfo.Sex;
                    extentMember.ShopCode = memberInfo.ShopCode;
                    extentMember.ShopName = memberInfo.ShopName;
                    extentMember.SID = memberInfo.SID;
                    extentMember.Solar = memberInfo.Solar;
                    extentMember.ServiceEmployeeCode = memberInfo.ServiceEmployeeCode;
                    extentMember.ServiceEmployeeName = memberInfo.ServiceEmployeeName;
                    extentMember.Unit1 = memberInfo.Unit1;
                    extentMember.Unit10 = memberInfo.Unit10;
                    extentMember.Unit2 = memberInfo.Unit2;
                    extentMember.Unit3 = memberInfo.Unit3;
                    extentMember.Unit4 = memberInfo.Unit4;
                    extentMember.Unit5 = memberInfo.Unit5;
                    extentMember.Unit6 = memberInfo.Unit6;
                    extentMember.Unit7 = memberInfo.Unit7;
                    extentMember.Unit8 = memberInfo.Unit8;
                    extentMember.Unit9 = memberInfo.Unit9;
                    extentMember.Zjm = memberInfo.Zjm;
                    // Each filled ExtentMember is appended to the instance's list.
                    _extentMemberList.Add(extentMember);
                   
                }
                
            }

        }


    }
}
