namespace XManager.Model
{
    /// <summary>
    /// 欠款期限：arrears up to Price are due within Days days.
    /// </summary>
    public class ArrearagePrice : BasicInfo
    {
        public virtual string ShopCode { get; set; }

        public virtual decimal Price { get; set; }

        public virtual int Days { get; set; }
    }
}
