using System;

namespace XManager.Model
{
    /// <summary>
    /// 会员档案：the value of one element (code) in an archive bill of a member
    /// </summary>
    public class MemberArchivesInfo : BasicInfo
    {
        public virtual string billNum { get; set; }

        public virtual string memberNum { get; set; }

        public virtual string templateCode { get; set; }

        public virtual string code { get; set; }

        public virtual string valueInfo { get; set; }

        public virtual string result { get; set; }

        public virtual string shopCode { get; set; }

        public virtual DateTime addDate { get; set; }
    }
}
