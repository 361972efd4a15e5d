/*
 * Builds mobile push notifications for store events: daily reports, low stock, member birthdays,
 * low card balances, non-operating income and expense, performance, commission and wage
 * adjustments, and voided debt repayments. Each public method creates a PushSendMessageControl and
 * continues only if CanSend reports that function type as enabled. It then gathers recipients,
 * either from employee and manager lists or from the queues returned by GetEmployeeAddachMobile
 * and GetManagerAddachMobile, and formats one message text. That text and the recipients go into a
 * NotificationInfo stamped with RunTimeData.Instance.LocalShop's code and name, which is passed to
 * CheckPurviewMobileSendMesssage. The methods keep no state between calls and can be called in any
 * order.
 */
using XManager.DAL;
using XManager.Model;
using XManager.WebService;
using XManager.WebService.GeTuiService;
using System;
using System.Collections.Generic;
using System.Linq;

namespace XManager.Logic
{
    /// <summary>
    /// 个推推送相关
    /// </summary>
    public partial class SendMessageToMobileApp_EmployeeControl
    {
        /// <summary>
        /// Holds the delegate given to the second constructor; it stays null when the parameterless
        /// constructor is used.
        /// </summary>
        SetTextHandle _setTextHandle;
        /// <summary>
        /// 个推推送相关
        /// </summary>
        public SendMessageToMobileApp_EmployeeControl()
        {
        }

        /// <summary>
        /// 个推推送相关
        /// </summary>
        /// <param name="handle"></param>
        public SendMessageToMobileApp_EmployeeControl(SendMessageToMobileApp_EmployeeControl.SetTextHandle handle)
        {
            // Only stores the handle; no other work happens at construction time.
            _setTextHandle = handle;
        }

        /// <summary>
        /// 发起日报推送
        /// </summary>
        /// <param name="message"></param>
        public void SendRiBao(string message)
        {
            // A new control is created on every call, so CanSend and the recipient lists are read
            // fresh each time.
            ISendMessageToMobileApp control = new PushSendMessageControl();
            //查询是否已进行推送参数设置
            if (control.CanSend(enumFuntionType.日报推送))
            {
                // Nothing increments this counter here, so the notification always reports a
                // business count of 0.
                int businessSum = 0;
                //获取所有需要推送的员工集合   
                IList<EmployeeInfo> employeeInfoList = control.GetEmployeeList(enumFuntionType.日报推送);
                //获取该成员集合中不在本店或为管理员
                IList<EmployeeInfo> employeeList = control.GetEmployEmployeeList(enumFuntionType.日报推送);
                // Managers are fetched separately so they can be tagged with
                // enumPointType.Manager, while the list above is tagged with enumPointType.Work.
                IList<EmployeeInfo> managerList = control.GetManagerEmployeeList(enumFuntionType.日报推送);
                // The gate uses the full push list, but the recipients come from employeeList and
                // managerList. If the full list is empty, nothing is sent even when the manager
                // list has entries. If it is non-empty while both sublists are empty, a
                // notification with no recipients is still built and sent.
                if(employeeInfoList.Count > 0)
                {
                    // The caller's text is prefixed with a header and a newline, e.g. message "营业额
                    // 100" becomes "日报内容:\n营业额 100".
                    string messageContent = "日报内容:" + "\n" + message;
                    CheckPurviewMobileSendMesssage send = new CheckPurviewMobileSendMesssage();
                    // Sender, employee and customer fields stay empty because a daily report
                    // concerns the whole shop rather than one person or customer.
                    string sendId = "";
                    string shopCode = RunTimeData.Instance.LocalShop.ShopCode;
                    string shopName = RunTimeData.Instance.LocalShop.ShopName;
                    string employeeCode = "";
                    string details = messageContent;
                    string customerCode = "";
                    string customerName = "";
                    List<SendMobile> mobileList = new List<SendMobile>();
                    // Every entry carries the same text plus the recipient's own number and name.
                    // Empty phones are not filtered here, and a person who is in both lists gets
                    // two entries.
                    foreach(EmployeeInfo info in employeeList)
                    {
                        mobileList.Add(new SendMobile(info.Phone,enumPointType.Work,details,info.EmployeeNum,info.Name));
                    }
                    foreach(EmployeeInfo info in managerList)
                    {
                        mobileList.Add(new SendMobile(info.Phone,enumPointType.Manager,details,info.EmployeeNum,info.Name));
                    }
                    // The same text is passed both as the notification body and inside each
                    // SendMobile; the last two arguments are always empty strings.
                    NotificationInfo notificationInfo = new NotificationInfo(sendId, shopCode, shopName, employeeCode, details, businessSum, customerCode, customerName, mobileList, EnuMessageType.日报店务表提成, "", "");
                    send.SendMessageByMobile(notificationInfo);
                }
            }
        }

