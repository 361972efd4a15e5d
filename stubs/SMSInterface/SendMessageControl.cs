// Stand-in for the SMS gateway client (XManager.SMSInterface.SendMessageControl), a paid service.
// Every account key starts "not enabled" with a balance of 0; only a test's own call to
// SetAccount changes that, and no start-up, setting or try calls it. A text is sent when the
// account is enabled and its balance covers count segments per number; the balance then drops
// and each text is kept in SendMessageControl.Texts, where a test or a try reads it back.
using System;
using System.Collections.Generic;
using XManager.WebService.GeTuiService;

namespace XManager.SMSInterface
{
    /// <summary>
    /// 短信网关
    /// </summary>
    public class SendMessageControl
    {
        private static readonly object _sync = new object();
        private static readonly Dictionary<string, int> _balances = new Dictionary<string, int>();
        private static readonly List<Text> _texts = new List<Text>();

        /// <summary>
        /// One text to one number.
        /// </summary>
        public class Text
        {
            public DateTime Time { get; set; }
            public string Mobile { get; set; }
            public string Content { get; set; }
            public string Key { get; set; }
            public string OperatorNum { get; set; }
            public int Count { get; set; }
            public EnuMessageType Type { get; set; }
        }

        /// <summary>
        /// The texts sent so far, oldest first.
        /// </summary>
        public static IList<Text> Texts
        {
            get { lock (_sync) { return _texts.ToArray(); } }
        }

        /// <summary>
        /// For tests only: enables (with a balance in segments) or disables an account key.
        /// </summary>
        public static void SetAccount(string key, bool enabled, int balance)
        {
            lock (_sync)
            {
                if (enabled)
                {
                    _balances[key ?? ""] = balance;
                }
                else
                {
                    _balances.Remove(key ?? "");
                }
            }
        }

        internal static void Reset()
        {
            lock (_sync)
            {
                _balances.Clear();
                _texts.Clear();
            }
        }

        /// <summary>
        /// 是否开通短信功能
        /// </summary>
        public bool CheckUser(string key)
        {
            lock (_sync)
            {
                return _balances.ContainsKey(key ?? "");
            }
        }

        /// <summary>
        /// 短信余额 (segments); 0 for an account that is not enabled.
        /// </summary>
        public int CheckUserLeftMessageCount(string key)
        {
            lock (_sync)
            {
                int balance;
                return _balances.TryGetValue(key ?? "", out balance) ? balance : 0;
            }
        }

        /// <summary>
        /// 发送短信：count segments to each number.
        /// </summary>
        public bool SendMessage(string[] mobiles, string content, string key, string operatorNum, int count, EnuMessageType type)
        {
            List<string> numbers = new List<string>();
            foreach (string mobile in mobiles ?? new string[0])
            {
                if (!string.IsNullOrWhiteSpace(mobile))
                {
                    numbers.Add(mobile.Trim());
                }
            }
            lock (_sync)
            {
                int balance;
                if (numbers.Count == 0 || string.IsNullOrEmpty(content) || !_balances.TryGetValue(key ?? "", out balance) || balance < count * numbers.Count)
                {
                    return false;
                }
                _balances[key ?? ""] = balance - count * numbers.Count;
                foreach (string mobile in numbers)
                {
                    _texts.Add(new Text { Time = DateTime.Now, Mobile = mobile, Content = content, Key = key, OperatorNum = operatorNum, Count = count, Type = type });
                }
                return true;
            }
        }
    }
}
