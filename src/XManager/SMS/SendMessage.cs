/*
 * Sends SMS messages through SendMessageControl and records each attempt as a SendRecords entry.
 * SendMessage holds the content, type and target number, counts 65-character segments and reports
 * results through an optional callback or a return value. For consumption messages, callers set
 * content and type, call CanSend to load the member's mobile into _telephone, then call
 * Consumpsend, which checks the balance before sending. SendMessageManager runs alarm sends on a
 * new thread and sends to each non-blank number configured under the alarm key, one after another,
 * stopping at the first failure.
 */
using System;
using XManager.SMSInterface;
using XManager.Model;
using XManager.Logic;
using XManager.WebService.GeTuiService;
using XManager.Common;

namespace XManager.SMS
{
    /// <summary>
    /// 用于发送短信
    /// </summary>
    public class SendMessage
    {

        /// <summary>
        /// Segment count set by MakeCount from the content length; the balance check, the send call
        /// and the log record all use it.
        /// </summary>
        int _count = 0;
        /// <summary>
        /// Set by CanSend from the member's mobile or by Send from its argument; Consumpsend uses
        /// it as it stands, so it stays empty unless CanSend ran first.
        /// </summary>
        string _telephone = "";
        XManager.Model.MemberInfo _memberinfo = null;
        string _content = "";
        string _type = "";
        /// <summary>
        /// Set by CanSend from the SMS manager entry's Type.
        /// </summary>
        bool _autosend = false;
        bool _sendSuccessful = false;
        string _sendError = "";

        /// <summary>
        /// Read once per instance at construction; Value1 is passed to CheckUser,
        /// CheckUserLeftMessageCount and the consumption send.
        /// </summary>
        XManager.Model.ISystemConfig systemConfig = new SystemConfigurationReader_FromDB().SetKey("店标识").ReadConfig();

        XManager.SMSInterface.SendMessageControl sendMessageControl = new SendMessageControl();

        /// <summary>
        /// 类型
        /// </summary>
        public string Type
        {
            get { return _type; }
            set { _type = value; }
        }

        /// <summary>
        /// 会员
        /// </summary>
        public XManager.Model.MemberInfo Member
        {
            get { return _memberinfo; }
            set { _memberinfo = value; }
        }

        /// <summary>
        /// 内容
        /// </summary>
        public string Content
        {
            get { return _content; }
            set { _content = value; }
        }

        /// <summary>
        /// 发送成功
        /// </summary>
        public bool SendSuccessful
        {
            get { return _sendSuccessful; }
            set { _sendSuccessful = value; }
        }

        public string SendError
        {
            get { return _sendError; }
            set { _sendError = value; }
        }


        /// <summary>
        /// The error text is empty on success and holds a message on failure, except when Check
        /// fails on a null config, which leaves it empty.
        /// </summary>
        public delegate void OnAfterSendHandle(bool successful, string error);
        OnAfterSendHandle _onAfterSendSMSEvent;
        /// <summary>
        /// 发送之后
        /// </summary>
        public OnAfterSendHandle OnAfterSendSMSEvent
        {
            get { return _onAfterSendSMSEvent; }
            set { _onAfterSendSMSEvent = value; }
        }

        /// <summary>
        /// 设置短信内容
        /// </summary>
        /// <param name="content"></param>
        /// <returns></returns>
        public SendMessage SetContent(string content)
        {
            // Returning this lets calls chain, as SendAlertSMS does with SetContent,
            // SetTypeOrResion and Send.
            this.Content = content;
            return this;
        }

        /// <summary>
        /// 设置类型
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public SendMessage SetTypeOrResion(string type)
        {
            // The type is both the key CanSend and AutSendSMS load SMS manager settings with and
            // the reason stored in the send log.
            this._type = type;
            return this;
        }

