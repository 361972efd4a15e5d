/*
 * Records one change to a member's points, tied to the consumption ticket and to the card or goods
 * code that caused it. Integral is signed, so summing a member's rows gives the net points: for
 * example, +50 and then -20 nets 30.
 */
using System;

namespace XManager.Model
{
    public class MemberIntegralDetailInfo : BasicInfo
    {
        /// <summary>消费单号</summary>
        public virtual string Ticket { get; set; }

        /// <summary>所购卡或商品的编码</summary>
        public virtual string ConsumeCode { get; set; }

        /// <summary>会员编码</summary>
        public virtual string MemberCode { get; set; }

        /// <summary>会员姓名</summary>
        public virtual string MemberName { get; set; }

        /// <summary>积分（扣减为负）</summary>
        public virtual int Integral { get; set; }

        /// <summary>备注</summary>
        public virtual string Memo { get; set; }

        /// <summary>分店编码</summary>
        public virtual string ShopCode { get; set; }

        /// <summary>录入时间</summary>
        public virtual DateTime AddDate { get; set; }
    }
}
