using System;

namespace XManager.Model
{
    /// <summary>
    /// 自动发送短信记录：one text sent on its own to a member, by setting key.
    /// </summary>
    public class AutoSendRecord : BasicInfo
    {
        public virtual string ShopCode { get; set; }

        public virtual string KeyName { get; set; }

        public virtual string MemberCode { get; set; }

        public virtual string MemberName { get; set; }

        public virtual string Tel { get; set; }

        public virtual string Content { get; set; }

        public virtual DateTime SendDate { get; set; }

        public virtual bool SendState { get; set; }
    }
}
