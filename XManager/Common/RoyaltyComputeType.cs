using XManager.Model;

namespace XManager.Common
{
    /// <summary>
    /// 提成计算方式：by percent of the amount, or a fixed amount.
    /// </summary>
    public static class RoyaltyComputeType
    {
        private static readonly CodeName _percent = new CodeName("01", "比例");
        private static readonly CodeName _changeless = new CodeName("02", "固定");

        public static CodeName Percent
        {
            get { return _percent; }
        }

        public static CodeName Changeless
        {
            get { return _changeless; }
        }
    }
}
