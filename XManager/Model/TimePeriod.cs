namespace XManager.Model
{
    /// <summary>
    /// 预约时段：one bookable slot of the day, StartTime/EndTime as "HH:mm" and TimePeriodArea as "HH:mm-HH:mm".
    /// </summary>
    public class TimePeriod : BasicInfo
    {
        public virtual string TimePeriodArea { get; set; }

        public virtual string StartTime { get; set; }

        public virtual string EndTime { get; set; }
    }
}
