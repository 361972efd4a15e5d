// Stand-in for the GeTui push client (XManager.SMSInterface.GeTuiControl). It pushes nothing to a
// phone: each push is kept, one Push per recipient number, in GeTuiControl.Pushes, where a test
// or a try reads it back. A call succeeds when at least one recipient has a number.
using System;
using System.Collections.Generic;
using XManager.WebService.GeTuiService;

namespace XManager.SMSInterface
{
    /// <summary>
    /// 个推推送
    /// </summary>
    public class GeTuiControl
    {
        private static readonly List<Push> _pushes = new List<Push>();

        /// <summary>
        /// One push to one number, with the arguments it was sent with.
        /// </summary>
        public class Push
        {
            public string Call { get; set; }
            public DateTime Time { get; set; }
            public string TicketCode { get; set; }
            public EnuMessageType Type { get; set; }
            public string ShopCode { get; set; }
            public string ShopName { get; set; }
            public string Title { get; set; }
            /// <summary>The push's content argument.</summary>
            public string Content { get; set; }
            public long Count { get; set; }
            public string ServiceEmployName { get; set; }
            public string ServiceEmployCode { get; set; }
            public string CustomerName { get; set; }
            public string CustomerCode { get; set; }
            /// <summary>The number pushed to.</summary>
            public string Mobile { get; set; }
            /// <summary>The recipient as the caller gave it (its point type, own text, employee
            /// and customer).</summary>
            public SendMobile Recipient { get; set; }
        }

        /// <summary>
        /// False while the push service cannot be reached: every call then fails and keeps nothing.
        /// </summary>
        public static bool Reachable { get; set; } = true;

        /// <summary>
        /// The pushes made so far, oldest first.
        /// </summary>
        public static IList<Push> Pushes
        {
            get { lock (_pushes) { return _pushes.ToArray(); } }
        }

        internal static void Reset()
        {
            lock (_pushes)
            {
                _pushes.Clear();
                Reachable = true;
            }
        }

        /// <summary>
        /// 推送消息
        /// </summary>
        public bool SendMessageByMobile(string ticketCode, SendMobile[] mobileList, EnuMessageType type, string shopCode, string shopName, string title, string content, long count, string serviceEmployName, string serviceEmployCode, string customerName, string customerCode)
        {
            return Send("SendMessageByMobile", ticketCode, mobileList, type, shopCode, shopName, title, content, count, serviceEmployName, serviceEmployCode, customerName, customerCode);
        }

        /// <summary>
        /// 推送工作提醒
        /// </summary>
        public bool SendWorkMessageByMobile(string ticketCode, SendMobile[] mobileList, EnuMessageType type, string shopCode, string shopName, string title, string content, long count, string serviceEmployName, string serviceEmployCode)
        {
            return Send("SendWorkMessageByMobile", ticketCode, mobileList, type, shopCode, shopName, title, content, count, serviceEmployName, serviceEmployCode, null, null);
        }

        /// <summary>
        /// 推送营业统计：the service composes the figures of the shop; the stand-in keeps the
        /// request, one Push per recipient.
        /// </summary>
        public void SendWorkStatisticsics(string shopCode, string shopName, SendMobile[] mobileList)
        {
            Send("SendWorkStatisticsics", "", mobileList, EnuMessageType.日结信息, shopCode, shopName, "", "", 0, "", "", null, null);
        }

        private static bool Send(string call, string ticketCode, SendMobile[] mobileList, EnuMessageType type, string shopCode, string shopName, string title, string content, long count, string serviceEmployName, string serviceEmployCode, string customerName, string customerCode)
        {
            if (!Reachable || mobileList == null)
            {
                return false;
            }
            bool sent = false;
            lock (_pushes)
            {
                foreach (SendMobile item in mobileList)
                {
                    foreach (string mobile in (item.Mobile ?? "").Split(','))
                    {
                        if (mobile.Trim() == "")
                        {
                            continue;
                        }
                        _pushes.Add(new Push
                        {
                            Call = call, Time = DateTime.Now, TicketCode = ticketCode, Type = type, ShopCode = shopCode, ShopName = shopName,
                            Title = title, Content = content, Count = count, ServiceEmployName = serviceEmployName, ServiceEmployCode = serviceEmployCode,
                            CustomerName = customerName, CustomerCode = customerCode, Mobile = mobile.Trim(),
                            Recipient = new SendMobile(item.Mobile, item.PointType, item.MessageContent, item.EmployeeCode, item.EmployeeName, item.CustomerCode, item.CustomerName)
                        });
                        sent = true;
                    }
                }
            }
            return sent;
        }
    }
}
