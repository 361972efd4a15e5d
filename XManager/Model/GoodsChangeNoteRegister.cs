using System;

namespace XManager.Model
{
    public class GoodsChangeNoteRegister : BasicInfo
    {
        public virtual DateTime AddDate { get; set; }

        public virtual string ConsumptionCode { get; set; }

        public virtual string GoodsCode { get; set; }

        public virtual string OperateType { get; set; }

        public virtual string ShopCode { get; set; }

        public virtual string Ticket { get; set; }

        public virtual decimal Total { get; set; }
    }
}
