using System;
using NHibernate;
using XManager.DAL;

namespace XManager.Common
{
    /// <summary>
    /// 会话工厂：sessions on the local connection target (DALBase.LocalConnectionTarget).
    /// </summary>
    public static class Factory
    {
        public static ISession OpenSession()
        {
            return DALBase.OpenSession(DALBase.LocalConnectionTarget);
        }
    }

    /// <summary>
    /// 持久化：the persistence entry points callers reach as Persistence.Factory, and what they
    /// read from the mapping.
    /// </summary>
    public static class Persistence
    {
        public static class Factory
        {
            public static ISession OpenSession()
            {
                return Common.Factory.OpenSession();
            }
        }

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
