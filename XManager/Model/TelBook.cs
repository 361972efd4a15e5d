/*
 * A contact in a member's phone book, with the contact's name and number, stored under both the
 * member's numeric Id and the member code.
 */
namespace XManager.Model
{
    /// <summary>
    /// 会员联系人电话簿
    /// </summary>
    public class TelBook : BasicInfo
    {
        public virtual long MemberId { get; set; }

        public virtual string MemberCode { get; set; }

        public virtual string MemberName { get; set; }

        /// <summary>
        /// 联系人
        /// </summary>
        public virtual string Name { get; set; }

        /// <summary>
        /// Free text; this class enforces no number format.
        /// </summary>
        public virtual string TelNumber { get; set; }

        public virtual string ShopCode { get; set; }
    }
}
