using System;

namespace XManager.Model
{
    /// <summary>
    /// 实体基类：the identity key and the row's sync id, which every entity carries.
    /// </summary>
    public class BasicInfo
    {
        public BasicInfo()
        {
            SID = Guid.NewGuid();
        }

        public virtual long Id { get; set; }

        public virtual Guid SID { get; set; }
    }
}
