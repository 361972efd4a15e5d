using System;

namespace XManager.Model
{
    /// <summary>
    /// 手牌点单：goods ordered on a hand board (手牌) before the ticket is settled.
    /// </summary>
    public class OrderInfo : BasicInfo
    {
        public virtual string HandBoardCode { get; set; }

        public virtual string GoodsCode { get; set; }

        public virtual string GoodsName { get; set; }

        public virtual int Num { get; set; }

        public virtual decimal Price { get; set; }

        public virtual string OperatorCode { get; set; }

        public virtual string OperatorName { get; set; }

        public virtual string ShopCode { get; set; }

        public virtual DateTime AddDate { get; set; }
    }
}
