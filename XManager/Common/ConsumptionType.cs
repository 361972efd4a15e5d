namespace XManager.Common
{
    /// <summary>
    /// 业绩的消费类型：which part of a ticket a performance figure is asked for. The default
    /// value (0) names no type, so a performance manager counts the whole ticket for it.
    /// </summary>
    public enum ConsumptionType
    {
        商品 = 1,
        套盒,
        服务,
        添加会员卡,
        计次卡,
        贵宾卡
    }
}
