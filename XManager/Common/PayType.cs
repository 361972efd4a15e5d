using XManager.Model;

namespace XManager.Common
{
    /// <summary>
    /// 支付方式：the built-in pay types of a payment line (ConsumptionForPayMatter.PayTypeCode and
    /// PayTypeName). As text each is its code, so `PayType.X.ToString()` and `PayType.X.Code` agree.
    /// The codes are those src/ reads: "010" 现金 and "040" 银行卡 are money taken, "020" 会员卡
    /// is paid from the stored value of the member's card (taken off the card balance), "070" 欠款
    /// is the part left owing.
    /// </summary>
    public static class PayType
    {
        private static readonly CodeName _cash = new CodeName("020", "会员卡");
        private static readonly CodeName _subscription = new CodeName("030", "订金");
        private static readonly CodeName _largess = new CodeName("050", "赠送");
        private static readonly CodeName _arrearage = new CodeName("070", "欠款");

        /// <summary>
        /// 储值：paid from the money stored on the member's card, which lowers the card balance.
        /// </summary>
        public static CodeName Cash
        {
            get { return _cash; }
        }

        /// <summary>
        /// 订金：paid with a deposit.
        /// </summary>
        public static CodeName Subscription
        {
            get { return _subscription; }
        }

        /// <summary>
        /// 赠送：given free.
        /// </summary>
        public static CodeName Largess
        {
            get { return _largess; }
        }

        /// <summary>
        /// 欠款：left owing, which raises the member's arrears.
        /// </summary>
        public static CodeName Arrearage
        {
            get { return _arrearage; }
        }
    }
}
