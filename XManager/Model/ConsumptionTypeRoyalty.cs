/*
 * Sets a commission rule for one goods, project or card type, keyed by shop, consumption type,
 * item code and job, with RoyaltyType and RoyaltyVale.
 */
namespace XManager.Model
{
    public class ConsumptionTypeRoyalty : BasicInfo
    {
        /// <summary>
        /// RoyaltyAppoint and RoyaltyTurn are separate decimals, matching the appoint/turn split
        /// that TurnOrAppoint records on ConsumptionRoyalty.
        /// </summary>
        public virtual decimal RoyaltyAppoint { get; set; }

        public virtual decimal RoyaltyTurn { get; set; }

        public virtual string RoyaltyType { get; set; }

        public virtual decimal RoyaltyVale { get; set; }

        /// <summary>分店编码</summary>
        public virtual string ShopCode { get; set; }

        /// <summary>消费类型（商品、项目、会员卡、次卡）</summary>
        public virtual string ConsumptionType { get; set; }

        /// <summary>商品、项目或卡类编码</summary>
        public virtual string Code { get; set; }

        /// <summary>商品、项目或卡类名称</summary>
        public virtual string Name { get; set; }

        /// <summary>职务编码</summary>
        public virtual string JobCode { get; set; }

        /// <summary>职务名称</summary>
        public virtual string JobName { get; set; }

        /// <summary>提成类别（销售、服务）</summary>
        public virtual string Type { get; set; }

        /// <summary>商品或项目的类别编码</summary>
        public virtual string TypeCode { get; set; }
    }
}
