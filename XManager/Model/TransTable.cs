namespace XManager.Model
{
    /// <summary>
    /// 传输标记：per table, the highest Id to transfer (MaxId) and the Id transferred so far
    /// (TransId). The row has no SID column.
    /// </summary>
    public class TransTable : BasicInfo
    {
        public virtual string TableName { get; set; }

        public virtual long MaxId { get; set; }

        public virtual long TransId { get; set; }
    }
}
