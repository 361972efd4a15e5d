/*
 * These methods turn membership events into Chinese text notices and push them to members' and
 * staff members' mobile apps. The events are deposits, arrears payments and their voiding, card
 * expiry, opening-date and level changes, gifts and their reversal, top-ups, and new stored-value
 * or times cards. Each method first asks a new PushSendMessageControl whether its function type
 * may send, and stops if not. It then builds one message string and sends it through
 * CheckPurviewMobileSendMesssage as one or two NotificationInfo objects. The recipients are the
 * member's Mobile plus either the queue from GetAddachMobile or a comma-joined list of phones from
 * GetEmployeeList. The methods share no state except the shop code and name read from
 * RunTimeData.Instance.LocalShop.
 */
using System;
using System.Collections.Generic;
using XManager.Model;
using XManager.DAL;
using System.Collections;
using XManager.WebService.GeTuiService;

namespace XManager.Logic
{
    /// <summary>
    /// 整合发送信息到手机app给会员和特殊角色员工的方法
    /// </summary>
    public partial class SendMessageToMobileApp_EmployeeControl
    {

        /// <summary>
        /// Sends a deposit notice for FuntionControl25 as two separate notifications. The first
        /// goes to the member's own mobile and the second to the staff queue. Both carry the same
        /// text, and the money string is inserted as given.
        /// </summary>
        public void SendDeposit(MemberInfo memberdata, string money, string memo)
        {
            // Every method in this class starts with this gate, so no text is built and nothing is
            // sent when CanSend returns false for the method's function type.
            ISendMessageToMobileApp pushcontrol = new PushSendMessageControl();
            if (pushcontrol.CanSend(enumFuntionType.FuntionControl25))
            {
                // count stays 0 throughout this method and is passed unchanged to both
                // notifications.
                int count = 0;
                string arriCommonCode = "";
                arriCommonCode = "下订金：" + Environment.NewLine;
                // Parsing the formatted current time drops the sub-second part. The {0}
                // placeholder then formats the resulting DateTime with the current culture's
                // default pattern, not yyyy-MM-dd. An empty memo is printed as 无.
                arriCommonCode += string.Format("于{0},会员{1}交订金{2}元,备注:{3}。",
                    DateTime.Parse
                        (DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")),
                    memberdata.Name,
                    money, (memo == "" ? "无" : memo));
                //整合数据
                CheckPurviewMobileSendMesssage p = new CheckPurviewMobileSendMesssage();
                // These locals are the fixed NotificationInfo arguments. Only the shop code and
                // name carry values, and both come from the shop this program runs for.
                string pointCode = "";
                string shopCode = RunTimeData.Instance.LocalShop.ShopCode;
                string shopName = RunTimeData.Instance.LocalShop.ShopName;
                string cId = "";
                string cTime = "";
                string isToAll = "";
                string mobile = memberdata.Mobile;
                // Only an empty mobile string skips the member notification. The staff
                // notification below is still sent.
                if (mobile != "")
                {
                    List<SendMobile> memList = new List<SendMobile>();
                    memList.Add(new SendMobile(mobile, enumPointType.memPoint, arriCommonCode, "", "", memberdata.MemberNum, memberdata.Name));
                    // The member notification passes an empty content argument, so its text
                    // travels only inside the single SendMobile entry.
                    NotificationInfo notificationInfo = new NotificationInfo(pointCode, shopCode, shopName, cId, "", count, cTime, isToAll, memList, EnuMessageType.MemberCard, "", "");
                    p.SendMessageByMobile(notificationInfo);
                }

                // The staff recipients for the same function type come back as a queue of
                // SendMobile entries, which this method then fills in.
                Queue<SendMobile> phoneList = GetAddachMobile(enumFuntionType.FuntionControl25);
                // A new sender object is used for the second notification, and the locals are
                // reassigned to the same values they already held.
                p = new CheckPurviewMobileSendMesssage();
                pointCode = "";
                shopCode = RunTimeData.Instance.LocalShop.ShopCode;
                shopName = RunTimeData.Instance.LocalShop.ShopName;
                cId = "";
                cTime = "";
                isToAll = "";
                if (phoneList.Count > 0)
                {
                    // Each queued entry is changed in place, so every staff entry carries the
                    // member's text, member number and name, whatever GetAddachMobile put there.
                    foreach (SendMobile ht in phoneList)
                    {
                        ht.MessageContent = arriCommonCode;
                        ht.CustomerCode = memberdata.MemberNum;
                        ht.CustomerName = memberdata.Name;
                    }
                    // Unlike the member notification, this one also passes the text as the content
                    // argument and hands over the queue itself as the recipient collection.
                    NotificationInfo notificationInfo = new NotificationInfo(pointCode, shopCode, shopName, cId, arriCommonCode, count, cTime, isToAll, phoneList, EnuMessageType.MemberCard, "", "");
                    p.SendMessageByMobile(notificationInfo);
                }
            }
        }

        /// <summary>
        /// Announces that an arrears repayment was voided (FuntionControl26). The member gets one
        /// notification. Staff with phones get a second one, whose single entry holds all their
        /// numbers joined by commas.
        /// </summary>
        public void SendArrearsVoid(ArrearageInfo arr )
        {
            ISendMessageToMobileApp pushcontrol = new PushSendMessageControl();
            if (pushcontrol.CanSend(enumFuntionType.FuntionControl26))
            {
                
                string mobile1 = "";
                string commoncode = "";
                int count = 0;
                
                // The employee list is fetched before the text is built. Only its Phone values are
                // used, further down.
                IList<EmployeeInfo> emplist = pushcontrol.GetEmployeeList(enumFuntionType.FuntionControl26);

                commoncode = "还欠款单据作废：" + Environment.NewLine;
                  // TheMoney is formatted with up to two decimals and a leading minus is removed.
                  // For example, -150.5 becomes "-150.5" and then "150.5", and -20 becomes "20".
                  // The original date keeps the yyyy-MM-dd HH:mm:ss pattern.
                  commoncode +=string.Format("会员{0}，您于{1}的{2}元还欠款，已在{3}作废，原因：{4}。",
                    arr.MemberName,
                    arr.AddDate.ToString("yyyy-MM-dd HH:mm:ss"),
                    arr.TheMoney.ToString("0.##").TrimStart('-'),
                    DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"),
                    (arr.Memo == "" ? "无" : arr.Memo));

                //整合数据
                  CheckPurviewMobileSendMesssage p = new CheckPurviewMobileSendMesssage();
                  string pointCode = "";
                  string shopCode = RunTimeData.Instance.LocalShop.ShopCode;
                  string shopName = RunTimeData.Instance.LocalShop.ShopName;
                  string cId = "";
                  string cTime = "";
                  string isToAll = "";
                // The member is reloaded by arr.MemberCode for the local shop. That record
                // supplies the mobile number and identity for both notifications.
                MemberInfo memberinfo = MemberControl.Instance().LoadMemberInfo(arr.MemberCode,shopCode);

                mobile1 = memberinfo.Mobile;
                if (mobile1 != "")
                {
                    List<SendMobile> memList = new List<SendMobile>();
                    memList.Add(new SendMobile(mobile1, enumPointType.memPoint, commoncode, "", "", memberinfo.MemberNum, memberinfo.Name));
                    NotificationInfo notificationInfo = new NotificationInfo(pointCode, shopCode, shopName, cId, "", count, cTime, isToAll, memList, EnuMessageType.MemberCard, "", "");
                    p.SendMessageByMobile(notificationInfo);
                    // mobile1 is cleared because it is reused below as the accumulator for the
                    // staff phone list.
                    mobile1 = "";

                }


                mobile1 = "";

                // Non-empty phones are appended with a trailing comma. For example, phones A, ""
                // and B give "A,B," and count 2.
                foreach (EmployeeInfo e in emplist)
                {
                    if (e.Phone != "")
                    {
                        mobile1 += e.Phone + ",";
                        // count ends as the number of non-empty employee phones and is passed with
                        // the staff notification.
                        count++;
                    }
                }
                p = new CheckPurviewMobileSendMesssage();
                pointCode = "";
                shopCode = RunTimeData.Instance.LocalShop.ShopCode;
                shopName = RunTimeData.Instance.LocalShop.ShopName;
                cId = "";
                cTime = "";
                isToAll = "";
                // When no employee has a phone, mobile1 stays empty and no staff notification is
                // sent.
                if (mobile1 != "")
                {
                    // Removes the trailing comma, turning "A,B," into "A,B".
                    mobile1 = mobile1.TrimEnd(',');
                    List<SendMobile> memList = new List<SendMobile>();
                    // One SendMobile entry carries the whole comma-joined list with the
                    // employeePoint type, while the member entry above used memPoint.
                    memList.Add(new SendMobile(mobile1, enumPointType.employeePoint, commoncode, "", "", memberinfo.MemberNum, memberinfo.Name));
                    NotificationInfo notificationInfo = new NotificationInfo(pointCode, shopCode, shopName, cId, "", count, cTime, isToAll, memList, EnuMessageType.MemberCard, "", "");
                    p.SendMessageByMobile(notificationInfo);
                    mobile1 = "";

                }

                mobile1 = "";
            }
        }

        /// <summary>
        /// Announces an arrears repayment (FuntionControl27). It follows the same two-step flow as
        /// the voiding notice: the member mobile first, then one comma-joined entry for employees
        /// with phones. The money string and memo are inserted as given.
        /// </summary>
        public void SendAlsoArrears(MemberInfo memberinfo, string money, string memo)
        {
            ISendMessageToMobileApp pushcontrol = new PushSendMessageControl();
            if (pushcontrol.CanSend(enumFuntionType.FuntionControl27))
            {

                string mobile1 = "";
                string commoncode = "";
                int count = 0;

                IList<EmployeeInfo> emplist = pushcontrol.GetEmployeeList(enumFuntionType.FuntionControl27);

                commoncode = "还欠款：" + Environment.NewLine;
                // The time is truncated to whole seconds and formatted with the culture's default
                // pattern. An empty memo is printed as 无.
                commoncode += string.Format("于{0},会员{1},您还款{2},备注:{3}。",
                    DateTime.Parse
                        (DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")),
                    memberinfo.Name,
                    money,
                    (memo == "" ? "无" : memo));

                //整合数据
                CheckPurviewMobileSendMesssage p1 = new CheckPurviewMobileSendMesssage();
                string pointCode = "";
                string shopCode = RunTimeData.Instance.LocalShop.ShopCode;
                string shopName = RunTimeData.Instance.LocalShop.ShopName;
                string cId = "";
                string cTime = "";
                string isToAll = "";

                // Unlike the voiding notice, the member's mobile comes from the passed MemberInfo,
                // with no reload.
                mobile1 = memberinfo.Mobile;
                if (mobile1 != "")
                {
                    List<SendMobile> memList = new List<SendMobile>();
                    memList.Add(new SendMobile(mobile1, enumPointType.memPoint, commoncode, "", "", memberinfo.MemberNum, memberinfo.Name));
                    NotificationInfo notificationInfo = new NotificationInfo(pointCode, shopCode, shopName, cId, "", count, cTime, isToAll, memList, EnuMessageType.MemberCard, "", "");
                    p1.SendMessageByMobile(notificationInfo);
                    mobile1 = "";

                }


                mobile1 = "";

                // Builds "A,B," style text from non-empty employee phones and counts them. With no
                // phones, no staff notification is sent.
                foreach (EmployeeInfo e in emplist)
                {
                    if (e.Phone != "")
                    {
                        mobile1 += e.Phone + ",";
                        count++;
                    }
                }
                p1 = new CheckPurviewMobileSendMesssage();
                pointCode = "";
                shopCode = RunTimeData.Instance.LocalShop.ShopCode;
                shopName = RunTimeData.Instance.LocalShop.ShopName;
                cId = "";
                cTime = "";
                isToAll = "";
                if (mobile1 != "")
                {
                    // Drops the final comma before the joined list becomes one employeePoint
                    // entry.
                    mobile1 = mobile1.TrimEnd(',');
                    List<SendMobile> memList = new List<SendMobile>();
                    memList.Add(new SendMobile(mobile1, enumPointType.employeePoint, commoncode, "", "", memberinfo.MemberNum, memberinfo.Name));
                    NotificationInfo notificationInfo = new NotificationInfo(pointCode, shopCode, shopName, cId, "", count, cTime, isToAll, memList, EnuMessageType.MemberCard, "", "");
                    p1.SendMessageByMobile(notificationInfo);
                    mobile1 = "";

                }

                mobile1 = "";

            }
        }

        /// <summary>
        /// Announces a change to a card's expiry date (FuntionControl30). The flow matches the
        /// deposit notice: a member notification if Mobile is not empty, then the staff queue with
        /// the member's text and identity written into each entry.
        /// </summary>
        public void SendCardValidModification(MemberInfo memberinfo,string cardName,string oldTime,string newTime)
        {
            ISendMessageToMobileApp pushcontrol = new PushSendMessageControl();
            if (pushcontrol.CanSend(enumFuntionType.FuntionControl30))
            {
                int count = 0;
                string arriCommonCode = "";
                arriCommonCode = "卡有效期修改：" + Environment.NewLine;
                // Exactly the string 9999年12月31日 as the old date is shown as 9998年12月31日, and any
                // other old date appears as passed. The new date is always shown as passed.
                arriCommonCode += string.Format("于{0},会员{1},您的{2}卡的有效截止日期由{3}改为{4}。",
                    DateTime.Parse
                        (DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")),
                    memberinfo.Name,
                    cardName,
                    (oldTime == "9999年12月31日" ? "9998年12月31日" : oldTime),
                    newTime);
                //整合数据
                CheckPurviewMobileSendMesssage p = new CheckPurviewMobileSendMesssage();
                string pointCode = "";
                string shopCode = RunTimeData.Instance.LocalShop.ShopCode;
                string shopName = RunTimeData.Instance.LocalShop.ShopName;
                string cId = "";
                string cTime = "";
                string isToAll = "";
                string mobile = memberinfo.Mobile;
                if (mobile != "")
                {
                    List<SendMobile> memList = new List<SendMobile>();
                    memList.Add(new SendMobile(mobile, enumPointType.memPoint, arriCommonCode, "", "", memberinfo.MemberNum, memberinfo.Name));
                    NotificationInfo notificationInfo = new NotificationInfo(pointCode, shopCode, shopName, cId, "", count, cTime, isToAll, memList, EnuMessageType.MemberCard, "", "");
                    p.SendMessageByMobile(notificationInfo);
                }

                // The staff queue is sent even when the member had no mobile, as long as it has
                // entries.
                Queue<SendMobile> phoneList = GetAddachMobile(enumFuntionType.FuntionControl30);
                p = new CheckPurviewMobileSendMesssage();
                pointCode = "";
                shopCode = RunTimeData.Instance.LocalShop.ShopCode;
                shopName = RunTimeData.Instance.LocalShop.ShopName;
                cId = "";
                cTime = "";
                isToAll = "";
                if (phoneList.Count > 0)
                {
                    foreach (SendMobile ht in phoneList)
                    {
                        ht.MessageContent = arriCommonCode;
                        ht.CustomerCode = memberinfo.MemberNum;
                        ht.CustomerName = memberinfo.Name;
                    }
                    NotificationInfo notificationInfo = new NotificationInfo(pointCode, shopCode, shopName, cId, arriCommonCode, count, cTime, isToAll, phoneList, EnuMessageType.MemberCard, "", "");
                    p.SendMessageByMobile(notificationInfo);
                }
            }
        }

        /// <summary>
        /// Announces a gift to a member (FuntionControl28). The text depends on LargessType. The
        /// member is reloaded by code for the member notification, and the staff queue is sent
        /// separately.
        /// </summary>
        public void SendLargess(LargessInfo largess)
        {
            ISendMessageToMobileApp pushcontrol = new PushSendMessageControl();
            if (pushcontrol.CanSend(enumFuntionType.FuntionControl28))
            {
                int count = 0;
                string arriCommonCode = "";
                arriCommonCode = "赠送及管理：" + Environment.NewLine;
                // Times-card, goods and project gifts read LargessNum as a count and name the item
                // from GoodsName.
                if (largess.LargessType == "次卡" || largess.LargessType == "商品" || largess.LargessType == "项目")
                {
                    arriCommonCode += string.Format("于{0},会员{1},赠送给您{2}{3}次,备注:{4}。",
                    DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"),
                    largess.MemberName,
                    largess.GoodsName,
                    largess.LargessNum,
                    (largess.SpecialPescription == "" ? "无" : largess.SpecialPescription));
                }
                else if (largess.LargessType == "金额")
                {
                    // A 金额 gift reads LargessNum as an amount in yuan and adds Reason. No
                    // separator is placed between the reason and 备注.
                    arriCommonCode += string.Format("于{0},会员{1},赠送给您{2}元,赠送原因为：{3}备注:{4}。",
                    DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"),
                    largess.MemberName,
                    largess.LargessNum,
                    largess.Reason,
                    (largess.SpecialPescription == "" ? "无" : largess.SpecialPescription));
                }
                else
                {
                    // Any other LargessType, including an empty one, produces the voucher wording
                    // with LargessNum as the amount.
                    arriCommonCode += string.Format("于{0},会员{1},赠送给您{2}元代金券,备注:{3}。",
                    DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"),
                    largess.MemberName,
                    largess.LargessNum,
                    (largess.SpecialPescription == "" ? "无" : largess.SpecialPescription));
                }
               
                //整合数据
                CheckPurviewMobileSendMesssage p = new CheckPurviewMobileSendMesssage();
                string pointCode = "";
                string shopCode = RunTimeData.Instance.LocalShop.ShopCode;
                string shopName = RunTimeData.Instance.LocalShop.ShopName;
                string cId = "";
                string cTime = "";
                string isToAll = "";
                // The member record is loaded by largess.MemberCode. Its Mobile and identity are
                // used, not the MemberName printed in the text.
                MemberInfo memberinfo = MemberControl.Instance().LoadMemberInfo(largess.MemberCode, shopCode);
                string mobile = memberinfo.Mobile;
                if (mobile != "")
                {
                    List<SendMobile> memList = new List<SendMobile>();
                    memList.Add(new SendMobile(mobile, enumPointType.memPoint, arriCommonCode, "", "", memberinfo.MemberNum, memberinfo.Name));
                    NotificationInfo notificationInfo = new NotificationInfo(pointCode, shopCode, shopName, cId, "", count, cTime, isToAll, memList, EnuMessageType.MemberCard, "", "");
                    p.SendMessageByMobile(notificationInfo);
                }

                // Staff entries are sent only when GetAddachMobile returned at least one.
                Queue<SendMobile> phoneList = GetAddachMobile(enumFuntionType.FuntionControl28);
                p = new CheckPurviewMobileSendMesssage();
                pointCode = "";
                shopCode = RunTimeData.Instance.LocalShop.ShopCode;
                shopName = RunTimeData.Instance.LocalShop.ShopName;
                cId = "";
                cTime = "";
                isToAll = "";
                if (phoneList.Count > 0)
                {
                    foreach (SendMobile ht in phoneList)
                    {
                        ht.MessageContent = arriCommonCode;
                        ht.CustomerCode = memberinfo.MemberNum;
                        ht.CustomerName = memberinfo.Name;
                    }
                    NotificationInfo notificationInfo = new NotificationInfo(pointCode, shopCode, shopName, cId, arriCommonCode, count, cTime, isToAll, phoneList, EnuMessageType.MemberCard, "", "");
                    p.SendMessageByMobile(notificationInfo);
                }
            }
        }


        /// <summary>
        /// Announces the reversal of a gift (FuntionControl29). The member's entry joins the staff
        /// queue, so everyone is reached through one notification. The gift date and goods text are
        /// inserted exactly as passed.
        /// </summary>
        public void SendLargessVoid(string name,string membercode, string ticket, string largessDate, string goods, string memo)
        {
            ISendMessageToMobileApp pushcontrol = new PushSendMessageControl();
            if (pushcontrol.CanSend(enumFuntionType.FuntionControl29))
            {
                // The staff queue is fetched before the text is built. The member entry is added
                // to it further down.
                Queue<SendMobile> phoneList = GetAddachMobile(enumFuntionType.FuntionControl29);
                int count = 0;
                string arriCommonCode = "";
                arriCommonCode = "赠送操作错误更正：" + Environment.NewLine;
                arriCommonCode += string.Format("会员{0}您好，于{1}赠送给您的{2}已在{3}撤销，原因：{4}。",
                    name,
                    largessDate,
                    goods,
                    DateTime.Parse
                        (DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")),
                    (memo == "" ? "无" : memo));

                //整合数据
                CheckPurviewMobileSendMesssage p = new CheckPurviewMobileSendMesssage();
                string pointCode = "";
                string shopCode = RunTimeData.Instance.LocalShop.ShopCode;
                string shopName = RunTimeData.Instance.LocalShop.ShopName;
                string cId = "";
                string cTime = "";
                string isToAll = "";
                MemberInfo memberinfo = MemberControl.Instance().LoadMemberInfo(membercode, shopCode);

                // The member entry is enqueued without checking whether Mobile is empty, so the
                // queue is never empty and the Count check below always passes.
                phoneList.Enqueue(new SendMobile(memberinfo.Mobile, enumPointType.memPoint, arriCommonCode,"","",memberinfo.MemberNum,memberinfo.Name));

                if (phoneList.Count > 0)
                {
                    // The loop rewrites every entry, including the member's own, with the same
                    // text and member identity.
                    foreach (SendMobile ht in phoneList)
                    {
                        ht.MessageContent = arriCommonCode;
                        ht.CustomerCode = memberinfo.MemberNum;
                        ht.CustomerName = memberinfo.Name;
                    }
                    NotificationInfo notificationInfo = new NotificationInfo(pointCode, shopCode, shopName, cId, arriCommonCode, count, cTime, isToAll, phoneList, EnuMessageType.MemberCard, "", "");
                    p.SendMessageByMobile(notificationInfo);
                }
            }
        }


        /// <summary>
        /// Sends a top-up notice (FuntionControl34) to the staff queue and the member in one
        /// notification. The text names the local shop, card type, amount paid and balance, and
        /// adds the unpaid part when an arrearage is passed.
        /// </summary>
        public void SendFillCard(ConsumptionInformation consumption, MemberData memberdata, ArrearageInfo arrearage, MemberCardInfo membercard)
        {
            ISendMessageToMobileApp pushcontrol = new PushSendMessageControl();
            if (pushcontrol.CanSend(enumFuntionType.FuntionControl34))
            {
                int count = 0;
                IList<EmployeeInfo> emplist = pushcontrol.GetEmployeeList(enumFuntionType.FuntionControl34);
                string arriCommonCode = "卡充值：" + Environment.NewLine;
                // A null arrearage selects the fully paid wording. Otherwise arrearage.TheMoney is
                // shown as 未付款.
                if (arrearage == null)
                {
                    // With the #.## format a balance of 12.345 prints as 12.35, and a zero balance
                    // prints as an empty string. consumption.Sales is inserted with its default
                    // formatting.
                    arriCommonCode += string.Format("{0}提醒您,尊敬的会员{1},感谢您为【{2}】充值{3}元,当前余额{4}元",
                        RunTimeData.Instance.LocalShop.ShopName,   memberdata.Name,
                        membercard.MemberCardTypeName,consumption.Sales,membercard.CardBalance.ToString("#.##"));
                }
                else
                {
                    arriCommonCode += string.Format("{0}提醒您,尊敬的会员{1},感谢您为【{2}】充值{3}元,当前余额{4}元,未付款{5}元",
                        RunTimeData.Instance.LocalShop.ShopName,   memberdata.Name, membercard.MemberCardTypeName, consumption.Sales,
                        membercard.CardBalance.ToString("#.##"),
                        arrearage.TheMoney.ToString("#.##"));
                }
                //整合数据
                CheckPurviewMobileSendMesssage p = new CheckPurviewMobileSendMesssage();
                string pointCode = "";
                string shopCode = RunTimeData.Instance.LocalShop.ShopCode;
                string shopName = RunTimeData.Instance.LocalShop.ShopName;
                string cId = "";
                string cTime = "";
                string isToAll = "";
                // The member is reloaded by memberdata.MemberCode for the local shop, and that
                // record supplies the mobile number and identity.
                MemberInfo memberinfo = MemberControl.Instance().LoadMemberInfo(memberdata.MemberCode, shopCode);
                Queue<SendMobile> phoneList = GetAddachMobile(enumFuntionType.FuntionControl34);
                // The member entry is added after the staff entries, with no empty-mobile check,
                // so one notification always goes out.
                phoneList.Enqueue(new SendMobile(memberinfo.Mobile, enumPointType.memPoint, arriCommonCode, "", "", memberinfo.MemberNum, memberinfo.Name));
                if (phoneList.Count > 0)
                {
                    foreach (SendMobile ht in phoneList)
                    {
                        ht.MessageContent = arriCommonCode;
                        ht.CustomerCode = memberinfo.MemberNum;
                        ht.CustomerName = memberinfo.Name;
                    }
                    NotificationInfo notificationInfo = new NotificationInfo(pointCode, shopCode, shopName, cId, arriCommonCode, count, cTime, isToAll, phoneList, EnuMessageType.MemberCard, "", "");
                    p.SendMessageByMobile(notificationInfo);
                }
            }    
        
        }

        /// <summary>
        /// Announces a card level change (FuntionControl36) and sends one notification to the staff
        /// queue plus the member. The change itself is described by log.Result.
        /// </summary>
        public void SendChangeMemberCardLeavel(MemberCardInfo  memberCard, CardModifiedLog log)
        {
            ISendMessageToMobileApp pushcontrol = new PushSendMessageControl();
            if (pushcontrol.CanSend(enumFuntionType.FuntionControl36))
            {
                int count = 0;
                IList<EmployeeInfo> emplist = pushcontrol.GetEmployeeList(enumFuntionType.FuntionControl36);
                string arriCommonCode = "卡级别调整：" + Environment.NewLine;
                // When memberCard is null the text is only the heading line.
                if (memberCard!=null)
                {
                    arriCommonCode += string.Format("{0}提醒您,尊敬的会员{1},已将您的会员卡{2}", RunTimeData.Instance.LocalShop.ShopName,memberCard.MemberName,log.Result);
                }
                //整合数据
                CheckPurviewMobileSendMesssage p = new CheckPurviewMobileSendMesssage();
                string pointCode = "";
                string shopCode = RunTimeData.Instance.LocalShop.ShopCode;
                string shopName = RunTimeData.Instance.LocalShop.ShopName;
                string cId = "";
                string cTime = "";
                string isToAll = "";
                // The member is reloaded by the card's MemberCode, and that record supplies the
                // phone and name for every entry. With no card only the staff are sent to.
                MemberInfo memberinfo = memberCard == null ? new MemberInfo() : MemberControl.Instance().LoadMemberInfo(memberCard.MemberCode, shopCode);
                Queue<SendMobile> phoneList = GetAddachMobile(enumFuntionType.FuntionControl36);
                if (memberCard != null) phoneList.Enqueue(new SendMobile(memberinfo.Mobile, enumPointType.memPoint, arriCommonCode, "", "", memberinfo.MemberNum, memberinfo.Name));
                if (phoneList.Count > 0)
                {
                    foreach (SendMobile ht in phoneList)
                    {
                        ht.MessageContent = arriCommonCode;
                        ht.CustomerCode = memberinfo.MemberNum;
                        ht.CustomerName = memberinfo.Name;
                    }
                    NotificationInfo notificationInfo = new NotificationInfo(pointCode, shopCode, shopName, cId, arriCommonCode, count, cTime, isToAll, phoneList, EnuMessageType.MemberCard, "", "");
                    p.SendMessageByMobile(notificationInfo);
                }
            }

        }



        /// <summary>
        /// Announces a change to a card's opening date (FuntionControl37) for either a stored-value
        /// card or a times card. The member entry joins the staff queue in one notification.
        /// </summary>
        public void SendChangeOpenCardDate(MemberCardInfo memberCard, MemberTimesCard memberTimesCardInfo, CardModifiedLog log, TimesCardChangeInfo timesLog)
        {
            ISendMessageToMobileApp pushcontrol = new PushSendMessageControl();
            if (pushcontrol.CanSend(enumFuntionType.FuntionControl37))
            {
                int count = 0;
                IList<EmployeeInfo> emplist = pushcontrol.GetEmployeeList(enumFuntionType.FuntionControl37);
                string arriCommonCode = "办卡日期调整：" + Environment.NewLine;
                // A non-null memberCard takes precedence and its log.Result is used. A times card
                // is used only when memberCard is null, and its text comes from timesLog.Memo.
                // When both are null only the heading remains.
                if (memberCard != null)
                {
                    arriCommonCode += string.Format("{0}提醒您,尊敬的{1}", RunTimeData.Instance.LocalShop.ShopName, log.Result);
                }
                else if (memberTimesCardInfo != null)
                {
                    arriCommonCode += string.Format("{0}提醒您,尊敬的{1}", RunTimeData.Instance.LocalShop.ShopName, timesLog.Memo);
                }
               
                //整合数据
                CheckPurviewMobileSendMesssage p = new CheckPurviewMobileSendMesssage();
                string pointCode = "";
                string shopCode = RunTimeData.Instance.LocalShop.ShopCode;
                string shopName = RunTimeData.Instance.LocalShop.ShopName;
                string cId = "";
                string cTime = "";
                string isToAll = "";
                // The member code follows the same precedence as the text. When both cards are
                // null it stays empty, and the empty code is passed to LoadMemberInfo.
                string memberCode = "";
                if (memberCard!=null)
                {
                    memberCode = memberCard.MemberCode;
                }
                else if (memberTimesCardInfo!=null)
                {
                    memberCode = memberTimesCardInfo.MemberCode;
                }
                MemberInfo memberinfo = MemberControl.Instance().LoadMemberInfo(memberCode, shopCode);
                Queue<SendMobile> phoneList = GetAddachMobile(enumFuntionType.FuntionControl37);

                // The member entry is enqueued without an empty-mobile check, so the queue always
                // holds at least this entry.
                phoneList.Enqueue(new SendMobile(memberinfo.Mobile, enumPointType.memPoint, arriCommonCode, "", "", memberinfo.MemberNum, memberinfo.Name));

                if (phoneList.Count > 0)
                {
                    foreach (SendMobile ht in phoneList)
                    {
                        ht.MessageContent = arriCommonCode;
                        ht.CustomerCode = memberinfo.MemberNum;
                        ht.CustomerName = memberinfo.Name;
                    }
                    NotificationInfo notificationInfo = new NotificationInfo(pointCode, shopCode, shopName, cId, arriCommonCode, count, cTime, isToAll, phoneList, EnuMessageType.MemberCard, "", "");
                    p.SendMessageByMobile(notificationInfo);
                }
            }
        }

        /// <summary>
        /// Announces a new stored-value card purchase (FuntionControl32). The member gets a
        /// separate notification if Mobile is not empty, then the staff queue is sent.
        /// </summary>
        public void SendMembershipCard(ArrearageInfo arrearage, MemberData memberData, MemberCardInfo memberCard, ConsumptionInformation consumption)
        {
            ISendMessageToMobileApp pushcontrol = new PushSendMessageControl();
            if (pushcontrol.CanSend(enumFuntionType.FuntionControl32))
            {
                int count = 0;
                string arriCommonCode = "办会员卡：" + Environment.NewLine;
                if (arrearage == null)
                {
                    // The placeholders are numbered out of order: {3} comes first in the text and
                    // holds memberData.ShopName, not the local shop name the other notices use.
                    // Sales is formatted with #.##, so 0 prints as an empty string.
                    arriCommonCode += string.Format("{3}提醒您,尊敬的会员{0},感谢您在本店办理了【{1}】,本次共消费{2}元",
                    memberData.Name, memberCard.MemberCardTypeName, consumption.Sales.ToString("#.##"),memberData.ShopName);
                }
                else
                {
                    arriCommonCode += string.Format("{4}提醒您,尊敬的会员{0},感谢您在本店办理了【{1}】,本次共消费{2}元,未付款{3}元",
                    memberData.Name, memberCard.MemberCardTypeName, consumption.Sales.ToString("#.##"), arrearage.TheMoney.ToString("#.##"),memberData.ShopName);
                }
                //整合数据
                CheckPurviewMobileSendMesssage p = new CheckPurviewMobileSendMesssage();
                string pointCode = "";
                string shopCode = RunTimeData.Instance.LocalShop.ShopCode;
                string shopName = RunTimeData.Instance.LocalShop.ShopName;
                string cId = "";
                string cTime = "";
                string isToAll = "";
                // The member is reloaded by memberData.MemberCode, and only that record supplies
                // the mobile number and identity.
                MemberInfo memberinfo = MemberControl.Instance().LoadMemberInfo(memberData.MemberCode, shopCode);
                string mobile = memberinfo.Mobile;
                if (mobile != "")
                {
                    List<SendMobile> memList = new List<SendMobile>();
                    memList.Add(new SendMobile(mobile, enumPointType.memPoint, arriCommonCode, "", "", memberinfo.MemberNum, memberinfo.Name));
                    NotificationInfo notificationInfo = new NotificationInfo(pointCode, shopCode, shopName, cId,"", count, cTime, isToAll, memList, EnuMessageType.MemberCard, "", "");
                    p.SendMessageByMobile(notificationInfo);
                    mobile = "";
                }
                // The staff queue is requested for FuntionControl32, the same type that gated this
                // method.
                Queue<SendMobile> phoneList = GetAddachMobile(enumFuntionType.FuntionControl32);
                p = new CheckPurviewMobileSendMesssage();
                pointCode = "";
                shopCode = RunTimeData.Instance.LocalShop.ShopCode;
                shopName = RunTimeData.Instance.LocalShop.ShopName;
                cId = "";
                cTime = "";
                isToAll = "";
                if (phoneList.Count > 0)
                {
                    foreach (SendMobile ht in phoneList)
                    {
                        ht.MessageContent = arriCommonCode;
                        ht.CustomerCode = memberinfo.MemberNum;
                        ht.CustomerName = memberinfo.Name;
                    }
                    NotificationInfo notificationInfo = new NotificationInfo(pointCode, shopCode, shopName, cId, arriCommonCode, count, cTime, isToAll, phoneList, EnuMessageType.MemberCard, "", "");
                    p.SendMessageByMobile(notificationInfo);
                }
            }       
        }

        /// <summary>
        /// Announces a new times card purchase. It uses the same flow and wording pattern as the
        /// stored-value card notice, with the card named by timesCard.CardTypeName.
        /// </summary>
        public void SendTransactCardForTimesCard(ArrearageInfo arrearage, MemberData memberData, MemberTimesCard timesCard, ConsumptionInformation consumption)
        {
            ISendMessageToMobileApp pushcontrol = new PushSendMessageControl();
            // This method checks FuntionControl32, the same function type as the stored-value card
            // notice. Enabling or disabling one therefore does the same for the other, and both
            // draw staff from the same queue.
            if (pushcontrol.CanSend(enumFuntionType.FuntionControl32))
            {
                int count = 0;
                string arriCommonCode = "办次卡：" + Environment.NewLine;
                if (arrearage == null)
                {
                    arriCommonCode += string.Format("{3}提醒您,尊敬的会员{0},感谢您在本店办理了【{1}】,本次共消费{2}元",
                    memberData.Name, timesCard.CardTypeName, consumption.Sales.ToString("#.##"), memberData.ShopName);
                }
                else
                {
                    // When an arrearage is passed, {3} is its unpaid amount and {4}, placed first
                    // in the text, is memberData.ShopName.
                    arriCommonCode += string.Format("{4}提醒您,尊敬的会员{0},感谢您在本店办理了【{1}】,本次共消费{2}元,未付款{3}元",
                    memberData.Name, timesCard.CardTypeName, consumption.Sales.ToString("#.##"), arrearage.TheMoney.ToString("#.##"), memberData.ShopName);
                }
                //整合数据
                CheckPurviewMobileSendMesssage p = new CheckPurviewMobileSendMesssage();
                string pointCode = "";
                string shopCode = RunTimeData.Instance.LocalShop.ShopCode;
                string shopName = RunTimeData.Instance.LocalShop.ShopName;
                string cId = "";
                string cTime = "";
                string isToAll = "";
                // The reloaded member's Mobile decides whether the member notification is sent,
                // and its identity is written into every staff entry below.
                MemberInfo memberinfo = MemberControl.Instance().LoadMemberInfo(memberData.MemberCode, shopCode);
                string mobile = memberinfo.Mobile;
                if (mobile != "")
                {
                    List<SendMobile> memList = new List<SendMobile>();
                    memList.Add(new SendMobile(mobile, enumPointType.memPoint, arriCommonCode, "", "", memberinfo.MemberNum, memberinfo.Name));
                    NotificationInfo notificationInfo = new NotificationInfo(pointCode, shopCode, shopName, cId, "", count, cTime, isToAll, memList, EnuMessageType.MemberCard, "", "");
                    p.SendMessageByMobile(notificationInfo);
                    mobile = "";
                }
                // Staff entries come from FuntionControl32 and are sent in one notification only
                // when the queue is not empty.
                Queue<SendMobile> phoneList = GetAddachMobile(enumFuntionType.FuntionControl32);
                p = new CheckPurviewMobileSendMesssage();
                pointCode = "";
                shopCode = RunTimeData.Instance.LocalShop.ShopCode;
                shopName = RunTimeData.Instance.LocalShop.ShopName;
                cId = "";
                cTime = "";
                isToAll = "";
                if (phoneList.Count > 0)
                {
                    foreach (SendMobile ht in phoneList)
                    {
                        ht.MessageContent = arriCommonCode;
                        ht.CustomerCode = memberinfo.MemberNum;
                        ht.CustomerName = memberinfo.Name;
                    }
                    NotificationInfo notificationInfo = new NotificationInfo(pointCode, shopCode, shopName, cId, arriCommonCode, count, cTime, isToAll, phoneList, EnuMessageType.MemberCard, "", "");
                    p.SendMessageByMobile(notificationInfo);
                }
            }
        }

    }
}
