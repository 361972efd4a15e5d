using System;

namespace XManager.Model
{
    /// <summary>
    /// 传输记录：one record sent to the ELROLIN system; CheckCode1 is the local ticket number and
    /// CheckCode the number it was given there.
    /// </summary>
    public class TransferInfo : BasicInfo
    {
        public virtual long CommitId { get; set; }

        public virtual string CheckCode { get; set; }

        public virtual string CheckCode1 { get; set; }

        public virtual DateTime TransferDate { get; set; }

        public virtual bool IsSuccessful { get; set; }

        public virtual bool IsTransfer { get; set; }
    }
}
