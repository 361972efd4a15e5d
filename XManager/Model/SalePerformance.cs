namespace XManager.Model
{
    /// <summary>
    /// 销售业绩：the entity SalePerformanceControl's generic LogicBase members work on.
    /// </summary>
    public class SalePerformance : BasicInfo
    {
    }
}
