/*
 * Stored by the mapping convention in table tbBank, keyed by Id.
 */
namespace XManager.Model
{
    /// <summary>
    /// 银行
    /// </summary>
    public class Bank : BasicInfo
    {
        public virtual string Code { get; set; }
    }
}
