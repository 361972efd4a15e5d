using System;

namespace XManager.Model
{
    /// <summary>
    /// 联盟店传输记录：one record sent to the league-shop system, kept like TransferInfo.
    /// </summary>
    public class TransferInfo_LeagueShop : BasicInfo
    {
        public virtual long CommitId { get; set; }

        public virtual string CheckCode { get; set; }

        public virtual string CheckCode1 { get; set; }

        public virtual DateTime TransferDate { get; set; }

        public virtual bool IsSuccessful { get; set; }

        public virtual bool IsTransfer { get; set; }
    }
}
