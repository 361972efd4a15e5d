using System;

namespace XManager.Model
{
    public class ArrearageInfo : BasicInfo
    {
        public virtual DateTime AddDate { get; set; }

        public virtual string Kind { get; set; }

        public virtual string MemberCode { get; set; }

        public virtual string MemberName { get; set; }

        public virtual string Memo { get; set; }

        public virtual string ShopCode { get; set; }

        public virtual decimal TheMoney { get; set; }

        public virtual string Ticket { get; set; }
    }
}
