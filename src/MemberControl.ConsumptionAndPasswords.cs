/*
 * Records member sales, timed-card purchases, times-card redemptions, stored-value transfers and
 * password changes. Each consumption, transfer and password method gathers its entity changes in a
 * fresh XControl_Writer and commits them together with SaveAndCommit. It returns either a bool for
 * success or the new ticket code as a string, with "" meaning failure. The four card-less sale
 * methods follow one path: they queue member and card updates and let ConsumptionControl save the
 * consumption rows. They then stamp the first consumption row's ConsumptionCode onto every related
 * row before the final commit. The times-card methods build their own ticket number first, through
 * GenerateTimesCardCode or GenerateCrossTimesCardCode, which count the current day's rows with a
 * matching prefix. Suspended-order cleanup happens before the commit in the sale methods and after
 * a successful commit in the times-card methods.
 */
using System;
using System.Collections.Generic;
using XManager.DAL;
using XManager.Model;
using NHibernate;
using XManager.Common;

namespace XManager.Logic
{
    public partial class MemberControl : LogicBase
    {
        //会员消费
        public bool ConsumptionNoCard(MemberData memberData, MemberCardInfo memberCard, IList<ConsumptionInformation> infoList,
            IList<ConsumptionRoyalty> royaltyList, IList<ConsumptionForPayMatter> payDailyList,SubscriptionInfo subscription,ArrearageInfo arrearage,IList<MemberTimesCard> boxCardList,
           IList<MemberTimesCardItem> boxCardListItem, IList<GoodsStorageInfo> goodsStorageList, IList<GoodsChangeNoteRegister> goodsChangeList,IList<MemberCardInfo> largessList, IList<TotalRoyalty> totalRoyaltyList, OperationSuspend suspendObject,
           IList<XManager.Model.MemberIntegralDetailInfo> memberIntegralDetailInfoList, IList<ConsumptionSaleEmployee> saleList)
        {
            // One writer collects every insert and update for this sale, so the rows are meant to
            // reach the database in the single SaveAndCommit at the end. Any early return false
            // skips that commit.
            XControl_Writer xControlWriter = new XControl_Writer();

            // memberData may be null for the updates here, but the timed-card branch below writes
            // EntityCardCode onto it. A caller that passes timed cards must therefore also pass
            // memberData.
            if (memberData != null)
            {
                xControlWriter.AddUpdateObject(memberData);
            }

            if (memberCard != null)
            {
                xControlWriter.AddUpdateObject(memberCard);
            }
           // ConsumptionControl is built on the same writer, so the consumption, royalty, payment
           // and sale-employee rows join this method's batch. The AddRange calls chain because
           // each returns the control.
           ConsumptionControl consumptionControl=new ConsumptionControl(xControlWriter);
           consumptionControl.AddRange(infoList).AddRange(royaltyList).AddRange(payDailyList).AddRange(saleList);
            // Save runs before the first row's ConsumptionCode is read below, so the ticket is
            // read only after this save.
            consumptionControl.Save();

            // infoList must be non-null and hold at least one row. Its first row's ConsumptionCode
            // is the ticket that ties the subscription, arrearage, timed cards, goods changes and
            // integral rows to this sale.
            string ticket=infoList[0].ConsumptionCode;
            if (subscription != null)
            {
                subscription.Ticket = ticket;
                xControlWriter.AddInsertObject(subscription);
            }
            if (arrearage != null)
            {
                arrearage.Ticket = ticket;
                xControlWriter.AddInsertObject(arrearage);
            }
            if (boxCardList != null && boxCardList.Count > 0)
            {
                
                // Each timed card is saved on its own inside the loop, before its Id is read,
                // because the card's Code is derived from that Id.
                foreach (MemberTimesCard timesCard in boxCardList)
                {
                    xControlWriter.AddInsertObject(timesCard);
                    xControlWriter.Save();
                    // The format "ck00000" keeps c and k as literal letters and pads the Id to at
                    // least five digits. An Id of 42 gives "ck00042", and an Id of 123456 gives
                    // "ck123456".
                    timesCard.Code = timesCard.Id.ToString("ck00000");
                    timesCard.ConsumptionCode = ticket;
                }
                // The member takes the entity card code of the first timed card in the list.
                memberData.EntityCardCode = boxCardList[0].EntityCardCode;

                // Holds the timed card matched for the current item, so that its Code can be
                // copied onto the item.
                MemberTimesCard _tempCard = null;
                //增加时效性卡关联表
                foreach (MemberTimesCardItem item in boxCardListItem)
                {
                    // The first card whose CardTypeName equals the item's is used. If two cards
                    // share a type name, every item of that type links to the earlier card.
                    foreach (MemberTimesCard timesCard in boxCardList)
                    {
                        if (timesCard.CardTypeName == item.CardTypeName)
                        {
                            _tempCard = timesCard;
                            break;
                        }
                    }
                    // The item is linked by the card Code built in the loop above, so this loop
                    // must run after all cards have been saved and coded.
                    item.TimesCardCode = _tempCard.Code;
                    item.ConsumptionCode = ticket;
                    xControlWriter.AddInsertObject(item);
                }
            }
            // One store ticket number is fetched per sale and shared by every goods-change row.
            // Those rows carry both this number and the consumption ticket.
            string ticketNum = new StoreroomControl().GetStoreTicketNum("qtxs");
            if (goodsChangeList != null && goodsChangeList.Count > 0)
            {
                foreach (GoodsChangeNoteRegister change in goodsChangeList)
                {
                    change.Ticket = ticketNum;
                    change.ConsumptionCode = ticket;
                    xControlWriter.AddInsertObject(change);
                }
            }
            if (goodsStorageList != null && goodsStorageList.Count > 0)
            {
                foreach (GoodsStorageInfo gs in goodsStorageList)
                {
                    // Storage rows can be new or already stored, so each one is inserted or
                    // updated rather than only inserted.
                    xControlWriter.AddInsertOrUpdateObject(gs);
                }
            }
            if (largessList != null && largessList.Count > 0)
            {
                // The whole gift-card list goes to the writer in a single call, as an update.
                xControlWriter.AddUpdateObject(largessList);
            }
            //提成增加
            if (totalRoyaltyList != null && totalRoyaltyList.Count > 0)
            {
                // Accumulated royalty rows may already exist, so the list is inserted or updated
                // as a whole.
                xControlWriter.AddInsertOrUpdateObject(totalRoyaltyList);
            }
            //取消挂单
            if (suspendObject != null)
            {
                xControlWriter.AddUpdateObject(suspendObject);
                // Removing the reminder for the suspended order depends on a boolean read from the
                // database configuration under the key given to SetKey.
                if(new SystemConfigurationReader_FromDB().SetKey("提醒").ReadBool())
                {
                    // A failed reminder deletion ends the sale with false before SaveAndCommit is
                    // reached.
                    if (!new SuspendRemindControl().DelSuspendRemind(suspendObject.TicketCode))
                    {
                        return false;
                    }
                }

                // A result of -1 from the DAL call counts as failure and stops the sale before the
                // commit; any other count, including 0, lets it continue.
                if (_memberDAL.deleteEmployeeWorkingState(suspendObject.TicketCode) == -1)
                {
                    return false;
                }
                
            }
            //会员积分详细写入
            if (memberIntegralDetailInfoList != null && memberIntegralDetailInfoList.Count > 0)
            {
                foreach (XManager.Model.MemberIntegralDetailInfo d in memberIntegralDetailInfoList)
                {
                    // Integral detail rows take the sale's ticket and are inserted or updated, so
                    // existing rows are updated rather than inserted again.
                    d.Ticket = ticket;
                    xControlWriter.AddInsertOrUpdateObject(d);
                }
            }

            // The method's result is exactly the outcome of the final commit.
            if (xControlWriter.SaveAndCommit())
            {
                return true;
            }
            return false;

        }
        //新会员消费
        public bool NewConsumptionNoCard(MemberData memberData, MemberCardInfo memberCard, IList<ConsumptionInformation> infoList,
            IList<ConsumptionRoyalty> royaltyList, IList<ConsumptionForPayMatter> payDailyList, SubscriptionInfo subscription, ArrearageInfo arrearage, 
            IList<MemberTimesCard> boxCardList, IList<MemberTimesCardItem> boxCardListItem, IList<GoodsStorageInfo> goodsStorageList, IList<GoodsChangeNoteRegister> goodsChangeList,
            IList<MemberCardInfo> largessList, IList<TotalRoyalty> totalRoyaltyList, OperationSuspend suspendObject, IList<XManager.Model.MemberIntegralDetailInfo> memberIntegralDetailInfoList, 
            IList<ConsumptionSaleEmployee> saleList, CouponLogInfo couponLoginfo,CouponInfo couponinfo)
        {
            // Follows the same path as ConsumptionNoCard. It also links a WeChat payment order and
            // a scanned coupon to the sale's ticket, and it clears employee working state with its
            // own SQL statement.
            XControl_Writer xControlWriter = new XControl_Writer();

            if (memberData != null)
            {
                xControlWriter.AddUpdateObject(memberData);
            }

            if (memberCard != null)
            {
                xControlWriter.AddUpdateObject(memberCard);
            }
            ConsumptionControl consumptionControl = new ConsumptionControl(xControlWriter);
            consumptionControl.AddRange(infoList).AddRange(royaltyList).AddRange(payDailyList).AddRange(saleList);
            consumptionControl.Save();

            string ticket = infoList[0].ConsumptionCode;
            if (subscription != null)
            {
                subscription.Ticket = ticket;
                xControlWriter.AddInsertObject(subscription);
            }
            if (arrearage != null)
            {
                arrearage.Ticket = ticket;
                xControlWriter.AddInsertObject(arrearage);
            }
            // Only the first payment row is checked for a WeChat order code. An empty code skips
            // the lookup, and a lookup that returns null adds nothing.
            if (payDailyList != null && payDailyList.Count > 0)
            {
                WeiXinPay wxOrder = null;
                if (payDailyList[0].WeiXinTicketCode != "")
                {
                   wxOrder = new WeiXinPayControl().Load(payDailyList[0].WeiXinTicketCode);
                }
                if (wxOrder != null)
                {
                 
                        // The payment order receives the consumption ticket and is queued for
                        // update in the same commit as the sale.
                        wxOrder.ConsumptionCode = ticket;

                        xControlWriter.AddUpdateObject(wxOrder);

                }
            }
            if (boxCardList != null && boxCardList.Count > 0)
            {
                foreach (MemberTimesCard timesCard in boxCardList)
                {
                    xControlWriter.AddInsertObject(timesCard);
                    // Saving inside the loop makes each card's Id available before Code is built
                    // from it; for example, Id 7 gives "ck00007".
                    xControlWriter.Save();
                    timesCard.Code = timesCard.Id.ToString("ck00000");
                    timesCard.ConsumptionCode = ticket;

                }
                // Requires memberData when timed cards are present, since the first card's entity
                // card code is written onto it.
                memberData.EntityCardCode = boxCardList[0].EntityCardCode;

                MemberTimesCard _tempCard = null;
                //增加时效性卡关联表

                foreach (MemberTimesCardItem item in boxCardListItem)
                {
                    foreach (MemberTimesCard timesCard in boxCardList)
                    {
                        if (timesCard.CardTypeName == item.CardTypeName)
                        {
                            _tempCard = timesCard;
                            break;
                        }
                    }
                    // Items are matched to cards by CardTypeName, and each takes the Code of the
                    // first card with that type name.
                    item.TimesCardCode = _tempCard.Code;
                    item.ConsumptionCode = ticket;
                    xControlWriter.AddInsertObject(item);
                }
            }
            // The store ticket is shared by all goods-change rows of this sale, next to the
            // consumption ticket.
            string ticketNum = new StoreroomControl().GetStoreTicketNum("qtxs");
            if (goodsChangeList != null && goodsChangeList.Count > 0)
            {
                foreach (GoodsChangeNoteRegister change in goodsChangeList)
                {
                    change.Ticket = ticketNum;
                    change.ConsumptionCode = ticket;
                    xControlWriter.AddInsertObject(change);
                }
            }
            if (goodsStorageList != null && goodsStorageList.Count > 0)
            {
                foreach (GoodsStorageInfo gs in goodsStorageList)
                {
                    xControlWriter.AddInsertOrUpdateObject(gs);
                }
            }
            if (largessList != null && largessList.Count > 0)
            {
                xControlWriter.AddUpdateObject(largessList);
            }
            //提成增加
            if (totalRoyaltyList != null && totalRoyaltyList.Count > 0)
            {
                xControlWriter.AddInsertOrUpdateObject(totalRoyaltyList);
            }
            //取消挂单
            if (suspendObject != null)
            {
                xControlWriter.AddUpdateObject(suspendObject);
                // The reminder for the suspended order is deleted only when the configuration flag
                // read here is true. A failed deletion returns false before the commit.
                if (new SystemConfigurationReader_FromDB().SetKey("提醒").ReadBool())
                {
                    if (!new SuspendRemindControl().DelSuspendRemind(suspendObject.TicketCode))
                    {
                        return false;
                    }
                }
                // A null ticket code becomes empty, and each single quote is doubled before the
                // code is placed inside the quoted SQL literal. For example, a'b becomes 'a''b'.
                string sql = string.Format("delete from tbEmployeeWorkingState where suspendticketcode='{0}'", (suspendObject.TicketCode ?? "").Replace("'", "''"));
                // The statement's single result is converted to an int, and -1 is treated as
                // failure.
                int rows = Convert.ToInt32(ExecuteSQLForSingle(sql));
                if (rows==-1)
                {
                    return false;
                }

            }
            //如果扫描的有优惠券
            if (couponinfo != null && couponinfo.CouponCode!=null)
            {
                //优惠券操作
                if (couponinfo != null)
                {
                    // A coupon with a non-null CouponCode gets the sale's ticket in CousumpTicket
                    // and is updated in this commit.
                    couponinfo.CousumpTicket = ticket;
                    xControlWriter.AddUpdateObject(couponinfo);
                }
                //添加优惠券日志
                if (couponLoginfo != null)
                {
                    // The coupon log row is written only inside the coupon branch, so a log passed
                    // without a coupon code is not stored.
                    xControlWriter.AddInsertObject(couponLoginfo);
                }               
            }           
            //会员积分详细写入
            if (memberIntegralDetailInfoList != null && memberIntegralDetailInfoList.Count > 0)
            {
                foreach (XManager.Model.MemberIntegralDetailInfo d in memberIntegralDetailInfoList)
                {
                    // Every integral detail row carries the sale ticket before it is inserted or
                    // updated.
                    d.Ticket = ticket;
                    xControlWriter.AddInsertOrUpdateObject(d);
                }
            }

            // Returns whatever SaveAndCommit reports for the whole batch.
            if (xControlWriter.SaveAndCommit())
            {
                return true;
            }
            return false;

        }
        //POS会员消费
        public bool POSConsumptionNoCard(MemberData memberData, MemberCardInfo memberCard, IList<ConsumptionInformation> infoList,
           IList<ConsumptionRoyalty> royaltyList, IList<ConsumptionForPayMatter> payDailyList,SubscriptionInfo subscription,ArrearageInfo arrearage,IList<MemberTimesCard> boxCardList,
           IList<MemberTimesCardItem> boxCardListItem, IList<GoodsStorageInfo> goodsStorageList, IList<GoodsChangeNoteRegister> goodsChangeList, IList<MemberCardInfo> largessList, IList<TotalRoyalty> totalRoyaltyList, OperationSuspend suspendObject,
           IList<XManager.Model.MemberIntegralDetailInfo> memberIntegralDetailInfoList, IList<ConsumptionSaleEmployee> saleList, CouponLogInfo couponLoginfo, CouponInfo couponinfo, XManager.Model.ServiceModel.POSTicketEntity pte)
        {
            // Matches NewConsumptionNoCard step for step. It also records a link between a
            // bank-card POS payment ticket and this sale's ticket.
            XControl_Writer xControlWriter = new XControl_Writer();

            if (memberData != null)
            {
                xControlWriter.AddUpdateObject(memberData);
            }

            if (memberCard != null)
            {
                xControlWriter.AddUpdateObject(memberCard);
            }
           ConsumptionControl consumptionControl=new ConsumptionControl(xControlWriter);
           consumptionControl.AddRange(infoList).AddRange(royaltyList).AddRange(payDailyList).AddRange(saleList);
           // Rows are saved through the shared writer before the ticket is read from the first
           // consumption row.
           consumptionControl.Save();
           // infoList must contain at least one row, because the first row's code becomes the
           // ticket used throughout.
           string ticket = infoList[0].ConsumptionCode;
            if (subscription != null)
            {
                subscription.Ticket = ticket;
                xControlWriter.AddInsertObject(subscription);
            }
            if (arrearage != null)
            {
                arrearage.Ticket = ticket;
                xControlWriter.AddInsertObject(arrearage);
            }
            if (payDailyList != null && payDailyList.Count > 0)
            {
                WeiXinPay wxOrder = null;
                // An empty WeChat ticket code on the first payment row means no order lookup takes
                // place.
                if (payDailyList[0].WeiXinTicketCode != "") {
                    wxOrder = new WeiXinPayControl().Load(payDailyList[0].WeiXinTicketCode);
                }
                if (wxOrder != null)
                    {
                       
                        // The loaded payment order is tied to this sale's ticket and is updated in
                        // the same commit.
                        wxOrder.ConsumptionCode = ticket;

                        xControlWriter.AddUpdateObject(wxOrder);
                    
                }
            }
            if (boxCardList != null && boxCardList.Count > 0)
            {
                foreach (MemberTimesCard timesCard in boxCardList)
                {
                    xControlWriter.AddInsertObject(timesCard);
                    xControlWriter.Save();
                    // Each card's Code comes from its Id after the save inside the loop. An Id of
                    // 1500 gives "ck01500".
                    timesCard.Code = timesCard.Id.ToString("ck00000");
                    timesCard.ConsumptionCode = ticket;

                }
                // memberData must be non-null here whenever timed cards are passed.
                memberData.EntityCardCode = boxCardList[0].EntityCardCode;

                MemberTimesCard _tempCard = null;
                //增加时效性卡关联表

                foreach (MemberTimesCardItem item in boxCardListItem)
                {
                    foreach (MemberTimesCard timesCard in boxCardList)
                    {
                        if (timesCard.CardTypeName == item.CardTypeName)
                        {
                            _tempCard = timesCard;
                            break;
                        }
                    }
                    // The item takes the Code of the first card whose type name matches its own.
                    item.TimesCardCode = _tempCard.Code;
                    item.ConsumptionCode = ticket;
                    xControlWriter.AddInsertObject(item);
                }
            }
            // All goods-change rows share this store ticket number in addition to the consumption
            // ticket.
            string ticketNum = new StoreroomControl().GetStoreTicketNum("qtxs");
            if (goodsChangeList != null && goodsChangeList.Count > 0)
            {
                foreach (GoodsChangeNoteRegister change in goodsChangeList)
                {
                    change.Ticket = ticketNum;
                    change.ConsumptionCode = ticket;
                    xControlWriter.AddInsertObject(change);
                }
            }
            if (goodsStorageList != null && goodsStorageList.Count > 0)
            {
                foreach (GoodsStorageInfo gs in goodsStorageList)
                {
                    xControlWriter.AddInsertOrUpdateObject(gs);
                }
            }
            if (largessList != null && largessList.Count > 0)
            {
                xControlWriter.AddUpdateObject(largessList);
            }
            //提成增加
            if (totalRoyaltyList != null && totalRoyaltyList.Count > 0)
            {
                xControlWriter.AddInsertOrUpdateObject(totalRoyaltyList);
            }
            //取消挂单
            if (suspendObject != null)
            {
                xControlWriter.AddUpdateObject(suspendObject);
                if (new SystemConfigurationReader_FromDB().SetKey("提醒").ReadBool())
                {
                    if (!new SuspendRemindControl().DelSuspendRemind(suspendObject.TicketCode))
                    {
                        return false;
                    }
                }
                // The suspended ticket code is quote-escaped and null-guarded before being
                // formatted into the delete statement.
                string sql = string.Format("delete from tbEmployeeWorkingState where suspendticketcode='{0}'", (suspendObject.TicketCode ?? "").Replace("'", "''"));
                int rows = Convert.ToInt32(ExecuteSQLForSingle(sql));
                // -1 from the statement aborts the sale before the commit.
                if (rows == -1)
                {
                    return false;
                }

            }

            //如果扫描的有优惠券
            if (couponinfo != null && couponinfo.CouponCode != null)
            {
                
                //优惠券操作
                if (couponinfo != null)
                {
                    // The coupon is marked with the sale's ticket and updated only when its
                    // CouponCode is present.
                    couponinfo.CousumpTicket = ticket;
                    xControlWriter.AddUpdateObject(couponinfo);
                }
                //添加优惠券日志
                if (couponLoginfo != null)
                {
                    // The coupon log is inserted only inside the coupon branch.
                    xControlWriter.AddInsertObject(couponLoginfo);
                }
            }
            //会员积分详细写入
            if (memberIntegralDetailInfoList != null && memberIntegralDetailInfoList.Count > 0)
            {
                foreach (XManager.Model.MemberIntegralDetailInfo d in memberIntegralDetailInfoList)
                {
                    d.Ticket = ticket;
                    xControlWriter.AddInsertOrUpdateObject(d);
                }
            }
            #region POS刷卡
            // A POS relation row is written only when a POS entity with a non-empty bank-card pay
            // ticket is passed.
            if (pte != null && pte.bankCardPayTicket != "")
            {
                //往记录表里写入流水号
                POSRelationTicket posrelation = new POSRelationTicket();
                // The relation row takes the current time, a new Guid and the current tick count.
                // Its check code is blank, and both shop fields and last-modified shop fields come
                // from the local shop in RunTimeData.
                posrelation.AddDate = DateTime.Now;
                posrelation.BankCardPayTicket = pte.bankCardPayTicket;
                posrelation.CheckCode = "";
                // TicketCode is the consumption ticket, so the bank-card pay ticket can be traced
                // to this sale.
                posrelation.TicketCode = ticket;
                posrelation.ShopCode = RunTimeData.Instance.LocalShop.ShopCode;
                posrelation.ShopName = RunTimeData.Instance.LocalShop.ShopName;
                posrelation.SID = Guid.NewGuid();
                posrelation.LastModifiedTicks = DateTime.Now.Ticks;
                posrelation.LastModifiedShopCode = RunTimeData.Instance.LocalShop.ShopCode;
                posrelation.LastModifiedShopName = RunTimeData.Instance.LocalShop.ShopName;
                xControlWriter.AddInsertObject(posrelation);
            }
            #endregion
            // The POS relation row is committed together with every other row of the sale.
            if (xControlWriter.SaveAndCommit())
            {
                return true;
            }
            return false;

        }    


