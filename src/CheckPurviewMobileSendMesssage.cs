/*
 * Filters a set of registered mobiles down to those allowed to receive a given message type, then
 * pushes to the survivors through GeTuiControl and stores one MessageInfo record per survivor. The
 * allowed set depends on the message type name and on each mobile's point type. Allowed mobiles
 * are found by mapping the mobile to an employee code, then looking up a permission list for that
 * code and shop. Numbers that are filtered out are written to the log, and the record's IsSend
 * flag reflects whether the push succeeded. The work-message path also starts a separate thread
 * that posts a WeChat satisfaction notice for each allowed mobile.
 */
using System;
using System.Collections.Generic;
using System.Text;
using XManager.WebService;
using System.Net;
using XManager.SMSInterface;
using System.Threading;
using XManager.Model;
using XManager.DAL;
using XManager.Common;
using System.Collections;

namespace XManager.Logic
{
    public class CheckPurviewMobileSendMesssage
    {
         /// <summary>
        /// 根据登记号码及推送类型获得有权限推送的手机集合
        /// </summary>
        private List<GeTuiService.SendMobile> GetIsPurviewPushMessage(string type, GeTuiService.SendMobile[] mobileList, string shopCode)
        {
            // Builds a new list and adds references to the same SendMobile instances held in
            // mobileList, so callers can compare kept items to the input with ==. The input array
            // itself is not changed.
            List<GeTuiService.SendMobile> mobileLists = new List<GeTuiService.SendMobile>();
            MobilePurview mobilePurview = new MobilePurview();

            // The type string is usually an EnuMessageType rendered with ToString, so these
            // literals must match the enum member names exactly. An unmatched name falls to the
            // final else branch, which keeps every mobile.
            if (type == "祝福类信息" || type == "即时信息")
            {
                //查看每个号码登记情况，如果是管理端，检查权限；如果是员工端，检查权限
                foreach (GeTuiService.SendMobile item in mobileList)
                {
                    // PointType is also compared by its string form, so only the exact names 管理端
                    // and 员工端 trigger a permission lookup.
                    if (item.PointType.ToString() == "管理端")
                    {
                        // The mobile is mapped to an employee code, and the permission list is
                        // loaded for that code, the shop and the integer value of the enum member
                        // written as a decimal string. A non-null result counts as permission. If
                        // no employee owns the mobile, the lookup runs with an empty code.
                        if (new MobilePurviewControl().GetMobilePurviewListByEmployeeCode(GetEmployyCodeByMobile(item.Mobile), shopCode, Convert.ToInt32(enumMobilePurviewType.员工端满意度短信).ToString()) != null)
                        {
                            mobileLists.Add(item);
                        }
                    }
                    else if (item.PointType.ToString() == "员工端")
                    {
                        // For 员工端 points in this branch, the permission checked is 座席端满意度短信.
                        if (new MobilePurviewControl().GetMobilePurviewListByEmployeeCode(GetEmployyCodeByMobile(item.Mobile), shopCode, Convert.ToInt32(enumMobilePurviewType.座席端满意度短信).ToString()) != null)
                        {
                            mobileLists.Add(item);
                        }
                    }
                    else
                    {
                        // Mobiles with any other point type are kept without a lookup.
                        mobileLists.Add(item);
                    }
                }
            }
            else if (type == "工作分配信息")
            {
                foreach (GeTuiService.SendMobile item in mobileList)
                {
                    if (item.PointType.ToString() == "管理端")
                    {
                        if (new MobilePurviewControl().GetMobilePurviewListByEmployeeCode(GetEmployyCodeByMobile(item.Mobile), shopCode, Convert.ToInt32(enumMobilePurviewType.员工端满意度短信).ToString()) != null)
                        {
                            mobileLists.Add(item);
                        }
                    }
                    else if (item.PointType.ToString() == "员工端")
                    {
                        if (new MobilePurviewControl().GetMobilePurviewListByEmployeeCode(GetEmployyCodeByMobile(item.Mobile), shopCode, Convert.ToInt32(enumMobilePurviewType.工作分配短信).ToString()) != null)
                        {
                            mobileLists.Add(item);
                        }
                    }
                    else
                    {
                        mobileLists.Add(item);
                    }
                }
            }
            else if (type == "满意度调查信息")
            {
                foreach (GeTuiService.SendMobile item in mobileList)
                {
                    if (item.PointType.ToString() == "管理端")
                    {

                        if (new MobilePurviewControl().GetMobilePurviewListByEmployeeCode(GetEmployyCodeByMobile(item.Mobile), shopCode, Convert.ToInt32(enumMobilePurviewType.员工端满意度短信).ToString()) != null)
                        {
                            mobileLists.Add(item);
                        }
                    }
                    else if (item.PointType.ToString() == "员工端")
                    {
                        if (new MobilePurviewControl().GetMobilePurviewListByEmployeeCode(GetEmployyCodeByMobile(item.Mobile), shopCode, Convert.ToInt32(enumMobilePurviewType.座席端满意度短信).ToString()) != null)
                        {
                            mobileLists.Add(item);
                        }
                    }
                    else
                    {
                        mobileLists.Add(item);
                    }
                }
            }
            else if (type == "日结信息")
            {
                foreach (GeTuiService.SendMobile item in mobileList)
                {
                    if (item.PointType.ToString() == "管理端")
                    {
                        if (new MobilePurviewControl().GetMobilePurviewListByEmployeeCode(GetEmployyCodeByMobile(item.Mobile), shopCode, Convert.ToInt32(enumMobilePurviewType.员工端满意度短信).ToString()) != null)
                        {
                            mobileLists.Add(item);
                        }
                    }
                    else if (item.PointType.ToString() == "员工端")
                    {
                        if (new MobilePurviewControl().GetMobilePurviewListByEmployeeCode(GetEmployyCodeByMobile(item.Mobile), shopCode, Convert.ToInt32(enumMobilePurviewType.座席端满意度短信).ToString()) != null)
                        {
                            mobileLists.Add(item);
                        }
                    }
                    else
                    {
                        mobileLists.Add(item);
                    }
                }
            }
            else if (type == "优惠券凭证信息")
            {
                // Coupon messages skip all permission lookups and keep every mobile.
                foreach (GeTuiService.SendMobile item in mobileList)
                {
                    mobileLists.Add(item);
                }
            }
            else
            {
                // The app's notices (MemberCard, 库存报警通知, …) are gated by the push settings.
                mobileLists.AddRange(mobileList);
            }
            // The result keeps input order. An empty input array gives an empty list, and the
            // result is never null.
            return mobileLists;
        }
        /// <summary>
        /// 根据登记手机发送消息
        /// </summary>
        private bool SendMessageByMobile(string ticketCode, string mobile, GeTuiService.enumPointType pointType, GeTuiService.EnuMessageType type, string shopCode, string shopName, string title, string content, long Count, string serviceEmployName, string serviceEmployCode)
        {
            // Wraps a bare mobile number and point type in a one-element array, with empty strings
            // for the other SendMobile constructor arguments. It then calls the array overload
            // with empty customer name and code.
            return SendMessageByMobile(ticketCode, new GeTuiService.SendMobile[] { new GeTuiService.SendMobile(mobile, pointType, "", "", "", "", "") }, type, shopCode, shopName, title, content, Count, serviceEmployName, serviceEmployCode, "", "");
        }
        /// <summary>
        /// 根据登记手机发送消息
        /// </summary>
        private bool SendMessageByMobile(string ticketCode, GeTuiService.SendMobile mobile, GeTuiService.EnuMessageType type, string shopCode, string shopName, string title, string content, long Count, string serviceEmployName, string serviceEmployCode)
        {
            // Wraps one SendMobile in an array and leaves the customer name and code empty.
            return SendMessageByMobile(ticketCode, new GeTuiService.SendMobile[] { mobile }, type, shopCode, shopName, title, content, Count, serviceEmployName, serviceEmployCode, "", "");
        }
        /// <summary>
        /// 根据登记手机发送消息
        /// </summary>
        public bool SendMessageByMobile(NotificationInfo ni)
        {
            // Public entry point that unpacks every NotificationInfo field, including the customer
            // fields, into the array overload.
            return SendMessageByMobile(ni.TicketCode, ni.MobileList, ni.Type, ni.ShopCode, ni.ShopName, ni.Title, ni.Content, ni.Count, ni.ServiceEmployName, ni.ServiceEmployCode, ni.CustomerName, ni.CustomerCode);
        }
        /// <summary>
        /// 工作提醒的发送
        /// </summary>
        public bool SendWorkMessageByMobiles(NotificationInfo ni)
        {
            // Public entry point for work reminders. It unpacks NotificationInfo the same way but
            // routes to SendWorkMessageByMobile, which also starts the WeChat thread.
            return SendWorkMessageByMobile(ni.TicketCode, ni.MobileList, ni.Type, ni.ShopCode, ni.ShopName, ni.Title, ni.Content, ni.Count, ni.ServiceEmployName, ni.ServiceEmployCode, ni.CustomerName, ni.CustomerCode);
        }
        /// <summary>
        /// 根据登记手机发送消息
        /// </summary>
        private bool SendMessageByMobile(string ticketCode, GeTuiService.SendMobile[] mobileList, GeTuiService.EnuMessageType type, string shopCode, string shopName, string title, string content, long Count, string serviceEmployName, string serviceEmployCode, string customerName = "", string customerCode = "")
        {
            // List.ToArray always returns an array, so the null test below cannot be true here.
            // Only the empty case matters.
            GeTuiService.SendMobile[] newmobileList = GetIsPurviewPushMessage(type.ToString(), mobileList, shopCode).ToArray();
            string phone = "";
            if (newmobileList == null || newmobileList.Length == 0)
            {
                // If every mobile is rejected, all input numbers are logged space-separated and
                // the method returns true without pushing or saving anything. The caller sees this
                // as success.
                foreach (GeTuiService.SendMobile item in mobileList)
                {
                    phone += item.Mobile + " ";
                }
                XLog.WriteLog("号码" + phone + "没有推送权限");
                return true;
            }
            // A length mismatch means some mobiles were rejected. For example, with inputs A, B
            // and C where only A and C are kept, the nested loop leaves B unmatched and logs "B ".
            if (newmobileList.Length != mobileList.Length)
            {
                foreach (GeTuiService.SendMobile item in mobileList)
                {
                    bool flag = false;
                    foreach (GeTuiService.SendMobile newitem in newmobileList)
                    {
                        // Kept items are the same instances as the inputs, so each kept item
                        // matches itself and only rejected ones stay unflagged.
                        if (item == newitem)
                        {
                            flag = true;
                        }
                    }
                    if (flag == false)
                    {
                        phone += item.Mobile + " ";
                    }
                }
                XLog.WriteLog("号码" + phone + "没有推送权限");
            }
            // Only the filtered array is pushed. The bool result decides whether the saved records
            // are marked as sent.
            if (new GeTuiControl().SendMessageByMobile(ticketCode, newmobileList, type, shopCode, shopName, title, content, Count, serviceEmployName, serviceEmployCode, customerName, customerCode))
            {
                // One record is built for each pushed mobile, not for each input mobile, so
                // rejected numbers leave no record.
                IList<MessageInfo> messageInfoList = new List<MessageInfo>();
                foreach (GeTuiService.SendMobile item in newmobileList)
                {
                    MessageInfo messageInfo = new MessageInfo();
                    messageInfo.AddDate = DateTime.Now;
                    messageInfo.CheckCode = "";
                    messageInfo.DeleteState = false;
                    messageInfo.EmployeeCode = item.EmployeeCode;
                    messageInfo.EmployeeName = item.EmployeeName;
                    messageInfo.MemberCode = item.CustomerCode;
                    messageInfo.MemberName = item.CustomerName;
                    messageInfo.IsSend = true;
                    messageInfo.LastModifiedShopCode = "";
                    messageInfo.LastModifiedShopName = "";
                    // Ticks are read separately from AddDate, so the two can differ by the time
                    // between the two DateTime.Now calls.
                    messageInfo.LastModifiedTicks = DateTime.Now.Ticks;
                    messageInfo.MessageTitle = title;
                    messageInfo.MessageType = type.ToString();
                    messageInfo.TicketCode = ticketCode;
                    messageInfo.Mobile = item.Mobile;
                    messageInfo.RetryTimes = 0;
                    messageInfo.SendPoint = item.PointType.ToString();
                    // Each record gets its own new Guid, so repeated sends of the same ticket
                    // never share an SID.
                    messageInfo.SID =Guid.NewGuid();
                    messageInfo.ShopCode = shopCode;
                    messageInfo.ShopName = shopName;
                    // An empty content parameter means per-mobile text: with content "" and
                    // item.MessageContent "X", the record stores "X". A non-empty content
                    // overrides every item's own text.
                    messageInfo.MessageContent = content == "" ? item.MessageContent : content;
                    messageInfo.MobilePoint = item.PointType.ToString();
                    messageInfo.Code = "";
                    messageInfo.Batch = "";
                    messageInfoList.Add(messageInfo);
                }
                // The whole batch is serialized as one JSON list and saved in a single call.
                new MessageInfoHelp().SaveMessageInfo(SerialHelper.Serialiaze_JSON(messageInfoList), 3);
                return true;
            }
            else
            {
                // On a failed send the same records are saved with IsSend false and RetryTimes 0.
                IList<MessageInfo> messageInfoList = new List<MessageInfo>();
                // Builds the same fields as the success branch.
                foreach (GeTuiService.SendMobile item in newmobileList)
                {
                    MessageInfo messageInfo = new MessageInfo();
                    messageInfo.AddDate = DateTime.Now;
                    messageInfo.CheckCode = "";
                    messageInfo.DeleteState = false;
                    messageInfo.EmployeeCode = item.EmployeeCode;
                    messageInfo.EmployeeName = item.EmployeeName;
                    messageInfo.MemberCode = item.CustomerCode;
                    messageInfo.MemberName = item.CustomerName;
                    messageInfo.IsSend = false;
                    messageInfo.LastModifiedShopCode = "";
                    messageInfo.LastModifiedShopName = "";
                    messageInfo.LastModifiedTicks = DateTime.Now.Ticks;
                    messageInfo.MessageTitle = title;
                    messageInfo.MessageType = type.ToString();
                    messageInfo.TicketCode = ticketCode;
                    messageInfo.Mobile = item.Mobile;
                    messageInfo.RetryTimes = 0;
                    messageInfo.SendPoint = item.PointType.ToString();
                    messageInfo.SID = Guid.NewGuid(); ;
                    messageInfo.ShopCode = shopCode;
                    messageInfo.ShopName = shopName;
                    messageInfo.MessageContent = content == "" ? item.MessageContent : content;
                    messageInfo.MobilePoint = item.PointType.ToString();
                    messageInfo.Code = "";
                    messageInfo.Batch = "";
                    messageInfoList.Add(messageInfo);
                }
                new MessageInfoHelp().SaveMessageInfo(SerialHelper.Serialiaze_JSON(messageInfoList), 3);
                // Returns false only after the failure records have been saved, so a failed push
                // still leaves a trace per mobile.
                return false;
            }
        }
        /// <summary>
        /// 发送营业统计信息
        /// </summary>
        public void SendWorkStatisticsics(string shopCode,string shopName, GeTuiService.SendMobile[] mobileList)
        {
            // Daily statistics always filter under the 日结信息 name, whatever the caller intends.
            GeTuiService.SendMobile[] newmobileList = GetIsPurviewPushMessage(GeTuiService.EnuMessageType.日结信息.ToString(), mobileList, shopCode).ToArray();
            string phone = "";
            if (newmobileList == null || newmobileList.Length == 0)
            {
                foreach (GeTuiService.SendMobile item in mobileList)
                {
                    phone += item.Mobile + " ";
                }
                XLog.WriteLog("号码" + phone + "没有推送权限");
                // Unlike the message paths, nothing is returned or saved here. The method just
                // logs and stops when no mobile is allowed.
                return;
            }
            if (newmobileList.Length != mobileList.Length)
            {
                foreach (GeTuiService.SendMobile item in mobileList)
                {
                    bool flag = false;
                    foreach (GeTuiService.SendMobile newitem in newmobileList)
                    {
                        if (item == newitem)
                        {
                            flag = true;
                        }
                    }
                    if (flag == false)
                    {
                        phone += item.Mobile + " ";
                    }
                }
                XLog.WriteLog("号码" + phone + "没有推送权限");
            }
            // Sends only the permitted subset, without writing MessageInfo records and without
            // checking the outcome.
            new GeTuiControl().SendWorkStatisticsics(shopCode, shopName, newmobileList);
        }
        /// <summary>
        /// 工作提示的发送
        /// </summary>
        private bool SendWorkMessageByMobile(string ticketCode, GeTuiService.SendMobile[] mobileList, GeTuiService.EnuMessageType type, string shopCode, string shopName, string title, string content, long Count, string serviceEmployName, string serviceEmployCode, string CustomerName, string CustomerCode)
        {
            // Filtering happens before the WeChat thread starts, so WeChat notices go only to
            // permitted mobiles.
            GeTuiService.SendMobile[] newmobileList = GetIsPurviewPushMessage(type.ToString(), mobileList, shopCode).ToArray();

            #region 微信推送消息

            // The element order must stay shopCode, mobiles, content, ticketCode, because the
            // object overload of WeiXinSendSatisfaction reads them back by these positions.
            object[] arr2 = new object[] { shopCode, newmobileList, content, ticketCode };
            // The thread is started and not joined, so its result is discarded and it runs in
            // parallel with the push below. It starts even when no mobile is permitted, in which
            // case it posts nothing.
            new Thread(WeiXinSendSatisfaction).Start(arr2);

            #endregion

            string phone = "";
            if (newmobileList == null || newmobileList.Length == 0)
            {
                foreach (GeTuiService.SendMobile item in mobileList)
                {
                    phone += item.Mobile + " ";
                }
                XLog.WriteLog("号码" + phone + "没有推送权限");
                return true;
            }
            if (newmobileList.Length != mobileList.Length)
            {
                foreach (GeTuiService.SendMobile item in mobileList)
                {
                    bool flag = false;
                    foreach (GeTuiService.SendMobile newitem in newmobileList)
                    {
                        if (item == newitem)
                        {
                            flag = true;
                        }
                    }
                    if (flag == false)
                    {
                        phone += item.Mobile + " ";
                    }
                }
                XLog.WriteLog("号码" + phone + "没有推送权限");
            }
            // Customer name and code are not passed to this GeTuiControl call.
            if (new GeTuiControl().SendWorkMessageByMobile(ticketCode, newmobileList, type, shopCode, shopName, title, content, Count, serviceEmployName, serviceEmployCode))
            {
                IList<MessageInfo> messageInfoList = new List<MessageInfo>();
                foreach (GeTuiService.SendMobile item in newmobileList)
                {
                    MessageInfo messageInfo = new MessageInfo();
                    messageInfo.AddDate = DateTime.Now;
                    messageInfo.CheckCode = "";
                    messageInfo.DeleteState = false;
                    messageInfo.EmployeeCode = item.EmployeeCode;
                    messageInfo.EmployeeName = item.EmployeeName;
                    messageInfo.MemberCode = item.CustomerCode;
                    messageInfo.MemberName = item.CustomerName;
                    messageInfo.IsSend = true;
                    messageInfo.LastModifiedShopCode = "";
                    messageInfo.LastModifiedShopName = "";
                    messageInfo.LastModifiedTicks = DateTime.Now.Ticks;
                    messageInfo.MessageTitle = title;
                    messageInfo.MessageType = type.ToString();
                    messageInfo.TicketCode = ticketCode;
                    messageInfo.Mobile = item.Mobile;
                    messageInfo.RetryTimes = 0;
                    messageInfo.SendPoint = item.PointType.ToString();
                    messageInfo.SID = Guid.NewGuid();
                    messageInfo.ShopCode = shopCode;
                    messageInfo.ShopName = shopName;
                    // Work records always take each item's own MessageContent. The content
                    // parameter is used only for the push and the WeChat notice.
                    messageInfo.MessageContent = item.MessageContent;
                    messageInfo.MobilePoint = item.PointType.ToString();
                    messageInfo.Code = "";
                    messageInfo.Batch = "";
                    messageInfoList.Add(messageInfo);
                }
                new MessageInfoHelp().SaveMessageInfo(SerialHelper.Serialiaze_JSON(messageInfoList), 3);
                return true;
            }
            else
            {
                IList<MessageInfo> messageInfoList = new List<MessageInfo>();
                foreach (GeTuiService.SendMobile item in newmobileList)
                {
                    MessageInfo messageInfo = new MessageInfo();
                    messageInfo.AddDate = DateTime.Now;
                    messageInfo.CheckCode = "";
                    messageInfo.DeleteState = false;
                    messageInfo.EmployeeCode = item.EmployeeCode;
                    messageInfo.EmployeeName = item.EmployeeName;
                    messageInfo.MemberCode = item.CustomerCode;
                    messageInfo.MemberName = item.CustomerName;
                    messageInfo.IsSend = false;
                    messageInfo.LastModifiedShopCode = "";
                    messageInfo.LastModifiedShopName = "";
                    messageInfo.LastModifiedTicks = DateTime.Now.Ticks;
                    messageInfo.MessageTitle = title;
                    messageInfo.MessageType = type.ToString();
                    messageInfo.TicketCode = ticketCode;
                    messageInfo.Mobile = item.Mobile;
                    messageInfo.RetryTimes = 0;
                    messageInfo.SendPoint = item.PointType.ToString();
                    messageInfo.SID = Guid.NewGuid(); ;
                    messageInfo.ShopCode = shopCode;
                    messageInfo.ShopName = shopName;
                    messageInfo.MessageContent = item.MessageContent;
                    messageInfo.MobilePoint = item.PointType.ToString();
                    messageInfo.Code = "";
                    messageInfo.Batch = "";
                    messageInfoList.Add(messageInfo);
                }
                new MessageInfoHelp().SaveMessageInfo(SerialHelper.Serialiaze_JSON(messageInfoList), 3);
                // As in the general send path, records are saved with IsSend false before false is
                // returned.
                return false;
            }
        }

