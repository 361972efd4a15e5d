/*
 * Holds one member's running account. It has the arrearage, subscription, largess and consumption
 * sums, the points, the visit count and date, and the archive book link. It implements IChain for
 * sync paging by Id within its shop.
 */
using System;

namespace XManager.Model
{
    public class MemberData : BasicInfo, IChain
    {
        public virtual DateTime AddDate { get; set; }

        public virtual decimal Arrearage { get; set; }

        public virtual DateTime ArrearageTime { get; set; }

        public virtual DateTime ComeOnDate { get; set; }

        public virtual int ComeOnNum { get; set; }

        public virtual decimal ConsumptionSum { get; set; }

        public virtual string EntityCardCode { get; set; }

        /// <summary>
        /// Integal and IntegalSum are both whole numbers of points.
        /// </summary>
        public virtual int Integal { get; set; }

        public virtual int IntegalSum { get; set; }

        /// <summary>
        /// Holds decimal amounts. LargessInfo.Money is summed into this field.
        /// </summary>
        public virtual decimal LargessSum { get; set; }

        public virtual string MemberCode { get; set; }

        public virtual string Name { get; set; }

        public virtual string Password { get; set; }

        public virtual string ShopCode { get; set; }

        public virtual string ShopName { get; set; }

        public virtual decimal Subscription { get; set; }

        /// <summary>
        /// 会员档案编号（空或"0"为没有档案）
        /// </summary>
        public virtual string ArchivesBookCode { get; set; }

        /// <summary>
        /// The time of the last change, held as a tick count.
        /// </summary>
        public virtual long LastModifiedTicks { get; set; }
    }
}
