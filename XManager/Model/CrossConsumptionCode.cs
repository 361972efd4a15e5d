/*
 * Maps a consumption number taken from another shop, held in ConsumptionCode and ShopCode, to this
 * shop's own number.
 */
namespace XManager.Model
{
    public class CrossConsumptionCode : BasicInfo
    {
        public virtual string LocalConsumptionCode { get; set; }

        /// <summary>外店的消费单号</summary>
        public virtual string ConsumptionCode { get; set; }

        /// <summary>外店编码</summary>
        public virtual string ShopCode { get; set; }
    }
}
