/*
 * Card log row stored in tbCardModifiedLog: the member, the operation (its column also spelled
 * Opertaion) and its result, dated by AddDate.
 */
using System;

namespace XManager.Model
{
    public class CardModifiedLog : BasicInfo
    {
        public virtual string MemberName { get; set; }

        public virtual string Result { get; set; }

        public virtual string MemberCode { get; set; }

        /// <summary>
        /// 操作
        /// </summary>
        public virtual string Opertaion { get; set; }

        public virtual string ShopCode { get; set; }

        public virtual DateTime AddDate { get; set; }
    }
}
