/*
 * A times card record holding its own Nid, a MemberTimesCardNid, and the card's code, card type
 * and shop.
 */
namespace XManager.Model
{
    /// <summary>
    /// 次卡记录
    /// </summary>
    public class r_MemberTimesCard : BasicInfo
    {
        public virtual string Nid { get; set; }

        public virtual string MemberTimesCardNid { get; set; }

        public virtual string TimesCardCode { get; set; }

        public virtual string CardTypeCode { get; set; }

        public virtual string ShopCode { get; set; }
    }
}