        private void WeiXinSendMessage(object par)
        {
            // Expects an object array of at least three elements: shop code, a SendMobile array
            // and content. A null or shorter array throws here.
            object[] arr = par as object[];
            string shopCode = arr[0].ToString();
            GeTuiService.SendMobile[] newmobileList = arr[1] as GeTuiService.SendMobile[];
            string content = arr[2].ToString();
            WeiXinSendMessage(shopCode, newmobileList, content);
        }
        private void WeiXinSendSatisfaction(object par)
        {
            // Unpacks the four values packed in SendWorkMessageByMobile, in the same order. It is
            // the thread entry point started there.
            object[] arr = par as object[];
            string shopCode = arr[0].ToString();
            GeTuiService.SendMobile[] newmobileList = arr[1] as GeTuiService.SendMobile[];
            string content = arr[2].ToString();
            string ticketCode = arr[3].ToString();
            WeiXinSendSatisfaction(shopCode, newmobileList, content, ticketCode);
        }

        /// <summary>
        /// Posts one WeChat form per mobile. It returns false for a null or empty list, or as soon
        /// as any post throws, which leaves the remaining mobiles unsent.
        /// </summary>
        private bool WeiXinSendMessage(string shopCode, GeTuiService.SendMobile[] newmobileList, string content)
        {
            if (newmobileList != null && newmobileList.Length > 0)
            {
                foreach (GeTuiService.SendMobile item in newmobileList)
                {
                    try
                    {
                        using (WebClient http = new WebClient())
                        {
                            http.Encoding = System.Text.Encoding.UTF8;
                            System.Collections.Specialized.NameValueCollection postValues = new System.Collections.Specialized.NameValueCollection();
                            postValues.Add("shopCode", shopCode);
                            postValues.Add("Type", "JobMsg");
                            postValues.Add("mobile", item.Mobile);
                            postValues.Add("first", "会员信息变动");
                            // The text is split at the first full-width colon '：'. For "售后：已完成",
                            // IndexOf gives 2, so keyword1 is "售后" and remark below is
                            // Substring(3, 3), "已完成". Without a colon, IndexOf returns -1,
                            // Substring throws, and the catch returns false.
                            postValues.Add("keyword1", content.Substring(0, content.IndexOf('：')));
                            postValues.Add("keyword2", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
                            postValues.Add("keyword3", "成功");
                            postValues.Add("remark", content.Substring(content.IndexOf('：') + 1, content.Length - content.IndexOf('：') -1));
                            
                            IDictionary<string, object> dicAdd = new Dictionary<string, object>();
                            dicAdd.Add("nourl", true);
                            // The Add field carries a JSON object, here only nourl set to true.
                            postValues.Add("Add", SerialHelper.Serialiaze_JSON(dicAdd));
                            // UploadValues sends the collection as a form POST to the configured
                            // notify URL and returns the raw response bytes.
                            byte[] responseData = http.UploadValues(UserConfig.WeChatNotifyUrl, postValues);
                            IDictionary<string, string> obj = Newtonsoft.Json.JsonConvert.DeserializeObject<IDictionary<string, string>>(System.Text.Encoding.UTF8.GetString(responseData));
                            // A response whose r value is not "0" is only logged, and the loop
                            // moves on to the next mobile. A missing r key throws instead and ends
                            // the loop through the catch.
                            if (obj["r"] != "0")
                            {
                                XLog.WriteError("微信消息发送失败", null);
                            }
                        }
                    }
                    catch (Exception)
                    {
                        // Any exception from building the form, posting or parsing aborts the
                        // whole batch.
                        return false;
                    }
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Same per-mobile posting as WeiXinSendMessage, with the full content as keyword1 and a
        /// fixed remark. Returns false for an empty list or on the first exception.
        /// </summary>
        private bool WeiXinSendSatisfaction(string shopCode, GeTuiService.SendMobile[] newmobileList, string content, string ticketCode)
        {
            if (newmobileList != null && newmobileList.Length > 0)
            {
                foreach (GeTuiService.SendMobile item in newmobileList)
                {
                    try
                    {
                        using (WebClient http = new WebClient())
                        {

                            http.Encoding = System.Text.Encoding.UTF8;
                            System.Collections.Specialized.NameValueCollection postValues = new System.Collections.Specialized.NameValueCollection();
                            postValues.Add("shopCode", shopCode);
                            postValues.Add("Type", "JobMsg");
                            postValues.Add("mobile", item.Mobile);
                            postValues.Add("first", "会员信息变动");
                            postValues.Add("keyword1", content);
                            postValues.Add("keyword2", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
                            postValues.Add("keyword3", "成功");
                            postValues.Add("remark", "满意度调查");
                            // The Add JSON tags the post as a Satisfaction notice and carries the
                            // pushed content and the ticket code.
                            IDictionary<string, string> dicAdd = new Dictionary<string, string>();
                            dicAdd.Add("type", "Satisfaction");
                            dicAdd.Add("Push", content);
                            dicAdd.Add("ticketCode", ticketCode);
                            postValues.Add("Add", SerialHelper.Serialiaze_JSON(dicAdd));
                            byte[] responseData = http.UploadValues(UserConfig.WeChatNotifyUrl, postValues);
                            // The response is decoded and discarded, so failures reported by the
                            // server go unnoticed here. Only exceptions are detected.
                            System.Text.Encoding.UTF8.GetString(responseData);
                        }
                    }
                    catch (Exception)
                    {
                        return false;
                    }
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Maps a mobile number to the EmployeeNum of the employee loaded by phone number.
        /// </summary>
        public string GetEmployyCodeByMobile(string mobile)
        {
            EmployeeInfo employee = new EmployeeControl().LoadEmployeeByTel(mobile);

            if (employee != null)
            {
                return employee.EmployeeNum;
            }
            // An unknown mobile yields an empty string, which the permission lookups above still
            // use as an employee code.
            return "";
        }
    }
}