        //会员跨店消费
        public bool ConsumptionNoCardCross(MemberData memberData, MemberCardInfo memberCard, IList<ConsumptionInformation> infoList,
           IList<ConsumptionRoyalty> royaltyList, IList<ConsumptionForPayMatter> payDailyList,SubscriptionInfo subscription,ArrearageInfo arrearage,IList<MemberTimesCard> boxCardList,
          IList<MemberTimesCardItem> boxCardListItem, IList<GoodsStorageInfo> goodsStorageList, IList<GoodsChangeNoteRegister> goodsChangeList,
          IList<MemberCardInfo> largessList,IList<TotalRoyalty> totalRoyaltyList, OperationSuspend suspendObject,IList<XManager.Model.MemberIntegralDetailInfo> memberIntegralDetailInfoList,
          IList<ConsumptionSaleEmployee> saleList)
        {
            // Follows the ConsumptionNoCard path for a sale across shops. The consumption rows go
            // through SaveCross, and the sale stops if no ticket results.
            XControl_Writer xControlWriter = new XControl_Writer();

            if (memberData != null)
            {
                xControlWriter.AddUpdateObject(memberData);
            }

            if (memberCard != null)
            {
                xControlWriter.AddUpdateObject(memberCard);
            }
            ConsumptionControl consumptionControl=new ConsumptionControl(xControlWriter);
            consumptionControl.AddRange(infoList).AddRange(royaltyList).AddRange(payDailyList).AddRange(saleList);
            // SaveCross replaces the plain Save used by the other sale methods.
            consumptionControl.SaveCross();

             string ticket=infoList[0].ConsumptionCode;
             // An empty ConsumptionCode on the first row after SaveCross returns false. Nothing is
             // stamped and SaveAndCommit is never reached.
             if (ticket == "")
             {
                 return false;
             }
            if (subscription != null)
            {
                subscription.Ticket = ticket;
                xControlWriter.AddInsertObject(subscription);
            }
            if (arrearage != null)
            {
                arrearage.Ticket = ticket;
                xControlWriter.AddInsertObject(arrearage);
            }
            if (boxCardList != null && boxCardList.Count > 0)
            {
                foreach (MemberTimesCard timesCard in boxCardList)
                {
                    xControlWriter.AddInsertObject(timesCard);
                    xControlWriter.Save();
                    // Each timed card gets its Code from its Id after saving, for example Id 42
                    // gives "ck00042".
                    timesCard.Code = timesCard.Id.ToString("ck00000");
                    timesCard.ConsumptionCode = ticket;

                }
                // Timed cards require memberData, whose entity card code is set from the first
                // card.
                memberData.EntityCardCode = boxCardList[0].EntityCardCode;

                MemberTimesCard _tempCard = null;
                //增加时效性卡关联表

                foreach (MemberTimesCardItem item in boxCardListItem)
                {
                    foreach (MemberTimesCard timesCard in boxCardList)
                    {
                        if (timesCard.CardTypeName == item.CardTypeName)
                        {
                            _tempCard = timesCard;
                            break;
                        }
                    }
                    // Items link to the first card in the list that shares their CardTypeName.
                    item.TimesCardCode = _tempCard.Code;
                    item.ConsumptionCode = ticket;
                    xControlWriter.AddInsertObject(item);
                }
            }
            // One store ticket number is shared by all goods-change rows of the cross-shop sale.
            string ticketNum = new StoreroomControl().GetStoreTicketNum("qtxs");
            if (goodsChangeList != null && goodsChangeList.Count > 0)
            {
                foreach (GoodsChangeNoteRegister change in goodsChangeList)
                {
                    change.Ticket = ticketNum;
                    change.ConsumptionCode = ticket;
                    xControlWriter.AddInsertObject(change);
                }
            }
            if (goodsStorageList != null && goodsStorageList.Count > 0)
            {
                foreach (GoodsStorageInfo gs in goodsStorageList)
                {
                    xControlWriter.AddInsertOrUpdateObject(gs);
                }
            }
            if (largessList != null && largessList.Count > 0)
            {
                xControlWriter.AddUpdateObject(largessList);
            }
            //提成增加
            if (totalRoyaltyList != null && totalRoyaltyList.Count > 0)
            {
                xControlWriter.AddInsertOrUpdateObject(totalRoyaltyList);
            }
            //取消挂单
            if (suspendObject != null)
            {
                // Unlike the other sale methods, this variant only updates the suspended order and
                // optionally deletes its reminder. It does not delete employee working-state rows.
                xControlWriter.AddUpdateObject(suspendObject);
                if (new SystemConfigurationReader_FromDB().SetKey("提醒").ReadBool())
                {
                    // When the configuration flag is true and the reminder deletion fails, the
                    // method returns false before the commit.
                    if (!new SuspendRemindControl().DelSuspendRemind(suspendObject.TicketCode))
                    {
                        return false;
                    }
                }

            }
            //会员积分详细写入
            if (memberIntegralDetailInfoList != null && memberIntegralDetailInfoList.Count > 0)
            {
                foreach (XManager.Model.MemberIntegralDetailInfo d in memberIntegralDetailInfoList)
                {
                    d.Ticket = ticket;
                    xControlWriter.AddInsertOrUpdateObject(d);
                }
            }

            // The method reports success only when the final commit succeeds.
            if (xControlWriter.SaveAndCommit())
            {
                return true;
            }
            return false;

        }
        //会员次卡消费
        public string ConsumptionTimesCard(IList<MemberTimesCard> cardList, IList<MemberTimesCardItem> timesCardList,
            IList<MemberTimesCardServiceMatter> serviceMatterList, IList<ConsumptionRoyalty> royaltyEmployeeList, IList<TotalRoyalty> totalRoyaltyList,
            MemberData memberData, OperationSuspend _operationSuspend)
        {
            // Redeems times-card services in the local shop. It generates a ticket, stamps it on
            // the service and royalty rows, and commits them with the card, item and member
            // updates. It returns the ticket, or "" when the commit fails.
            XControl_Writer xControlWriter = new XControl_Writer();

            // The ticket is generated before any row is queued, because every service and royalty
            // row carries it.
            string ticketNum = GenerateTimesCardCode();

            // Null card or item lists are skipped, and each non-null list is updated as a whole.
            if (cardList != null)
            {
                xControlWriter.AddUpdateObject(cardList);
            }
            if (timesCardList != null)
            {
                xControlWriter.AddUpdateObject(timesCardList);
            }
            // serviceMatterList must be non-null. Each service row records the current operator
            // from RunTimeData.
            foreach (MemberTimesCardServiceMatter servicematter in serviceMatterList)
            {
                servicematter.OperatorCode = RunTimeData.Instance.CurrentOperator.EmployeeNum;
                servicematter.OperatorName = RunTimeData.Instance.CurrentOperator.Name;
                decimal unitSales;
                decimal unitCost;
                unitSales = 0.0m;
                unitCost = 0.0m;
                // Unit sales and cost are looked up only when the member's shop equals the
                // service's shop. A member from another shop leaves both at 0.
                if (servicematter.MemberShopCode == servicematter.ShopCode)
                {
                    // The lookup fills unitSales and unitCost through ref parameters. If it sets
                    // nothing, both keep their starting value of 0.
                    GetUnitSalesAndCost(servicematter.TimesCardCode, servicematter.MemberShopCode, servicematter.UnitCode, ref unitSales, ref unitCost);
                    
                }
                 servicematter.UnitCostPrice = unitCost;
                 servicematter.UnitSales = unitSales;
                 
                // Every service row in this redemption shares the same generated ticket.
                servicematter.TicketNum = ticketNum;
                xControlWriter.AddInsertObject(servicematter);
            }
            if (royaltyEmployeeList != null)
            {
                foreach (ConsumptionRoyalty royaltyEmployee in royaltyEmployeeList)
                {
                    // Royalty rows take the same ticket as the service rows, so both can be found
                    // by one code.
                    royaltyEmployee.ConsumptionCode = ticketNum;
                    xControlWriter.AddInsertObject(royaltyEmployee);
                }
            }
            //提成增加
            if (totalRoyaltyList != null && totalRoyaltyList != null && totalRoyaltyList.Count > 0)
            {
                xControlWriter.AddInsertOrUpdateObject(totalRoyaltyList);
            }
            if (memberData != null)
            {
                xControlWriter.AddUpdateObject(memberData);
            }

            // A failed commit returns "", and the caller tells success from failure by the empty
            // string.
            if (!xControlWriter.SaveAndCommit())
            {
                return "";
            }
            //清除挂单表

            if (_operationSuspend != null && _operationSuspend.TicketCode.Length > 0)
            {
                // The suspended order is deleted through its own control only after a successful
                // commit, and its result is not checked. _operationSuspend.TicketCode must be
                // non-null when _operationSuspend is passed.
                new OperationSuspendControl().Delete(_operationSuspend.TicketCode);
            }

            // The generated code is returned so that the caller can show or print the redemption
            // ticket.
            return ticketNum;
        }
        //POS会员次卡消费
        public string POSConsumptionTimesCard(IList<MemberTimesCard> cardList, IList<MemberTimesCardItem> timesCardList,
            IList<MemberTimesCardServiceMatter> serviceMatterList, IList<ConsumptionRoyalty> royaltyEmployeeList, IList<TotalRoyalty> totalRoyaltyList,
            MemberData memberData, OperationSuspend _operationSuspend, XManager.Model.ServiceModel.POSTicketEntity pte)
        {
            // Same redemption flow as ConsumptionTimesCard. It also adds a POS relation row when a
            // bank-card pay ticket is supplied.
            XControl_Writer xControlWriter = new XControl_Writer();

            // The generated ticket is stamped on the service rows, the royalty rows and the POS
            // relation row.
            string ticketNum = GenerateTimesCardCode();

            if (cardList != null)
            {
                xControlWriter.AddUpdateObject(cardList);
            }
            if (timesCardList != null)
            {
                xControlWriter.AddUpdateObject(timesCardList);
            }
            foreach (MemberTimesCardServiceMatter servicematter in serviceMatterList)
            {
                servicematter.OperatorCode = RunTimeData.Instance.CurrentOperator.EmployeeNum;
                servicematter.OperatorName = RunTimeData.Instance.CurrentOperator.Name;
                decimal unitSales;
                decimal unitCost;
                unitSales = 0.0m;
                unitCost = 0.0m;
                // Cost and sales prices come from the lookup only for members of the serving shop;
                // otherwise both stay 0.
                if (servicematter.MemberShopCode == servicematter.ShopCode)
                {
                    GetUnitSalesAndCost(servicematter.TimesCardCode, servicematter.MemberShopCode, servicematter.UnitCode, ref unitSales, ref unitCost);
                    
                }
                servicematter.UnitCostPrice = unitCost;
                servicematter.UnitSales = unitSales;
                 
                servicematter.TicketNum = ticketNum;
                xControlWriter.AddInsertObject(servicematter);
            }
            if (royaltyEmployeeList != null)
            {
                foreach (ConsumptionRoyalty royaltyEmployee in royaltyEmployeeList)
                {
                    royaltyEmployee.ConsumptionCode = ticketNum;
                    xControlWriter.AddInsertObject(royaltyEmployee);
                }
            }
            //提成增加
            if (totalRoyaltyList != null && totalRoyaltyList != null && totalRoyaltyList.Count > 0)
            {
                xControlWriter.AddInsertOrUpdateObject(totalRoyaltyList);
            }
            if (memberData != null)
            {
                xControlWriter.AddUpdateObject(memberData);
            }
            #region POS刷卡
            // A POS relation row is created only when pte is non-null and its bank-card pay ticket
            // is not empty.
            if (pte != null && pte.bankCardPayTicket != "")
            {
                //往记录表里写入流水号
                POSRelationTicket posrelation = new POSRelationTicket();
                posrelation.AddDate = DateTime.Now;
                posrelation.BankCardPayTicket = pte.bankCardPayTicket;
                posrelation.CheckCode = "";
                // The relation row points at the times-card ticket, not at a consumption code.
                posrelation.TicketCode = ticketNum;
                posrelation.ShopCode = RunTimeData.Instance.LocalShop.ShopCode;
                posrelation.ShopName = RunTimeData.Instance.LocalShop.ShopName;
                posrelation.SID = Guid.NewGuid();
                posrelation.LastModifiedTicks = DateTime.Now.Ticks;
                posrelation.LastModifiedShopCode = RunTimeData.Instance.LocalShop.ShopCode;
                posrelation.LastModifiedShopName = RunTimeData.Instance.LocalShop.ShopName;
                xControlWriter.AddInsertObject(posrelation);
            }
            #endregion
            // When the commit fails, no suspended-order deletion happens and the method returns
            // "".
            if (!xControlWriter.SaveAndCommit())
            {
                return "";
            }
            //清除挂单表

            if (_operationSuspend != null && _operationSuspend.TicketCode.Length > 0)
            {
                // The suspended order is deleted after the commit succeeds, by a separate control
                // whose result is ignored.
                new OperationSuspendControl().Delete(_operationSuspend.TicketCode);
            }

            return ticketNum;
        }

