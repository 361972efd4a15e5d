/*
 * A program version number stored as text, with the time it was added.
 */
using System;

namespace XManager.Model
{
    /// <summary>
    /// 版本
    /// </summary>
    public class Version : BasicInfo
    {
        public virtual string VersionNum { get; set; }

        public virtual DateTime AddDate { get; set; }
    }
}
