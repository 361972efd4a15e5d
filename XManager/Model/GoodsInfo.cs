namespace XManager.Model
{
    public class GoodsInfo : BasicInfo
    {
        public virtual string BoxServiceAchievementType { get; set; }

        public virtual int BoxValidTimes { get; set; }

        public virtual string Code { get; set; }

        public virtual bool IsBox { get; set; }

        public virtual string MinStock { get; set; }

        public virtual string Name { get; set; }

        public virtual decimal OneTimesCost { get; set; }

        public virtual int Price { get; set; }

        public virtual decimal PurchasePrice { get; set; }

        public virtual decimal Results { get; set; }

        public virtual string ShopCode { get; set; }

        public virtual string TypeCode { get; set; }
    }
}
