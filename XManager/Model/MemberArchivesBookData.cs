using System;

namespace XManager.Model
{
    /// <summary>
    /// 会员档案电子存档数据：one page or entry of an archive book
    /// </summary>
    public class MemberArchivesBookData : BasicInfo
    {
        public virtual string ArchivesCode { get; set; }

        public virtual string MemberCode { get; set; }

        public virtual string ShopCode { get; set; }

        public virtual string Title { get; set; }

        public virtual string Content { get; set; }

        public virtual DateTime AddDate { get; set; }
    }
}