        //会员次卡跨店消费
        public string ConsumptionTimesCardCross(IList<MemberTimesCard> cardList, IList<MemberTimesCardItem> timesCardList,
            IList<MemberTimesCardServiceMatter> serviceMatterList, IList<ConsumptionRoyalty> royaltyEmployeeList, IList<TotalRoyalty> totalRoyaltyList,
            MemberData memberData, OperationSuspend _operationSuspend)
        {
            // Redeems times-card services across shops. The ticket is either mapped back to a
            // local code or newly generated, and the rows are committed like ConsumptionTimesCard
            // but with zero unit prices and no operator fields set.
            XControl_Writer xControlWriter = new XControl_Writer();

            string ticketNum = "";

            // serviceMatterList must hold at least one row with a non-null TicketNum. A trimmed
            // code ending in "-" takes the mapping branch instead of generating a new code.
            if (serviceMatterList[0].TicketNum.Trim().EndsWith("-"))
            {
                //返档,查找本店流水号
                CrossConsumptionCode CC = new ConsumptionInfoControl().LoadCrossConsumptionCode(serviceMatterList[0].TicketNum.Trim().Substring(0, serviceMatterList[0].TicketNum.Trim().Length - 1), serviceMatterList[0].ShopCode);
                if (CC != null)
                {
                    // The "-" is added back to the mapped local code, so the returned ticket keeps
                    // the same trailing marker.
                    ticketNum = CC.LocalConsumptionCode + "-";
                }
            }
            else
            {
                ticketNum = GenerateCrossTimesCardCode();
            }
            // No mapping found leaves ticketNum empty, and the method returns "" before queuing
            // any write.
            if (ticketNum == "")
            {
                return ticketNum;
            }


            if (cardList != null)
            {
                xControlWriter.AddUpdateObject(cardList);
            }
            if (timesCardList != null)
            {
                xControlWriter.AddUpdateObject(timesCardList);
            }
            foreach (MemberTimesCardServiceMatter servicematter in serviceMatterList)
            {
                decimal unitSales;
                decimal unitCost;
                unitSales = 0.0m;
                unitCost = 0.0m;

                // Unit cost and unit sales are always 0 for cross-shop redemption, since no price
                // lookup is made.
                servicematter.UnitCostPrice = unitCost;
                servicematter.UnitSales = unitSales;
                // Every service row takes the mapped or generated ticket.
                servicematter.TicketNum = ticketNum;
                xControlWriter.AddInsertObject(servicematter);
            }
            if (royaltyEmployeeList != null)
            {
                foreach (ConsumptionRoyalty royaltyEmployee in royaltyEmployeeList)
                {
                    // Royalty rows share the service rows' ticket.
                    royaltyEmployee.ConsumptionCode = ticketNum;
                    xControlWriter.AddInsertObject(royaltyEmployee);
                }
            }
            //提成增加
            if (totalRoyaltyList != null && totalRoyaltyList != null && totalRoyaltyList.Count > 0)
            {
                xControlWriter.AddInsertOrUpdateObject(totalRoyaltyList);
            }
            if (memberData != null)
            {
                xControlWriter.AddUpdateObject(memberData);
            }

            // A failed commit returns "" and leaves the suspended order in place.
            if (!xControlWriter.SaveAndCommit())
            {
                return "";
            }

            //清除挂单表

            if (_operationSuspend != null && _operationSuspend.TicketCode.Length > 0)
            {
                // The suspended order is removed only after the commit, and the deletion's outcome
                // is not checked.
                new OperationSuspendControl().Delete(_operationSuspend.TicketCode);
            }

            return ticketNum;
        }



