// Stand-in for the message web service's proxy (XManager.WebService.MessageInfoService). The
// service composes the day-end report of a shop from its own data and sends it to the recipients;
// the stand-in keeps each request in MessageInfoService.Requests.
using System;
using System.Collections.Generic;

namespace XManager.WebService.MessageInfoService
{
    /// <summary>
    /// 消息服务
    /// </summary>
    public class MessageInfoService
    {
        private static readonly List<DayEndRequest> _requests = new List<DayEndRequest>();

        /// <summary>
        /// One DayEndStatistics call: the shop and the recipients (SendMobile list as JSON).
        /// </summary>
        public class DayEndRequest
        {
            public DateTime Time { get; set; }
            public string ShopCode { get; set; }
            public string ShopName { get; set; }
            public string Recipients { get; set; }
        }

        public static IList<DayEndRequest> Requests
        {
            get { lock (_requests) { return _requests.ToArray(); } }
        }

        internal static void Reset()
        {
            lock (_requests)
            {
                _requests.Clear();
            }
        }

        /// <summary>
        /// 日结统计推送
        /// </summary>
        public void DayEndStatistics(string shopCode, string shopName, string recipients)
        {
            lock (_requests)
            {
                _requests.Add(new DayEndRequest { Time = DateTime.Now, ShopCode = shopCode, ShopName = shopName, Recipients = recipients });
            }
        }
    }
}
