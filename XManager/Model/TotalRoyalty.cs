/*
 * One employee's commission totals for a month, given as TheYear and TheMonth text and split by
 * source: savings, goods sold, times cards sold and items. Each source has a sales total, a
 * commission amount, and a code and name stored beside them. MultiRoaylty stands alongside these
 * groups, and ShopCode ties the row to a branch.
 */
namespace XManager.Model
{
    public class TotalRoyalty : BasicInfo
    {
        public virtual string EmployeeCode { get; set; }

        public virtual string EmployeeName { get; set; }

        public virtual decimal MultiRoaylty { get; set; }

        public virtual decimal SavingRoyalty { get; set; }

        public virtual string SavingRoyaltyCode { get; set; }

        public virtual string SavingRoyaltyName { get; set; }

        public virtual decimal SavingTotal { get; set; }

        public virtual decimal SellGoodsRoyalty { get; set; }

        public virtual string SellGoodsRoyaltyCode { get; set; }

        public virtual string SellGoodsRoyaltyName { get; set; }

        public virtual decimal SellGoodsTotal { get; set; }

        public virtual decimal SellTimesCardRoyalty { get; set; }

        public virtual decimal SellTimesCardTotal { get; set; }

        public virtual string SellTimesRoyaltyCode { get; set; }

        public virtual string SellTimesRoyaltyName { get; set; }

        /// <summary>
        /// Year and month are strings, so comparing or sorting them is textual: "10" sorts before
        /// "9" unless the month is zero-padded.
        /// </summary>
        public virtual string TheMonth { get; set; }

        public virtual string TheYear { get; set; }

        public virtual decimal UnitRoyalty { get; set; }

        public virtual string UnitRoyaltyCode { get; set; }

        public virtual string UnitRoyaltyName { get; set; }

        public virtual decimal UnitTotal { get; set; }

        /// <summary>分店编码</summary>
        public virtual string ShopCode { get; set; }
    }
}