        /// <summary>
        /// 后台消费短信发送
        /// </summary>
        /// <param name="list"></param>
        public void Consumpsend(Object list)
        {
            // The count must exist before Check, which compares it with the remaining balance.
            MakeCount();
            if (!Check(out _sendError))
            {
                if (_onAfterSendSMSEvent != null)
                {
                    _onAfterSendSMSEvent(false, _sendError);
                }
                return;
            }
            bool boolean = false;
            try
            {
                    // Consumption sends pass the config Value1 as the third argument, where Send
                    // passes the shop code.
                    boolean = sendMessageControl.SendMessage(new string[] { _telephone }, _content, systemConfig.Value1, RunTimeData.Instance.CurrentOperator.EmployeeNum, _count, EnuMessageType.Consumption);
                //记录发送日志
                SendRecordControl sendrecordlogic = new SendRecordControl();
                // The record is saved whether the send returned true or false; an exception from
                // the send skips logging and goes to the catch.
                XManager.Model.SendRecords sendrecord = new XManager.Model.SendRecords();
                sendrecord.OperatorCode = RunTimeData.Instance.CurrentOperator.EmployeeNum;
                sendrecord.OperatorName = RunTimeData.Instance.CurrentOperator.Name;
                sendrecord.SendTel = _telephone;
                sendrecord.SendContent = _content;
                sendrecord.SendCount = _count;
                // Formatting and parsing back drops the fractional seconds, so the stored time has
                // whole-second precision.
                sendrecord.SendDate = DateTime.Parse(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
                sendrecord.SendState = boolean;
                sendrecord.SendResion = _type;
                sendrecord.ShopCode = RunTimeData.Instance.LocalShop.ShopCode;
                sendrecordlogic.Save(sendrecord);
                if (!boolean)
                {
                    _sendError = "发送失败";
                    if (_onAfterSendSMSEvent != null)
                    {
                        _onAfterSendSMSEvent(false, _sendError);
                    }
                    return;
                }
                else
                {
                    _sendError = "";
                    if (_onAfterSendSMSEvent != null)
                    {
                        _onAfterSendSMSEvent(true, _sendError);
                    }
                    return;
                }
            }
            catch
            {
                // Any exception in the try block ends here, including one thrown by the success
                // callback, so the callback can then be invoked a second time with false.
                _sendError = "发送失败";
                if (_onAfterSendSMSEvent != null)
                {
                    _onAfterSendSMSEvent(false, _sendError);
                }
                return;
            }

        }


        /// <summary>
        /// 直接进行发送
        /// </summary>
        /// <param name="mobile"></param>
        /// <param name="error"></param>
        /// <returns></returns>
        public bool Send(string mobile, out string error)
        {
            // Unlike Consumpsend, this path runs no balance check and sends with the Alarm message
            // type.
            error = "";
            MakeCount();
            bool boolean = false;
            // Stored in the field so the log record below carries this number.
            _telephone = mobile;

            try
            {
                boolean = sendMessageControl.SendMessage(new string[] { _telephone }, _content, RunTimeData.Instance.LocalShop.ShopCode,
                                                    RunTimeData.Instance.CurrentOperator.EmployeeNum, _count, EnuMessageType.Alarm);

                   
                //记录发送日志
                SendRecordControl sendrecordlogic = new SendRecordControl();
                XManager.Model.SendRecords sendrecord = new XManager.Model.SendRecords();
                sendrecord.OperatorCode = RunTimeData.Instance.CurrentOperator.EmployeeNum;
                sendrecord.OperatorName = RunTimeData.Instance.CurrentOperator.Name;
                sendrecord.SendTel = _telephone;
                sendrecord.SendContent = _content;
                sendrecord.SendCount = _count;
                sendrecord.SendDate = DateTime.Parse(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
                sendrecord.SendState = boolean;
                sendrecord.SendResion = _type;
                sendrecord.ShopCode = RunTimeData.Instance.LocalShop.ShopCode;
                sendrecordlogic.Save(sendrecord);
                // The return value is the outcome of the send, as logged in SendState.
                return boolean;
            }
            catch (Exception ex)
            {
                // Only exceptions set the error text; a plain false from the send returns with
                // error still empty.
                XLog.WriteError("推送失败", ex);
                error = "发送失败";
                return false;
            }
        }

        /// <summary>
        /// 检查短信剩余量
        /// </summary>
        /// <returns></returns>
        private bool Check(out string error)
        {
            error = "";

            // A missing config fails without any error text.
            if (systemConfig == null)
            {
                return false;
            }
            int leftmessage = sendMessageControl.CheckUserLeftMessageCount( systemConfig.Value1);
            // For example, a count of 3 against a balance of 2 fails with a message quoting the
            // balance of 2.
            if (_count > leftmessage)
            {
                error = "您的短信余额为" + leftmessage + "条，不足本次发送，请及时充值！";
                return false;
            }
            return true;
        }


        private void MakeCount()
        {
            //计算短信条数
            int len = _content.Length;
            // Content of up to 65 characters, including empty content, counts as one message.
            if (len <= 65)
            {
                _count = 1;
            }
            else
                _count = Convert.ToInt32(len / 65 + 1);
        }

        /// <summary>
        /// 是否允许在后台处理中 消费时发送消费信息
        /// </summary>
        /// <returns></returns>
        public bool CanSend()
        {
            // The checks run in order: the config exists, the account has SMS enabled, an SMS
            // manager entry exists for _type, and the member has a mobile. Any failure returns
            // false before the fields below are touched.
            if (systemConfig == null)
            {
                return false;
            }
            if (!sendMessageControl.CheckUser( systemConfig.Value1))//检查是否有短信发送功能
            {
                return false;
            }

            XManager.Model.SMSManager smsmanage = new SMSManagerControl().load(_type);
            if (smsmanage == null)
            {
                return false;
            }
            if (_memberinfo == null || _memberinfo.Mobile == null || _memberinfo.Mobile == "")
            {
                return false;
            }
            // Consumpsend sends to this number.
            _telephone = _memberinfo.Mobile;

            // Type 1 leaves automatic sending off, and any other value turns it on.
            if (smsmanage.Type == 1)
            {
                _autosend = false;

            }
            else
            {
                _autosend = true;
            }
            return true;

        }

        public bool AutSendSMS
        {
            get
            {
                // Loads the setting on every read. It is true only for Type 2, so a Type other
                // than 1 or 2 makes CanSend set _autosend true while this property returns false.
                XManager.Model.SMSManager smsmanage = new SMSManagerControl().load(_type);
                return smsmanage != null && smsmanage.Type == 2;
            }
        }

    }

    public class SendMessageManager
    {

        /// <summary>
        /// Kept in a field rather than passed to the thread, so the worker uses whatever callback
        /// was last assigned on this instance.
        /// </summary>
        SendMessage.OnAfterSendHandle _onAfterSendSMSEvent;
        /// <summary>
        /// 发送警报短信
        /// </summary>
        public void SendAlertSMSAsyn(string message, SendMessage.OnAfterSendHandle onAfterSendSMSEvent)
        {
            this._onAfterSendSMSEvent = onAfterSendSMSEvent;
            // The message travels as the thread's object parameter. A new Thread is a foreground
            // thread by default, so a running send keeps the process alive.
            System.Threading.Thread thread = new System.Threading.Thread(new System.Threading.ParameterizedThreadStart(SendAlertSMS));
            thread.Start(message);

        }

        private void SendAlertSMS(object sendMessage)
        {
            try
            {
                // A null message throws here; the catch below only logs it, and the callback is
                // not invoked.
                string message = sendMessage.ToString();
                // The alarm setting must exist and be switched on; Value1 to Value5 hold up to
                // five target numbers.
                XManager.Model.ISystemConfig alertsms_config = new XManager.Logic.SystemConfigurationReader_FromDB().SetKey("短信报警").ReadConfig();
                const string resion = "短信报警";

                string error = "";
                // If the config is missing or switched off, nothing is sent and the callback is
                // not invoked.
                if (alertsms_config != null && alertsms_config.OnOff)
                {
                    // Numbers are tried in order and blank ones are skipped. If Value1 succeeds
                    // and Value2 fails, the callback gets false and Value3 to Value5 are never
                    // sent. A run where every send succeeds never invokes the callback.
                    if (alertsms_config.Value1.Trim().Length > 0)
                    {
                        // Each number gets a fresh SendMessage, so each send reads its own store
                        // config and computes its own count.
                        if (!new SendMessage().SetContent(message).SetTypeOrResion(resion).Send(alertsms_config.Value1, out error))
                        {
                            if (_onAfterSendSMSEvent != null)
                            {
                                _onAfterSendSMSEvent(false, error);
                            }
                            return;
                        }
                    }
                    if (alertsms_config.Value2.Trim().Length > 0)
                    {
                        if (!new SendMessage().SetContent(message).SetTypeOrResion(resion).Send(alertsms_config.Value2, out error))
                        {
                            if (_onAfterSendSMSEvent != null)
                            {
                                _onAfterSendSMSEvent(false, error);
                            }
                            return;
                        }
                    }
                    if (alertsms_config.Value3.Trim().Length > 0)
                    {
                        if (!new SendMessage().SetContent(message).SetTypeOrResion(resion).Send(alertsms_config.Value3, out error))
                        {
                            if (_onAfterSendSMSEvent != null)
                            {
                                _onAfterSendSMSEvent(false, error);
                            }
                            return;
                        }

                    }
                    if (alertsms_config.Value4.Trim().Length > 0)
                    {
                        if (!new SendMessage().SetContent(message).SetTypeOrResion(resion).Send(alertsms_config.Value4, out error))
                        {
                            if (_onAfterSendSMSEvent != null)
                            {
                                _onAfterSendSMSEvent(false, error);
                            }
                            return;
                        }
                    }
                    // As the last number, a failure here only reports; nothing follows to skip.
                    if (alertsms_config.Value5.Trim().Length > 0)
                    {
                        if (!new SendMessage().SetContent(message).SetTypeOrResion(resion).Send(alertsms_config.Value5, out error))
                        {
                            if (_onAfterSendSMSEvent != null)
                            {
                                _onAfterSendSMSEvent(false, error);
                            }
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                // Exceptions from the config read or the sends are only logged, and the callback
                // is not invoked.
                XLog.WriteError("短信警报发送失败。。。",ex);
            }
        }
    }
}
