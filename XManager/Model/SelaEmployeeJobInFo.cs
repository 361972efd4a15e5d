using System;

namespace XManager.Model
{
    /// <summary>
    /// 工作分配：puts a job (SmallJobCode) into a post (JobCode 001/002/003) for a type
    /// (销售/服务/实操/收银) and its performance code (TypeCode).
    /// </summary>
    public class SelaEmployeeJobInFo : BasicInfo
    {
        public virtual string Type { get; set; }

        public virtual string TypeCode { get; set; }

        public virtual string JobCode { get; set; }

        public virtual string JobName { get; set; }

        public virtual string SmallJobCode { get; set; }

        public virtual string SmallJobName { get; set; }

        public virtual bool Enabled { get; set; }

        public virtual DateTime AddDate { get; set; }

        public virtual string ShopCode { get; set; }

        public virtual string ShopName { get; set; }
    }
}
