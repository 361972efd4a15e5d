namespace XManager.Model
{
    /// <summary>
    /// 营业统计报表：the entity of the business report control (its totals are read, not stored).
    /// </summary>
    public class YearMonthAndDayReport : BasicInfo
    {
    }
}