        /// <summary>
        /// 库存警报推送
        /// </summary>
        /// <param name="storeInfo"></param>
        public void SendStoreageAlert(IList<GoodsStorageInfo> storeInfo)
        {
            // Collects the GoodsInfo records whose stock is at or below their minimum, and is used
            // later to build the alert text.
            IList<GoodsInfo> goodsList = new List<GoodsInfo>();
            // This instance is replaced on the first loop pass; it only serves as a starting
            // value.
            GoodsInfo goods = new GoodsInfo();

            Queue<SendMobile> employeeMobile_queue = new Queue<SendMobile>();
            Queue<SendMobile> managerMobile_queue = new Queue<SendMobile>();

            // One LoadByGoods lookup is made per storage row. This happens before the CanSend
            // check, so the lookups run even when stock alerts are disabled.
            foreach (GoodsStorageInfo store in storeInfo)
            {
                goods = new GoodsControl().LoadByGoods(store.GoodsCode);
                // The comparison is inclusive: a row with StorageNum 5 and MinStock 5 counts as
                // low, while 6 against 5 does not.
                if (store.StorageNum <= goods.MinStock)
                {
                    goodsList.Add(goods);
                }
            }
            ISendMessageToMobileApp control = new PushSendMessageControl();
            if (control.CanSend(enumFuntionType.库存警报推送))
            {
                string mobile = "";
                int businessSum = 0;
                // Recipients are only built when the push list for this function type has at least
                // one member.
                if (control.GetEmployeeList(enumFuntionType.库存警报推送).Count > 0)
                {
                    // These calls replace the empty queues created at the top, which are never
                    // filled on their own.
                    employeeMobile_queue = GetEmployeeAddachMobile(enumFuntionType.库存警报推送);
                    managerMobile_queue = GetManagerAddachMobile(enumFuntionType.库存警报推送);
                    CheckPurviewMobileSendMesssage send = new CheckPurviewMobileSendMesssage();
                    string sendId = "";
                    string shopCode = RunTimeData.Instance.LocalShop.ShopCode;
                    string shopName = RunTimeData.Instance.LocalShop.ShopName;
                    string employeeCode = "g12";
                    string details = "";
                    string customerCode = "";
                    string customerName = "";
                    // For each storage row, a line is appended for every low good with a matching
                    // code. Rows A (3, min 5) and B (10, min 5) give one line, for A only. A goods
                    // code that appears in several rows produces one line per matching pair.
                    foreach (GoodsStorageInfo store in storeInfo)
                    {
                        foreach (GoodsInfo lowGoods in goodsList)
                        {
                            if (store.GoodsCode == lowGoods.Code)//匹配找出需要预警的商品
                            {
                                details += "商品:" + lowGoods.Name + ",当前库存数:" +
                                          store.StorageNum + ",已低于库存警戒值:" + lowGoods.MinStock + "。";
                            }
                        }

                    }
                    if (mobile.Length > 0)
                    {
                        mobile = mobile.TrimEnd(',');
                    }
                    // With no low goods the text stays empty and no notification is sent, even
                    // though recipients were already loaded.
                    if (details != "")
                    {
                        string messageContent = "库存警报:" + "\n" + details;
                        List<SendMobile> mobileList = new List<SendMobile>();
                        // The queued SendMobile objects are reused as they are and only get their
                        // MessageContent overwritten with the final alert text.
                        foreach (SendMobile employee in employeeMobile_queue)
                        {
                            employee.MessageContent = messageContent;
                            mobileList.Add(employee);
                        }
                        foreach (SendMobile manager in managerMobile_queue)
                        {
                            manager.MessageContent = messageContent;
                            mobileList.Add(manager);
                        }
                        
                        // The prefixed text, not the raw details, is used as the notification
                        // body.
                        NotificationInfo notificationInfo = new NotificationInfo(sendId, shopCode, shopName, employeeCode, messageContent, businessSum, customerCode, customerName, mobileList, EnuMessageType.库存报警通知, "","");
                        send.SendMessageByMobile(notificationInfo);
                    }
                }
            }

        }
        /// <summary>
        /// 会员生日推送
        /// </summary>
        public void SendBirthdayMember()
        {
            // The count is never incremented and is reset inside the loop, so the notification
            // always carries 0.
            int sum = 0;
            // Overwritten for every reminder, so after the loop it holds only the last customer's
            // text. That text becomes the top-level notification body, while each recipient entry
            // keeps its own customer's text.
            string employeemessage = "";
            ISendMessageToMobileApp control = new PushSendMessageControl();
            if (control.CanSend(enumFuntionType.生日顾客推送))
            {
                Queue<SendMobile> employeeMobile_queue = new Queue<SendMobile>();

                // This queue acts only as a template of recipient phones and point types; its
                // entries are copied per reminder rather than sent directly.
                employeeMobile_queue = GetEmployeeAddachMobile(enumFuntionType.生日顾客推送);
                // Collects recipients across all reminders so that one notification carries every
                // birthday message.
                Queue<SendMobile> mobileList = new Queue<SendMobile>();
                
                // Reminders of the birthday kind come from RemindControl.GetRemindOfDayAndDay;
                // each Remind carries the customer name, contact, date and service employee used
                // below.
                IList<Remind> remindList = new RemindControl().GetRemindOfDayAndDay("生日");
               
                CheckPurviewMobileSendMesssage send = new CheckPurviewMobileSendMesssage();
                string sendId = "";
                string shopCode = RunTimeData.Instance.LocalShop.ShopCode;
                string shopName = RunTimeData.Instance.LocalShop.ShopName;
                string employeeCode = "g01";
                string customerCode = "";
                string customerName = "";

                foreach (Remind remindInfo in remindList)
                {
                    // Reminders whose RemindContent6 is "流失" are skipped and produce no message.
                    if (remindInfo.RemindContent6 == "流失")
                    {
                        continue;
                    }
                    // Fresh SendMobile copies are needed per reminder because all of them end up
                    // in mobileList. Reusing the template objects would make each later reminder
                    // overwrite the message and customer fields of earlier entries. The copies
                    // keep only Mobile and PointType; the other five fields start empty.
                    Queue<SendMobile> customerandEmployeeMobile = new Queue<SendMobile>();
                    foreach(SendMobile employee in employeeMobile_queue)
                    {
                       customerandEmployeeMobile.Enqueue(new SendMobile(employee.Mobile,employee.PointType,"","","","",""));
                    }
                    // Fills in customer name, RemindContent1, RemindContent2 followed by
                    // RemindTime as "MM-dd", and the service employee name. An empty name becomes
                    // "无".
                    string details1 = string.Format("顾客：{0},联系方式:{1},于{2}{3},过生日,负责人员:{4},请做好跟进。",
                        remindInfo.RemindPerson, remindInfo.RemindContent1.ToString(), remindInfo.RemindContent2.ToString(),
                        remindInfo.RemindTime.ToString("MM-dd"), remindInfo.ServiceEmployeeName == "" ? "无" : remindInfo.ServiceEmployeeName);
                    // The member may not be found, so every later use of vipInfo falls back to an
                    // empty code and name.
                    MemberInfo vipInfo = MemberControl.Instance().LoadMemberInfoById(remindInfo.TypeId);
                    EmployeeInfo srivceEmployee = new EmployeeControl().Load(remindInfo.ServiceEmployeeCode,RunTimeData.Instance.LocalShop.ShopCode);
                    employeemessage = "过生日的顾客:" + Environment.NewLine + details1;
                    EmployeeInfo employee1 = null;
                    foreach (SendMobile s in customerandEmployeeMobile)
                    {
                        // Each template phone is looked up as an employee in the local shop, once
                        // per reminder. Three phones and four reminders make twelve lookups. An
                        // unmatched phone is still sent, with empty employee code and name.
                        employee1 = new EmployeeControl().NewLoadByPhone(s.Mobile,RunTimeData.Instance.LocalShop.ShopCode);
                        s.MessageContent = employeemessage;
                        s.EmployeeCode = employee1 == null ? "" : employee1.EmployeeNum;
                        s.EmployeeName = employee1 == null ? "" : employee1.Name;
                        s.CustomerCode = vipInfo == null ? "" : vipInfo.MemberNum;
                        s.CustomerName = vipInfo == null ? "" : vipInfo.Name;
                        mobileList.Enqueue(s);
                    }
                    // The customer's service employee is added as an extra Work recipient only
                    // when found with a non-empty phone. If that phone is also in the template
                    // queue, the person receives the message twice.
                    if (srivceEmployee != null && srivceEmployee.Phone != "")
                    {
                        mobileList.Enqueue(new SendMobile(srivceEmployee.Phone, enumPointType.Work,employeemessage,srivceEmployee.EmployeeNum,srivceEmployee.Name,vipInfo == null ? "" : vipInfo.MemberNum, vipInfo == null ? "" : vipInfo.Name));
                        // Sending to the service employee's supervisor depends on
                        // LoadPushSendByPurview("1", "直属负责人推送") returning at least one row. The
                        // supervisor is the employee whose code is the service employee's
                        // dutyCode, is tagged Boss, and receives a message attributed to the
                        // service employee.
                        IList<PushSendParameter> list = new PushSendMessageControl().LoadPushSendByPurview("1", "直属负责人推送");
                        if (list != null&&list.Count>0)
                        {
                            EmployeeInfo dutyEmployeeInfo = new EmployeeControl().Load(srivceEmployee.dutyCode, RunTimeData.Instance.LocalShop.ShopCode);
                            if (dutyEmployeeInfo != null && dutyEmployeeInfo.Phone != "")
                            {
                                mobileList.Enqueue(new SendMobile(dutyEmployeeInfo.Phone, enumPointType.Boss,employeemessage, srivceEmployee.EmployeeNum, srivceEmployee.Name, vipInfo == null ? "" : vipInfo.MemberNum, vipInfo == null ? "" : vipInfo.Name));
                            }
                        }
                    }
                    sum = 0;
                }
                // Nothing is sent when every reminder was skipped. Unlike most methods here, this
                // one uses SendWorkMessageByMobiles, which takes the per-recipient texts.
                if (mobileList.Count > 0)
                {
                    NotificationInfo notificationInfo = new NotificationInfo(sendId, shopCode, shopName, employeeCode, employeemessage, sum, customerCode, customerName, mobileList, EnuMessageType.生日顾客, "","");
                    send.SendWorkMessageByMobiles(notificationInfo);
                }
            }
        }
        /// <summary>
        /// 会员卡余额流失推送
        /// </summary>
        public void SendCardMoneyLostMember()
        {
            // Counts staff entries that have a phone, summed over every member group below; the
            // service employee and supervisor entries are not counted.
            int sum = 0;
            ISendMessageToMobileApp control = new PushSendMessageControl();
            if (control.CanSend(enumFuntionType.卡余额推送))
            {
                // Only the employee list is used for this function type; no manager list is read.
                IList<EmployeeInfo> employeeInfoList = control.GetEmployEmployeeList(enumFuntionType.卡余额推送);
                RemindControl remindControl = new RemindControl();
                IList<Remind> remindList = remindControl.GetRemindOfDayAndDay("卡余额");
                CheckPurviewMobileSendMesssage send = new CheckPurviewMobileSendMesssage();
                string sendId = "";
                string shopCode = RunTimeData.Instance.LocalShop.ShopCode;
                string shopName = RunTimeData.Instance.LocalShop.ShopName;
                string employeeCode = "g03";
                string customerCode = "";
                string customerName = "";
                // Groups reminders by the member's phone (RemindTel) so that a member with several
                // low cards gets a single message that lists all of them.
                IDictionary<string, object> dic = new Dictionary<string, object>();
               
                //获取卡余额预警值
                new SystemConfigurationReader_FromDB().SetKey("卡余额").ReadConfig();
                foreach (Remind remind in remindList)
                {
                    // The card is looked up by the reminder's TypeId; a reminder without a card is
                    // ignored.
                    MemberCardInfo currentCard = new MemberCardControl().GetMemberCardInfoById(remind.TypeId);
                    if (currentCard != null)
                    {
                        ReservationsControl reservationsControl = new ReservationsControl();
                        IList<Remind> M_remindList;
                        // Only members with a reservation between today and tomorrow (as
                        // "yyyy-MM-dd" dates) are kept. A member with no booking in that window is
                        // skipped even if the balance is low.
                        IList<Reservations> reservationList = reservationsControl.GetReservationListByMemberCode(DateTime.Now.ToString("yyyy-MM-dd"), DateTime.Now.AddDays(1).ToString("yyyy-MM-dd"), currentCard.MemberCode);
                        if (reservationList == null || reservationList.Count == 0)
                        {
                            continue;
                        }
                        if (remind.RemindContent6 == "流失") //不推送此提醒
                            continue;
                        // Cards whose CardState is false are skipped.
                        if (currentCard == null || !currentCard.CardState)
                        {
                            continue;
                        }
                        M_remindList = new List<Remind>();
                        M_remindList.Add(remind);
                        // Reminders with an empty RemindTel are dropped. The first reminder for a
                        // phone starts a new list, and later ones with the same phone are appended
                        // to it.
                        if (!dic.Keys.Contains(remind.RemindTel) && remind.RemindTel != "")
                        {
                            dic.Add(remind.RemindTel, M_remindList);
                        }
                        else if (dic.Keys.Contains(remind.RemindTel) && remind.RemindTel != "")
                        {

                            // Values are stored as object in the dictionary, so the list is cast
                            // back before a reminder is appended to it.
                            IList<Remind> list = (IList<Remind>)dic[remind.RemindTel] as IList<Remind>;
                            list.Add(remind);
                            dic[remind.RemindTel] = list;
                        }
                    }
                }
                // Collects recipients for all member groups; it is passed directly as the
                // notification's recipient collection.
                Queue<SendMobile> employeeMobile_queue = new Queue<SendMobile>();
                // Overwritten for each group, so after the loop it holds only the last member's
                // text, which becomes the top-level body.
                string employeemessage1 = "";
                foreach (KeyValuePair<string, object> mRemind in dic)
                {
                    string message = "";
                    string memberName = "";
                    string memberserivce = "";
                    string discounts = "";
                    string serviceEmployeeCode = "";
                    Queue<SendMobile> customerandEmployeeMobile = new Queue<SendMobile>();
                    MemberCardInfo card = null;
                    // Card, name and service employee end up as the last reminder's values in the
                    // group, while discounts concatenates every card's text. RemindContent5
                    // formatted with "#.##" turns 100.50 into "100.5" and 100 into "100".
                    foreach (Remind remind in ((IList<Remind>)mRemind.Value))
                    {
                        card = new MemberCardControl().GetMemberCardInfoById(remind.TypeId);
                        memberName = remind.RemindPerson.ToString();
                        memberserivce = remind.ServiceEmployeeName == "" ? "无" : remind.ServiceEmployeeName;
                        serviceEmployeeCode = remind.ServiceEmployeeCode;
                        discounts += string.Format("卡名称：{0},卡余额:{1}元,已低于最小警戒值{2}元", remind.RemindContent1.ToString(), remind.RemindContent3.ToString(),
                                            Convert.ToDecimal(remind.RemindContent5).ToString("#.##"));
                    }

                    // The service employee comes from the last reminder in the group.
                    EmployeeInfo employeeInfo = new EmployeeControl().Load(serviceEmployeeCode,RunTimeData.Instance.LocalShop.ShopCode);
                    message = string.Format("顾客{0},{1},负责人员:{2},请做好跟进。", memberName, discounts.Trim(','), memberserivce);
                    employeemessage1 = "卡余额不足的顾客:" + Environment.NewLine + message;
                    //获取所有员工须推送信息
                    foreach (EmployeeInfo einfo in employeeInfoList)
                    {
                        // Staff without a phone are skipped, and only the added entries raise sum.
                        if (einfo.Phone != "")
                        {
                            customerandEmployeeMobile.Enqueue(new SendMobile(einfo.Phone, enumPointType.Work,employeemessage1,einfo.EmployeeNum,einfo.Name,card == null ? "" : card.MemberCode, card == null ? "" : card.MemberName));
                            sum++;
                        }

                    }
                    // When found, the service employee is added whether or not a phone is set.
                    if (employeeInfo != null)
                    { 
                            customerandEmployeeMobile.Enqueue(new SendMobile(employeeInfo.Phone, enumPointType.Work, employeemessage1, employeeInfo.EmployeeNum, employeeInfo.Name, card == null ? "" : card.MemberCode, card == null ? "" : card.MemberName));
                            // The same "直属负责人推送" setting as in the birthday push decides whether
                            // the supervisor (dutyCode) also receives the message.
                            IList<PushSendParameter> list = new PushSendMessageControl().LoadPushSendByPurview("1", "直属负责人推送");
                            if (list != null && list.Count > 0)
                            {
                                EmployeeInfo dutyEmployeeInfo = new EmployeeControl().Load(employeeInfo.dutyCode, RunTimeData.Instance.LocalShop.ShopCode);
                                if (dutyEmployeeInfo != null && dutyEmployeeInfo.Phone != "")
                                {
                                    // The supervisor goes straight into the shared queue with
                                    // empty customer fields. Within each group it is therefore
                                    // queued ahead of that group's staff entries.
                                    employeeMobile_queue.Enqueue(new SendMobile(dutyEmployeeInfo.Phone, enumPointType.Boss, employeemessage1, employeeInfo.EmployeeNum, employeeInfo.Name, "", ""));
                                }
                            }
                    }

                    //将所有服务人员的推送信息装入队列
                    if (customerandEmployeeMobile.Count > 0)
                    {
                        // Copies this group's entries into the shared queue in order, after the
                        // supervisor entry.
                        foreach (SendMobile ss in customerandEmployeeMobile)
                        {
                            ss.MessageContent = employeemessage1;
                            employeeMobile_queue.Enqueue(ss);
                        }
                    }
                }
                // Once CanSend passes, this is sent even if no member qualified and the queue is
                // empty.
                NotificationInfo notificationInfo = new NotificationInfo(sendId, shopCode, shopName, employeeCode, employeemessage1, sum, customerCode, customerName, employeeMobile_queue, EnuMessageType.生日顾客, "","");
                send.SendWorkMessageByMobiles(notificationInfo);
            }
        }

