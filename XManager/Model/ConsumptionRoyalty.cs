using System;

namespace XManager.Model
{
    public class ConsumptionRoyalty : BasicInfo
    {
        public virtual string ConsumptionCode { get; set; }

        public virtual string EmployeeCode { get; set; }

        public virtual decimal MoneyOfRoyalty { get; set; }

        /// <summary>消费单中的序号</summary>
        public virtual string ConsumptionOrder { get; set; }

        /// <summary>消费类型（商品、项目、办次卡、办会员卡、充值、次卡服务）</summary>
        public virtual string ConsumptionType { get; set; }

        /// <summary>商品或项目编码</summary>
        public virtual string ConsumeGoodsCode { get; set; }

        /// <summary>消费内容（补扣行以补扣类型开头，如业绩补扣）</summary>
        public virtual string ConsumptionName { get; set; }

        /// <summary>员工姓名</summary>
        public virtual string EmployeeName { get; set; }

        /// <summary>职务编码</summary>
        public virtual string JobCode { get; set; }

        /// <summary>职务名称</summary>
        public virtual string JobName { get; set; }

        /// <summary>业绩额</summary>
        public virtual decimal Price { get; set; }

        /// <summary>1 点排（指定），0 轮排</summary>
        public virtual int TurnOrAppoint { get; set; }

        /// <summary>分店编码</summary>
        public virtual string ShopCode { get; set; }

        /// <summary>录入时间</summary>
        public virtual DateTime AddDate { get; set; }
    }
}
