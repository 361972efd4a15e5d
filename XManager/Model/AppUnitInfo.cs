namespace XManager.Model
{
    /// <summary>
    /// 扫码关注送优惠券：one grant per member card (Code).
    /// </summary>
    public class AppUnitInfo : BasicInfo
    {
        public virtual string Code { get; set; }

        public virtual string CouponCode { get; set; }

        public virtual string ShopCode { get; set; }

        public virtual bool DeleteState { get; set; }
    }
}