        /// <summary>
        /// 营业外收支手机端推送
        /// </summary>
        /// <param name="business"></param>
        public void SendBusinessOutBalanceAndPay(BusinessOutBalanceAndPay business)
        {
            ISendMessageToMobileApp control = new PushSendMessageControl();
            if (control.CanSend(enumFuntionType.营业外收支通知))
            {
                // Recipients are queued with the same text; each entry carries the operator's code
                // and name rather than the recipient's own.
                Queue<SendMobile> userphoneList = new Queue<SendMobile>();
                int businessSum = 0;
                // Both lists are null-checked before use, so a missing list just contributes no
                // recipients.
                IList<EmployeeInfo> employeeList = control.GetEmployEmployeeList(enumFuntionType.营业外收支通知);
                IList<EmployeeInfo> managerList = control.GetManagerEmployeeList(enumFuntionType.营业外收支通知);

                // Renders the event time as "yyyy-MM-dd HH:mm:ss" and the money with two decimals,
                // e.g. 12.5 becomes "12.50". An empty operator or memo shows as "无".
                string details = string.Format("{0}店内因{1},{2}了{3}元,操作人员:{4}，原因：{5}", business.HappenDate.ToString("yyyy-MM-dd HH:mm:ss"), business.BusinessName, business.Nature,
                    business.Money.ToString("0.00"), business.OperatorName == "" ? "无": business.OperatorName, business.Memo == "" ? "无" : business.Memo);
                string detailsList = "营业外支出信息:" + "\n" + details;
                if (employeeList != null)
                {
                    foreach (EmployeeInfo user in employeeList)
                    {
                        if (user.Phone != "")
                        {
                            userphoneList.Enqueue(new SendMobile(user.Phone,enumPointType.Work,detailsList,business.OperatorCode,business.OperatorName));
                            // Counts only recipients that have a phone; it is passed as the
                            // notification's business count.
                            businessSum++;
                        }
                    }
                }
                if (managerList != null)
                {
                    foreach (EmployeeInfo user in managerList)
                    {
                        if (user.Phone != "")
                        {
                            userphoneList.Enqueue(new SendMobile(user.Phone,enumPointType.Manager,detailsList,business.OperatorCode,business.OperatorName));
                            businessSum++;
                        }
                    }
                }
                CheckPurviewMobileSendMesssage send = new CheckPurviewMobileSendMesssage();
                string sendId = "";
                string shopCode = RunTimeData.Instance.LocalShop.ShopCode;
                string shopName = RunTimeData.Instance.LocalShop.ShopName;
                string employeeCode = "";
                string message = detailsList;
                string customerCode = "";
                string customerName = "";
                // detailsList always carries its header and so is never empty here; the real gate
                // is having at least one recipient with a phone.
                if (userphoneList.Count > 0 && detailsList != "")
                {
                    NotificationInfo notificationInfo = new NotificationInfo(sendId, shopCode, shopName, employeeCode, message, businessSum, customerCode, customerName, userphoneList, EnuMessageType.库存报警通知, "","");
                    send.SendMessageByMobile(notificationInfo);
                }
            }
        }
        /// <summary>
        /// 业绩员工补扣手机端推送
        /// </summary>
        /// <param name="premiumRoyalty"></param>
        /// <param name="consumptionR"></param>
        /// <param name="payDailylis"></param>
        public void SendPerformanceCD(PremiumRoyaltyDeduction premiumRoyalty, ConsumptionRoyalty consumptionR, IList<ConsumptionForPayMatter> payDailylis)
        {
            ISendMessageToMobileApp control = new PushSendMessageControl();
            if (control.CanSend(enumFuntionType.业绩补扣操作通知))
            {
                int businessSum = 0;
                // Queues come back with their entries ready, and only MessageContent is set below.
                Queue<SendMobile> employeeMobile_queue = GetEmployeeAddachMobile(enumFuntionType.业绩补扣操作通知);
                Queue<SendMobile> managerMobile_queue = GetManagerAddachMobile(enumFuntionType.业绩补扣操作通知);
                // The employee whose performance was adjusted is loaded from the local shop and is
                // added as a recipient below.
                EmployeeInfo employeeInfo = new EmployeeControl().Load(premiumRoyalty.EmployeeCode, RunTimeData.Instance.LocalShop.ShopCode);
                // The pay-matter record for the adjustment's Code supplies the payment type name
                // shown in the message.
                ConsumptionForPayMatter paymatter = new ConsumptionInfoControl().GetConsumptionForPayMatter(premiumRoyalty.Code);
                // A single adjustment event, so the count is fixed at 1.
                businessSum++;
                // Math.Abs drops the sign, so -30 and 30 both print as "30.00"; the direction is
                // shown by SubName and ArrearageType instead.
                string details = string.Format("于{0}{1}员工{2}{3}{4}业绩{5}元,原因：{6}。",
                                premiumRoyalty.HappenDate.ToString("yyyy-MM-dd HH:mm:ss"),
                                premiumRoyalty.SubName,
                                premiumRoyalty.EmployeeName,
                                premiumRoyalty.ArrearageType,
                                paymatter.PayTypeName,
                                Math.Abs(premiumRoyalty.Money).ToString("0.00"),
                                premiumRoyalty.Memo == "" ? "无" : premiumRoyalty.Memo);
                string detailsList = "业绩补扣信息:" + "\n" + details;
                List<SendMobile> mobileList = new List<SendMobile>();

                foreach (SendMobile employee in employeeMobile_queue)
                {
                    employee.MessageContent = detailsList;
                    mobileList.Add(employee);
                }

                // The adjusted employee is placed between the configured employees and the
                // managers, tagged Work and named after the adjustment record.
                mobileList.Add(new SendMobile(employeeInfo.Phone,enumPointType.Work,detailsList,premiumRoyalty.EmployeeCode,premiumRoyalty.EmployeeName));

                foreach (SendMobile manager in managerMobile_queue)
                {
                    manager.MessageContent = detailsList;
                    mobileList.Add(manager);
                }
                CheckPurviewMobileSendMesssage send = new CheckPurviewMobileSendMesssage();
                string sendId = "";
                string shopCode = RunTimeData.Instance.LocalShop.ShopCode;
                string shopName = RunTimeData.Instance.LocalShop.ShopName;
                string employeeCode = "";
                string messagedetails = detailsList;
                string customerCode = "";
                string customerName = "";
                // Sending depends only on the configured employee queue. With no configured
                // employees, nothing goes out even though the adjusted employee and managers were
                // collected.
                if (employeeMobile_queue.Count > 0)
                {
                    NotificationInfo notificationInfo = new NotificationInfo(sendId, shopCode, shopName, employeeCode, messagedetails, businessSum, customerCode, customerName, mobileList, EnuMessageType.库存报警通知, "","");
                    send.SendMessageByMobile(notificationInfo);
                }
            }
        }
         /// <summary>
        /// 提成员工补扣手机端推送
        /// </summary>
        /// <param name="premiumRD"></param>
        /// <param name="consumptionR"></param>
        public void SendPremiumRoyaltyDe(PremiumRoyaltyDeduction premiumRD, ConsumptionRoyalty consumptionR)
        {
            // The concrete control type is used here, and mobileList is created before the CanSend
            // check.
            PushSendMessageControl control = new PushSendMessageControl();
            List<SendMobile> mobileList = new List<SendMobile>();
            if (control.CanSend(enumFuntionType.提成补扣操作通知))
            {
                int businessSum = 0;
                Queue<SendMobile> employeeMobile_queue = GetEmployeeAddachMobile(enumFuntionType.提成补扣操作通知);
                Queue<SendMobile> managerMobile_queue = GetManagerAddachMobile(enumFuntionType.提成补扣操作通知);
                EmployeeInfo employeeInfo = new EmployeeControl().Load(premiumRD.EmployeeCode, RunTimeData.Instance.LocalShop.ShopCode);
                
                // One adjustment per call, so the count is always 1.
                businessSum++;
                // The amount is shown as an absolute value with two decimals, e.g. -15.5 becomes
                // "15.50"; SubName carries the add or deduct wording.
                string details = string.Format("于{0}{1}员工{2}提成{3}元,原因：{4}。",
                                premiumRD.HappenDate.ToString("yyyy-MM-dd HH:mm:ss"),
                                premiumRD.SubName,
                                premiumRD.EmployeeName,
                                Math.Abs(premiumRD.Money).ToString("0.00"),
                                premiumRD.Memo == "" ? "无" : premiumRD.Memo);
                string detailsList = "提成补扣信息:" + "\n" + details;
                foreach (SendMobile employee in employeeMobile_queue)
                {
                    employee.MessageContent = detailsList;
                    mobileList.Add(employee);
                }
                
                foreach (SendMobile manager in managerMobile_queue)
                {
                    manager.MessageContent = detailsList;
                    mobileList.Add(manager);
                }
                
                // Unlike the performance push, the adjusted employee is appended after the
                // managers.
                mobileList.Add(new SendMobile(employeeInfo.Phone, enumPointType.Work, detailsList, premiumRD.EmployeeCode, premiumRD.EmployeeName));
                
                CheckPurviewMobileSendMesssage send = new CheckPurviewMobileSendMesssage();
                string sendId = "";
                string shopCode = RunTimeData.Instance.LocalShop.ShopCode;
                string shopName = RunTimeData.Instance.LocalShop.ShopName;
                string employeeCode = "";
                string message = detailsList;
                string customerCode = "";
                string customerName = "";
                // As with the other adjustments, only a non-empty configured employee queue
                // triggers the send.
                if (employeeMobile_queue.Count > 0)
                {
                    NotificationInfo notificationInfo = new NotificationInfo(sendId, shopCode, shopName, employeeCode, message, businessSum, customerCode, customerName, mobileList, EnuMessageType.库存报警通知, "","");
                    send.SendMessageByMobile(notificationInfo);
                }
            }
        }
        /// <summary>
        /// 工资补扣手机端推送
        /// </summary>
        /// <param name="premiumRD"></param>
        /// <param name="consumptionR"></param>
        public void SendWagePremiumDeduction(PremiumRoyaltyDeduction premiumRD, ConsumptionRoyalty consumptionR)
        {
            PushSendMessageControl control = new PushSendMessageControl();
            List<SendMobile> mobileList = new List<SendMobile>();
            if (control.CanSend(enumFuntionType.工资补扣操作通知))
            {
                int businessSum = 0;
                Queue<SendMobile> employeeMobile_queue = GetEmployeeAddachMobile(enumFuntionType.工资补扣操作通知);
                Queue<SendMobile> managerMobile_queue = GetManagerAddachMobile(enumFuntionType.工资补扣操作通知);
                EmployeeInfo employeeInfo = new EmployeeControl().Load(premiumRD.EmployeeCode, RunTimeData.Instance.LocalShop.ShopCode);

                businessSum++;
                // SubName "补" prints as "奖励", and any other value prints as "处罚". Money -200 with
                // SubName "扣" reads "…处罚 … 200.00元".
                string details = string.Format("于{0}{1}员工{2}{3}元,原因：{4}。",
                                premiumRD.HappenDate.ToString("yyyy-MM-dd HH:mm:ss"),
                                premiumRD.SubName == "补" ? "奖励" : "处罚",
                                premiumRD.EmployeeName,
                                Math.Abs(premiumRD.Money).ToString("0.00"),
                                premiumRD.Memo == "" ? "无" : premiumRD.Memo);
                string detailsList = "工资补扣信息:" + "\n" + details;
                foreach (SendMobile employee in employeeMobile_queue)
                {
                    employee.MessageContent = detailsList;
                    mobileList.Add(employee);
                }
                
                foreach (SendMobile manager in managerMobile_queue)
                {
                    manager.MessageContent = detailsList;
                    mobileList.Add(manager);
                }
                
                // The employee whose wage was adjusted receives the message last, after the
                // configured employees and managers.
                mobileList.Add(new SendMobile(employeeInfo.Phone, enumPointType.Work, detailsList, premiumRD.EmployeeCode, premiumRD.EmployeeName));
                
                CheckPurviewMobileSendMesssage send = new CheckPurviewMobileSendMesssage();
                string sendId = "";
                string shopCode = RunTimeData.Instance.LocalShop.ShopCode;
                string shopName = RunTimeData.Instance.LocalShop.ShopName;
                string employeeCode = "";
                string message = detailsList;
                string customerCode = "";
                string customerName = "";
                // The send again depends only on the configured employee queue having entries.
                if (employeeMobile_queue.Count > 0)
                {
                    NotificationInfo notificationInfo = new NotificationInfo(sendId, shopCode, shopName, employeeCode, message, businessSum, customerCode, customerName, mobileList, EnuMessageType.库存报警通知, "","");
                    send.SendMessageByMobile(notificationInfo);
                }
            }
        }

