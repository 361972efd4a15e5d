/*
 * Builds push notifications to staff mobile apps for store events and queues them for sending. The
 * events are coupon use, follow-up reminders after a purchase, member state changes, overdue or
 * large member debt, large sales, and members who have stopped visiting. Each public method first
 * asks a new PushSendMessageControl whether its function type may send. It then gathers SendMobile
 * recipient entries from this class's queue helpers, writes one message text into every entry, and
 * wraps them with the local shop's code and name in a NotificationInfo. That NotificationInfo goes
 * to CheckPurviewMobileSendMesssage.SendMessageByMobile. The threshold-driven methods read their
 * limit from a database configuration key, and every method except the coupon one tags its
 * notification as EnuMessageType.MemberStateChange.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Linq;
using System.Collections;

using XManager;
using XManager.Common;
using XManager.Model;
using XManager.DAL;
using MemberInfo = XManager.Model.MemberInfo;
using XManager.WebService.GeTuiService;

namespace XManager.Logic
{
    public partial class SendMessageToMobileApp_EmployeeControl
    {
        /// <summary>
        /// Delegate type for a handler that takes one string and returns nothing.
        /// </summary>
        public delegate void SetTextHandle(string text);

        #region 优惠券
        /// <summary>
        /// 消费时使用优惠券
        /// </summary>
        /// <param name="couponInfo">优惠券</param>
        /// <param name="memberInfo"></param>
        /// <returns></returns>
        public bool SendUseCouponMessageinfo(CouponInfo couponInfo, MemberInfo memberInfo)
        {
            // A new control is created on every call, and CanSend gates the whole method. If the
            // UseCouponMessage function may not send, the method returns false before anything is
            // built.
            ISendMessageToMobileApp SendMessageToMobileApp = new PushSendMessageControl();
            if (SendMessageToMobileApp.CanSend(enumFuntionType.UseCouponMessage))
            {
                //取得功能授权有权限收取信息的员工列表

                int pushTaskNo = 0; //此类型的推送消息记数 两条推送消息id将会相同
                //取得功能授权有权限接收信息的员工列表及其手机信息
               
                IList<EmployeeInfo> employeeList = SendMessageToMobileApp.GetEmployeeList(enumFuntionType.UseCouponMessage);

                string messageContent = "优惠券：" + Environment.NewLine;
                var messageObj = "";
                // Both arguments are required. If either is null, control falls through to the
                // final return false and nothing is sent.
                if (memberInfo != null && couponInfo != null)
                {
                    // Any exception while building or queuing the notification is swallowed by the
                    // bare catch below and shows up only as a false result.
                    try
                    {
                        // The caller's CouponInfo is changed in place, and its State text is
                        // replaced by a code. The text "未使用" becomes "0", "已使用" becomes "1", and
                        // any other value, null included, becomes "-1". Calling again with the
                        // same object therefore yields "-1", because the stored codes match
                        // neither text.
                        if (couponInfo.State == "未使用")
                        {
                            couponInfo.State = "0";
                        }
                        else if (couponInfo.State == "已使用")
                        {
                            couponInfo.State = "1";
                        }
                        else
                        {
                            couponInfo.State = "-1";
                        }
                        //组装推送到客户端的消息
                       
                        Dictionary<string, string> parameter = new Dictionary<string, string>();
                        // Dictionary.Add throws on a repeated key, so every key here must stay
                        // distinct. All three dates use yyyy-MM-dd.
                        parameter.Add("couponName", couponInfo.CouponName);
                        parameter.Add("couponTicket", couponInfo.CouponTicket);
                        parameter.Add("efficaciousStartTime", couponInfo.EfficaciousStartTime.ToString("yyyy-MM-dd"));
                        parameter.Add("efficaciousEndTime", couponInfo.EfficaciousEndTime.ToString("yyyy-MM-dd"));
                        parameter.Add("introduce", couponInfo.Introduce);
                        parameter.Add("message", couponInfo.Message);
                        // The 0.## format drops zero decimals, so a price of 12.50 is written as
                        // 12.5 and 12.00 as 12.
                        parameter.Add("price", couponInfo.Price.ToString("0.##"));
                        parameter.Add("state", couponInfo.State);
                        parameter.Add("stateChangedDate", couponInfo.StateChangedDate.ToString("yyyy-MM-dd"));
                        parameter.Add("useMemberName", couponInfo.UseMemberName);

                        // The JSON text of these pairs becomes the content of every recipient
                        // entry and also the payload argument of the NotificationInfo.
                        messageObj = SerialHelper.Serialiaze_JSON(parameter);
                        //消息体
                        NotificationInfo notificationInfo;
                        CheckPurviewMobileSendMesssage sendMessage = new CheckPurviewMobileSendMesssage();
                        string messageId = "";
                        // Shop code and name come from the running program's local shop, so
                        // RunTimeData.Instance.LocalShop must be set before any method here is
                        // called.
                        string shopCode = RunTimeData.Instance.LocalShop.ShopCode;
                        string shopName = RunTimeData.Instance.LocalShop.ShopName;
                        string content = "";
                        string title = "";
                        string market = "";

                        //消息给哪些人
                        Queue<SendMobile> receiveMessageMobileQueue = GetAddachMobile(enumFuntionType.UseCouponMessage);
                        // The member also receives the push, but only when the member number
                        // equals the coupon's possessing member code. The comparison is an exact,
                        // case-sensitive string match.
                        if (memberInfo.MemberNum == couponInfo.PossessMemberCode)
                        {
                            receiveMessageMobileQueue.Enqueue(new SendMobile(memberInfo.Mobile, enumPointType.PGoldPoints, messageObj, "", "", memberInfo.MemberNum, memberInfo.Name));
                        }

                        //遍历 组合推送消息
                        if (receiveMessageMobileQueue.Count > 0)
                        {
                            // Every queued entry, including one just added for the member, is
                            // given the JSON as its text and empty customer fields before the
                            // queue is wrapped.
                            foreach (SendMobile messageQueueObj in receiveMessageMobileQueue)
                            {
                                messageQueueObj.MessageContent = messageObj;
                                messageQueueObj.CustomerCode = "";
                                messageQueueObj.CustomerName = "";
                            }
                            notificationInfo = new NotificationInfo(messageId, shopCode, shopName, content, messageObj, pushTaskNo, market, title, receiveMessageMobileQueue, EnuMessageType.UseCouponMessage, "", "");
                           
                            //存入推送任务服务队列
                            sendMessage.SendMessageByMobile(notificationInfo);
                        }
                        // True means no exception occurred, not that a push was queued. An empty
                        // recipient queue skips the send and still returns true.
                        return true;
                    }
                    catch
                    {
                        return false;
                    }
                }
            }
            return false;
        }
        #endregion

        #region 消费提醒，提醒提取了提成的员工登记沟通内容

        /// <summary>
        /// 消费提醒，提醒提取了提成的员工登记沟通内容
        /// </summary>
        /// <param name="memberData">顾客</param>
        /// <param name="RoyaltyList">提成列表</param>
        /// <returns></returns>
        public bool SendConsumptionRemind(MemberData memberData,IList<ConsumptionRoyalty> RoyaltyList)
        {
            // Same gate as the coupon method. If ConsumptionReminder may not send, or memberData
            // is null, the result is false.
            ISendMessageToMobileApp SendMessageToMobileApp = new PushSendMessageControl();
            if (SendMessageToMobileApp.CanSend(enumFuntionType.ConsumptionReminder))
            {
                int pushTaskNo = 0; //此类型的推送消息记数 两条推送消息id将会相同

                var messageObj = "";
                if (memberData != null)
                {
                    try
                    {
                        //消息体
                        NotificationInfo notificationInfo;
                        CheckPurviewMobileSendMesssage sendMessage = new CheckPurviewMobileSendMesssage();
                        string messageId = "";
                        string shopCode = RunTimeData.Instance.LocalShop.ShopCode;
                        string shopName = RunTimeData.Instance.LocalShop.ShopName;
                        string content = "g13";
                        string title = "";
                        string market = "";

                        //消息给哪些人
                        Queue<SendMobile> receiveMessageMobileQueue = GetEmployeeAddachMobile(enumFuntionType.ConsumptionReminder);//以员工为单位


                        // When commission rows exist, each row's employee is looked up by code
                        // within the local shop. The service employee on the member record is used
                        // only when the list is null or empty.
                        if (RoyaltyList !=null && RoyaltyList.Count >0)
                        {
                            // Phones already queued by this loop. This gives each phone a single
                            // entry even when several rows name the same employee or two employees
                            // share a phone. For example, rows for codes A, A and B produce two
                            // entries if A and B have different phones.
                            List<string> IsNo = new List<string>();
                            foreach (var item in RoyaltyList)
                            {
                                //判断员工是否存在
                                var info = new EmployeeControl().NewloadByEmployCode(shopCode, item.EmployeeCode);

                                // A null lookup means the employee code is unknown in this shop,
                                // and that row adds nobody.
                                if (info !=null)
                                {
                                    if (!IsNo.Contains(info.Phone))
                                    {
                                        IsNo.Add(info.Phone);

                                        messageObj = "沟通提醒：" + Environment.NewLine;
                                        messageObj += String.Format("员工：{1}，请及时记录与顾客{0}的沟通内容。", memberData.Name, info.Name);

                                        // Each entry carries the employee number and name, with
                                        // empty customer fields that the loop below fills in.
                                        receiveMessageMobileQueue.Enqueue(new SendMobile(info.Phone, enumPointType.Message, messageObj, info.EmployeeNum, info.Name, "", ""));

                                    }

                                }

                            }
                      
                        }
                        else 
                        {
                                //根据顾客找到导购员推送
                                MemberInfo mInfo = MemberControl.Instance().LoadMemberInfos(memberData.MemberCode,shopCode);
                                // Without commission rows, the member is reloaded by member code
                                // and shop, and only its recorded service employee is queued. A
                                // missing member or employee adds nobody.
                                if (mInfo !=null)
                                {
                                var employeeModel = new EmployeeControl().NewloadByEmployCode(shopCode, mInfo.ServiceEmployeeCode);
                                if (employeeModel != null)
                                {
                                    messageObj = "沟通提醒：" + Environment.NewLine;
                                    messageObj += String.Format("员工：{1}，请及时记录与顾客{0}的沟通内容。", memberData.Name, employeeModel.Name);

                                    receiveMessageMobileQueue.Enqueue(new SendMobile(employeeModel.Phone, enumPointType.Message, messageObj, employeeModel.EmployeeNum, employeeModel.Name, "", ""));

                                }
                                }

                        }


                        //遍历 组合推送消息
                        if (receiveMessageMobileQueue.Count > 0)
                        {
                            // The text is rebuilt for every entry from that entry's own
                            // EmployeeName. This replaces the text set at enqueue time and gives
                            // entries from GetEmployeeAddachMobile the same wording. Each entry
                            // also gets the customer code and name here.
                            foreach (SendMobile messageQueueObj in receiveMessageMobileQueue)
                            {
                                messageObj = "沟通提醒：" + Environment.NewLine;
                                messageObj += String.Format("员工：{1}，请及时记录与顾客{0}的沟通内容。", memberData.Name, messageQueueObj.EmployeeName);


                                messageQueueObj.MessageContent = messageObj;
                                messageQueueObj.CustomerCode = memberData.MemberCode;
                                messageQueueObj.CustomerName = memberData.Name; 
                               

                            }
                            // The payload argument is empty here, unlike in the coupon method,
                            // because each entry already carries its own text.
                            notificationInfo = new NotificationInfo(messageId, shopCode, shopName, content, "", pushTaskNo, market, title, receiveMessageMobileQueue, EnuMessageType.MemberStateChange, "", "");
                       
                            //存入推送任务服务队列
                            sendMessage.SendMessageByMobile(notificationInfo);
                        }
                        // True only reports that no exception occurred. A queue that ends up empty
                        // sends nothing and still returns true.
                        return true;
                    }
                    catch
                    {
                        return false;
                    }
                }
            }
            return false;
        }
        #endregion

        #region 顾客状态发生变化
        /// <summary>
        /// 顾客的状态变化时提醒
        /// </summary>
        /// <param name="memberInfo"></param>
        /// <param name="oldState"></param>
        public void SendMemberStateChange(MemberInfo memberInfo, string oldState)
        {
            Queue<SendMobile> employeemobilequeue = new Queue<SendMobile>();
            Queue<SendMobile> managermobilequeue = new Queue<SendMobile>();
            ISendMessageToMobileApp SendMessageToMobileApp = new PushSendMessageControl();

            if (SendMessageToMobileApp.CanSend(enumFuntionType.MemberStateChange))
            {
                //取得功能授权有权限收取信息的员工列表
                IList<EmployeeInfo> employeeList = SendMessageToMobileApp.GetEmployeeList(enumFuntionType.MemberStateChange);
                int pushTaskNo = 0; //此类型的推送消息记数 两条推送消息id将会相同
                // An empty authorised-employee list ends the method silently. The list is only
                // counted here, and the actual recipients come from the two queue helpers.
                if (employeeList.Count > 0)
                {
                    //取得功能授权有权限接收信息的员工列表及其手机信息
                    employeemobilequeue = GetEmployeeAddachMobile(enumFuntionType.MemberStateChange);
                    //是否推送给店长
                    managermobilequeue = GetManagerAddachMobile(enumFuntionType.MemberStateChange);
                    //消息体
                    NotificationInfo notificationInfo;
                    // messageId, content, title and market stay empty for this notice. Only
                    // messageObj and the recipient list carry data.
                    CheckPurviewMobileSendMesssage sendMessage = new CheckPurviewMobileSendMesssage();
                    string messageId = "";
                    string shopCode = RunTimeData.Instance.LocalShop.ShopCode;
                    string shopName = RunTimeData.Instance.LocalShop.ShopName;
                    string content = "";
                    string title = "";
                    string market = "";
                    string messageContent = "";
                    // A null member ends the method with nothing sent. This method reports no
                    // result either way.
                    if (memberInfo != null )
                    {
                        // oldState fills the from-state and memberInfo.MemberState fills the
                        // to-state. The member object must therefore already hold its new state
                        // when this is called.
                        messageContent = String.Format("{0},顾客{1}(手机{2})的状态，由{3}修改为{4}，请予关注。",
                                                  memberInfo.ShopName, memberInfo.Name,memberInfo.Mobile,oldState,memberInfo.MemberState);
                        string messageObj="顾客状态变化提醒:\n"+ messageContent;

                        // Employee entries are added first, then manager entries, and all share
                        // one text. A phone present in both queues is not merged here.
                        var sendMobileList = new List<SendMobile>();
                        //组装导购员消息
                        foreach (var mobile in employeemobilequeue)
                        {
                            mobile.MessageContent = messageObj;
                            sendMobileList.Add(mobile);
                        }
                        foreach (var mobile in managermobilequeue)
                        {
                            mobile.MessageContent = messageObj;
                            sendMobileList.Add(mobile);
                        }

                        //遍历 组合推送消息
                        notificationInfo = new NotificationInfo(messageId, shopCode, shopName, content, messageObj, pushTaskNo, market, title, sendMobileList, EnuMessageType.MemberStateChange, "", "");
                        
                        //存入推送任务服务队列
                        sendMessage.SendMessageByMobile(notificationInfo);
                    }
                }
            }
        }
        #endregion

        #region 顾客第几天未还款
        /// <summary>
        /// 顾客第几天未还款
        /// </summary>
        public void SendArrearageOut()
        {
            // This daily check runs only when GetTodayLoginInfo returns an empty, non-null list
            // for the range from today to tomorrow. Any login record for today, or a null result,
            // skips the whole method.
            LoginLogInfoControl controlinfo = new LoginLogInfoControl();
            IList<LoginLogInfo> list = controlinfo.GetTodayLoginInfo(DateTime.Now.ToString("yyyy-MM-dd"), DateTime.Now.AddDays(1).ToString("yyyy-MM-dd"));
            
            if (list != null && list.Count == 0)
            {
                Queue<SendMobile> employeemobilequeue = new Queue<SendMobile>();
                Queue<SendMobile> managermobilequeue = new Queue<SendMobile>();
                ISendMessageToMobileApp SendMessageToMobileApp = new PushSendMessageControl();
                if (SendMessageToMobileApp.CanSend(enumFuntionType.ArrearageOut))
                {
                    //取得功能授权有权限收取信息的员工列表
                    IList<EmployeeInfo> employeeList = SendMessageToMobileApp.GetEmployeeList(enumFuntionType.ArrearageOut);
                    int pushTaskNo = 0; //此类型的推送消息记数 两条推送消息id将会相同
                    // No authorised employee means no notice, even if the helper queues would have
                    // held managers.
                    if (employeeList.Count > 0)
                    {
                        //取得功能授权有权限接收信息的员工列表及其手机信息
                        employeemobilequeue = GetEmployeeAddachMobile(enumFuntionType.ArrearageOut);
                        //是否推送给店长
                        managermobilequeue = GetManagerAddachMobile(enumFuntionType.ArrearageOut);
                        //消息体
                        NotificationInfo notificationInfo;
                        CheckPurviewMobileSendMesssage sendMessage = new CheckPurviewMobileSendMesssage();
                        string messageId = "";
                        string shopCode = RunTimeData.Instance.LocalShop.ShopCode;
                        string shopName = RunTimeData.Instance.LocalShop.ShopName;
                        string content = "";
                        string title = "";
                        string market = "";
                        string messageContent = "";

                        //查找相应的系统配置
                        if (!new SystemConfigurationReader_FromDB().SetKey("顾客第几天未还款").Refresh())
                        {
                            XLog.WriteError("systemConfig配置读取失败", null);
                            return;
                        }
                        //value1存放天数
                        ISystemConfig config = new SystemConfigurationReader_FromDB().SetKey("顾客第几天未还款").ReadConfig();
                        // A missing config leaves the day count at 0. A Value1 that is not a whole
                        // number makes int.Parse throw, and nothing in this method catches it.
                        int daycount = 0;
                        if (config != null)
                        {
                            daycount = int.Parse(config.Value1.ToString());
                        }

                        // Rows come back as object arrays and are read by position. Index 0 prints
                        // as the customer, index 2 as the mobile and index 3 as the remaining
                        // debt, one line per row.
                        IList mlist = MemberControl.Instance().GetArrearageMember(shopCode, daycount);

                        // A null list sends nothing. An empty list still sends a notice holding
                        // only the shop name and the closing day-count sentence.
                        if (mlist != null)
                        {
                            foreach (object[] memberlist in mlist)
                            {
                                messageContent = messageContent + String.Format("顾客{1}，手机{2}，剩余欠款{3}元，", memberlist[1].ToString(), memberlist[0].ToString(), memberlist[2].ToString(), memberlist[3].ToString()) + Environment.NewLine;
                            }
                            // The day-count sentence is appended once after all rows, so one
                            // notice covers every listed member. For example, two rows and a day
                            // count of 7 give two member lines followed by a single 7-day
                            // sentence.
                            messageContent = messageContent + String.Format("已经有{0}天没有还款了，请做好追款跟进。", daycount);
                            string messageObj = "顾客第几天未还款: " + Environment.NewLine + shopName + "," + messageContent;

                            var sendMobileList = new List<SendMobile>();
                            //组装导购员消息
                            foreach (var mobile in employeemobilequeue)
                            {
                                mobile.MessageContent = messageObj;
                                sendMobileList.Add(mobile);
                            }
                            foreach (var mobile in managermobilequeue)
                            {
                                mobile.MessageContent = messageObj;
                                sendMobileList.Add(mobile);
                            }

                            //遍历 组合推送消息
                            notificationInfo = new NotificationInfo(messageId, shopCode, shopName, content, messageObj, pushTaskNo, market, title, sendMobileList, EnuMessageType.MemberStateChange, "", "");
                            
                            //存入推送任务服务队列
                            sendMessage.SendMessageByMobile(notificationInfo);
                        }
                    }
                }
            }

        }
        #endregion

        #region 欠款大于本单消费额
        /// <summary>
        /// 欠款大于本单消费额
        /// </summary>
        /// <param name="cfpmList"></param>
        public void SendArrearageOutSales(IList<ConsumptionForPayMatter> cfpmList)
        {
            Queue<SendMobile> employeemobilequeue = new Queue<SendMobile>();
            Queue<SendMobile> managermobilequeue = new Queue<SendMobile>();
            ISendMessageToMobileApp SendMessageToMobileApp = new PushSendMessageControl();
            if (SendMessageToMobileApp.CanSend(enumFuntionType.OweAndConsumption))
            {
                //取得功能授权有权限收取信息的员工列表
                IList<EmployeeInfo> employeeList = SendMessageToMobileApp.GetEmployeeList(enumFuntionType.OweAndConsumption);
                int pushTaskNo = 0; //此类型的推送消息记数 两条推送消息id将会相同
                // As in the other threshold methods, nothing is read from configuration unless at
                // least one employee is authorised.
                if (employeeList.Count > 0)
                {
                    //取得功能授权有权限接收信息的员工列表及其手机信息
                    employeemobilequeue = GetEmployeeAddachMobile(enumFuntionType.OweAndConsumption);
                    //是否推送给店长
                    managermobilequeue = GetManagerAddachMobile(enumFuntionType.OweAndConsumption);
                    //消息体
                    NotificationInfo notificationInfo;
                    CheckPurviewMobileSendMesssage sendMessage = new CheckPurviewMobileSendMesssage();
                    string messageId = "";
                    string shopCode = RunTimeData.Instance.LocalShop.ShopCode;
                    string shopName = RunTimeData.Instance.LocalShop.ShopName;
                    string content = "";
                    string title = "";
                    string market = "";
                    string messageContent = "";

                    //查找相应的系统配置
                    if (!new SystemConfigurationReader_FromDB().SetKey("欠款大于本单消费额").Refresh())
                    {
                        XLog.WriteError("systemConfig配置读取失败", null);
                        return;
                    }
                    //value1存放欠款比例
                    ISystemConfig config = new SystemConfigurationReader_FromDB().SetKey("欠款大于本单消费额").ReadConfig();
                    // Value1 holds the debt-share threshold in whole percent. A missing config
                    // gives 0, so any bill whose share is zero or more passes. A fractional value
                    // such as 30.5 makes int.Parse throw.
                    int percent = 0;
                    if (config != null)
                    {
                        percent = int.Parse(config.Value1.ToString());
                    }

                    // A null or empty payment list sends nothing.
                    if (cfpmList != null && cfpmList.Count > 0)
                    {
                        //判断要不要发送消息
                        //计算出欠款比例                       
                        decimal arreuzrAmount = 0;
                        decimal allAmount = 0;
                        foreach (ConsumptionForPayMatter info in cfpmList)
                        {
                            if (info.PayTypeCode == "070")
                            {
                                arreuzrAmount = arreuzrAmount + info.Money;
                            }
                            allAmount = allAmount + info.Money;
                        }
                        // Only payments with PayTypeCode "070" count toward the first sum, and
                        // every payment counts toward the total. For example, 300 of 1000 gives
                        // 30. With a configured percent of 30, that sends, because the test is >=.
                        // A bill whose payments are all zero has no debt share.
                        decimal per = allAmount == 0 ? 0 : (arreuzrAmount / allAmount) * 100;
                        if (per >= percent)
                        {
                            // The first row's ConsumptionCode names the bill. The share prints
                            // with #.0, so 30 shows as 30.0 and 12.345 as 12.3. A share of 0 shows
                            // as .0, because # drops the leading zero.
                            messageContent = String.Format("单号：{0}，顾客在本单消费欠款占比为{1}%，请予关注", cfpmList[0].ConsumptionCode, per.ToString("#.0"));
                            string messageObj = "欠款大于本单消费额: " + Environment.NewLine + shopName + "," + messageContent;

                            var sendMobileList = new List<SendMobile>();
                            //组装导购员消息
                            foreach (var mobile in employeemobilequeue)
                            {
                                mobile.MessageContent = messageObj;
                                sendMobileList.Add(mobile);
                            }
                            foreach (var mobile in managermobilequeue)
                            {
                                mobile.MessageContent = messageObj;
                                sendMobileList.Add(mobile);
                            }

                            //遍历 组合推送消息
                            notificationInfo = new NotificationInfo(messageId, shopCode, shopName, content, messageObj, pushTaskNo, market, title, sendMobileList, EnuMessageType.MemberStateChange, "", "");
                            
                            //存入推送任务服务队列
                            sendMessage.SendMessageByMobile(notificationInfo);
                        }
                    }

                }
            }

        }
        #endregion

        #region 顾客欠款大于多少元时
        /// <summary>
        /// 顾客欠款大于多少元时
        /// </summary>
        /// <param name="md"></param>
        /// <param name="oldArrearange"></param>
        public void SendArrearageOut(MemberData md, decimal oldArrearange)
        {
            Queue<SendMobile> employeemobilequeue = new Queue<SendMobile>();
            Queue<SendMobile> managermobilequeue = new Queue<SendMobile>();
            ISendMessageToMobileApp SendMessageToMobileApp = new PushSendMessageControl();
            // This overload is gated by the MemberPurchas function type, while the parameterless
            // SendArrearageOut is gated by ArrearageOut.
            if (SendMessageToMobileApp.CanSend(enumFuntionType.MemberPurchas))
            {
                //取得功能授权有权限收取信息的员工列表
                IList<EmployeeInfo> employeeList = SendMessageToMobileApp.GetEmployeeList(enumFuntionType.MemberPurchas);
                int pushTaskNo = 0; //此类型的推送消息记数 两条推送消息id将会相同
                if (employeeList.Count > 0)
                {
                    //取得功能授权有权限接收信息的员工列表及其手机信息
                    employeemobilequeue = GetEmployeeAddachMobile(enumFuntionType.MemberPurchas);
                    //是否推送给店长
                    managermobilequeue = GetManagerAddachMobile(enumFuntionType.MemberPurchas);
                    //消息体
                    NotificationInfo notificationInfo;
                    CheckPurviewMobileSendMesssage sendMessage = new CheckPurviewMobileSendMesssage();
                    string messageId = "";
                    string shopCode = RunTimeData.Instance.LocalShop.ShopCode;
                    string shopName = RunTimeData.Instance.LocalShop.ShopName;
                    string content = "";
                    string title = "";
                    string market = "";
                    string messageContent = "";

                    //查找相应的系统配置
                    if (!new SystemConfigurationReader_FromDB().SetKey("欠款总额大于多少元时").Refresh())
                    {
                        XLog.WriteError("systemConfig配置读取失败", null);
                        return;
                    }
                    //value1存放欠款金额
                    ISystemConfig config = new SystemConfigurationReader_FromDB().SetKey("欠款总额大于多少元时").ReadConfig();
                    int arreage = 0;
                    if (config != null)
                    {
                        // Value1 is parsed as a whole-number amount. A missing config gives a
                        // threshold of 0, and a value such as 1000.5 makes int.Parse throw.
                        arreage = int.Parse(config.Value1.ToString());
                    }

                    // The notice fires only when the debt crosses the threshold: the old debt must
                    // be at most the limit and the new debt at least the limit. With a limit of
                    // 1000, old 800 and new 1200 sends, and old 1200 and new 1500 returns here.
                    // Old 1000 and new 1000 also sends, because neither comparison is strict.
                    if (oldArrearange > arreage)
                    {
                        return;
                    }


                    // A null member sends nothing. The amount prints with decimal's default
                    // formatting, which keeps its stored scale, so 1200.50 prints as 1200.50.
                    if (md != null && md.Arrearage >= arreage)
                    {
                        messageContent = String.Format("顾客{0}，当前总欠款为{1}元，请予关注并做好追款方案", md.Name, md.Arrearage);
                        string messageObj = "欠款总额大于多少元时: " + Environment.NewLine + shopName + "," + messageContent;

                        var sendMobileList = new List<SendMobile>();
                        //组装导购员消息
                        foreach (var mobile in employeemobilequeue)
                        {
                            mobile.MessageContent = messageObj;
                            sendMobileList.Add(mobile);
                        }
                        foreach (var mobile in managermobilequeue)
                        {
                            mobile.MessageContent = messageObj;
                            sendMobileList.Add(mobile);
                        }

                        //遍历 组合推送消息
                        notificationInfo = new NotificationInfo(messageId, shopCode, shopName, content, messageObj, pushTaskNo, market, title, sendMobileList, EnuMessageType.MemberStateChange, "", "");
                
                        //存入推送任务服务队列
                        sendMessage.SendMessageByMobile(notificationInfo);
                    }

                }
            }

        }
        #endregion

        #region 店内产生销售额大于多少时
        /// <summary>
        /// 店内产生销售额大于多少时
        /// </summary>
        /// <param name="cfpmList"></param>
        /// <param name="ciList"></param>
        public void SendSalesOut(IList<ConsumptionForPayMatter> cfpmList, IList<ConsumptionInformation> ciList, MemberInfo mi, string PeiSongMoney)
        {
            Queue<SendMobile> employeemobilequeue = new Queue<SendMobile>();
            Queue<SendMobile> managermobilequeue = new Queue<SendMobile>();
            ISendMessageToMobileApp SendMessageToMobileApp = new PushSendMessageControl();
            if (SendMessageToMobileApp.CanSend(enumFuntionType.SalesOut))
            {
                //取得功能授权有权限收取信息的员工列表
                IList<EmployeeInfo> employeeList = SendMessageToMobileApp.GetEmployeeList(enumFuntionType.SalesOut);
                int pushTaskNo = 0; //此类型的推送消息记数 两条推送消息id将会相同
                if (employeeList.Count > 0)
                {
                    //取得功能授权有权限接收信息的员工列表及其手机信息
                    employeemobilequeue = GetEmployeeAddachMobile(enumFuntionType.SalesOut);
                    //是否推送给店长
                    managermobilequeue = GetManagerAddachMobile(enumFuntionType.SalesOut);
                    //消息体
                    NotificationInfo notificationInfo;
                    CheckPurviewMobileSendMesssage sendMessage = new CheckPurviewMobileSendMesssage();
                    string messageId = "";
                    string shopCode = RunTimeData.Instance.LocalShop.ShopCode;
                    string shopName = RunTimeData.Instance.LocalShop.ShopName;
                    string content = "";
                    string title = "";
                    string market = "";
                    string messageContent = "";

                    //查找相应的系统配置
                    if (!new SystemConfigurationReader_FromDB().SetKey("店内产生销售额大于多少时").Refresh())
                    {
                        XLog.WriteError("systemConfig配置读取失败", null);
                        return;
                    }
                    //value1存放销售额
                    ISystemConfig config = new SystemConfigurationReader_FromDB().SetKey("店内产生销售额大于多少时").ReadConfig();
                    // sales holds the configured threshold and totalsales the sum of Sales over
                    // every consumption item.
                    decimal sales = 0;
                    decimal totalsales = 0;
                    if (config != null)
                    {
                        // decimal.Parse accepts a fractional threshold such as 500.5, unlike the
                        // int.Parse used by the debt methods.
                        sales = decimal.Parse(config.Value1.ToString());
                    }
                    // ciList must not be null, because it is summed here before any null test.
                    foreach (ConsumptionInformation info in ciList)
                    {
                        totalsales = totalsales + info.Sales;
                    }

                    // The test is strictly greater: with a threshold of 500, a total of exactly
                    // 500 sends nothing. The first item's ConsumptionType then picks one of three
                    // message shapes, and the type "次卡服务" sends nothing at all.
                    if (totalsales > sales && ciList != null && ciList.Count > 0)
                    {
                        // In the card-opening branch, zero-amount payments are left out of the
                        // payment list. Payments of 200 and 0 therefore print only the 200 part.
                        if (ciList[0].ConsumptionType == "办会员卡")
                        {
                            string message = "";
                            if (cfpmList != null && cfpmList.Count > 0)
                            {
                                foreach (ConsumptionForPayMatter c in cfpmList)
                                {
                                    if (c.Money != 0)
                                    {
                                        // Each listed payment is PayTypeName, the character 付 and
                                        // the amount, then a comma. TrimEnd later strips the final
                                        // comma, so types X 200 and Y 50 give X付200,Y付50.
                                        message = message + c.PayTypeName + "付" + c.Money + ",";
                                    }
                                }
                            }

                            // PeiSongMoney is printed exactly as the caller passed it. The amount
                            // shown is only the first item's Sales, while the threshold test used
                            // the sum over all items.
                            messageContent = String.Format("办理一张{0}（会员卡名称）,充值{1}元配送{2}元，", ciList[0].ConsumeGoodsName, ciList[0].Sales, PeiSongMoney);
                            // An empty member mobile prints as 无 instead of leaving a gap. The mi
                            // argument must not be null on this path.
                            string messageObj = String.Format("{0}，顾客{1}（手机{2}）{3}{4}", ciList[0].ShopName,
                                                                                      ciList[0].MemberName,
                                                                                      mi.Mobile == "" ? "无" : mi.Mobile,
                                                                                      messageContent, message.TrimEnd(','));
                            messageObj = "店内产生销售额大于多少时: " + Environment.NewLine + messageObj;

                            var sendMobileList = new List<SendMobile>();
                            //组装导购员消息
                            foreach (var mobile in employeemobilequeue)
                            {
                                mobile.MessageContent = messageObj;
                                sendMobileList.Add(mobile);
                            }
                            foreach (var mobile in managermobilequeue)
                            {
                                mobile.MessageContent = messageObj;
                                sendMobileList.Add(mobile);
                            }

                            //遍历 组合推送消息
                            notificationInfo = new NotificationInfo(messageId, shopCode, shopName, content, messageObj, pushTaskNo, market, title, sendMobileList, EnuMessageType.MemberStateChange, "", "");
                       
                            //存入推送任务服务队列
                            sendMessage.SendMessageByMobile(notificationInfo);
                        }
                        else if (ciList[0].ConsumptionType == "充值")
                        {
                            // In the recharge branch, unlike the branch above, zero-amount
                            // payments are listed as well.
                            string message = "";
                            if (cfpmList != null && cfpmList.Count > 0)
                            {
                                foreach (ConsumptionForPayMatter c in cfpmList)
                                {
                                    message = message + c.PayTypeName + "付" + c.Money + ",";
                                }
                            }
                            messageContent = String.Format("{0}（会员卡名称）续卡充值{1}元配送{2}元，", ciList[0].ConsumeGoodsName, ciList[0].Sales, PeiSongMoney);
                            string messageObj = String.Format("{0}，顾客{1}（手机{2}）{3}{4}", ciList[0].ShopName,
                                                                                      ciList[0].MemberName,
                                                                                      mi.Mobile == "" ? "无" : mi.Mobile,
                                                                                      messageContent, message.TrimEnd(','));
                            messageObj = "店内产生销售额大于多少时: " + Environment.NewLine + messageObj;

                            var sendMobileList = new List<SendMobile>();
                            //组装导购员消息
                            foreach (var mobile in employeemobilequeue)
                            {
                                mobile.MessageContent = messageObj;
                                sendMobileList.Add(mobile);
                            }
                            foreach (var mobile in managermobilequeue)
                            {
                                mobile.MessageContent = messageObj;
                                sendMobileList.Add(mobile);
                            }

                            //遍历 组合推送消息
                            notificationInfo = new NotificationInfo(messageId, shopCode, shopName, content, messageObj, pushTaskNo, market, title, sendMobileList, EnuMessageType.MemberStateChange, "", "");
                          
                            //存入推送任务服务队列
                            sendMessage.SendMessageByMobile(notificationInfo);
                        }
                        else if (ciList[0].ConsumptionType != "次卡服务")
                        {
                            decimal amount = 0;
                            string message = "";
                            if (cfpmList != null && cfpmList.Count > 0)
                            {
                                foreach (ConsumptionForPayMatter c in cfpmList)
                                {
                                    message = message + c.PayTypeName + "付" + c.Money + ",";
                                    // The printed total is the sum of payment amounts, not of item
                                    // Sales, so it can differ from the figure tested against the
                                    // threshold.
                                    amount = amount + c.Money;
                                }
                            }
                            {
                                string title2 = "购买了"; ;
                                foreach (ConsumptionInformation ci in ciList)
                                {
                                    // Every item is listed as its name with its type in brackets,
                                    // and an item of type 办次卡 shows 次卡 as its type.
                                    title2 = title2 + String.Format("{0}({1}),", ci.ConsumeGoodsName, ci.ConsumptionType == "办次卡" ? "次卡" : ci.ConsumptionType);
                                }
                                string messageObj = String.Format("{0}，顾客{1}（手机{2}）{3}总价{4}{5}", ciList[0].ShopName,
                                                                                          ciList[0].MemberName,
                                                                                          mi.Mobile == "" ? "无" : mi.Mobile,
                                                                                          title2,
                                                                                          amount.ToString(), message.TrimEnd(','));
                                messageObj = "店内产生销售额大于多少时: " + Environment.NewLine + messageObj;

                                var sendMobileList = new List<SendMobile>();
                                //组装导购员消息
                                foreach (var mobile in employeemobilequeue)
                                {
                                    mobile.MessageContent = messageObj;
                                    sendMobileList.Add(mobile);
                                }
                                foreach (var mobile in managermobilequeue)
                                {
                                    mobile.MessageContent = messageObj;
                                    sendMobileList.Add(mobile);
                                }

                                //遍历 组合推送消息
                                notificationInfo = new NotificationInfo(messageId, shopCode, shopName, content, messageObj, pushTaskNo, market, title, sendMobileList, EnuMessageType.MemberStateChange, "", "");
                   
                                //存入推送任务服务队列
                                sendMessage.SendMessageByMobile(notificationInfo);
                            }
                        }

                    }

                }
            }

        }
        #endregion

        #region 顾客第几天未到店状态改变提示
        /// <summary>
        /// 顾客第几天未到店更改状态提醒
        /// </summary>
        public void SendMemberLostChangeState()
        {
            LoginLogInfoControl controlinfo = new LoginLogInfoControl();
            IList<LoginLogInfo> list = controlinfo.GetTodayLoginInfo(DateTime.Now.ToString("yyyy-MM-dd"), DateTime.Now.AddDays(1).ToString("yyyy-MM-dd"));

            // Same login gate as the overdue-debt check: the method runs only when today has no
            // login record.
            if (list != null && list.Count == 0)
            {
                Queue<SendMobile> employeemobilequeue = new Queue<SendMobile>();
                Queue<SendMobile> managermobilequeue = new Queue<SendMobile>();
                ISendMessageToMobileApp SendMessageToMobileApp = new PushSendMessageControl();
                if (SendMessageToMobileApp.CanSend(enumFuntionType.MemberLostChangeState))
                {
                    //取得功能授权有权限收取信息的员工列表
                    IList<EmployeeInfo> employeeList = SendMessageToMobileApp.GetEmployeeList(enumFuntionType.MemberLostChangeState);
                    int pushTaskNo = 0; //此类型的推送消息记数 两条推送消息id将会相同
                    if (employeeList.Count > 0)
                    {
                        //取得功能授权有权限接收信息的员工列表及其手机信息
                        employeemobilequeue = GetEmployeeAddachMobile(enumFuntionType.MemberLostChangeState);
                        //是否推送给店长
                        managermobilequeue = GetManagerAddachMobile(enumFuntionType.MemberLostChangeState);
                        //消息体
                        NotificationInfo notificationInfo;
                        CheckPurviewMobileSendMesssage sendMessage = new CheckPurviewMobileSendMesssage();
                        string messageId = "";
                        string shopCode = RunTimeData.Instance.LocalShop.ShopCode;
                        string shopName = RunTimeData.Instance.LocalShop.ShopName;
                        string content = "";
                        string title = "";
                        string market = "";
                        string messageContent = "";

                        //查找相应的系统配置
                        if (!new SystemConfigurationReader_FromDB().SetKey("顾客第几天未到店更改状态提醒").Refresh())
                        {
                            XLog.WriteError("systemConfig配置读取失败", null);
                            return;
                        }
                        //value1存放天数
                        ISystemConfig config = new SystemConfigurationReader_FromDB().SetKey("顾客第几天未到店更改状态提醒").ReadConfig();
                        int mindaycount = 0;
                        int maxdaycount = 0;
                        if (config != null)
                        {
                            // Value1 and Value2 are both day counts, and each becomes the date
                            // that many days before today in yyyy-MM-dd form. With 15 and 30,
                            // mindate is 15 days back and maxdate 30 days back, and both go to
                            // GetLostMember. A missing config makes both dates today.
                            mindaycount = int.Parse(config.Value1.ToString());
                            maxdaycount = int.Parse(config.Value2.ToString());
                        }
                        string mindate = DateTime.Now.AddDays(-mindaycount).ToString("yyyy-MM-dd");
                        string maxdate = DateTime.Now.AddDays(-maxdaycount).ToString("yyyy-MM-dd");
                        IList mlist = MemberControl.Instance().GetLostMember(mindate, maxdate);


                        if (mlist != null && mlist.Count > 0)
                        {
                            // Row index 0 prints as the customer and index 2 as the mobile. Index
                            // 3 is parsed as the last-visit date, and an unparsable value makes
                            // DateTime.Parse throw.
                            foreach (object[] m in mlist)
                            {
                                TimeSpan d3 = new TimeSpan(DateTime.Today.Ticks);
                                TimeSpan d4 = new TimeSpan(DateTime.Parse(m[3].ToString()).Date.Ticks);
                                // Duration makes the gap positive whatever the order of the two
                                // days. Both are calendar days, as the query's dates are, so a
                                // last visit 15 days ago shows as 15 at any time of day.
                                TimeSpan d5 = d3.Subtract(d4).Duration();
                                messageContent = messageContent + String.Format("顾客{0}（手机{1})已经{2}天未到店", m[0].ToString(), m[2].ToString(), Convert.ToInt32(d5.TotalDays)) + Environment.NewLine;
                            }
                        }

                        // The notice is built and sent even when no member was listed. In that
                        // case it holds only the shop name and the closing request.
                        string messageObj = "顾客第几天未到店更改状态提醒: " + Environment.NewLine + shopName + "," + messageContent + "请修改顾客状态，便于管理和查询。";

                        var sendMobileList = new List<SendMobile>();
                        //组装导购员消息
                        foreach (var mobile in employeemobilequeue)
                        {
                            mobile.MessageContent = messageObj;
                            sendMobileList.Add(mobile);
                        }
                        foreach (var mobile in managermobilequeue)
                        {
                            mobile.MessageContent = messageObj;
                            sendMobileList.Add(mobile);
                        }

                        //遍历 组合推送消息
                        notificationInfo = new NotificationInfo(messageId, shopCode, shopName, content, messageObj, pushTaskNo, market, title, sendMobileList, EnuMessageType.MemberStateChange, "", "");
                 
                        //存入推送任务服务队列
                        sendMessage.SendMessageByMobile(notificationInfo);
                    }
                }
            }

        }
        #endregion
    }
}
