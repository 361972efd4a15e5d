/*
 * Resends every message that the store reports as failed, one at a time: each message's retry
 * count is raised, and it is marked as sent when the push call succeeds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using XManager.SMSInterface;
using XManager.Model;

namespace XManager.Logic.SendMessageInfo
{
   public class CheckSendMessageHelper
    {
        /// <summary>
        /// 检索所有未发送的短信，重发
        /// </summary>
        public void CheckSendMessage()
        {
            // A null list means there is nothing to resend.
            IList<MessageInfo> list = new MessageControl().GetSendFaileMessageList();
            if (list != null)
            {
                foreach (MessageInfo info in list)
                {
                    // The retry count is raised before sending and written back on both outcomes,
                    // so every attempt is counted.
                    info.RetryTimes = info.RetryTimes + 1;
                    XManager.WebService.GeTuiService.SendMobile s = new XManager.WebService.GeTuiService.SendMobile();
                    s.CustomerCode = info.MemberCode;
                    s.CustomerName = info.MemberName;
                    s.EmployeeCode = info.EmployeeCode;
                    s.EmployeeName = info.EmployeeName;
                    s.MessageContent = info.MessageContent;
                    s.Mobile = info.Mobile;
                    // SendPoint, and MessageType below, must be names in the service's enums.
                    // Enum.Parse throws otherwise, which stops the loop for all remaining
                    // messages.
                    s.PointType = (XManager.WebService.GeTuiService.enumPointType)Enum.Parse(typeof(XManager.WebService.GeTuiService.enumPointType), info.SendPoint);

                    List<XManager.WebService.GeTuiService.SendMobile> Mobilelist = new List<XManager.WebService.GeTuiService.SendMobile>();
                    Mobilelist.Add(s);
                    // Each message is sent on its own as a one-element array.
                    if (new GeTuiControl().SendMessageByMobile(info.TicketCode, Mobilelist.ToArray(),
                        (XManager.WebService.GeTuiService.EnuMessageType)Enum.Parse(typeof(XManager.WebService.GeTuiService.EnuMessageType), info.MessageType), info.ShopCode, info.ShopName, info.MessageTitle, info.MessageContent, 1, info.EmployeeName, info.EmployeeCode, info.MemberName, info.MemberCode))
                    {
                        info.IsSend = true;
                        new MessageControl().Update(info);
                    }
                    else
                    {
                        new MessageControl().Update(info);
                    }
                }
            }
        }
    }
}