        /// <summary>
        /// 还欠款作废推送
        /// </summary>
        /// <param name="pusharrearage"></param>
        /// <param name="payMatterList"></param>
        /// <param name="membercardinfo"></param>
        /// <param name="memberdate"></param>
        public void SendArrearageChange(ArrearageInfo pusharrearage, IList<ConsumptionForPayMatter> payMatterList, MemberCardInfo membercardinfo, MemberData memberdate)
        {
            // The stored arrearage is reloaded by Ticket; only its AddDate is used, and every
            // other detail comes from the passed-in record.
            ArrearageInfo arrearage = null;
            if (pusharrearage != null)
            {
                arrearage = new ArrearageControl().GetArrageInfo(pusharrearage.Ticket);
            }

            ISendMessageToMobileApp control = new PushSendMessageControl();
            List<SendMobile> mobileList = new List<SendMobile>();
            if (control.CanSend(enumFuntionType.还欠款作废推送))
            {
                int businessSum = 0;
                Queue<SendMobile> employeeMobile_queue = GetEmployeeAddachMobile(enumFuntionType.还欠款作废推送);
                Queue<SendMobile> managerMobile_queue = GetManagerAddachMobile(enumFuntionType.还欠款作废推送);

                // Combines the member name, the stored AddDate, the absolute amount with two
                // decimals and the memo, with "无" when the memo is empty.
                string details = string.Format("会员{0}于{1}作废还欠款{2}元,备注：{3}。",
                                 pusharrearage.MemberName,
                                 arrearage.AddDate.ToString("yyyy-MM-dd HH:mm:ss"),
                                 Math.Abs(pusharrearage.TheMoney).ToString("0.00"),
                                 pusharrearage.Memo == "" ? "无" : pusharrearage.Memo);
                string detailsList = "还欠款作废信息:" + "\n" + details;
                foreach (SendMobile employee in employeeMobile_queue)
                {
                    employee.MessageContent =detailsList;
                    // Each recipient is tagged with the member's code and name so the app can link
                    // the message to that customer.
                    employee.CustomerCode=pusharrearage.MemberCode;
                    employee.CustomerName=pusharrearage.MemberName;
                    mobileList.Add(employee);
                }

                foreach (SendMobile manager in managerMobile_queue)
                {
                    manager.MessageContent = detailsList;
                    manager.CustomerCode=pusharrearage.MemberCode;
                    manager.CustomerName=pusharrearage.MemberName;
                    mobileList.Add(manager);
                }

                CheckPurviewMobileSendMesssage send = new CheckPurviewMobileSendMesssage();
                string sendId = "";
                string shopCode = RunTimeData.Instance.LocalShop.ShopCode;
                string shopName = RunTimeData.Instance.LocalShop.ShopName;
                string employeeCode = "";
                string message = detailsList;
                // One empty string is used for both customer arguments of the notification.
                string emptyValue = "";
                // No recipient count is checked, so after CanSend passes this is sent even with an
                // empty list, and the business count is 0.
                NotificationInfo notificationInfo = new NotificationInfo(sendId, shopCode, shopName, employeeCode, message, businessSum, emptyValue, emptyValue, mobileList, EnuMessageType.库存报警通知, "", "");
                send.SendMessageByMobile(notificationInfo);
            }
        }
    }
}
