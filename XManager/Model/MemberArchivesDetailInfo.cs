/*
 * Holds the value of one element in an archive bill: the bill number, the element code and its
 * value.
 */
namespace XManager.Model
{
    /// <summary>
    /// 会员档案明细
    /// </summary>
    public class MemberArchivesDetailInfo : BasicInfo
    {
        public virtual string billNum { get; set; }

        public virtual string code { get; set; }

        public virtual string valueInfo { get; set; }
    }
}
