/*
 * Logs one text-message send for a shop: the operator, the content, the count sent, when, the
 * target numbers, the reason and a bool result.
 */
using System;

namespace XManager.Model
{
    /// <summary>
    /// 短信发送记录
    /// </summary>
    public class SendRecords : BasicInfo
    {
        public virtual string OperatorCode { get; set; }

        public virtual string OperatorName { get; set; }

        public virtual string SendContent { get; set; }

        /// <summary>
        /// SendCount is an int and SendState a bool, so a new object starts at 0 and false.
        /// </summary>
        public virtual int SendCount { get; set; }

        public virtual DateTime SendDate { get; set; }

        public virtual string SendResion { get; set; }

        public virtual bool SendState { get; set; }

        public virtual string SendTel { get; set; }

        public virtual string ShopCode { get; set; }
    }
}
