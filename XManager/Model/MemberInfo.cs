/*
 * Holds one member's profile. It covers identity and contact details, the birthday with lunar and
 * solar flags, the assigned and the last service employee, the source and type, ten free Unit
 * fields, a referrer, and a lock that marks the member as away at another shop. It implements
 * IChain, so the sync pages profiles by Id within ShopCode, and it also holds the tick count,
 * check code and shop of the last change.
 */
using System;

namespace XManager.Model
{
    public class MemberInfo : BasicInfo, IChain
    {
        public virtual DateTime AddDate { get; set; }

        public virtual string Address { get; set; }

        public virtual DateTime Birthday { get; set; }

        public virtual string CheckCode { get; set; }

        public virtual bool DeleteState { get; set; }

        public virtual string LastModifiedShopCode { get; set; }

        public virtual string LastModifiedShopName { get; set; }

        public virtual long LastModifiedTicks { get; set; }

        /// <summary>
        /// ExtentMember has the same pair, LastServerEmployeeName and LastServiceEmployeeName.
        /// </summary>
        public virtual string LastServerEmployeeName { get; set; }

        public virtual string LastServiceEmployeeCode { get; set; }

        public virtual string LastServiceEmployeeName { get; set; }

        /// <summary>
        /// Lunar and Solar are two separate flags, so both, one or neither can be set. Nothing here
        /// keeps them exclusive.
        /// </summary>
        public virtual bool Lunar { get; set; }

        public virtual string MemberNum { get; set; }

        public virtual string MemberState { get; set; }

        public virtual string MemberSourceCode { get; set; }

        public virtual string MemberType { get; set; }

        public virtual string Memo { get; set; }

        public virtual string Mobile { get; set; }

        public virtual string Name { get; set; }

        public virtual string Nickname { get; set; }

        public virtual string Phone { get; set; }

        public virtual string Photo { get; set; }

        public virtual string PhotoPath { get; set; }

        public virtual string ServiceEmployeeCode { get; set; }

        public virtual string ServiceEmployeeName { get; set; }

        public virtual string Sex { get; set; }

        public virtual string ShopCode { get; set; }

        public virtual string ShopName { get; set; }

        public virtual bool Solar { get; set; }

        /// <summary>
        /// Unit10 is declared between Unit1 and Unit2. This order has no effect on these
        /// properties, and ExtentMember has the same ten fields.
        /// </summary>
        public virtual string Unit1 { get; set; }

        public virtual string Unit10 { get; set; }

        public virtual string Unit2 { get; set; }

        public virtual string Unit3 { get; set; }

        public virtual string Unit4 { get; set; }

        public virtual string Unit5 { get; set; }

        public virtual string Unit6 { get; set; }

        public virtual string Unit7 { get; set; }

        public virtual string Unit8 { get; set; }

        public virtual string Unit9 { get; set; }

        public virtual string Zjm { get; set; }

        /// <summary>
        /// 介绍人（会员编号）
        /// </summary>
        public virtual string ParentMemberCode { get; set; }

        /// <summary>
        /// A copy of the referrer's name kept beside ParentMemberCode. It is not derived from the
        /// code here.
        /// </summary>
        public virtual string ParentMemberName { get; set; }
        /// <summary>
        /// 锁定（会员正在外店，等待网络重新抓取）
        /// </summary>
        public virtual bool IsLocked { get; set; }

        /// <summary>
        /// 锁定门店编码
        /// </summary>
        public virtual string LockedShopCode { get; set; }

        /// <summary>
        /// 锁定门店名称
        /// </summary>
        public virtual string LockedShopName { get; set; }

        /// <summary>
        /// 身份证号
        /// </summary>
        public virtual string MemberIDCard { get; set; }

        /// <summary>
        /// 相关信息
        /// </summary>
        public virtual string RelevantInfo { get; set; }
    }
}
