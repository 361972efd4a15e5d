using System;
using XManager.DAL;

namespace XManager.Common
{
    /// <summary>
    /// 持久化：what callers read from the persistence mapping.
    /// </summary>
    public static class Persistence
    {
        /// <summary>
        /// The table an entity is mapped to; a type that is not mapped throws.
        /// </summary>
        public static string GetTableNameFormEntity(Type type)
        {
            if (!XManagerMapping.IsEntity(type))
            {
                throw new ArgumentException("未映射的实体：" + type, "type");
            }
            return XManagerMapping.TableName(type);
        }
    }
}