        /// <summary>
        /// Builds the next local times-card ticket, "ckxf" followed by the current day as yyyyMMdd
        /// and a three-digit sequence. The sequence is one more than the number of this shop's
        /// service rows already using that day's prefix.
        /// </summary>
        public string GenerateTimesCardCode()
        {
            ISession session = OpenSession();
            ISQLQuery query = session.CreateSQLQuery(
                "select count(*) from tbMemberTimesCardServiceMatter where shopcode=:shopCode and TicketNum like :ticketNum");
            // A null local shop code is sent as "", so the count then covers rows with an empty
            // shop code.
            query.SetAnsiString("shopCode", RunTimeData.Instance.LocalShop.ShopCode ?? "");
            // The LIKE pattern matches every TicketNum that begins with the prefix and the current
            // day's date.
            query.SetAnsiString("ticketNum", string.Format("ckxf{0}%", DateTime.Today.ToString("yyyyMMdd")));
            int num = 1;
            // Two matching rows give num 3. The count is cast directly to int from the first
            // result of the query.
            num = (int)query.List()[0] + 1;
            // The "000" format pads to at least three digits, so 3 becomes "003", while 1000 stays
            // "1000" and the code grows by a digit.
            string newCode = string.Format("ckxf{0}{1}", DateTime.Today.ToString("yyyyMMdd"), num.ToString("000"));
            // The session is closed only after the code is built. An exception thrown before this
            // line skips the close.
            session.Close();

            return newCode;
        }
        /// <summary>
        /// Builds the next cross-shop times-card ticket with the prefix "kdckxf". It counts the
        /// current day's matching rows from shops other than the local one, then adds one and pads
        /// to three digits.
        /// </summary>
        public string GenerateCrossTimesCardCode()
        {
            ISession session = OpenSession();
            ISQLQuery query = session.CreateSQLQuery(
                "select count(*) from tbMemberTimesCardServiceMatter where shopcode<>:shopCode and TicketNum like :ticketNum");
            query.SetAnsiString("shopCode", RunTimeData.Instance.LocalShop.ShopCode ?? "");
            query.SetAnsiString("ticketNum", string.Format("kdckxf{0}%", DateTime.Today.ToString("yyyyMMdd")));
            int num = 1;
            // For example, five matching rows from other shops give num 6, so the code ends in
            // "006".
            num = (int)query.List()[0] + 1;
            string newCode = string.Format("kdckxf{0}{1}", DateTime.Today.ToString("yyyyMMdd"), num.ToString("000"));
            session.Close();

            return newCode;
        }
        /// <summary>
        /// 会员储值卡互转
        /// </summary>
        /// <param name="sourceCard"></param>
        /// <param name="targetCard"></param>
        public bool TransactCardBalance(MemberCardInfo sourceCard, MemberCardInfo targetCard, CardModifiedLog log)
        {

            // Moves a stored-value balance between two cards and logs it in one transaction. Both
            // cards come in already holding their new balances. Returns false when the commit
            // fails.
            XControl_Writer xControlWriter = new XControl_Writer();

            xControlWriter.AddUpdateObject(sourceCard);
           
            xControlWriter.AddUpdateObject(targetCard);
            xControlWriter.AddInsertObject(log);
            return xControlWriter.SaveAndCommit();
        }

