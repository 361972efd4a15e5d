using System;

namespace XManager.Model
{
    /// <summary>
    /// 定制次卡调整历史：a card type as it was at one change (Nid, the change's time stamp).
    /// </summary>
    public class CustomizationTimesCardInfoHistory : BasicInfo
    {
        public virtual string Code { get; set; }

        public virtual string Nid { get; set; }

        /// <summary>
        /// be（基础版）或 bt（高级版）
        /// </summary>
        public virtual string CardType { get; set; }

        public virtual string ShopCode { get; set; }

        public virtual decimal Price { get; set; }

        public virtual DateTime AddDate { get; set; }
    }
}
