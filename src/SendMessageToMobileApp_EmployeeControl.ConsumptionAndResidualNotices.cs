/*
 * Builds consumption, times-card, text and coupon notices from sales and member data and pushes
 * them to mobile terminals: to the member's own phone as a 营业员终端 point, to employees returned by
 * PushSendMessageControl for a function type, and to a member's maintaining employee. Each public
 * method first asks PushSendMessageControl.CanSend for its enumFuntionType and sends nothing when
 * that is false. Recipients are collected as SendMobile entries in a list or queue and wrapped in
 * a NotificationInfo with shop code and name. That notification goes to
 * CheckPurviewMobileSendMesssage: SendMessageByMobile for consumption and coupon notices,
 * SendWorkMessageByMobiles for reminders and text messages. Three private helpers turn the
 * employee lists for a function type into queues, each tagging entries with its own point type.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using XManager.DAL;
using XManager.Model;
using XManager.Model.ServiceModel;
using XManager.WebService;
using XManager.Common;
using XManager.WebService.GeTuiService;

namespace XManager.Logic
{
    public partial class SendMessageToMobileApp_EmployeeControl
    {
        #region 享乐消费提醒
        /// <summary>
        /// 享乐消费提醒
        /// </summary>
        /// <param name="arrearage"></param>
        /// <param name="membercard"></param>
        /// <param name="consumpList"></param>
        public void SendConsumpHelp(ArrearageInfo arrearage, MemberCardInfo membercard, IList<ConsumptionInformation> consumpList)
        {
            // Card and card-less sales both use the Mobile无卡消费 switch; when it is off, neither the
            // member nor the management terminals are notified.
            if (new PushSendMessageControl().CanSend(enumFuntionType.Mobile无卡消费))
            {
                // When there is no card this header is replaced rather than appended to, so
                // card-less notices start with 无卡消费 instead.
                string serverContent = "会员卡消费：" + Environment.NewLine;
                // serialNo stays 0 and is passed unchanged to both NotificationInfo objects.
                int serialNo = 0;
                IList<ConsumptionInformation> consumList = new List<ConsumptionInformation>();
                string GoodsName = "";
                decimal consumCount = 0;
                // Every goods name is followed by a comma, so items A and B give "A,B," and the
                // comma before 本次 stays in the text; consumCount sums Sales, e.g. 30 and 12.5 give
                // 42.5.
                for (int i = 0; i < consumpList.Count; i++)
                {
                    GoodsName += consumpList[i].ConsumeGoodsName + ",";
                    consumCount += consumpList[i].Sales;
                }
                if (membercard != null)
                {
                    if (membercard.ShopCode != RunTimeData.Instance.LocalShop.ShopCode)
                    {
                        // A card from another shop gets only goods and total, no balance or
                        // arrears. The "#.##" format drops trailing zeros and renders 0 as an
                        // empty string, e.g. 42.50 prints as 42.5.
                        serverContent += string.Format("尊敬的会员您好！感谢您在本店购买了{0}本次共消费{1}元",GoodsName, consumCount.ToString("#.##"));

                    }
                    else if (arrearage == null)
                    {
                        // A card of this shop with no arrearage adds the card type name and
                        // CardBalance.
                        serverContent += string.Format("尊敬的会员您好！感谢您在本店购买了{0}本次共消费{1}元,当前【{2}】余额{3}元", GoodsName, consumCount.ToString("#.##"), membercard.MemberCardTypeName, membercard.CardBalance.ToString("#.##"));

                    }
                    else
                    {
                        // With an arrearage, its TheMoney is appended as the unpaid amount after
                        // the balance.
                        serverContent += string.Format("尊敬的会员您好！感谢您在本店购买了{0}本次共消费{1}元,当前【{2}】余额{3}元,未付款{4}元", GoodsName, consumCount.ToString("#.##"), membercard.MemberCardTypeName, membercard.CardBalance.ToString("#.##"), arrearage.TheMoney.ToString("#.##"));

                    }
                }
                else
                {
                    serverContent = "无卡消费：" + Environment.NewLine;
                    serverContent += string.Format("尊敬的会员您好！感谢您购买了{0}本次共消费{1}元", GoodsName, consumCount.ToString("#.##"));

                }


                CheckPurviewMobileSendMesssage check = new CheckPurviewMobileSendMesssage();
                string clientid = "";
                // Member lookup and shop fields use the card's shop when a card is present and the
                // local shop otherwise, so a card from another shop is resolved against that shop.
                string shopCode = membercard == null ? RunTimeData.Instance.LocalShop.ShopCode : membercard.ShopCode;
                string shopName = membercard == null ? RunTimeData.Instance.LocalShop.ShopName : membercard.ShopName;
                string operationType = "";
                string linkResourceCode = "";
                string icons = "";
                string tel = "";
                // The member code is read from the first consumption line, so consumpList must
                // hold at least one item, and only that line's member is notified.
                MemberInfo info = MemberControl.Instance().LoadMemberInfo(consumpList[0].MemberCode, shopCode);
                if (info != null)
                {
                    tel = info.Mobile;
                }
                // An unknown member leaves tel empty, which also keeps info from being
                // dereferenced inside this block.
                if (tel != "")
                {
                    List<SendMobile> sendMobileList = new List<SendMobile>();
                    // The member's entry carries the full text as a 营业员终端 point, while the
                    // notification-level content is left empty.
                    sendMobileList.Add(new SendMobile(tel, enumPointType.营业员终端, serverContent, "", "", info.MemberNum, info.Name));
                    NotificationInfo message = new NotificationInfo(clientid, shopCode, shopName, operationType, "", serialNo, linkResourceCode, icons, sendMobileList, EnuMessageType.会员消费信息通知, "", "");
                    check.SendMessageByMobile(message);
                }
                //推送给管理终端
                Queue<SendMobile> sendMobileQueue = GetAddachMobile(enumFuntionType.Mobile无卡消费);
                // Shop fields are recomputed by the same rules as above, so the management message
                // carries the same shop as the member message.
                check = new CheckPurviewMobileSendMesssage();
                clientid = "";
                shopCode = membercard == null ? RunTimeData.Instance.LocalShop.ShopCode : membercard.ShopCode;
                shopName = membercard == null ? RunTimeData.Instance.LocalShop.ShopName : membercard.ShopName;
                operationType = "";
                linkResourceCode = "";
                icons = "";
                // GetAddachMobile returns an empty queue when the function is disabled or no
                // employee is configured; then nothing is sent.
                if (sendMobileQueue.Count > 0)
                {
                    foreach (SendMobile SM in sendMobileQueue)
                    {
                        // Queue entries arrive with empty content and customer fields; they are
                        // filled here so each employee sees the member text and, when the member
                        // was found, the member number and name.
                        SM.MessageContent = serverContent;
                        SM.CustomerCode = info == null ? "" : info.MemberNum;
                        SM.CustomerName = info == null ? "" : info.Name;
                    }
                    // Unlike the member message, the management notification also carries
                    // serverContent as its own content.
                    NotificationInfo message = new NotificationInfo(clientid, shopCode, shopName, operationType, serverContent, serialNo, linkResourceCode, icons, sendMobileQueue, EnuMessageType.会员消费信息通知, "", "");
                    check.SendMessageByMobile(message);
                }

            }
        }
        #endregion
        #region 服务消费提醒
        /// <summary>
        /// 服务消费提醒
        /// </summary>
        /// <param name="memberTimescardItem"></param>
        /// <param name="membertimesService"></param>
        /// <param name="memberdata"></param>
        public void SendTimescardService(IList<MemberTimesCardItem> memberTimescardItem,
            IList<MemberTimesCardServiceMatter> membertimesService, MemberData memberdata)
        {
            // Times-card usage is gated by the same Mobile无卡消费 switch as SendConsumpHelp.
            if (new PushSendMessageControl().CanSend(enumFuntionType.Mobile无卡消费))
            {
                int serialNo = 0;
                string ServerContentString = "";
                string Server = "";
                // One text fragment is built for each card item that has at least one matching
                // service.
                for (int i = 0; i < memberTimescardItem.Count; i++)
                {
                    int times = 0;
                    // ht is recreated for every item, so duplicates are removed only within that
                    // item's count.
                    Hashtable ht = new Hashtable();
                    for (int j = 0; j < membertimesService.Count; j++)
                    {
                        // A service counts for an item when its UnitName equals the item's
                        // UnitTypeName, and each UnitCode-ServiceStamp pair counts once. Example:
                        // matching rows (U1,s1), (U1,s1), (U1,s2) give keys U1-s1 and U1-s2, so
                        // times is 2.
                        if (memberTimescardItem[i].UnitTypeName == membertimesService[j].UnitName)
                            if (!ht.Contains(membertimesService[j].UnitCode + "-" + membertimesService[j].ServiceStamp))
                            {
                                ht.Add(membertimesService[j].UnitCode + "-" + membertimesService[j].ServiceStamp, 1);
                                times++;
                            }
                    }
                    // Items with no matching service add nothing. Items whose ResidualTimes is not
                    // 100000 print the count and ResidualTimes directly, e.g. a unit type name
                    // followed by 2次 剩余5次,.
                    if (times != 0 && memberTimescardItem[i].ResidualTimes != 100000)
                    {
                        ServerContentString += memberTimescardItem[i].UnitTypeName + times.ToString() + "次 剩余" + memberTimescardItem[i].ResidualTimes.ToString() + "次,";
                    }
                    else if (times != 0)
                    {
                        string residualText = "";
                        // Items whose ResidualTimes equals 100000 load a card by the first item's
                        // TimesCardCode and ShopCode, whatever i is.
                        MemberTimesCard timesCard = new TimesCardControl().LoadByCode1(memberTimescardItem[0].TimesCardCode, memberTimescardItem[0].ShopCode);
                        // A found card on an item whose CardTypeName contains 不限次 prints the
                        // unlimited wording; otherwise the remaining count comes from the loaded
                        // card, or from the item when no card was found.
                        if (timesCard != null && memberTimescardItem[i].CardTypeName.Contains("不限次"))
                        {
                            residualText = "此卡为不限次次卡";
                        }
                        else
                        {
                            residualText = "剩余" + (timesCard == null ? memberTimescardItem[i].ResidualTimes.ToString() : timesCard.ResidualTimes.ToString()) + "次";
                        }
                        ServerContentString += memberTimescardItem[i].UnitTypeName + times.ToString() + "次," + residualText + ",";
                    }
                }
                // TrimEnd drops the trailing comma that every item line ends with; with no
                // matching service there is no line and nothing to drop.
                Server += string.Format("尊敬的会员{0},感谢您在本店消费了{1}", memberdata.Name, ServerContentString.TrimEnd(','));

                // The text always carries the 次卡消费 header and greeting, even when no item matched
                // and the fragment list is empty.
                string serverContent = "次卡消费：" + Environment.NewLine + Server;
                CheckPurviewMobileSendMesssage check = new CheckPurviewMobileSendMesssage();
                string clientid = "";
                // Unlike SendConsumpHelp, member lookup and shop fields always use the local shop.
                string shopCode = RunTimeData.Instance.LocalShop.ShopCode;
                string shopName = RunTimeData.Instance.LocalShop.ShopName;
                string operationType = "";
                string linkResourceCode = "";
                string icons = "";
                MemberInfo info = MemberControl.Instance().LoadMemberInfo(memberdata.MemberCode, shopCode);
                string tel = info == null ? "" : info.Mobile;
                // As in SendConsumpHelp, a member that is not found leaves the mobile empty.
                if (tel != "")
                {
                    List<SendMobile > sendMobileList = new List<SendMobile >();
                    // The member is reached as a 营业员终端 point, the same way as in SendConsumpHelp.
                    sendMobileList.Add(new SendMobile(tel, enumPointType.营业员终端, serverContent, "", "", info.MemberNum, info.Name));
                    NotificationInfo message = new NotificationInfo(clientid, shopCode, shopName, operationType, "", serialNo, linkResourceCode, icons, sendMobileList, EnuMessageType.会员消费信息通知, "", "");
                    check.SendMessageByMobile(message);
                }
                // Employees configured for Mobile无卡消费 get the same text, with member number and
                // name filled in when the member was found.
                Queue<SendMobile  > sendMobileQueue = GetAddachMobile(enumFuntionType.Mobile无卡消费);
                check = new CheckPurviewMobileSendMesssage();
                clientid = "";
                shopCode = RunTimeData.Instance.LocalShop.ShopCode;
                shopName = RunTimeData.Instance.LocalShop.ShopName;
                operationType = "";
                linkResourceCode = "";
                icons = "";
                if (sendMobileQueue.Count > 0)
                {
                    foreach (SendMobile SM in sendMobileQueue)
                    {
                        SM.MessageContent = serverContent;
                        SM.CustomerCode = info == null ? "" : info.MemberNum;
                        SM.CustomerName = info == null ? "" : info.Name;
                    }
                    NotificationInfo message = new NotificationInfo(clientid, shopCode, shopName, operationType, serverContent, serialNo, linkResourceCode, icons, sendMobileQueue, EnuMessageType.会员消费信息通知, "", "");
                    check.SendMessageByMobile(message);

                }
            }
        }
        #endregion
        #region 添加会员的附加号码
        // 添加会员的附加号码
        private Queue<SendMobile  > GetAddachMobile(enumFuntionType functionType)
        {
            // Returns an empty queue when CanSend is false or GetEmployeeList returns null or
            // nothing; callers test Count before sending.
            Queue<SendMobile  > sendMobileQueue = new Queue<SendMobile  >();
            PushSendMessageControl control = new PushSendMessageControl();
            if (control.CanSend(functionType))
            {
                IList<EmployeeInfo> employeeNumList = control.GetEmployeeList(functionType);
                if (employeeNumList != null && employeeNumList.Count > 0)
                {
                    foreach (EmployeeInfo employee in employeeNumList)
                    {
                        // Entries are 管理终端 points with empty content and customer fields that
                        // callers fill in; the employee's Phone is used as is.
                        sendMobileQueue.Enqueue(new SendMobile (employee.Phone,enumPointType.管理终端,"",employee.EmployeeNum,employee.Name,"",""));
                    }
                }
            }
            return sendMobileQueue;
        }
        #endregion

        /// <summary>
        /// Same pattern as GetAddachMobile, but draws on GetEmployEmployeeList and tags entries as
        /// 员工终端.
        /// </summary>
        private Queue<SendMobile  > GetEmployeeAddachMobile(enumFuntionType functionType)
        {
            Queue<SendMobile  > sendMobileQueue = new Queue<SendMobile  >();
            PushSendMessageControl control = new PushSendMessageControl();
            if (control.CanSend(functionType))
            {
                IList<EmployeeInfo> employeeNumList = control.GetEmployEmployeeList(functionType);
                if (employeeNumList != null && employeeNumList.Count > 0)
                {
                    foreach (EmployeeInfo employee in employeeNumList)
                    {
                        sendMobileQueue.Enqueue(new SendMobile (employee.Phone, enumPointType.员工终端,"", employee.EmployeeNum, employee.Name,"",""));
                    }
                }
            }
            return sendMobileQueue;
        }


        /// <summary>
        /// Same pattern again, with GetManagerEmployeeList and the 店长终端 point type.
        /// </summary>
        private Queue<SendMobile  > GetManagerAddachMobile(enumFuntionType functionType)
        {
            Queue<SendMobile  > sendMobileQueue = new Queue<SendMobile  >();
            PushSendMessageControl control = new PushSendMessageControl();
            if (control.CanSend(functionType))
            {
                IList<EmployeeInfo> employeeNumList = control.GetManagerEmployeeList(functionType);
                if (employeeNumList != null && employeeNumList.Count > 0)
                {
                    foreach (EmployeeInfo employee in employeeNumList)
                    {
                        sendMobileQueue.Enqueue(new SendMobile (employee.Phone, enumPointType.店长终端, "",employee.EmployeeNum, employee.Name, "", ""));
                    }
                }
            }
            return sendMobileQueue;
        }


        /// <summary>
        /// Chooses between an expiry notice and a usage-percentage notice. blanceDay is a day count
        /// added to now; when that date equals invaldDate by calendar day, the expiry text is used.
        /// Example: blanceDay "7" with invaldDate seven days from today gives the 到期 text;
        /// otherwise blancePrecent is shown.
        /// </summary>
        private string Gen到期提醒ContentMessage(string memberName, string cardType, DateTime invaldDate, string employeeName, string blanceDay, string blancePrecent)
        {
            // Empty strings become "0" so double.Parse gets a number; with blanceDay "0" the
            // expiry text appears only when invaldDate is today.
            if (blanceDay == "")
                blanceDay = "0";
            if (blancePrecent == "")
                blancePrecent = "0";
            DateTime date = DateTime.Now;
            date = date.AddDays(double.Parse(blanceDay));
            // Comparing yyyy-MM-dd strings ignores the time of day on both dates.
            if (date.ToString("yyyy-MM-dd") == invaldDate.ToString("yyyy-MM-dd"))
                return string.Format("会员:{0},所持有的{1}将于{2}到期，负责员工：{3},请做好跟进。", memberName, cardType, invaldDate.ToString("yyyy-MM-dd"), employeeName);
            else
                return string.Format("会员:{0},所持有的{1}将于{2}用了有效期的{4}%，负责员工：{3},请做好跟进。", memberName, cardType, invaldDate.ToString("yyyy-MM-dd"), employeeName, blancePrecent);
        }

        /// <summary>
        /// string.Format ignores arguments it has no placeholder for, so only cardName and times
        /// appear; memberName, maxValue and the service employee name do not reach the output.
        /// </summary>
        private string Gen次卡剩余次数ContentMessage(string memberName, string cardName, string times, string maxValue, string serviceEmployeeName)
        {
            return string.Format("【{1}】,现剩余次数{2}次,", memberName, cardName, times, maxValue, serviceEmployeeName==""?"无":serviceEmployeeName);
        }
        /// <summary>
        /// Produces the same fragment from only the two values it prints; NewSendTimesCardResdual
        /// builds an identical string inline.
        /// </summary>
        private string NewGen次卡剩余次数ContentMessage(string cardName, string times)
        {
            return string.Format("【{0}】,现剩余次数{1}次,", cardName, times);
        }

        #region 次卡剩余警报
        /// <summary>
        /// 次卡剩余警报
        /// </summary>
        /// <returns></returns>
        public void SendTimesCardResdual()
        {
            Queue<SendMobile> sendMobileEmployeeQueue = new Queue<SendMobile>();
            Queue<SendMobile> sendMobileQueue = new Queue<SendMobile>();
            PushSendMessageControl pushControl = new PushSendMessageControl();
            CheckPurviewMobileSendMesssage check = new CheckPurviewMobileSendMesssage();
            // Reminders use the Mobile次卡 switch and go to 员工终端 employees plus each member's
            // maintaining employee.
            if (pushControl.CanSend(enumFuntionType.Mobile次卡))
            {
                int serialNo = 0;
                sendMobileEmployeeQueue = GetEmployeeAddachMobile(enumFuntionType.Mobile次卡);
                // The 次卡剩余次数 setting holds the alarm threshold in Value1; without it nothing is
                // queried or sent, and a non-numeric value makes int.Parse throw.
                ISystemConfig config = new SystemConfigurationReader_FromDB().SetKey("次卡剩余次数").ReadConfig();
                if (config == null || config.Value1 == "")
                {
                    return;
                }

                TimesCardControl control = new TimesCardControl();
                // Each row is an object array read by position: 1 member name, 2 card name, 7
                // employee name, 8 member state, 9 employee code, 10 member code, 11 and 12
                // boolean text, 13 passed as customer code.
                System.Collections.IList list = control.PushNewTimesCardLess(RunTimeData.Instance.LocalShop.ShopCode, int.Parse(config.Value1));
                // No rows below the threshold means no notification at all.
                if (list == null || list.Count == 0)
                {
                    return;
                }
                // Counts rows that reach a maintaining employee with a phone; it only feeds the
                // progress text.
                int timescardSerialIndx = 1;
                //推送
                Dictionary<string, object> addDictionary = new Dictionary<string, object>();
                string clientid = "";
                string shopCode = RunTimeData.Instance.LocalShop.ShopCode;
                string shopName = RunTimeData.Instance.LocalShop.ShopName;
                string operationType = "g05";
                string linkResourceCode = "";
                string icons = "";

                // Recipients for all rows gather in one queue, which is sent once after the loop.
                foreach (object[] row in list)
                {
                    //判断预约情况
                    ReservationsControl Recontrol = new ReservationsControl();
                    // A row is sent only when member row[10] has a reservation between today and
                    // tomorrow, the state is not 流失, and both row[11] and row[12] parse as true;
                    // bool.Parse throws on text other than true or false.
                    IList<Reservations> reservationsList = Recontrol.GetReservationListByMemberCode(DateTime.Now.ToString("yyyy-MM-dd"), DateTime.Now.AddDays(1).ToString("yyyy-MM-dd"), row[10].ToString());
                    if (reservationsList != null && reservationsList.Count > 0
                        && row[8].ToString() != "流失" && bool.Parse(row[11].ToString()) && bool.Parse(row[12].ToString()))
                    {
                        // An empty row[7] is shown as 无.
                        string serverContent = string.Format("次卡剩余次数:" + Environment.NewLine + "会员{0}的(次卡) {1}低于最小警报值{2}次,负责员工：{3},请做好跟进。", row[1].ToString(), row[2].ToString(), config.Value1, row[7].ToString() == "" ? "无" : row[7].ToString());

                        EmployeeInfo maintainSeller = new EmployeeControl().NewloadByEmployCode(RunTimeData.Instance.LocalShop.ShopCode, row[9].ToString());
                        // Every 员工终端 employee gets one entry per qualifying row, so three
                        // qualifying rows for one member produce three messages to each.
                        foreach (SendMobile phoneNum in sendMobileEmployeeQueue)
                        {
                            sendMobileQueue.Enqueue(new SendMobile(phoneNum.Mobile, phoneNum.PointType, serverContent, phoneNum.EmployeeCode, phoneNum.EmployeeName, row[13].ToString(), row[1].ToString()));
                        }
                        //向维系的营业员终端发送
                        string serviceCode = maintainSeller == null ? "" : maintainSeller.Phone;
                        if (serviceCode != "")
                        {
                            // TrimEnd drops trailing commas from the phone; a phone made only of
                            // commas becomes empty and is skipped.
                            serviceCode = serviceCode.TrimEnd(',');
                            if (serviceCode != "")
                            {
                                // _setTextHandle, when set, receives progress such as 第1/5, with
                                // the row count as total.
                                if (_setTextHandle != null)
                                    _setTextHandle(string.Format("第{0}/{1}正在发送：-{2}", timescardSerialIndx.ToString(), list.Count.ToString(), serverContent));
                            }
                            if (serviceCode != "")
                            {

                                sendMobileQueue.Enqueue(new SendMobile(serviceCode, enumPointType.员工终端, serverContent, maintainSeller == null ? "" : maintainSeller.EmployeeNum, maintainSeller == null ? "" : maintainSeller.Name, row[13].ToString(), row[1].ToString()));

                            }
                            serviceCode = "";
                            timescardSerialIndx++;
                        }
                    }
                }
                // The queue is sent even when no row qualified, then with no entries.
                NotificationInfo message = new NotificationInfo(clientid, shopCode, shopName, operationType, "", serialNo, linkResourceCode, icons, sendMobileQueue, EnuMessageType.提醒通知, "", "");
                check.SendWorkMessageByMobiles(message);


            }

        }

        /// <summary>
        /// Applies the same selection as SendTimesCardResdual, but merges rows of one member so
        /// each member yields a single reminder listing all its cards.
        /// </summary>
        public void NewSendTimesCardResdual()
        {
            Queue<SendMobile> sendMobileEmployeeQueue = new Queue<SendMobile>();
            Queue<SendMobile> sendMobileQueue = new Queue<SendMobile>();
            PushSendMessageControl pushControl = new PushSendMessageControl();
            CheckPurviewMobileSendMesssage check = new CheckPurviewMobileSendMesssage();
            if (pushControl.CanSend(enumFuntionType.Mobile次卡))
            {
                int serialNo = 0;
                sendMobileEmployeeQueue = GetEmployeeAddachMobile(enumFuntionType.Mobile次卡);
                ISystemConfig config = new SystemConfigurationReader_FromDB().SetKey("次卡剩余次数").ReadConfig();
                if (config == null || config.Value1 == "")
                {
                    return;
                }

                TimesCardControl control = new TimesCardControl();
                System.Collections.IList list = control.PushNewTimesCardLess(RunTimeData.Instance.LocalShop.ShopCode, int.Parse(config.Value1));
                if (list == null || list.Count == 0)
                {
                    return;
                }
                int timescardSerialIndx = 1;
                //推送
                string clientid = "";
                string shopCode = RunTimeData.Instance.LocalShop.ShopCode;
                string shopName = RunTimeData.Instance.LocalShop.ShopName;
                string operationType = "g05";
                string linkResourceCode = "";
                string icons = "";

                //原始的list
                IList<PushTimesCardEntity> listTimesCard = new List<PushTimesCardEntity>();

                foreach (object[] row in list)
                {
                    //判断预约情况
                    PushTimesCardEntity ptcObj = new PushTimesCardEntity();
                    ReservationsControl Recontrol = new ReservationsControl();
                    IList<Reservations> reservationsList = Recontrol.GetReservationListByMemberCode(DateTime.Now.ToString("yyyy-MM-dd"), DateTime.Now.AddDays(1).ToString("yyyy-MM-dd"), row[10].ToString());
                    if (reservationsList != null && reservationsList.Count > 0
                        && row[8].ToString() != "流失" && bool.Parse(row[11].ToString()) && bool.Parse(row[12].ToString()))
                    {
                        // flag records whether this member already has an entity; when it does,
                        // the new ptcObj is discarded.
                        bool flag = false;

                        ptcObj.MemberCode = row[10].ToString();
                        ptcObj.MemberName = row[1].ToString();
                        ptcObj.MemberState = row[8].ToString();//会员状态
                        ptcObj.CardFollowState = bool.Parse(row[12].ToString());//会员卡是否需要跟踪
                        ptcObj.CardState = bool.Parse(row[11].ToString());//次卡是否需要跟进
                        ptcObj.EmployeeCode = row[9].ToString();
                        ptcObj.EmployeeName = row[7].ToString();
                        // row[3] is the remaining count, formatted like
                        // NewGen次卡剩余次数ContentMessage.
                        ptcObj.Text = string.Format("【{0}】,现剩余次数{1}次,", row[2].ToString(), row[3].ToString());

                        // A match on member code appends this card's fragment: rows for cards A (3
                        // left) and B (1 left) of one member end as one Text
                        // 【A】,现剩余次数3次,【B】,现剩余次数1次,. Name, state and employee come from that
                        // member's first row.
                        foreach(PushTimesCardEntity ptcObjTemp in listTimesCard)
                        {
                            if(ptcObjTemp.MemberCode == row[10].ToString())//说明当前会员有集合 不再新增再集合中
                            {
                                ptcObjTemp.Text += string.Format("【{0}】,现剩余次数{1}次,", row[2].ToString(), row[3].ToString());//追加text文本
                                flag = true;//标记集合中新增的 会员卡理由
                            }
                        }
                        if(!flag)//flag = false说明当前会员不再集合中，在遍历的时候取出来 新增
                        {
                            listTimesCard.Add(ptcObj);
                        }
                    }
                }

                // A second pass wraps each merged fragment list in the alarm text, overwriting
                // Text, then queues recipients as the row-based method does.
                foreach(PushTimesCardEntity ptcObjTemp in listTimesCard)
                {
                    ptcObjTemp.Text = string.Format("次卡剩余次数:" + Environment.NewLine + "会员{0}的(次卡) {1}低于最小警报值{2}次,负责员工：{3},请做好跟进。", ptcObjTemp.MemberName,ptcObjTemp.Text,config.Value1, ptcObjTemp.EmployeeName);

                    EmployeeInfo maintainSeller = new EmployeeControl().NewloadByEmployCode(RunTimeData.Instance.LocalShop.ShopCode, ptcObjTemp.EmployeeCode);//根据员工CODE 去查询员工信息 获取 员工手机号
                    foreach (SendMobile phoneNum in sendMobileEmployeeQueue)
                    {
                        sendMobileQueue.Enqueue(new SendMobile(phoneNum.Mobile, phoneNum.PointType, ptcObjTemp.Text, phoneNum.EmployeeCode, phoneNum.EmployeeName, ptcObjTemp.MemberCode, ptcObjTemp.MemberName));
                    }
                    //向维系的营业员终端发送
                    string serviceCode = maintainSeller == null ? "" : maintainSeller.Phone;
                    if (serviceCode != "")
                    {
                        serviceCode = serviceCode.TrimEnd(',');
                        if (serviceCode != "")
                        {
                            if (_setTextHandle != null)
                                _setTextHandle(string.Format("第{0}/{1}正在发送：-{2}", timescardSerialIndx.ToString(), list.Count.ToString(), ptcObjTemp.Text));
                        }
                        if (serviceCode != "")
                        {

                            sendMobileQueue.Enqueue(new SendMobile(serviceCode, enumPointType.员工终端, ptcObjTemp.Text, maintainSeller == null ? "" : maintainSeller.EmployeeNum, maintainSeller == null ? "" : maintainSeller.Name, ptcObjTemp.MemberCode, ptcObjTemp.MemberName));

                        }
                        serviceCode = "";
                        timescardSerialIndx++;
                    }
                }

            
                // One notification carries all members' entries; with no qualifying member its
                // queue is empty.
                NotificationInfo message = new NotificationInfo(clientid, shopCode, shopName, operationType, "", serialNo, linkResourceCode, icons, sendMobileQueue, EnuMessageType.提醒通知, "", "");
                check.SendWorkMessageByMobiles(message);


            }

        }
        #endregion

        /// <summary>
        /// Returns true when Mobile短信 is enabled, whether or not anything was sent, and false
        /// otherwise.
        /// </summary>
        public bool SendMessageInfo(IList<SendInfo> sendInfoList)
        {
            int serialNo = 0;
            ISendMessageToMobileApp pushControl = new PushSendMessageControl();
            if (pushControl.CanSend(enumFuntionType.Mobile短信))
            {
                // The employee list is read once and reused for every SendInfo.
                IList<EmployeeInfo> employeeNumList = pushControl.GetEmployeeList(enumFuntionType.Mobile短信);

                CheckPurviewMobileSendMesssage check = new CheckPurviewMobileSendMesssage();
                string sign = "";
                string shopCode = RunTimeData.Instance.LocalShop.ShopCode;
                string shopName = RunTimeData.Instance.LocalShop.ShopName;
                string operationType = "";
                string linkResourceCode = "";
                string icons = "";

                foreach (SendInfo myinfo in sendInfoList)
                {
                    //创建一个生产者Queue发送对象用来向营业员客户端发送信息
                    Queue<SendMobile  > sendMobileQueue = new Queue<SendMobile  >();

                    // SendInfo entries with an empty Resion are skipped.
                    string reason = myinfo.Resion;
                    if (reason == "")
                    {
                        continue;
                    }

                    // Members are looked up by phone. When none is found, neither the employees
                    // nor the phone get this entry. Only the first match supplies member number
                    // and name.
                    IList<MemberInfo> listobject = MemberControl.Instance().NewGetMemberByTel(myinfo.Tel, shopCode);

                    foreach (EmployeeInfo info in employeeNumList)
                    {
                        if (info.Phone != "" && listobject != null && listobject.Count > 0)
                        {
                            sendMobileQueue.Enqueue(new SendMobile(info.Phone, enumPointType.管理终端, reason, info.EmployeeNum, info.Name, listobject[0].MemberNum, listobject[0].Name));
                            // serialNo is never reset, so it counts employee entries across items:
                            // two employees with phones and three items with members reach 2, 4
                            // and 6.
                            serialNo++;
                        }
                    }
                    if (myinfo.Tel != "" && listobject != null && listobject.Count > 0)
                    {
                        // The looked-up phone itself is added as a 营业员终端 point.
                        sendMobileQueue.Enqueue(new SendMobile(myinfo.Tel, enumPointType.营业员终端, reason, "", "", listobject[0].MemberNum, listobject[0].Name));
                    }
                    if (sendMobileQueue.Count > 0)
                    {
                        // Each SendInfo gets its own notification, with the reason as content.
                        NotificationInfo message = new NotificationInfo(sign, shopCode, shopName, operationType, reason, serialNo, linkResourceCode, icons, sendMobileQueue, EnuMessageType.手机短信信息通知, "", "");
                        check.SendWorkMessageByMobiles(message);
                    }
                }
                return true;
            }
            else
            {
                return false;
            }
        }

        #region 优惠券消息推送
        /// <summary>
		/// 消息通知
        /// </summary>
        /// <param name="message"></param>
        /// <param name="couponTypeList"></param>
        /// <param name="memberList"></param>
        /// <param name="OperatorCode"></param>
        /// <param name="OperatorName"></param>
        /// <returns></returns>
        public bool SendCouponMessageinfo(string message, IList<CouponTypeInfo> couponTypeList, IList<MemberInfo> memberList, string OperatorCode, string OperatorName)
        {
            // Returns false when Mobile优惠券 is disabled, when memberList is empty, when saving
            // yields no coupons, or when the loop throws; returns true after every coupon is
            // processed.
            ISendMessageToMobileApp pushControl = new PushSendMessageControl();
            if (pushControl.CanSend(enumFuntionType.Mobile优惠券))
            {
                IList<CouponInfo> couponInfoList = new List<CouponInfo>();
                // Coupons are saved before any push, and nothing here reverts them when a later
                // step fails.
                new CouponControl().SaveCouponInfoList(message, couponTypeList, memberList, OperatorCode, OperatorName, out couponInfoList);
                int serialNo = 0;
                IList<EmployeeInfo> employeeNumList = pushControl.GetEmployeeList(enumFuntionType.Mobile优惠券);
                string serverContent = "优惠券：" + Environment.NewLine;

                string strMobiles = "";

                if (memberList != null && memberList.Count > 0 && couponInfoList != null && couponInfoList.Count > 0)
                {
                    #region   获取优惠劵对象
                    try
                    {
                        foreach (CouponInfo info in couponInfoList)
                        {

                            // Maps the state text to a code: 未使用 to 0, 已使用 to 1, anything else to
                            // -1. The CouponInfo objects themselves are changed.
                            if (info.State == "未使用")
                            {
                                info.State = "0";
                            }
                            else if (info.State == "已使用")
                            {
                                info.State = "1";
                            }
                            else
                            {
                                info.State = "-1";
                            }
                            
                            
                            //序列化对象处理，
                            Dictionary<string, string> dict = new Dictionary<string, string>();
                            // Dates are written as yyyy-MM-dd and the price with up to two
                            // decimals, e.g. 12.50 as 12.5 and 0 as 0.
                            dict.Add("couponName", info.CouponName);
                            dict.Add("couponTicket",info.CouponTicket);
                            dict.Add("efficaciousStartTime", info.EfficaciousStartTime.ToString("yyyy-MM-dd"));
                            dict.Add("efficaciousEndTime", info.EfficaciousEndTime.ToString("yyyy-MM-dd"));
                            dict.Add("introduce", info.Introduce);
                            dict.Add("message", info.Message);
                            dict.Add("price", info.Price.ToString("0.##"));
                            dict.Add("state", info.State);
                            dict.Add("stateChangedDate", info.StateChangedDate.ToString("yyyy-MM-dd"));

                            // strMobiles holds the JSON of the current coupon and is sent as
                            // message content.
                            strMobiles = SerialHelper.Serialiaze_JSON(dict);
                            CheckPurviewMobileSendMesssage check = new CheckPurviewMobileSendMesssage();
                            string sign = "";
                            string shopCode = RunTimeData.Instance.LocalShop.ShopCode;
                            string shopName = RunTimeData.Instance.LocalShop.ShopName;
                            string operationType = "";
                            string linkResourceCode = "";
                            string icons = "";

                            //创建一个生产者Queue发送对象用来向营业员客户端发送信息
                            Queue<SendMobile  > sendMobileQueue = GetAddachMobile(enumFuntionType.Mobile优惠券);
                            foreach (MemberInfo item in memberList)
                            {
                                // A member is added only when MemberNum equals the coupon's
                                // PossessMemberCode.
                                if (item.MemberNum == info.PossessMemberCode)
                                    sendMobileQueue.Enqueue(new SendMobile(item.Mobile, enumPointType.营业员终端, strMobiles, "", "", item.MemberNum, item.Name));
                            }

                            if (sendMobileQueue.Count > 0)
                            {
                                // Every entry, member entries included, gets the JSON and blank
                                // customer fields.
                                foreach (SendMobile SM in sendMobileQueue)
                                {
                                    SM.MessageContent = strMobiles;
                                    SM.CustomerCode = "";
                                    SM.CustomerName = "";
                                }
                                NotificationInfo messages = new NotificationInfo(sign, shopCode, shopName, operationType, strMobiles, serialNo, linkResourceCode, icons, sendMobileQueue, EnuMessageType.优惠券通知, "", "");
                                check.SendMessageByMobile(messages);
                            }

                        }
                        return true;
                    }
                    catch
                    {
                        // Any exception stops processing with false; coupons pushed before it stay
                        // pushed.
                        return false;
                    }
                    #endregion
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
        }
        #endregion
    }
}
