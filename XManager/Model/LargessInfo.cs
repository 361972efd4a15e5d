namespace XManager.Model
{
    public class LargessInfo : BasicInfo
    {
        public virtual string GoodsName { get; set; }

        public virtual string LargessNum { get; set; }

        public virtual string LargessType { get; set; }

        public virtual string LinkTicket { get; set; }

        public virtual string MemberCode { get; set; }

        public virtual string MemberName { get; set; }

        public virtual string Reason { get; set; }

        public virtual string SpecialPescription { get; set; }

        public virtual string Ticket { get; set; }
    }
}
