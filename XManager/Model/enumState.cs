namespace XManager.Model
{
    /// <summary>
    /// 优惠券状态 (CouponInfo.State holds the name)
    /// </summary>
    public enum enumState
    {
        未使用,
        已使用,
        撤销
    }
}
