/*
 * Builds the shop's daily mobile notices: card usage, staff performance, work report, reservation
 * counts, attendance, customers in arrears, lost customers and cards about to expire. Each public
 * method first asks PushSendMessageControl.CanSend for its own enumFuntionType and does nothing
 * when that returns false. Recipients come from GetEmployeeAddachMobile and
 * GetManagerAddachMobile, and the text comes from the 日结BLL, ReservationsControl, RemindControl
 * and 工作分配BLL queries. The result is wrapped in a NotificationInfo stamped with the local shop's
 * code and name from RunTimeData. Summary reports go through SendMessageByMobile as WeChat
 * template messages, while reminder methods queue one SendMobile per recipient and send them all
 * through SendWorkMessageByMobiles.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.SqlTypes;
using XManager.WebService.GeTuiService;
using XManager.WebService.MessageInfoService;
using XManager.Common;
using XManager.Model;
using XManager.DAL;

namespace XManager.Logic
{
    public partial class SendMessageToMobileApp_EmployeeControl 
    {

        #region 发送顾客短信至手机 员工

        /// <summary>
        /// Sends today's 次卡耗卡 total as one template message to every subscribed employee and
        /// manager. Nothing is sent when the function is disabled or no recipient is found.
        /// </summary>
        public void SendCardConsumption()
        {
            ISendMessageToMobileApp iSendMessageToMobileApp = new PushSendMessageControl();
            List<SendMobile> listEmployeeAndPoint = new List<SendMobile>();
            if (iSendMessageToMobileApp.CanSend(enumFuntionType.次卡耗卡))
            {

                String summary;
                // The total comes back as a double and is always printed with two decimals, so
                // 12.5 becomes "12.50".
                double result = new 日结BLL().Get今日次卡耗卡List();
                summary = string.Format("今日次卡耗卡{0}元。", result.ToString("0.00"));

                // Employee recipients are appended before manager recipients. A phone that appears
                // in both queues is added twice, because the list does not remove duplicates.
                Queue<SendMobile> queueEmployeeAndPoint = GetEmployeeAddachMobile(enumFuntionType.次卡耗卡);
                Queue<SendMobile> queueManagerAndPoint = GetManagerAddachMobile(enumFuntionType.次卡耗卡);
                string title = "今日次卡耗卡:\n" + summary;
                CheckPurviewMobileSendMesssage checkPurviewMobileSendMesssage = new CheckPurviewMobileSendMesssage();
                // These empty strings fill the NotificationInfo slots this notice does not use.
                // The same pattern repeats in the methods below.
                string dataId = "";
                string techCode = RunTimeData.Instance.LocalShop.ShopCode;
                string techName = RunTimeData.Instance.LocalShop.ShopName;
                string msgCode = "";
                string groupName = "";
                string otherArgs = "";
                foreach (SendMobile item in queueEmployeeAndPoint)
                {
                    listEmployeeAndPoint.Add(item);
                }
                foreach (SendMobile item in queueManagerAndPoint)
                {
                    listEmployeeAndPoint.Add(item);
                }
                // This guard keeps a notice with no recipients from being sent.
                // SendPerformanceSummary and SendYuyueReport do not check this.
                if (listEmployeeAndPoint.Count > 0)
                {
                    // The string "todaycardcost" is the notice key passed with
                    // EnuMessageType.WeChatMessageTemplate. The other report methods pass their
                    // own key in the same position.
                    NotificationInfo notificationInfo = new NotificationInfo(dataId, techCode, techName, msgCode, title, 1, groupName, otherArgs, listEmployeeAndPoint, EnuMessageType.WeChatMessageTemplate, "todaycardcost", "");
                    checkPurviewMobileSendMesssage.SendMessageByMobile(notificationInfo);
                }
            }
        }
        /// <summary>
        /// 员工个人业绩汇总
        /// </summary>
        public void SendPerformanceSummary()
        {
            // Works in two passes over all employees. The first pass builds one combined report
            // for the subscribed employees and managers. The second pass sends each employee with
            // results a message about only their own figures, addressed to the phone number found
            // in their result rows.
            ISendMessageToMobileApp iSendMessageToMobileApp = new PushSendMessageControl();
            List<SendMobile> listEmployeeAndPoint = new List<SendMobile>();
            if (iSendMessageToMobileApp.CanSend(enumFuntionType.当天员工个人业绩汇总))
            {
                String tSendMsg = "";
                 string title;
                title = "今日员工个人业绩汇总:\n";
                // These running totals hold one sum per consumption type. Each employee's result
                // rows add into them, and they are reset to zero before every employee.
                decimal dItem=0;
                decimal dProduct=0;
                decimal dVipCard=0;
                decimal dTimesCard=0;
                decimal dCharge=0;
                string employeeName = "";
                IList<EmployeeInfo> list = null;
                EmployeeControl employeeControl = new EmployeeControl();
                // The full employee list is walked twice, and each pass calls Get员工个人业绩汇总List
                // again per employee, so every employee costs two queries.
                list = employeeControl.LoadEmployeeAll();
                Queue<SendMobile> queueEmployeeAndPoint = GetEmployeeAddachMobile(enumFuntionType.当天员工个人业绩汇总);
                Queue<SendMobile> queueManagerAndPoint = GetManagerAddachMobile(enumFuntionType.当天员工个人业绩汇总);
                // b turns true as soon as any employee has a non-zero total in any category and
                // then stays true. If it is still false after the first pass, "无业绩" is added to
                // the combined report.
                Boolean b = false;

                foreach (EmployeeInfo item in list)
                {
                    // The totals and message are reset here so that one employee's figures never
                    // carry into the next employee's line.
                    tSendMsg="";
                    dItem = 0;
                    dProduct = 0;
                    dVipCard = 0;
                    dTimesCard = 0;
                    dCharge = 0;

                    employeeName = item.Name;
                    日结BLL dayEndStatisticsBLL = new 日结BLL();
                    // Each row carries a 消费类型 and a 业绩汇总 amount. Several rows of the same type are
                    // added together, and an empty result skips the employee entirely.
                    IList<IDictionary<string, object>> result = dayEndStatisticsBLL.Get员工个人业绩汇总List(item.EmployeeNum);
                    if (result.Count != 0)
                    {

                        foreach (IDictionary<string, object> dictionary in result)
                        {
                            string consumerType = dictionary["消费类型"].ToString();
                            // Only these five type strings are counted. A row with any other 消费类型
                            // is ignored.
                            switch (consumerType)
                            {
                                case "项目":
                                    dItem =dItem + Convert.ToDecimal ( dictionary["业绩汇总"]);
                                    break;
                                case "商品":
                                    dProduct+= Convert.ToDecimal(dictionary["业绩汇总"]);
                                    break;
                                case "办次卡":
                                    dTimesCard += Convert.ToDecimal(dictionary["业绩汇总"]);
                                    break;
                                case "办会员卡":
                                    dVipCard += Convert.ToDecimal(dictionary["业绩汇总"]);
                                    break;
                                case "充值":
                                    dCharge += Convert.ToDecimal(dictionary["业绩汇总"]);
                                    break;
                            }
                        }
                        string tVipCard = "";
                        string tTimesCard = "";
                        string tCharge = "";
                        string tItem = "";
                        string tProduct = "";
                        // Categories with a zero total are left out of the line. The "0.##" format
                        // drops trailing zeros, so 150.50 prints as "150.5" and 200 prints as
                        // "200".
                        if (dVipCard != 0)
                        {
                            tVipCard = string.Format("办会员卡业绩:{0}元,", dVipCard.ToString("0.##"));
                            b = true;
                        }
                        if (dTimesCard != 0)
                        {
                            tTimesCard = string.Format("办次卡业绩:{0}元,", dTimesCard.ToString("0.##"));
                            b = true;
                        }
                        if (dCharge != 0)
                        {
                            tCharge = string.Format("充值业绩:{0}元,", dCharge.ToString("0.##"));
                            b = true;
                        }
                        if (dItem != 0)
                        {
                            tItem = string.Format("项目业绩:{0}元,", dItem.ToString("0.##"));
                            b = true;
                        }
                        if (dProduct != 0)
                        {
                            tProduct = string.Format("商品业绩:{0}元", dProduct.ToString("0.##"));
                            b = true;
                        }
                        // For an employee whose only figure is 88.5 in 商品, the line reads
                        // 员工:name,商品业绩:88.5元。 The line is only built when at least one category is
                        // non-zero.
                        if (tVipCard + tTimesCard + tCharge + tItem + tProduct != "")
                        {
                            tSendMsg = string.Format("员工:{0},{1}{2}{3}{4}{5}。", employeeName, tVipCard, tTimesCard, tCharge, tItem, tProduct);
                        }
                        if (tSendMsg != "")
                        {
                            // Each employee with figures adds one line to the combined title, in
                            // the order LoadEmployeeAll returned them.
                            title = title + tSendMsg + "\n";
                        }
                    }
                }


                CheckPurviewMobileSendMesssage checkPurviewMobileSendMesssage = new CheckPurviewMobileSendMesssage();
                string dataId = "";
                string techCode = RunTimeData.Instance.LocalShop.ShopCode;
                string techName = RunTimeData.Instance.LocalShop.ShopName;
                string msgCode = "";
                string groupName = "";
                string otherArgs = "";
                if (!b)
                {
                    title = title + "无业绩" ;
                }
                foreach (SendMobile item in queueEmployeeAndPoint)
                {
                    listEmployeeAndPoint.Add(item);
                }
                foreach (SendMobile item in queueManagerAndPoint)
                {
                    listEmployeeAndPoint.Add(item);
                }
                // The combined report is sent whether or not any recipients were found. It goes
                // out before any of the per-employee messages.
                NotificationInfo notificationInfo = new NotificationInfo(dataId, techCode, techName, msgCode, title, 1, groupName, otherArgs, listEmployeeAndPoint, EnuMessageType.WeChatMessageTemplate, "todayselfperformancesummary", "");
                checkPurviewMobileSendMesssage.SendMessageByMobile(notificationInfo);


                // This is the second pass. It re-queries each employee and sends that employee a
                // personal message.
                title = "";
                foreach (EmployeeInfo item in list)
                {
                    // The phone is read from the 手机号 column of the result rows. Each non-empty
                    // value replaces the earlier one, so the last non-empty row decides the
                    // number.
                    string employeePhone = "";
                    dItem = 0;
                    dProduct = 0;
                    dVipCard = 0;
                    dTimesCard = 0;
                    dCharge = 0;
                    employeeName = item.Name;
                    日结BLL dayEndStatisticsBLL = new 日结BLL();
                    IList<IDictionary<string, object>> result = dayEndStatisticsBLL.Get员工个人业绩汇总List(item.EmployeeNum);
                    if (result.Count != 0)
                    {

                        foreach (IDictionary<string, object> dictionary in result)
                        {
                            if (dictionary["手机号"].ToString() != "")
                            {
                                employeePhone = dictionary["手机号"].ToString()+",";
                            }
                            string consumerType = dictionary["消费类型"].ToString();
                            switch (consumerType)
                            {
                                case "项目":
                                    dItem += Convert.ToDecimal(dictionary["业绩汇总"]);
                                    break;
                                case "商品":
                                    dProduct += Convert.ToDecimal(dictionary["业绩汇总"]);
                                    break;
                                case "办次卡":
                                    dTimesCard += Convert.ToDecimal(dictionary["业绩汇总"]);
                                    break;
                                case "办会员卡":
                                    dVipCard += Convert.ToDecimal(dictionary["业绩汇总"]);
                                    break;
                                case "充值":
                                    dCharge += Convert.ToDecimal(dictionary["业绩汇总"]);
                                    break;
                            }
                        }
                        // Unlike the combined report, this line always lists all five categories,
                        // including zeros, for example 办会员卡业绩:0元.
                        tSendMsg = string.Format("员工:{0},办会员卡业绩:{1}元,办次卡业绩:{2}元,充值业绩:{3}元,项目业绩:{4}元,商品业绩:{5}元。", employeeName, dVipCard.ToString("0.##"), dTimesCard.ToString("0.##"), dCharge.ToString("0.##"), dItem.ToString("0.##"), dProduct.ToString("0.##"));
                        title = "今日员工个人业绩汇总:\n" + tSendMsg;
                         checkPurviewMobileSendMesssage = new CheckPurviewMobileSendMesssage();
                         dataId = "";
                         techCode = RunTimeData.Instance.LocalShop.ShopCode;
                         techName = RunTimeData.Instance.LocalShop.ShopName;
                         msgCode = "";
                         groupName = "";
                         otherArgs = "";
                         // This trims the comma that was added after the phone number above.
                         if (employeePhone.Length >0)
                         {
                             employeePhone = employeePhone.TrimEnd(',');
                         }

                         // A personal message is sent only when a phone number was found.
                         // NewLoadByPhone looks up the employee by that phone within the shop.
                         // When no employee matches, the employee number and name go out as empty
                         // strings.
                         if (employeePhone != "")
                         {
                             List<SendMobile> ListSingle = new List<SendMobile>();
                             EmployeeInfo singleEmployeeInfo = new EmployeeControl().NewLoadByPhone(employeePhone, techCode);
                             // The single SendMobile carries the personal title itself. The last
                             // two arguments are left empty because no member is involved.
                             ListSingle.Add(new SendMobile(employeePhone, enumPointType.员工, title, (singleEmployeeInfo == null ? "" : singleEmployeeInfo.EmployeeNum), (singleEmployeeInfo == null ? "" : singleEmployeeInfo.Name), "", ""));
                             NotificationInfo notificationInfo1 = new NotificationInfo(dataId, techCode, techName, msgCode, title, 1, groupName, otherArgs, ListSingle, EnuMessageType.WeChatMessageTemplate, "todayselfperformancesummary", "");
                             checkPurviewMobileSendMesssage.SendMessageByMobile(notificationInfo1);
                         }
                    }
                }

            }
        }

        /// <summary>
        /// 工作日报
        /// </summary>
        public void SendWorkReport()
        {
            // Builds no message text itself. It hands the shop code, the shop name and the
            // JSON-serialized recipient list to the MessageInfoService.DayEndStatistics web call.
            ISendMessageToMobileApp iSendMessageToMobileApp = new PushSendMessageControl();
            List<SendMobile> listEmployeeAndPoint = new List<SendMobile>();
            if (iSendMessageToMobileApp.CanSend(enumFuntionType.员工作日报))
            {
                Queue<SendMobile> queueEmployeeAndPoint = GetEmployeeAddachMobile(enumFuntionType.员工作日报);
                Queue<SendMobile> queueManagerAndPoint = GetManagerAddachMobile(enumFuntionType.员工作日报);

                foreach (SendMobile item in queueEmployeeAndPoint)
                {
                    listEmployeeAndPoint.Add(item);
                }
                foreach (SendMobile item in queueManagerAndPoint)
                {
                    listEmployeeAndPoint.Add(item);
                }

                // Any exception from the service call is caught and discarded, so the caller never
                // sees a failure from this method.
                try
                {
                    MessageInfoService msg = new MessageInfoService();
                  

                    msg.DayEndStatistics(RunTimeData.Instance.LocalShop.ShopCode, RunTimeData.Instance.LocalShop.ShopName, SerialHelper.Serialiaze_JSON(listEmployeeAndPoint));
                }
                catch (Exception)
                {

                }


            }

        }

        /// <summary>
        /// 预约报表
        /// </summary>
        public void SendYuyueReport()
        {
            // Counts today's reservations by status and sends the counts as one template message
            // to the subscribed employees and managers.
            ISendMessageToMobileApp iSendMessageToMobileApp = new PushSendMessageControl();
            List<SendMobile> listEmployeeAndPoint = new List<SendMobile>();
            if (iSendMessageToMobileApp.CanSend(enumFuntionType.预约报表))
            {
                Queue<SendMobile> queueEmployeeAndPoint = GetEmployeeAddachMobile(enumFuntionType.预约报表);
                Queue<SendMobile> queueManagerAndPoint = GetManagerAddachMobile(enumFuntionType.预约报表);

                foreach (SendMobile item in queueEmployeeAndPoint)
                {
                    listEmployeeAndPoint.Add(item);
                }
                foreach (SendMobile item in queueManagerAndPoint)
                {
                    listEmployeeAndPoint.Add(item);
                }

                try
                {
                     
                    string title = "";

                    //获取预约列表
                    //日期
                    DateTime currDate = DateTime.Parse(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
                    // currDate is the current time with sub-second precision dropped by the format
                    // and parse round trip. GetReservationCount receives it together with a status
                    // code.
                    ReservationsControl dal = new ReservationsControl();
                
               
                    // The status codes map as follows: "0" is counted as cancelled, "2" as arrived
                    // and "1" as not arrived. A null list counts as zero.
                    IList listCancle = dal.GetReservationCount(currDate, "0");
                    IList listYido = dal.GetReservationCount(currDate, "2");
                    IList listNodo = dal.GetReservationCount(currDate, "1");

               int cancelCount = listCancle == null ? 0 : listCancle.Count;
               int alreadyCount = listYido == null ? 0 : listYido.Count;
               int notCount = listNodo == null ? 0 : listNodo.Count;
               // The total is the sum of the three counts. For example, 2 cancelled, 5 arrived and
               // 1 not arrived gives a total of 8.
               int total = cancelCount + alreadyCount+notCount;
               title = string.Format("今日顾客预约总人次：{0}，已到人次：{1} 取消人次：{2} 未到人次:{3}",
                       total, alreadyCount, cancelCount, notCount);

                    string techCode = RunTimeData.Instance.LocalShop.ShopCode;
                    string techName = RunTimeData.Instance.LocalShop.ShopName;
                    NotificationInfo notificationInfo = new NotificationInfo("", techCode, techName, "", title, 1, "", "", listEmployeeAndPoint, EnuMessageType.WeChatMessageTemplate, "todayreservationreport", "");
                    CheckPurviewMobileSendMesssage checkPurviewMobileSendMesssage = new CheckPurviewMobileSendMesssage();
                    checkPurviewMobileSendMesssage.SendMessageByMobile(notificationInfo);
                }
                catch (Exception)
                {

                }


            }

        }

        /// <summary>
        /// 员工考勤
        /// </summary>
        public void SendStaffAttendance()
        {
            // Like SendPerformanceSummary, this method first sends one combined attendance list to
            // the subscribed employees and managers. It then sends each listed employee their own
            // row, addressed to the 手机号 in that row.
            ISendMessageToMobileApp iSendMessageToMobileApp = new PushSendMessageControl();
            List<SendMobile> listEmployeeAndPoint = new List<SendMobile>();
            if (iSendMessageToMobileApp.CanSend(enumFuntionType.员工考勤))
            {
                string title;
                title = "以下员工今日考勤异常:\n";
                string tSendMsg = "";
                string dt;
                // dt holds the year of SqlDateTime.MinValue as four characters. A clock-in or
                // clock-out value whose first four characters equal dt is shown as "未考勤" instead
                // of a time.
                dt = SqlDateTime.MinValue.Value.ToString("yyyy");
                Queue<SendMobile> queueEmployeeAndPoint = GetEmployeeAddachMobile(enumFuntionType.员工考勤);
                Queue<SendMobile> queueManagerAndPoint = GetManagerAddachMobile(enumFuntionType.员工考勤);
                foreach (SendMobile item in queueEmployeeAndPoint)
                {
                    listEmployeeAndPoint.Add(item);
                }
                foreach (SendMobile item in queueManagerAndPoint)
                {
                    listEmployeeAndPoint.Add(item);
                }
                日结BLL dayEndStatisticsBLL = new 日结BLL();
               // Each row is read through the keys 员工姓名, 上班时间, 下班时间, 签到状态 and 手机号. Which employees
               // appear is decided by Get今日员工考勤List itself.
               IList<IDictionary<string, object>> result =  dayEndStatisticsBLL.Get今日员工考勤List();
               tSendMsg="";
               foreach (IDictionary<string, object> dictionary in result)
                {
                    string employeeName = dictionary["员工姓名"].ToString();
                    string czsj = dictionary["上班时间"].ToString();
                    string xbsj = dictionary["下班时间"].ToString();
                    string qdzt = dictionary["签到状态"].ToString();
                    // A time that does not start with dt is parsed and reformatted as "yyyy-MM-dd
                    // HH:mm:ss". A value shorter than four characters makes Substring throw before
                    // any message is sent.
                    tSendMsg = string.Format("员工:{0},上班时间:{1},下班时间:{2},状态:{3}。", employeeName, (czsj.Substring(0, 4).ToString() == dt) ? "未考勤" : (DateTime.Parse(czsj).ToString("yyyy-MM-dd HH:mm:ss")), (xbsj.Substring(0, 4).ToString() == dt) ? "未考勤" : (DateTime.Parse(xbsj).ToString("yyyy-MM-dd HH:mm:ss")), qdzt);
                    // Every returned row is added to the combined title. This method does no
                    // filtering by 签到状态.
                    title = title + tSendMsg + "\n";
                }
               CheckPurviewMobileSendMesssage checkPurviewMobileSendMesssage = new CheckPurviewMobileSendMesssage();
                string dataId = "";
                string techCode = RunTimeData.Instance.LocalShop.ShopCode;
                string techName = RunTimeData.Instance.LocalShop.ShopName;
                string msgCode = "";
                string groupName = "";
                string otherArgs = "";
                // tSendMsg is non-empty only if at least one row was formatted, so an empty
                // attendance result sends no combined message.
                if (tSendMsg != "")
                {
                    NotificationInfo notificationInfo = new NotificationInfo(dataId, techCode, techName, msgCode, title, 1, groupName, otherArgs, listEmployeeAndPoint, EnuMessageType.WeChatMessageTemplate, "todaystaffattendance", "");
                    checkPurviewMobileSendMesssage.SendMessageByMobile(notificationInfo);
                }
                // The attendance list is queried again for the personal messages instead of
                // reusing the first result.
                dayEndStatisticsBLL = new 日结BLL();
                result = dayEndStatisticsBLL.Get今日员工考勤List();
                tSendMsg = "";

                foreach (IDictionary<string, object> dictionary in result)
                {
                    string employeeTel = "";
                    tSendMsg = "";
                    string employeeName = dictionary["员工姓名"].ToString();
                    string czsj = dictionary["上班时间"].ToString();
                    string xbsj = dictionary["下班时间"].ToString();
                    if (dictionary["手机号"].ToString() != "")
                    {
                        // employeeTel is reset for each row, so it holds only this row's phone
                        // number plus a trailing comma.
                        employeeTel = employeeTel + dictionary["手机号"].ToString()+",";
                         
                    }
                    string qdzt = dictionary["签到状态"].ToString();
                    tSendMsg = string.Format("员工:{0},上班时间:{1},下班时间:{2},状态:{3}。", employeeName, (czsj.Substring(0, 4).ToString() == dt) ? "未考勤" : (DateTime.Parse(czsj).ToString("yyyy-MM-dd HH:mm:ss")), (xbsj.Substring(0, 4).ToString() == dt) ? "未考勤" : (DateTime.Parse(xbsj).ToString("yyyy-MM-dd HH:mm:ss")), qdzt);
                    title = "以下员工今日考勤异常:\n" + tSendMsg;
                    checkPurviewMobileSendMesssage = new CheckPurviewMobileSendMesssage();
                     dataId = "";
                     techCode = RunTimeData.Instance.LocalShop.ShopCode;
                     techName = RunTimeData.Instance.LocalShop.ShopName;
                     msgCode = "";
                     groupName = "";
                     otherArgs = "";
                    // tSendMsg was just formatted, so this branch runs for every row. That
                    // includes rows whose 手机号 was empty and left employeeTel blank.
                    if (tSendMsg != "")
                    {
                        List<SendMobile> ListSingle = new List<SendMobile>();
                        EmployeeInfo singleEmployeeInfo = new EmployeeControl().NewLoadByPhone(employeeTel.TrimEnd(','), techCode);
                        ListSingle.Add(new SendMobile(employeeTel.TrimEnd(','), enumPointType.员工, title, (singleEmployeeInfo == null ? "" : singleEmployeeInfo.EmployeeNum), (singleEmployeeInfo == null ? "" : singleEmployeeInfo.Name), "", ""));
                        NotificationInfo notificationInfo = new NotificationInfo(dataId, techCode, techName, msgCode, title, 1, groupName, otherArgs, ListSingle, EnuMessageType.WeChatMessageTemplate, "todaystaffattendance", "");
                        checkPurviewMobileSendMesssage.SendMessageByMobile(notificationInfo);
                    }
             
                }

            }

        }

        #region 发送工作通知
        /// <summary>
        /// 发送工作通知-欠款客户
        /// </summary>
        public void SendArrearsCustomer()
        {
            // Builds one work notification per qualifying 欠款 reminder. Each reminder goes to the
            // subscribed employees, to the member's service employee and, when supervisor push is
            // enabled, to that employee's supervisor. Everything is collected in one queue and
            // sent once at the end.
            ISendMessageToMobileApp iSendMessageToMobileApp = new PushSendMessageControl();
            if (iSendMessageToMobileApp.CanSend(enumFuntionType.欠款顾客推送))
            {
                ISystemConfig result;
                SystemConfigurationReader_FromDB system = new SystemConfigurationReader_FromDB();
                // Value1 of the "欠款" configuration is shown in the text as the arrears warning
                // threshold. When the configuration is missing, an empty string is shown instead.
                result = system.SetKey("欠款").ReadConfig();
                string SelfWantTime = "";
                if (result != null)
                {
                    SelfWantTime = result.Value1;
                }
                // queueList collects every recipient of every reminder. Each entry carries its own
                // title, which is why the final NotificationInfo is given an empty title.
                Queue<SendMobile> queueList = new Queue<SendMobile>();
                // Only the employee queue is used here. Manager recipients are not added to
                // arrears notices.
                Queue<SendMobile> queueEmployeeAndPoint = GetEmployeeAddachMobile(enumFuntionType.欠款顾客推送);
                RemindControl cantroller = new RemindControl();
                IList<Remind> reminds = cantroller.GetRemindOfDayAndDay("欠款"); 

                CheckPurviewMobileSendMesssage checkPurviewMobileSendMesssage = new CheckPurviewMobileSendMesssage();
                string dataId = "";
                string techCode = RunTimeData.Instance.LocalShop.ShopCode;
                string techName = RunTimeData.Instance.LocalShop.ShopName;
                string msgCode = "g04";
                string groupName = "";
                string otherArgs = "";
                foreach (Remind _strategy in reminds)
                {
                    // The reminder's TypeId is used as the member id. Reminders whose member
                    // cannot be loaded are skipped.
                    MemberInfo info = XManager.Logic.MemberControl.Instance().LoadMemberInfoById(_strategy.TypeId);
                    if (info != null)
                    {
                        ReservationsControl reservationsControl = new ReservationsControl();
                        // Only members who have a reservation between today's date and tomorrow's
                        // date, and whose reminder's RemindContent6 is not "流失", produce a notice.
                        IList<Reservations> rList = reservationsControl.GetReservationListByMemberCode(System.DateTime.Now.ToString("yyyy-MM-dd"), System.DateTime.Now.AddDays(1).ToString("yyyy-MM-dd"), info.MemberNum);
                        if (rList != null && rList.Count > 0 && _strategy.RemindContent6 != "流失")
                        {
                        string employeePhone="";
                        string title = "欠款顾客:\n";
                        string member = _strategy.RemindPerson.ToString();
                        string arrearsamount = _strategy.RemindContent1.ToString();
                        string remindtime = _strategy.RemindTime.ToString();
                        string serviceEployee = _strategy.ServiceEmployeeName.ToString();
                    // The service employee is found through the member's ServiceEmployeeCode. That
                    // employee's phone becomes an extra recipient further down.
                    EmployeeInfo singleEmployeeInfo = (new EmployeeControl()).Load(info.ServiceEmployeeCode, RunTimeData.Instance.LocalShop.ShopCode);
                    if (singleEmployeeInfo != null)
                    {
                        employeePhone += singleEmployeeInfo.Phone;
                    }

                     TimeSpan span;
                     string tempmsg;
                     // The day count is the time since RemindTime, cut to whole days by the int
                     // cast. A gap of 3.7 days shows as 3.
                     span=  System.DateTime.Now.Subtract(_strategy.RemindTime);
                    // Placeholder {5} (days unpaid) comes before {4} (the service employee) in the
                    // text. An empty employee name shows as "无", and backslashes in the remind
                    // time become dashes.
                    tempmsg = string.Format("会员:{0},现欠款金额{1}元,大于最大欠款警戒值{2}元,欠款时间:{3},已经{5}天未还款，负责员工:{4},请及时追款。", member,arrearsamount,
                         SelfWantTime, remindtime.Replace(@"\", "-"),( serviceEployee == "" ?"无" :serviceEployee),(int)span.TotalDays);
                    title = title + tempmsg + "\n";     
    
                    
                    foreach (SendMobile item in queueEmployeeAndPoint)
                    {
                        // Each subscribed recipient gets a copy that carries this member's number
                        // and name.
                        queueList.Enqueue(new SendMobile(item.Mobile , item.PointType, title, item.EmployeeCode, item.EmployeeName, (info == null ? "" : info.MemberNum), (info == null ? "" : info.Name)));
                    }
                    // The service employee is added only when their phone is non-empty.
                    // singleEmployeeInfo is non-null here because only a loaded employee can make
                    // the phone non-empty.
                    if (employeePhone.Length > 0)
                    {
                        employeePhone = employeePhone.TrimEnd(',');
                        queueList.Enqueue(new SendMobile(employeePhone, enumPointType.员工, title,singleEmployeeInfo.EmployeeNum , singleEmployeeInfo.Name, info.MemberNum, info.Name));
                        // When LoadPushSendByPurview returns any setting rows, the service
                        // employee's supervisor, loaded through dutyCode, also receives the notice
                        // under the supervisor's own number and name.
                        IList<PushSendParameter> pushSend = new PushSendMessageControl().LoadPushSendByPurview("1", "直属负责人推送");
                        if (pushSend != null && pushSend.Count > 0)
                        {

                            EmployeeInfo dutyEmployee = new EmployeeControl().Load(singleEmployeeInfo.dutyCode, RunTimeData.Instance.LocalShop.ShopCode);
                            if (dutyEmployee != null && dutyEmployee.Phone!="")
                            {
                                queueList.Enqueue(new SendMobile(dutyEmployee.Phone, enumPointType.员工, title, dutyEmployee.EmployeeNum, dutyEmployee.Name, "", ""));
                            }

                        }
                    }
                }

                }
                }

                // The queue is sent once as a WorkNotification with msgCode "g04", even if no
                // reminder qualified.
                NotificationInfo notificationInfo = new NotificationInfo(dataId, techCode, techName, msgCode, "", 1, groupName, otherArgs, queueList, EnuMessageType.WorkNotification, "remindarrears", "");
                checkPurviewMobileSendMesssage.SendWorkMessageByMobiles(notificationInfo);
            }
         }
        #endregion

        #region 发送客户流失手机通知
        /// <summary>
        ///  发送客户流失手机通知
        /// </summary>
        public void SendMemberLost()
        {
            // Walks the members returned by 工作分配BLL.MemberLost and builds a "顾客流失提醒" for each.
            // Each notice goes to the subscribed employees, to the member's service employee and
            // optionally to that employee's supervisor, and everything is sent in one batch.
            ISendMessageToMobileApp iSendMessageToMobileApp = new PushSendMessageControl();
            if (iSendMessageToMobileApp.CanSend(enumFuntionType.客户流失推送))
            {
                int succ = 0;
                Queue<SendMobile> queueList = new Queue<SendMobile>();
                Queue<SendMobile> queueEmployeeAndPoint = GetEmployeeAddachMobile(enumFuntionType.客户流失推送);
                MemberControl memberController = MemberControl.Instance();
                 工作分配BLL bll = new 工作分配BLL();
               IList< MemberControl.STRMember> members = bll.MemberLost();
                CheckPurviewMobileSendMesssage checkPurviewMobileSendMesssage = new CheckPurviewMobileSendMesssage();
                string dataId = "";
                string techCode = RunTimeData.Instance.LocalShop.ShopCode;
                string techName = RunTimeData.Instance.LocalShop.ShopName;
                string msgCode = "g02";
                string groupName = "";
                string otherArgs = "";
                for (int i = 0; i < members.Count;i++ )
                {
                     MemberControl.STRMember  member = members[i];
                    // Members already in the "流失" state are skipped.
                    if (member.MemberState == "流失")
                    {
                        continue;
                    }
                    System.TimeSpan timSpan;

                    // Now is truncated to whole seconds by the format and parse round trip.
                    // ComeOnDate is then parsed from its string, and a value that cannot be parsed
                    // throws, which stops the whole run.
                    DateTime now = DateTime.Now;
                    now = DateTime.Parse(now.ToString("yyyy-MM-dd HH:mm:ss"));
                    timSpan = DateTime.Parse(now.ToString()) - DateTime.Parse(member.ComeOnDate);
                    string serviceEployee;
                    // When the member has no service employee name, GetMostServiceEmployeeName
                    // chooses one, using the shop code from ShopInfoControl. An empty result later
                    // shows as "无".
                    if (member.ServiceEmployeeName == null || member.ServiceEmployeeName.Trim().Length == 0)
                    {
                        serviceEployee = memberController.GetMostServiceEmployeeName(member.MemberCode, new ShopInfoControl().Load().ShopCode);
                    }
                    else
                    {
                        serviceEployee = member.ServiceEmployeeName;
                    }
                    // timSpan.Days keeps only the whole days, so a last visit 40.5 days ago shows
                    // as 40. A blank mobile number shows as "无".
                    string tempmsg = string.Format("会员:{0},手机：{1},最后来店时间:{2},已有{3}天未到店,负责员工：{4},请及时跟进。",
                        member.Name, member.Mobile.Trim().Length == 0 ? "无" : member.Mobile, member.ComeOnDate, timSpan.Days, serviceEployee == "" ?"无" : serviceEployee);
                    string title = "顾客流失提醒:\n" + tempmsg;
                    foreach (SendMobile item in queueEmployeeAndPoint )
                    {
                        queueList.Enqueue(new SendMobile(item.Mobile , item.PointType, title, item.EmployeeCode, item.EmployeeName, member.MemberCode, member.Name));
                    }

                    // The service employee who receives the notice comes from the member record's
                    // ServiceEmployeeCode. This can differ from the name chosen for the text
                    // above.
                    MemberInfo singleInfo = memberController.LoadMemberInfo(member.MemberCode);
                    EmployeeInfo singleEmployeeInfo = (new EmployeeControl()).Load(singleInfo.ServiceEmployeeCode, RunTimeData.Instance.LocalShop.ShopCode);
                    if (singleEmployeeInfo != null && singleEmployeeInfo.Phone !="")
                    {
                        queueList.Enqueue(new SendMobile(singleEmployeeInfo.Phone, enumPointType.员工, title,singleEmployeeInfo.EmployeeNum , singleEmployeeInfo.Name, member.MemberCode, member.Name));
                        IList<PushSendParameter> pushSend = new PushSendMessageControl().LoadPushSendByPurview("1", "直属负责人推送");
                        if (pushSend != null && pushSend.Count > 0)
                        {

                            EmployeeInfo dutyEmployee = new EmployeeControl().Load(singleEmployeeInfo.dutyCode, RunTimeData.Instance.LocalShop.ShopCode);
                            if (dutyEmployee != null && dutyEmployee.Phone!="")
                            {
                                // Unlike in SendArrearsCustomer, the supervisor's entry carries
                                // the service employee's number and name. Only the phone number is
                                // taken from dutyEmployee.
                                queueList.Enqueue(new SendMobile(dutyEmployee.Phone, enumPointType.员工, title, singleEmployeeInfo.EmployeeNum, singleEmployeeInfo.Name, member.MemberCode, member.Name));
                            }

                        }

                        // succ counts the members whose service employee had a phone number and
                        // was queued.
                        succ = succ + 1;
                    }
                    }

                // The notices are sent in one batch with msgCode "g02" and the key
                // "remindcustomerlost".
                NotificationInfo notificationInfo = new NotificationInfo(dataId, techCode, techName, msgCode, "", 1, groupName, otherArgs, queueList, EnuMessageType.WorkNotification, "remindcustomerlost", "");
                checkPurviewMobileSendMesssage.SendWorkMessageByMobiles(notificationInfo);
            }
            #endregion
        }

        #region 发送会员卡将到期

        /// <summary>
        /// 发送会员卡将到期
        /// </summary>
        public void SendMemberCard()
        {
            // Turns each "卡到期" reminder into an expiry notice for a member card or a times card.
            // The text comes from Gen到期提醒ContentMessage. Notices go to the service employee,
            // optionally to their supervisor and to every subscribed employee, and all are sent in
            // one batch.
            ISendMessageToMobileApp iSendMessageToMobileApp = new PushSendMessageControl();
            if (iSendMessageToMobileApp.CanSend(enumFuntionType.卡到期推送))

            {
                int succ = 0;
                RemindControl controller = new RemindControl();

                Queue<SendMobile> queueList = new Queue<SendMobile>();

                CheckPurviewMobileSendMesssage checkPurviewMobileSendMesssage = new CheckPurviewMobileSendMesssage();
                IList<Remind> reminds;

                reminds = controller.GetRemindOfDayAndDay("卡到期");
                // Values 1 and 2 of the "卡到期" configuration are passed into the message text.
                // Without this configuration the method returns before sending anything.
                XManager.Model.ISystemConfig SelfWantTime = new SystemConfigurationReader_FromDB().SetKey("卡到期").ReadConfig();
                new 工作分配BLL().Get会员卡将到期List();
                Queue<SendMobile> queueEmployeeAndPoint = GetEmployeeAddachMobile(enumFuntionType.卡到期推送);


                string dataId = "";
                string techCode = RunTimeData.Instance.LocalShop.ShopCode;
                string techName = RunTimeData.Instance.LocalShop.ShopName;
                string msgCode = "g06";
                string groupName = "";
                string otherArgs = "";
                // The reminder query and the recipient lookup above have already run by the time
                // this early return happens.
                if (SelfWantTime == null)
                {
                    return;
                }


                foreach (Remind remind in reminds)
                {
                    // Reminders for members in the "流失" state are skipped.
                    if (remind.RemindContent6 == "流失")
                    {
                        continue;
                    }
                    // The reminder's TypeId is tried both as a member card, together with
                    // RemindContent4, and as a times card. The notice goes ahead if either one is
                    // found.
                    MemberCardInfo memberCardInfo = new MemberCardControl().LoadMemberCard(remind.TypeId, remind.RemindContent4, RunTimeData.Instance.LocalShop.ShopCode);
                    MemberTimesCard timesCard = new TimesCardControl().GetTimesCardInfo(remind.TypeId);
                    if (memberCardInfo != null  || timesCard != null)
                    {
                        // The member number and name attached to each entry come from the member
                        // card when one was found, and from the times card otherwise.
                        string title = "卡将到期：" + Environment.NewLine;
                        title = title + Gen到期提醒ContentMessage(remind.RemindPerson, remind.RemindContent5, remind.RemindTime, remind.ServiceEmployeeName, SelfWantTime.Value1, SelfWantTime.Value2);
                        // Unlike the other reminder methods, the service employee comes straight
                        // from the reminder's ServiceEmployeeCode. It is added only when that
                        // employee has a phone number.
                        EmployeeInfo singleEmployeeInfo = (new EmployeeControl()).Load(remind.ServiceEmployeeCode, RunTimeData.Instance.LocalShop.ShopCode);
                        if (singleEmployeeInfo != null && singleEmployeeInfo.Phone != "")
                        {
                            queueList.Enqueue(new SendMobile(singleEmployeeInfo.Phone, enumPointType.员工, title,singleEmployeeInfo.EmployeeNum, singleEmployeeInfo.Name,( memberCardInfo == null ?timesCard.MemberCode:memberCardInfo.MemberCode),( memberCardInfo == null ?timesCard.MemberName:memberCardInfo.MemberName)));
                            IList<PushSendParameter> pushSend = new PushSendMessageControl().LoadPushSendByPurview("1", "直属负责人推送");
                            if (pushSend != null && pushSend.Count > 0)
                            {

                                EmployeeInfo dutyEmployee = new EmployeeControl().Load(singleEmployeeInfo.dutyCode, RunTimeData.Instance.LocalShop.ShopCode);
                                if (dutyEmployee != null && dutyEmployee.Phone !="")
                                {
                                    queueList.Enqueue(new SendMobile(dutyEmployee.Phone, enumPointType.员工, title, dutyEmployee.EmployeeNum, dutyEmployee.Name, (memberCardInfo == null ? timesCard.MemberCode : memberCardInfo.MemberCode), ( memberCardInfo == null ?timesCard.MemberName:memberCardInfo.MemberName)));
                                }
                            }
                            succ = succ + 1;
                        }

                        // Subscribed employees receive every qualifying reminder, whether or not a
                        // service employee was found for it.
                        foreach (SendMobile item in queueEmployeeAndPoint)
                        {
                            queueList.Enqueue(new SendMobile(item.Mobile, item.PointType, title, item.EmployeeCode, item.EmployeeName, (memberCardInfo == null ? timesCard.MemberCode : memberCardInfo.MemberCode), (memberCardInfo == null ? timesCard.MemberName : memberCardInfo.MemberName)));
                        }


                    }
                    // succ is reset after each reminder, so it only ever reflects the current
                    // reminder.
                    succ = 0;
                }
                // All queued entries are sent once with msgCode "g06" and the key
                // "remindcardexpire".
                NotificationInfo notificationInfo = new NotificationInfo(dataId, techCode, techName, msgCode, "", 1, groupName, otherArgs, queueList, EnuMessageType.WorkNotification, "remindcardexpire", "");
                checkPurviewMobileSendMesssage.SendWorkMessageByMobiles(notificationInfo);

            }

            #endregion
        }
    }
    #endregion
}
