/*
 * NotificationInfo is a parameter bundle that the public SendMessageByMobile and
 * SendWorkMessageByMobiles methods unpack field by field into the send paths. The two constructors
 * differ only in accepting a List or a Queue of mobiles. Both copy that collection into an array.
 */
using System;
using System.Collections.Generic;
using XManager.WebService;

namespace XManager.Logic
{
    public class NotificationInfo
    {
        /// <summary>
        /// _mobileList is copied with ToArray, so later changes to the caller's list do not affect
        /// MobileList. A null collection throws here. The optional customer fields default to empty
        /// strings, matching the defaults of the send methods.
        /// </summary>
        public NotificationInfo(string _ticketCode, string _shopCode, string _shopName, string _title, string _content, long _count, string _serviceEmployName, string _serviceEmployCode, List<GeTuiService.SendMobile> _mobileList, GeTuiService.EnuMessageType _type, string _customerName = "", string _customerCode = "")
        {
            this.TicketCode = _ticketCode;
            this.ShopCode = _shopCode;
            this.ShopName = _shopName;
            this.Title = _title;
            this.Content = _content;
            this.Count = _count;
            this.ServiceEmployName = _serviceEmployName;
            this.ServiceEmployCode = _serviceEmployCode;
            this.MobileList = _mobileList.ToArray();
            this.Type = _type;
            this.CustomerName = _customerName;
            this.CustomerCode = _customerCode;
        }
        /// <summary>
        /// Queue.ToArray returns the items in dequeue order, head first, so pushes and saved
        /// records follow that order.
        /// </summary>
        public NotificationInfo(string _ticketCode, string _shopCode, string _shopName, string _title, string _content, long _count, string _serviceEmployName, string _serviceEmployCode, Queue<GeTuiService.SendMobile> _mobileList, GeTuiService.EnuMessageType _type, string _customerName = "", string _customerCode = "")
        {
            this.TicketCode = _ticketCode;
            this.ShopCode = _shopCode;
            this.ShopName = _shopName;
            this.Title = _title;
            this.Content = _content;
            this.Count = _count;
            this.ServiceEmployName = _serviceEmployName;
            this.ServiceEmployCode = _serviceEmployCode;
            this.MobileList = _mobileList.ToArray();
            this.Type = _type;
            this.CustomerName = _customerName;
            this.CustomerCode = _customerCode;
        }
        public string TicketCode { get; set; }
        public string ShopCode { get; set; }
        public string ShopName { get; set; }
        public string Title { get; set; }
        public string Content { get; set; }
        /// <summary>
        /// Count is passed to the push calls unchanged and is not used by the filtering or
        /// record-building steps.
        /// </summary>
        public long Count { get; set; }
        public string ServiceEmployName { get; set; }
        public string ServiceEmployCode { get; set; }
        public string CustomerName { get; set; }
        public string CustomerCode { get; set; }
        /// <summary>
        /// MobileList is the input that permission filtering runs against. Replacing it after
        /// construction changes which mobiles are considered.
        /// </summary>
        public GeTuiService.SendMobile[] MobileList { get; set; }
        /// <summary>
        /// Type's enum name selects the permission branch, so a member whose name matches none of
        /// the filter's literals lets every mobile through.
        /// </summary>
        public GeTuiService.EnuMessageType Type { get; set; }
    }
}
