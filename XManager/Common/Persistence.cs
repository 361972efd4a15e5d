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
    /// 持久化：the persistence entry points callers reach as Persistence.Factory.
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
    }
}
