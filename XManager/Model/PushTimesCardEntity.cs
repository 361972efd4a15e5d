namespace XManager.Model
{
    /// <summary>
    /// 次卡剩余推送：one member's low times cards gathered into one alert (not a table).
    /// </summary>
    public class PushTimesCardEntity
    {
        public string MemberCode { get; set; }

        public string MemberName { get; set; }

        public string MemberState { get; set; }

        /// <summary>会员卡是否需要跟踪</summary>
        public bool CardFollowState { get; set; }

        /// <summary>次卡是否需要跟进</summary>
        public bool CardState { get; set; }

        public string EmployeeCode { get; set; }

        public string EmployeeName { get; set; }

        /// <summary>The alert text.</summary>
        public string Text { get; set; }
    }
}
