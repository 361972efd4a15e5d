/*
 * Holds a flat copy of one member's profile plus the entity card number taken from the member
 * data. Unlike the entity classes here, it does not derive from BasicInfo and its properties are
 * not virtual. Clone gives out a separate copy of a row.
 */
using System;

namespace XManager.Model
{
    /// <summary>
    /// 会员缓存行：会员资料加上会员数据的实体卡号（不是表）
    /// </summary>
    public class ExtentMember
    {
        public DateTime AddDate { get; set; }

        public string Address { get; set; }

        public DateTime Birthday { get; set; }

        public string CheckCode { get; set; }

        public bool DeleteState { get; set; }

        public string EntityCardCode { get; set; }

        public long Id { get; set; }

        public string LastModifiedShopCode { get; set; }

        public string LastModifiedShopName { get; set; }

        /// <summary>
        /// The time of the last change, held as a tick count (long) rather than as a DateTime.
        /// </summary>
        public long LastModifiedTicks { get; set; }

        /// <summary>
        /// Both LastServerEmployeeName and LastServiceEmployeeName are kept, the same pair that
        /// MemberInfo has.
        /// </summary>
        public string LastServerEmployeeName { get; set; }

        public string LastServiceEmployeeCode { get; set; }

        public string LastServiceEmployeeName { get; set; }

        public bool Lunar { get; set; }

        public string MemberNum { get; set; }

        public string Memo { get; set; }

        public string Mobile { get; set; }

        public string Name { get; set; }

        public string Nickname { get; set; }

        public string Phone { get; set; }

        public string Photo { get; set; }

        public string PhotoPath { get; set; }

        public Guid SID { get; set; }

        public string ServiceEmployeeCode { get; set; }

        public string ServiceEmployeeName { get; set; }

        public string Sex { get; set; }

        public string ShopCode { get; set; }

        public string ShopName { get; set; }

        public bool Solar { get; set; }

        /// <summary>
        /// Unit1 through Unit10 match the ten Unit fields of MemberInfo, which has the same names.
        /// </summary>
        public string Unit1 { get; set; }

        public string Unit2 { get; set; }

        public string Unit3 { get; set; }

        public string Unit4 { get; set; }

        public string Unit5 { get; set; }

        public string Unit6 { get; set; }

        public string Unit7 { get; set; }

        public string Unit8 { get; set; }

        public string Unit9 { get; set; }

        public string Unit10 { get; set; }

        public string Zjm { get; set; }

        /// <summary>
        /// MemberwiseClone copies every field. Each field is a string or a value type (DateTime,
        /// Guid, long or bool), so setting a property on the copy never changes the original.
        /// </summary>
        public ExtentMember Clone()
        {
            return (ExtentMember)MemberwiseClone();
        }
    }
}
