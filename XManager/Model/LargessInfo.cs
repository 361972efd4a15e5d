using System;

namespace XManager.Model
{
    /// <summary>
    /// 赠送记录：LargessType 次卡, 商品, 项目, 金额 or 代金券; LinkTicket the times card or ticket
    /// the gift went with.
    /// </summary>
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

        public virtual string GoodsCode { get; set; }

        /// <summary>the card the gift went onto</summary>
        public virtual string MemberCardCode { get; set; }

        /// <summary>the gift's value, added to the member's LargessSum</summary>
        public virtual decimal Money { get; set; }

        public virtual string EmployeeCode { get; set; }

        public virtual string EmployeeName { get; set; }

        public virtual string ShopCode { get; set; }

        public virtual DateTime AddDate { get; set; }
    }
}
