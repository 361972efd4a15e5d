// Stand-in for the proxy types of the GeTui push web service (namespace
// XManager.WebService.GeTuiService): a push recipient (SendMobile), the message types and the app
// ends a push goes to. The pushes themselves go through XManager.SMSInterface.GeTuiControl.
namespace XManager.WebService.GeTuiService
{
    /// <summary>
    /// 推送对象：a mobile number (several may be joined by commas), the app end it is pushed to,
    /// its own text, and the employee and customer the push concerns.
    /// </summary>
    public class SendMobile
    {
        public SendMobile()
        {
        }

        public SendMobile(string mobile, enumPointType pointType, string messageContent, string employeeCode, string employeeName)
            : this(mobile, pointType, messageContent, employeeCode, employeeName, "", "")
        {
        }

        public SendMobile(string mobile, enumPointType pointType, string messageContent, string employeeCode, string employeeName, string customerCode, string customerName)
        {
            Mobile = mobile;
            PointType = pointType;
            MessageContent = messageContent;
            EmployeeCode = employeeCode;
            EmployeeName = employeeName;
            CustomerCode = customerCode;
            CustomerName = customerName;
        }

        public string Mobile { get; set; }

        public enumPointType PointType { get; set; }

        public string MessageContent { get; set; }

        public string EmployeeCode { get; set; }

        public string EmployeeName { get; set; }

        public string CustomerCode { get; set; }

        public string CustomerName { get; set; }
    }

    /// <summary>
    /// 消息类型：callers store and compare the member names.
    /// </summary>
    public enum EnuMessageType
    {
        祝福类信息,
        即时信息,
        工作分配信息,
        满意度调查信息,
        日结信息,
        优惠券凭证信息,
        Consumption,
        Alarm,
        EmployeeMessage,
        MemberCard,
        MemberStateChange,
        SupplementaryCardMessage,
        UseCouponMessage,
        WeChatMessageTemplate,
        WorkNotification,
        优惠券通知,
        会员消费信息通知,
        库存报警通知,
        手机短信信息通知,
        提醒通知,
        日报店务表提成,
        生日顾客
    }

    /// <summary>
    /// 推送终端：the app end a push goes to; callers store and compare the member names.
    /// </summary>
    public enum enumPointType
    {
        管理端,
        员工端,
        Boss,
        Employee,
        Manager,
        Member,
        Message,
        PGoldPoints,
        Work,
        employeePoint,
        memPoint,
        员工,
        员工终端,
        店长终端,
        管理终端,
        营业员终端
    }
}
