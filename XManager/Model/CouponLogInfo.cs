using System;

namespace XManager.Model
{
    public class CouponLogInfo : BasicInfo
    {
        public virtual DateTime AddDate { get; set; }

        public virtual bool DeleteState { get; set; }

        public virtual string OperatorCode { get; set; }

        public virtual string OperatorContent { get; set; }

        public virtual string OperatorName { get; set; }
    }
}