        //会员密码恢复
        public string RevertPassword(MemberData memberData, CardModifiedLog log)
        {
            // Inserts the change log and updates the member in one commit. It then returns a code
            // built from the log's Id read after that commit.
            XControl_Writer xControlWriter = new XControl_Writer();
            xControlWriter.AddInsertObject(log);
            xControlWriter.AddUpdateObject(memberData);
            xControlWriter.SaveAndCommit();
            // The code is "mmzh", the current date as yyyyMMdd and the log Id padded to at least
            // three digits. Id 7 ends in "007", and Id 1234 ends in "1234".
            return "mmzh" + DateTime.Now.ToString("yyyyMMdd") + log.Id.ToString("000");
        }

        //会员密码修改
        public string ChangePassword(MemberData memberData, CardModifiedLog log)
        {
            // Updates the member and inserts the change log in one commit, then returns a code
            // built from the log's Id.
            XControl_Writer xControlWriter = new XControl_Writer();
            xControlWriter.AddUpdateObject(memberData);
            xControlWriter.AddInsertObject(log);
            xControlWriter.SaveAndCommit();
            // The code is "mmxg", the current date as yyyyMMdd and the log Id padded to three
            // digits. Id 45 ends in "045".
            return "mmxg" + DateTime.Now.ToString("yyyyMMdd") + log.Id.ToString("000");
        }
    }
}
