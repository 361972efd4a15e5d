/*
 * A dated text record stored in tbCheckRecord, typed by Type and identified by Code, keeping its
 * operator and shop by both code and name.
 */
using System;

namespace XManager.Model
{
    /// <summary>
    /// 检查记录：a dated record of a given type.
    /// </summary>
    public class CheckRecord : BasicInfo
    {
        public virtual string Type { get; set; }

        public virtual string Code { get; set; }

        public virtual string Content { get; set; }

        public virtual string OperatorCode { get; set; }

        public virtual string OperatorName { get; set; }

        public virtual string ShopCode { get; set; }

        public virtual string ShopName { get; set; }

        public virtual DateTime AddDate { get; set; }
    }
}
