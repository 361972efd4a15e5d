using System;

namespace XManager.Model
{
    /// <summary>
    /// 作废失败数据：a bill cancellation still to be delivered to the target shop.
    /// </summary>
    public class BillCancelFail : BasicInfo
    {
        public virtual string TargetShopCode { get; set; }

        public virtual bool IsSuccessful { get; set; }

        public virtual DateTime AddDate { get; set; }
    }
}
