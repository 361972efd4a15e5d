namespace XManager.Model
{
    /// <summary>
    /// 连锁同步数据：the rows that travel between the shops and the server (a customer's member,
    /// data, cards, times cards and tickets). The sync pages through them by Id within one shop.
    /// </summary>
    public interface IChain
    {
        long Id { get; }

        string ShopCode { get; }
    }
}
