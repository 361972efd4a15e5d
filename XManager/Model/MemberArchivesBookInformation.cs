/*
 * Heads one member's archive book, keyed by ArchivesCode. The MemberArchivesBookData rows with the
 * same ArchivesCode hold its pages.
 */
using System;

namespace XManager.Model
{
    /// <summary>
    /// 会员档案电子存档基础信息：the head of an archive book
    /// </summary>
    public class MemberArchivesBookInformation : BasicInfo
    {
        public virtual string ArchivesCode { get; set; }

        public virtual string MemberCode { get; set; }

        public virtual string MemberName { get; set; }

        public virtual string ShopCode { get; set; }

        public virtual DateTime AddDate { get; set; }
    }
}
