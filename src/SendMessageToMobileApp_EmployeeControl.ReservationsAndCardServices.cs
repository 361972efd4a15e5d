/*
 * Builds and sends mobile-app push notifications for booking reminders and member-card events.
 * Every public method first asks PushSendMessageControl.CanSend for its function type and does
 * nothing when that returns false. The two reminder methods turn each of today's or tomorrow's
 * bookings into a JSON payload. They queue that payload for the booked employee, optionally that
 * employee's supervisor, and every recipient from GetEmployeeAddachMobile, then send the whole
 * queue once through SendWorkMessageByMobiles. The card methods format one plain-text message and
 * send it to the member's mobile when a member record with a mobile is found, then send the same
 * text to the recipients from GetAddachMobile in a second SendMessageByMobile call. Shop code and
 * name always come from RunTimeData.Instance.LocalShop.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using XManager.DAL;
using XManager.Model;
using XManager.Common;
using XManager.WebService.GeTuiService;

namespace XManager.Logic
{
    public partial class SendMessageToMobileApp_EmployeeControl
    {
        /// <summary>
        /// 发送今日到店服务员提醒
        /// </summary>
        public void SendTodayReservations()
        {
            // The same controller instance does the CanSend check and, later, the
            // supervisor-setting lookup for each booking.
            PushSendMessageControl pushSendMessageControl = new PushSendMessageControl();
            // CanSend is reached through the ISendMessageToMobileApp interface; when it returns
            // false the method ends without reading any bookings.
            if (((ISendMessageToMobileApp)pushSendMessageControl).CanSend(enumFuntionType.TodayReservationEmployee))
            {
                // Counts the bookings that have detail rows.
                int count = 0;
                // Collects the recipient entries for all bookings, so a single send call covers
                // the whole day.
                Queue<SendMobile> mobiles = new Queue<SendMobile>();
                // Fetched once before the loop; each entry is copied into a new SendMobile for
                // every booking, so these recipients get one message per booking.
                Queue<SendMobile> projectManages = GetEmployeeAddachMobile(enumFuntionType.TodayReservationEmployee);
                RemindControl remindControl = new RemindControl();
                // Each row is an object array: element 0 is the key passed to GetReservationList
                // and element 2 is used as the employee name in the payload.
                IList list = remindControl.GetReservationOf_TodayYuYue();
                // With no rows the method returns before any NotificationInfo is built, so nothing
                // is sent, not even an empty batch.
                if (list == null || list.Count == 0)
                {
                    return;
                }
                foreach (object[] obj in list)
                {
                    ReservationsControl reservationsControl = new ReservationsControl();
                    // One booking key can map to several detail rows. The first row supplies the
                    // member, employee, unit, equipment, room and memo, and the last row supplies
                    // only the end time.
                    IList<Reservations> reservationInfos = reservationsControl.GetReservationList(obj[0].ToString());
                    // A booking with no detail rows is skipped entirely: no payload, no count and
                    // no recipients.
                    if (reservationInfos != null && reservationInfos.Count != 0)
                    {
                        Dictionary<string, string> paremeters = new Dictionary<string, string>();
                        paremeters.Add("memberName", reservationInfos[0].MemberName);
                        // The window starts 30 minutes before the first row's time and ends at the
                        // last row's time, taken in the order the list is returned; for example,
                        // rows at 14:00 and 15:30 give "13:30-15:30".
                        paremeters.Add("reservationTime", reservationInfos[0].ReservationDate.AddHours(-0.5).ToString("HH:mm") + "-" + reservationInfos[reservationInfos.Count - 1].ReservationDate.ToString("HH:mm"));
                        // The employee name comes from the reminder row, not from the employee
                        // record loaded below.
                        paremeters.Add("employeeName", obj[2].ToString());
                        // Tab, newline and carriage-return characters are removed from the unit
                        // name before it is placed in the payload.
                        paremeters.Add("unitName", reservationInfos[0].UnitName.Trim().Replace("\t", "").Replace("\n", "").Replace("\r", ""));
                        paremeters.Add("equipment", reservationInfos[0].Equipment);
                        paremeters.Add("room", reservationInfos[0].Room);
                        paremeters.Add("memo", reservationInfos[0].Memo);
                        // Incremented only for bookings that reached this branch.
                        count++;

                        // The payload is the JSON of these seven keys. Dictionary.Add throws on a
                        // duplicate key, so a new key must not repeat an existing one.
                        string content = SerialHelper.Serialiaze_JSON(paremeters);
                        EmployeeControl employeeControl = new EmployeeControl();
                        // The booked employee is looked up by the first row's employee code within
                        // the local shop.
                        EmployeeInfo reservationEmployee = employeeControl.Load(reservationInfos[0].EmployeeCode, RunTimeData.Instance.LocalShop.ShopCode);
                        // Only an employee record with a non-empty phone gets a message, and only
                        // inside this branch is the supervisor considered.
                        if (reservationEmployee != null && reservationEmployee.Phone != "")
                        {
                            // The employee's copy of the payload has tabs, newlines, carriage
                            // returns and backslashes removed. The supervisor and
                            // configured-recipient copies in this method use the JSON as
                            // serialized.
                            mobiles.Enqueue(new SendMobile(reservationEmployee.Phone, enumPointType.Employee, content.Trim().Replace("\t", "").Replace("\n", "").Replace("\r", "").Replace("\\", ""),
                                                           reservationEmployee.EmployeeNum, reservationEmployee.Name, reservationInfos[0].MemberCode, reservationInfos[0].MemberName));
                            //查看员工的直属负责人
                            IList<PushSendParameter> pushsaddress = pushSendMessageControl.LoadPushSendByPurview("1", "直属负责人推送");
                            // The setting list is reloaded for every booking; any non-empty result
                            // turns on delivery to the supervisor.
                            if (pushsaddress != null && pushsaddress.Count > 0)
                            {
                                //获取该员工的直属负责人信息
                                EmployeeInfo eminfo = employeeControl.Load(reservationEmployee.dutyCode, RunTimeData.Instance.LocalShop.ShopCode);
                                // The supervisor is found through the booked employee's dutyCode
                                // and also needs a non-empty phone.
                                if (eminfo != null && eminfo.Phone != "")
                                {
                                    // The supervisor gets this booking only, not the shared
                                    // recipient queue that every later booking goes to.
                                    mobiles.Enqueue(new SendMobile(eminfo.Phone, enumPointType.Employee, content, eminfo.EmployeeNum, eminfo.Name, reservationInfos[0].MemberCode, reservationInfos[0].MemberName));
                                }
                            }
                        }
                        //发送给设置了这个功能的收件人
                        foreach (SendMobile ph in projectManages)
                        {
                            // Each configured recipient keeps its own mobile, point type, code and
                            // name, while the member fields come from this booking.
                            mobiles.Enqueue(new SendMobile(ph.Mobile, ph.PointType, content, ph.EmployeeCode, ph.EmployeeName, reservationInfos[0].MemberCode, reservationInfos[0].MemberName));
                        }
                    }
                }
                // After all bookings are queued, the whole queue goes out in a single call, even
                // when no booking produced a recipient.
                CheckPurviewMobileSendMesssage checkPurviewMobileSendMesssage = new CheckPurviewMobileSendMesssage();
                string operationId = "";
                string shopCode = RunTimeData.Instance.LocalShop.ShopCode;
                string shopName = RunTimeData.Instance.LocalShop.ShopName;
                // Passed as the notification's purview code; the tomorrow reminder passes its own
                // code.
                string purviewCode = "g08";//功能代码
                string remark = "";
                string bizNo = "";

                // The count argument here is the literal 1, not the counted bookings. The content
                // argument is empty because each queued entry already carries its own payload.
                NotificationInfo notificationInfo = new NotificationInfo(operationId, shopCode, shopName, purviewCode, "", 1, remark, bizNo, mobiles, EnuMessageType.EmployeeMessage, "", "");

                checkPurviewMobileSendMesssage.SendWorkMessageByMobiles(notificationInfo);
            }
        }
        /// <summary>
        /// 发送明日到店服务员提醒
        /// </summary>
        public void SendTommorrowReservations()
        {
            // Follows the same flow as SendTodayReservations but reads tomorrow's bookings; the
            // recipient entries it builds differ in the ways noted below.
            PushSendMessageControl pushSendMessageControl = new PushSendMessageControl();
            // Gated on the tomorrow function type, which is enabled or disabled separately from
            // today's.
            if (((ISendMessageToMobileApp)pushSendMessageControl).CanSend(enumFuntionType.TommrowReservationEmployee))
            {
                int count = 0;
                Queue<SendMobile> mobiles = new Queue<SendMobile>();
                // Recipients configured for the tomorrow function, fetched once and copied for
                // each booking.
                Queue<SendMobile> projectManages = GetEmployeeAddachMobile(enumFuntionType.TommrowReservationEmployee);
                RemindControl remindControl = new RemindControl();
                // Rows have the same layout as today's: element 0 is the booking key and element 2
                // is the employee name.
                IList list = remindControl.GetReservationOf_TomrrowYuYue();
                if (list == null || list.Count == 0)
                {
                    // An empty result sends nothing.
                    return;
                }
                foreach (object[] obj in list)
                {
                    ReservationsControl reservationsControl = new ReservationsControl();
                    IList<Reservations> reservationInfos = reservationsControl.GetReservationList(obj[0].ToString());
                    if (reservationInfos != null && reservationInfos.Count != 0)
                    {
                        Dictionary<string, string> paremeters = new Dictionary<string, string>();
                        paremeters.Add("memberName", reservationInfos[0].MemberName);
                        // Same window rule as the today reminder; for example, rows at 09:00 and
                        // 10:00 give "08:30-10:00".
                        paremeters.Add("reservationTime", reservationInfos[0].ReservationDate.AddHours(-0.5).ToString("HH:mm") + "-" + reservationInfos[reservationInfos.Count - 1].ReservationDate.ToString("HH:mm"));
                        paremeters.Add("employeeName", obj[2].ToString());//员工名称
                        paremeters.Add("unitName", reservationInfos[0].UnitName.Trim().Replace("\t", "").Replace("\n", "").Replace("\r", ""));
                        paremeters.Add("equipment", reservationInfos[0].Equipment);
                        paremeters.Add("room", reservationInfos[0].Room);
                        paremeters.Add("memo", reservationInfos[0].Memo);
                        // This count is what the method reports in the notification's count
                        // argument.
                        count++;

                        string content = SerialHelper.Serialiaze_JSON(paremeters);
                        EmployeeControl employeeControl = new EmployeeControl();
                        EmployeeInfo reservationEmployee = employeeControl.Load(reservationInfos[0].EmployeeCode, RunTimeData.Instance.LocalShop.ShopCode);
                        // Supervisor delivery again depends on the booked employee being found
                        // with a non-empty phone.
                        if (reservationEmployee != null && reservationEmployee.Phone != "")
                        {
                            mobiles.Enqueue(new SendMobile(reservationEmployee.Phone, enumPointType.Employee, content.Trim().Replace("\t", "").Replace("\n", "").Replace("\r", "").Replace("\\", ""),
                                                           reservationEmployee.EmployeeNum, reservationEmployee.Name, reservationInfos[0].MemberCode, reservationInfos[0].MemberName));
                            //查看员工的直属负责人
                            IList<PushSendParameter> employeeDuty = pushSendMessageControl.LoadPushSendByPurview("1", "直属负责人推送");
                            // Any non-empty setting list enables delivery to the supervisor for
                            // this booking.
                            if (employeeDuty != null && employeeDuty.Count > 0)
                            {
                                //获取该员工的直属负责人信息
                                EmployeeInfo eminfo = employeeControl.Load(reservationEmployee.dutyCode, RunTimeData.Instance.LocalShop.ShopCode);
                                if (eminfo != null && eminfo.Phone != "")
                                {
                                    // Unlike the today reminder, this supervisor entry is marked
                                    // as a manager and gets the stripped payload. It carries the
                                    // booked employee's number and name rather than the
                                    // supervisor's own.
                                    mobiles.Enqueue(new SendMobile(eminfo.Phone, enumPointType.Manager, content.Trim().Replace("\t", "").Replace("\n", "").Replace("\r", "").Replace("\\", ""), reservationEmployee.EmployeeNum, reservationEmployee.Name, reservationInfos[0].MemberCode, reservationInfos[0].MemberName));
                                }
                            }
                        }
                        // Every configured recipient gets one copy for each booking.
                        foreach (SendMobile pm in projectManages)
                        {
                            // Here the employee fields are the booked employee's, or empty strings
                            // when that employee was not found, instead of the recipient's own
                            // code and name.
                            mobiles.Enqueue(new SendMobile(pm.Mobile, pm.PointType, content, (reservationEmployee == null ? "" : reservationEmployee.EmployeeNum), (reservationEmployee == null ? "" : reservationEmployee.Name), reservationInfos[0].MemberCode, reservationInfos[0].MemberName));
                        }
                    }
                }
                CheckPurviewMobileSendMesssage checkPurviewMobileSendMesssage = new CheckPurviewMobileSendMesssage();
                string operationId = "";
                string shopCode = RunTimeData.Instance.LocalShop.ShopCode;
                string shopName = RunTimeData.Instance.LocalShop.ShopName;
                // Purview code for the tomorrow reminder.
                string purviewCode = "g15";//功能代码
                string remark = "";
                string bizNo = "";

                // Passes the number of bookings with detail rows as the count; for example, 5 rows
                // of which 4 had details give 4.
                NotificationInfo notificationInfo = new NotificationInfo(operationId, shopCode, shopName, purviewCode, "", count, remark, bizNo, mobiles, EnuMessageType.EmployeeMessage, "", "");

                // A single call sends every queued entry for all of tomorrow's bookings.
                checkPurviewMobileSendMesssage.SendWorkMessageByMobiles(notificationInfo);
            }
        }
        /// <summary>
        /// 补卡通知给会员和收件人
        /// </summary>
        /// <param name="memberdata">新会员</param>
        /// <param name="oldEntityCode">老卡号</param>
        /// <param name="newEntityCode">新卡号</param>
        public void SendSupplementaryCard(MemberData memberdata, string oldEntityCode, string newEntityCode)
        {
            // The card methods hold the controller through the interface, so only interface
            // members such as CanSend and GetEmployeeList are called on it.
            ISendMessageToMobileApp pushSendMessageControl = new PushSendMessageControl();
            if (pushSendMessageControl.CanSend(enumFuntionType.Supplement))
            {
                // Stays 0 and is passed as the count in both notifications.
                int count = 0;
                // Employee list for the supplement function; the recipients that are messaged
                // later come from GetAddachMobile instead.
                IList<EmployeeInfo> addresses = pushSendMessageControl.GetEmployeeList(enumFuntionType.Supplement);
                // The text is a header line followed by one sentence with the time, the member
                // name, and the old and new card numbers.
                string content = "补卡：" + Environment.NewLine;
                // Formatting DateTime.Now to whole seconds and parsing it back drops the
                // fractional seconds; the {0} slot then prints the value in the current culture's
                // default format.
                content += string.Format("于{0},会员{1},您的会员卡号由{2}更换为{3}。",
                    DateTime.Parse(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")), memberdata.Name, oldEntityCode, newEntityCode);
                CheckPurviewMobileSendMesssage checkPurviewMobileSendMesssage = new CheckPurviewMobileSendMesssage();
                string operationId = "";
                string shopCode = RunTimeData.Instance.LocalShop.ShopCode;
                string shopName = RunTimeData.Instance.LocalShop.ShopName;
                string purviewCode = "";
                string remark = "";
                string bizNo = "";
                #region 发给会员
                // The mobile is taken from the stored member record for the local shop, not from
                // the MemberData argument.
                MemberInfo memberInfo = MemberControl.Instance().LoadMemberInfo(memberdata.MemberCode, shopCode);
                // A missing record or an empty mobile skips only the member message; the
                // configured recipients below are still notified.
                if (memberInfo != null)
                {
                    string mobile = memberInfo.Mobile;
                    if (mobile != "")
                    {
                        List<SendMobile> mobiles = new List<SendMobile>();
                        // The member entry carries the text plus the member's code and name, with
                        // empty employee fields.
                        mobiles.Add(new SendMobile(mobile, enumPointType.Member, content, "", "", memberdata.MemberCode, memberdata.Name));

                        // For the member message the notification's content argument is empty and
                        // the text travels only in the recipient entry.
                        NotificationInfo notificationInfo = new NotificationInfo(operationId, shopCode, shopName, purviewCode, "", count, remark, bizNo, mobiles, EnuMessageType.SupplementaryCardMessage, "", "");
                        checkPurviewMobileSendMesssage.SendMessageByMobile(notificationInfo);
                    }
                }
                #endregion
                #region 发给已添加了这个功能的收件人
                // The queue lists the recipients set up for this function; its entries are filled
                // in place below.
                Queue<SendMobile> mobilesM = GetAddachMobile(enumFuntionType.Supplement);
                // A new sender is created and the header values are set again, with the same
                // values, before the second send.
                checkPurviewMobileSendMesssage = new CheckPurviewMobileSendMesssage();
                operationId = "";
                shopCode = RunTimeData.Instance.LocalShop.ShopCode;
                shopName = RunTimeData.Instance.LocalShop.ShopName;
                purviewCode = "";
                remark = "";
                bizNo = "";
                // With no configured recipients the second send is skipped.
                if (mobilesM.Count > 0)
                {
                    foreach (SendMobile ppm in mobilesM)
                    {
                        // Every entry gets the same text and the member's code and name before
                        // sending.
                        ppm.MessageContent = content;
                        ppm.CustomerCode = memberdata.MemberCode;
                        ppm.CustomerName = memberdata.Name;

                    }
                    // Unlike the member message, this notification also carries the text in its
                    // content argument.
                    NotificationInfo notificationInfo = new NotificationInfo(operationId, shopCode, shopName, purviewCode, content, count, remark, bizNo, mobilesM, EnuMessageType.SupplementaryCardMessage, "", "");
                    checkPurviewMobileSendMesssage.SendMessageByMobile(notificationInfo);
                }
                #endregion
            }
        }
        /// <summary>
        /// 修改卡密码
        /// </summary>
        /// <param name="memberdata">会员详情</param>
        /// <param name="time">执行时间</param>
        public void SendModifyTheCardPassword(MemberData memberdata, string time)
        {
            // Uses the same two-step pattern as SendSupplementaryCard, gated on the card-password
            // function.
            ISendMessageToMobileApp pushSendMessageControl = new PushSendMessageControl();
            if (pushSendMessageControl.CanSend(enumFuntionType.UpdateCardPassword))
            {
                int count = 0;
                string content = "修改卡密码：" + Environment.NewLine;
                // The time is the caller's string, inserted exactly as given, so its format is
                // whatever the caller used.
                content += string.Format("于{0},会员{1},您的会员卡密码做了修改。", time, memberdata.Name);
                CheckPurviewMobileSendMesssage checkPurviewMobileSendMesssage = new CheckPurviewMobileSendMesssage();
                string operationId = "";
                string shopCode = RunTimeData.Instance.LocalShop.ShopCode;
                string shopName = RunTimeData.Instance.LocalShop.ShopName;
                string purviewCode = "";
                string remark = "";
                string bizNo = "";
                #region 发给会员
                // A missing member record or an empty mobile skips only the member message.
                MemberInfo memberInfo = MemberControl.Instance().LoadMemberInfo(memberdata.MemberCode, shopCode);
                if (memberInfo != null)
                {
                    string mobile = memberInfo.Mobile;
                    if (mobile != "")
                    {
                        List<SendMobile> mobiles = new List<SendMobile>();
                        mobiles.Add(new SendMobile(mobile, enumPointType.Member, content, "", "", memberdata.MemberCode, memberdata.Name));

                        // Every card method in this file sends with the supplementary-card message
                        // type.
                        NotificationInfo notificationInfo = new NotificationInfo(operationId, shopCode, shopName, purviewCode, "", count, remark, bizNo, mobiles, EnuMessageType.SupplementaryCardMessage, "", "");
                        checkPurviewMobileSendMesssage.SendMessageByMobile(notificationInfo);
                    }
                }
                #endregion
                #region 发给已添加了这个功能的收件人
                // Recipients configured for the card-password function.
                Queue<SendMobile> mobilesM = GetAddachMobile(enumFuntionType.UpdateCardPassword);
                checkPurviewMobileSendMesssage = new CheckPurviewMobileSendMesssage();
                operationId = "";
                shopCode = RunTimeData.Instance.LocalShop.ShopCode;
                shopName = RunTimeData.Instance.LocalShop.ShopName;
                purviewCode = "";
                remark = "";
                bizNo = "";
                // Skipped when no recipient is configured.
                if (mobilesM.Count > 0)
                {
                    foreach (SendMobile ppm in mobilesM)
                    {
                        // Customer code and name come from the MemberData argument.
                        ppm.MessageContent = content;
                        ppm.CustomerCode = memberdata.MemberCode;
                        ppm.CustomerName = memberdata.Name;
                    }
                    NotificationInfo notificationInfo = new NotificationInfo(operationId, shopCode, shopName, purviewCode, content, count, remark, bizNo, mobilesM, EnuMessageType.SupplementaryCardMessage, "", "");
                    checkPurviewMobileSendMesssage.SendMessageByMobile(notificationInfo);
                }
                #endregion
            }
        }
        /// <summary>
        /// 找回会员密码
        /// </summary>
        /// <param name="memberdata">会员详情</param>
        public void SendFindPassword(MemberData memberdata)
        {
            // Gated on the find-password function type; the rest follows the
            // member-then-recipients pattern.
            ISendMessageToMobileApp pushSendMessageControl = new PushSendMessageControl();
            if (pushSendMessageControl.CanSend(enumFuntionType.FindPassword))
            {
                int count = 0;
                string content = "卡密码找回：" + Environment.NewLine;
                // The explicit ToString gives the same text as the implicit formatting in the
                // other methods: the current time without fractional seconds, in the current
                // culture's default format.
                content += string.Format("于{0},会员{1},您的会员卡密码做了重置。",
                    DateTime.Parse(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")).ToString(), memberdata.Name);
                CheckPurviewMobileSendMesssage checkPurviewMobileSendMesssage = new CheckPurviewMobileSendMesssage();
                string operationId = "";
                string shopCode = RunTimeData.Instance.LocalShop.ShopCode;
                string shopName = RunTimeData.Instance.LocalShop.ShopName;
                string purviewCode = "";
                string remark = "";
                string bizNo = "";
                #region 发给会员
                // Looked up by the MemberData code in the local shop; a failed lookup only skips
                // the member message.
                MemberInfo memberInfo = MemberControl.Instance().LoadMemberInfo(memberdata.MemberCode, shopCode);
                if (memberInfo != null)
                {
                    string mobile = memberInfo.Mobile;
                    if (mobile != "")
                    {
                        List<SendMobile> mobiles = new List<SendMobile>();
                        mobiles.Add(new SendMobile(mobile, enumPointType.Member, content, "", "", memberdata.MemberCode, memberdata.Name));

                        // The member message again has an empty content argument, with the text
                        // held in the entry.
                        NotificationInfo notificationInfo = new NotificationInfo(operationId, shopCode, shopName, purviewCode, "", count, remark, bizNo, mobiles, EnuMessageType.SupplementaryCardMessage, "", "");
                        checkPurviewMobileSendMesssage.SendMessageByMobile(notificationInfo);
                    }
                }
                #endregion
                #region 发给已添加了这个功能的收件人
                // Recipients configured for the find-password function.
                Queue<SendMobile> mobilesM = GetAddachMobile(enumFuntionType.FindPassword);
                checkPurviewMobileSendMesssage = new CheckPurviewMobileSendMesssage();
                operationId = "";
                shopCode = RunTimeData.Instance.LocalShop.ShopCode;
                shopName = RunTimeData.Instance.LocalShop.ShopName;
                purviewCode = "";
                remark = "";
                bizNo = "";
                if (mobilesM.Count > 0)
                {
                    foreach (SendMobile ppm in mobilesM)
                    {
                        // Each entry gets the text, and the member code and name from the
                        // MemberData argument.
                        ppm.MessageContent = content;
                        ppm.CustomerCode = memberdata.MemberCode;
                        ppm.CustomerName = memberdata.Name;
                    }
                    NotificationInfo notificationInfo = new NotificationInfo(operationId, shopCode, shopName, purviewCode, content, count, remark, bizNo, mobilesM, EnuMessageType.SupplementaryCardMessage, "", "");
                    checkPurviewMobileSendMesssage.SendMessageByMobile(notificationInfo);
                }
                #endregion
            }
        }
        /// <summary>
        /// 卡启用或停用
        /// </summary>
        /// <param name="log">日志对象</param>
        /// <param name="membercardinfo">会员卡对象</param>
        /// <param name="type">启用或者停用的类型，根据情况传字符串"启用"或者"停用"</param>
        public void SendCardStop(CardModifiedLog log, MemberCardInfo membercardinfo, string type)
        {
            // One method covers both directions of the enable-or-disable function; the direction
            // is the caller's type string.
            ISendMessageToMobileApp pushSendMessageControl = new PushSendMessageControl();
            if (pushSendMessageControl.CanSend(enumFuntionType.CardEnableOrDisable))
            {
                int count = 0;
                string content = "卡启用或停用：" + Environment.NewLine;
                // The member name in the text comes from the log, while the lookup and the
                // customer fields below use the card record; the type string is inserted exactly
                // as given.
                content += string.Format("于{0},会员{1},您的{2}卡被{3}。",
                    DateTime.Parse(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")), log.MemberName, membercardinfo.MemberCardTypeName, type);
                CheckPurviewMobileSendMesssage checkPurviewMobileSendMesssage = new CheckPurviewMobileSendMesssage();
                string operationId = "";
                string shopCode = RunTimeData.Instance.LocalShop.ShopCode;
                string shopName = RunTimeData.Instance.LocalShop.ShopName;
                string purviewCode = "";
                string remark = "";
                string bizNo = "";
                #region 发给会员
                // The member is looked up by the card's member code, not by anything in the log.
                MemberInfo memberInfo = MemberControl.Instance().LoadMemberInfo(membercardinfo.MemberCode, shopCode);
                if (memberInfo != null)
                {
                    string mobile = memberInfo.Mobile;
                    if (mobile != "")
                    {
                        List<SendMobile> mobiles = new List<SendMobile>();
                        // The customer name here is the card record's member name.
                        mobiles.Add(new SendMobile(mobile, enumPointType.Member, content, "", "", membercardinfo.MemberCode, membercardinfo.MemberName));

                        NotificationInfo notificationInfo = new NotificationInfo(operationId, shopCode, shopName, purviewCode, "", count, remark, bizNo, mobiles, EnuMessageType.SupplementaryCardMessage, "", "");
                        checkPurviewMobileSendMesssage.SendMessageByMobile(notificationInfo);
                    }
                }
                #endregion
                #region 发给已添加了这个功能的收件人
                // Recipients configured for the enable-or-disable function.
                Queue<SendMobile> mobilesM = GetAddachMobile(enumFuntionType.CardEnableOrDisable);
                checkPurviewMobileSendMesssage = new CheckPurviewMobileSendMesssage();
                operationId = "";
                shopCode = RunTimeData.Instance.LocalShop.ShopCode;
                shopName = RunTimeData.Instance.LocalShop.ShopName;
                purviewCode = "";
                remark = "";
                bizNo = "";
                if (mobilesM.Count > 0)
                {
                    foreach (SendMobile ppm in mobilesM)
                    {
                        ppm.MessageContent = content;
                        ppm.CustomerCode = membercardinfo.MemberCode;
                        // Recipient entries also take the card record's member name.
                        ppm.CustomerName = membercardinfo.MemberName;
                    }
                    NotificationInfo notificationInfo = new NotificationInfo(operationId, shopCode, shopName, purviewCode, content, count, remark, bizNo, mobilesM, EnuMessageType.SupplementaryCardMessage, "", "");
                    checkPurviewMobileSendMesssage.SendMessageByMobile(notificationInfo);
                }
                #endregion
            }
        }
        /// <summary>
        /// 次卡项目调整
        /// </summary>
        /// <param name="info">信息</param>
        public void SendProjectAdjustment(IList<string> info)
        {
            // Gated on the count-card adjustment function. The input is a flat list read in groups
            // of seven, and all groups go into one message.
            ISendMessageToMobileApp pushSendMessageControl = new PushSendMessageControl();
            if (pushSendMessageControl.CanSend(enumFuntionType.TimeCardAdjustment))
            {
                int count = 0;
                string content = "次卡项目调整：" + Environment.NewLine;
                // Ends up holding the member code of the last group read, which decides who gets
                // the member message.
                string memberCode = "";
                // Integer division ignores a trailing partial group: 15 items give 2 groups and
                // the 15th is dropped. Fewer than 7 items leave only the header and an empty
                // member code.
                for (int i = 0; i < (info.Count / 7); i++)
                {
                    // Each group holds member code, member name, card type, project, old count,
                    // new count and remark, in that order; the second group starts at index 7.
                    int j = i * 7;
                    memberCode = info[0 + j].ToString();
                    string memberName = info[1 + j].ToString();
                    string cardTypeName = info[2 + j].ToString();
                    string projectName = info[3 + j].ToString();
                    string oldNum = info[4 + j].ToString();
                    string newNum = info[5 + j].ToString();
                    // This remark is scoped to the loop, which is why the outer variable is named
                    // remark1: C# does not allow the same local name in an enclosing scope.
                    string remark = info[6 + j].ToString();

                    // An old count equal to this exact string is printed as 不限 instead of the
                    // number; the new count is never replaced.
                    if (oldNum == "100000")
                    {
                        oldNum = "不限";
                    }
                    // Each group adds one line ending in a newline, and an empty remark is printed
                    // as 无. All lines build one text, even when groups name different members.
                    content += string.Format("于{0},会员{1},您的【{2}】卡中的【{3}】项目数量由{4}次修改为{5}次,备注:{6}。",
                        DateTime.Parse(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")), memberName, cardTypeName, projectName, oldNum, newNum, remark == "" ? "无" : remark) + Environment.NewLine;
                }
                CheckPurviewMobileSendMesssage checkPurviewMobileSendMesssage = new CheckPurviewMobileSendMesssage();
                string operationId = "";
                string shopCode = RunTimeData.Instance.LocalShop.ShopCode;
                string shopName = RunTimeData.Instance.LocalShop.ShopName;
                string purviewCode = "";
                string remark1 = "";
                string bizNo = "";
                #region 发给会员
                // Only the last group's member is looked up, so a list that mixes members sends
                // the full text to that one member.
                MemberInfo memberInfo = MemberControl.Instance().LoadMemberInfo(memberCode, shopCode);
                if (memberInfo != null)
                {
                    string mobile = memberInfo.Mobile;
                    if (mobile != "")
                    {
                        List<SendMobile> mobiles = new List<SendMobile>();
                        // The member entry uses the loaded record's MemberNum and Name as customer
                        // code and name.
                        mobiles.Add(new SendMobile(mobile, enumPointType.Member, content, "", "", memberInfo.MemberNum, memberInfo.Name));

                        NotificationInfo notificationInfo = new NotificationInfo(operationId, shopCode, shopName, purviewCode, "", count, remark1, bizNo, mobiles, EnuMessageType.SupplementaryCardMessage, "", "");
                        checkPurviewMobileSendMesssage.SendMessageByMobile(notificationInfo);
                    }
                }
                #endregion
                #region 发给已添加了这个功能的收件人
                // Recipients configured for the adjustment function get the same combined text.
                Queue<SendMobile> mobilesM = GetAddachMobile(enumFuntionType.TimeCardAdjustment);
                checkPurviewMobileSendMesssage = new CheckPurviewMobileSendMesssage();
                operationId = "";
                shopCode = RunTimeData.Instance.LocalShop.ShopCode;
                shopName = RunTimeData.Instance.LocalShop.ShopName;
                purviewCode = "";
                remark1 = "";
                bizNo = "";
                if (mobilesM.Count > 0)
                {
                    foreach (SendMobile ppm in mobilesM)
                    {
                        ppm.MessageContent = content;
                        // The recipient entries take the member number and name from the loaded
                        // member record, not from the input list, and are empty when none is found.
                        ppm.CustomerCode = memberInfo == null ? "" : memberInfo.MemberNum;
                        ppm.CustomerName = memberInfo == null ? "" : memberInfo.Name;
                    }
                    NotificationInfo notificationInfo = new NotificationInfo(operationId, shopCode, shopName, purviewCode, content, count, remark1, bizNo, mobilesM, EnuMessageType.SupplementaryCardMessage, "", "");
                    checkPurviewMobileSendMesssage.SendMessageByMobile(notificationInfo);
                }
                #endregion
            }

        }
        /// <summary>
        /// 次数卡退卡
        /// </summary>
        /// <param name="memberdata">会员详情</param>
        /// <param name="cardName">卡片名称</param>
        /// <param name="money">退卡金额</param>
        /// <param name="memo">备注</param>
        public void SendBackCard(MemberData memberdata, string cardName, string money, string memo)
        {
            // Gated on the card-refund function type; the member and recipient sends follow the
            // same pattern as above.
            ISendMessageToMobileApp pushSendMessageControl = new PushSendMessageControl();
            if (pushSendMessageControl.CanSend(enumFuntionType.CardRetreat))
            {
                int count = 0;
                string content = "次数卡退卡：" + Environment.NewLine;
                // An empty memo is printed as 无; the amount is inserted as the caller's string.
                content += string.Format("于{0},会员{1},您的{2}已退,退款金额为{3}元,备注:{4}。",
                    DateTime.Parse(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")), memberdata.Name, cardName, money, memo == "" ? "无" : memo);
                CheckPurviewMobileSendMesssage checkPurviewMobileSendMesssage = new CheckPurviewMobileSendMesssage();
                string operationId = "";
                string shopCode = RunTimeData.Instance.LocalShop.ShopCode;
                string shopName = RunTimeData.Instance.LocalShop.ShopName;
                string purviewCode = "";
                // Holds the empty remark argument and is reset with the other values before the
                // second send.
                string remark2 = "";
                string bizNo = "";
                #region 发给会员
                MemberInfo memberInfo = MemberControl.Instance().LoadMemberInfo(memberdata.MemberCode, shopCode);
                if (memberInfo != null)
                {
                    string mobile = memberInfo.Mobile;
                    if (mobile != "")
                    {
                        List<SendMobile> mobiles = new List<SendMobile>();
                        // Customer code and name come from the loaded member record, unlike the
                        // methods that use the MemberData argument.
                        mobiles.Add(new SendMobile(mobile, enumPointType.Member, content, "", "", memberInfo.MemberNum, memberInfo.Name));

                        NotificationInfo notificationInfo = new NotificationInfo(operationId, shopCode, shopName, purviewCode, "", count, remark2, bizNo, mobiles, EnuMessageType.SupplementaryCardMessage, "", "");
                        checkPurviewMobileSendMesssage.SendMessageByMobile(notificationInfo);
                    }
                }
                #endregion
                #region 发给已添加了这个功能的收件人
                // Recipients configured for the card-refund function.
                Queue<SendMobile> mobilesM = GetAddachMobile(enumFuntionType.CardRetreat);
                checkPurviewMobileSendMesssage = new CheckPurviewMobileSendMesssage();
                operationId = "";
                shopCode = RunTimeData.Instance.LocalShop.ShopCode;
                shopName = RunTimeData.Instance.LocalShop.ShopName;
                purviewCode = "";
                remark2 = "";
                bizNo = "";
                if (mobilesM.Count > 0)
                {
                    foreach (SendMobile ppm in mobilesM)
                    {
                        ppm.MessageContent = content;
                        // When no member record was found the recipients still get the text, with
                        // empty customer fields.
                        ppm.CustomerCode = memberInfo == null ? "" : memberInfo.MemberNum;
                        ppm.CustomerName = memberInfo == null ? "" : memberInfo.Name;
                    }
                    NotificationInfo notificationInfo = new NotificationInfo(operationId, shopCode, shopName, purviewCode, content, count, remark2, bizNo, mobilesM, EnuMessageType.SupplementaryCardMessage, "", "");
                    checkPurviewMobileSendMesssage.SendMessageByMobile(notificationInfo);
                }
                #endregion
            }
        }
        /// <summary>
        /// 退款
        /// </summary>
        /// <param name="memberdata">会员详情</param>
        /// <param name="cardName">会员卡名称</param>
        /// <param name="money">退款金额</param>
        /// <param name="RealReturnMoney">实际退款金额</param>
        /// <param name="memo">备注</param>
        public void SendRefund(MemberData memberdata, string cardName, string money, string RealReturnMoney, string memo)
        {
            // Gated on the refund function type.
            ISendMessageToMobileApp pushSendMessageControl = new PushSendMessageControl();
            if (pushSendMessageControl.CanSend(enumFuntionType.Refund))
            {
                int count = 0;
                string content = "退款：" + Environment.NewLine;
                // Slot {3} takes money, the cash refunded, and slot {4} takes RealReturnMoney, the
                // amount refunded from the card; for example, "100" and "120" print in that order.
                // An empty memo prints as 无.
                content += string.Format("于{0},会员{1},您的{2}会员卡实退现金{3}元,实际从会员卡退款{4}元,备注:{5}。",
                    DateTime.Parse(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")), memberdata.Name, cardName, money, RealReturnMoney, memo == "" ? "无" : memo);
                CheckPurviewMobileSendMesssage checkPurviewMobileSendMesssage = new CheckPurviewMobileSendMesssage();
                string operationId = "";
                string shopCode = RunTimeData.Instance.LocalShop.ShopCode;
                string shopName = RunTimeData.Instance.LocalShop.ShopName;
                string purviewCode = "";
                string remark = "";
                string bizNo = "";
                #region 发给会员
                MemberInfo memberInfo = MemberControl.Instance().LoadMemberInfo(memberdata.MemberCode, shopCode);
                // A missing member record gives an empty mobile, which skips the member message,
                // so memberInfo is dereferenced below only when it was found.
                string mobile = memberInfo == null ? "" : memberInfo.Mobile;

                if (mobile != "")
                {
                    List<SendMobile> mobiles = new List<SendMobile>();
                    mobiles.Add(new SendMobile(mobile, enumPointType.Member, content, "", "", memberInfo.MemberNum, memberInfo.Name));

                    NotificationInfo notificationInfo = new NotificationInfo(operationId, shopCode, shopName, purviewCode, "", count, remark, bizNo, mobiles, EnuMessageType.SupplementaryCardMessage, "", "");
                    checkPurviewMobileSendMesssage.SendMessageByMobile(notificationInfo);
                }
                #endregion
                #region 发给已添加了这个功能的收件人
                // Recipients configured for the refund function.
                Queue<SendMobile> mobilesM = GetAddachMobile(enumFuntionType.Refund);
                checkPurviewMobileSendMesssage = new CheckPurviewMobileSendMesssage();
                operationId = "";
                shopCode = RunTimeData.Instance.LocalShop.ShopCode;
                shopName = RunTimeData.Instance.LocalShop.ShopName;
                purviewCode = "";
                remark = "";
                bizNo = "";
                if (mobilesM.Count > 0)
                {
                    foreach (SendMobile ppm in mobilesM)
                    {
                        // Each entry gets the text; its customer fields are empty when no member
                        // record was found.
                        ppm.MessageContent = content;
                        ppm.CustomerCode = memberInfo == null ? "" : memberInfo.MemberNum;
                        ppm.CustomerName = memberInfo == null ? "" : memberInfo.Name;
                    }
                    NotificationInfo notificationInfo = new NotificationInfo(operationId, shopCode, shopName, purviewCode, content, count, remark, bizNo, mobilesM, EnuMessageType.SupplementaryCardMessage, "", "");
                    checkPurviewMobileSendMesssage.SendMessageByMobile(notificationInfo);
                }
                #endregion
            }
        }
        /// <summary>
        /// 退订金实体
        /// </summary>
        /// <param name="memberdata">会员详情</param>
        /// <param name="money">退订金</param>
        /// <param name="memo">备注</param>
        public void SendUnsubscribeGold(MemberData memberdata, string money, string memo)
        {
            // Gated on the deposit-refund function type.
            ISendMessageToMobileApp pushSendMessageControl = new PushSendMessageControl();
            if (pushSendMessageControl.CanSend(enumFuntionType.UnsubcribeGold))
            {
                int count = 0;
                string content = "退订金：" + Environment.NewLine;
                // The text holds the time, member name, amount and memo, with an empty memo
                // printed as 无.
                content += string.Format("于{0},会员{1}退订金{2}元,备注:{3}。",
                    DateTime.Parse(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")), memberdata.Name, money, memo == "" ? "无" : memo);
                CheckPurviewMobileSendMesssage checkPurviewMobileSendMesssage = new CheckPurviewMobileSendMesssage();
                string operationId = "";
                string shopCode = RunTimeData.Instance.LocalShop.ShopCode;
                string shopName = RunTimeData.Instance.LocalShop.ShopName;
                string purviewCode = "";
                string remark = "";
                string bizNo = "";
                #region 发给会员
                MemberInfo memberInfo = MemberControl.Instance().LoadMemberInfo(memberdata.MemberCode, shopCode);
                // As in SendRefund, a missing member record leaves the mobile empty and skips the
                // member message.
                string mobile = memberInfo == null ? "" : memberInfo.Mobile;

                if (mobile != "")
                {
                    List<SendMobile> mobiles = new List<SendMobile>();
                    // The member entry takes its customer code and name from the loaded record.
                    mobiles.Add(new SendMobile(mobile, enumPointType.Member, content, "", "", memberInfo.MemberNum, memberInfo.Name));

                    NotificationInfo notificationInfo = new NotificationInfo(operationId, shopCode, shopName, purviewCode, "", count, remark, bizNo, mobiles, EnuMessageType.SupplementaryCardMessage, "", "");
                    checkPurviewMobileSendMesssage.SendMessageByMobile(notificationInfo);
                }
                #endregion
                #region 发给已添加了这个功能的收件人
                // Recipients configured for the deposit-refund function.
                Queue<SendMobile> mobilesM = GetAddachMobile(enumFuntionType.UnsubcribeGold);
                checkPurviewMobileSendMesssage = new CheckPurviewMobileSendMesssage();
                operationId = "";
                shopCode = RunTimeData.Instance.LocalShop.ShopCode;
                shopName = RunTimeData.Instance.LocalShop.ShopName;
                purviewCode = "";
                remark = "";
                bizNo = "";
                if (mobilesM.Count > 0)
                {
                    foreach (SendMobile ppm in mobilesM)
                    {
                        // Every recipient gets the same text, with customer fields from the member
                        // record or empty strings when none was found.
                        ppm.MessageContent = content;
                        ppm.CustomerCode = memberInfo == null ? "" : memberInfo.MemberNum;
                        ppm.CustomerName = memberInfo == null ? "" : memberInfo.Name;
                    }
                    NotificationInfo notificationInfo = new NotificationInfo(operationId, shopCode, shopName, purviewCode, content, count, remark, bizNo, mobilesM, EnuMessageType.SupplementaryCardMessage, "", "");
                    checkPurviewMobileSendMesssage.SendMessageByMobile(notificationInfo);
                }
                #endregion
            }
        }
    }
}
