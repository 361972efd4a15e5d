using System;

namespace XManager.Model
{
    /// <summary>
    /// 传输数据：one queued package from a source shop to a target shop ('99999999' is the server).
    /// </summary>
    public class Transmit : BasicInfo
    {
        public virtual string SourceShopCode { get; set; }

        public virtual string SourceShopName { get; set; }

        public virtual string TargetShopCode { get; set; }

        public virtual string TargetShopName { get; set; }

        public virtual string TargetPackage { get; set; }

        public virtual bool IsSuccessful { get; set; }

        public virtual string Info { get; set; }

        public virtual DateTime TransferDate { get; set; }

        public virtual DateTime AddDate { get; set; }

        public virtual string MemberCode { get; set; }
    }
}
