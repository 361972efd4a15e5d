using System;
using System.Collections;
using System.Collections.Generic;
using NHibernate;
using XManager.Common;
using XManager.DAL;

namespace XManager.Logic
{
    /// <summary>
    /// 业务逻辑基类：each control reads and writes its connection target through these members;
    /// the no-argument form uses DALBase.LocalConnectionTarget.
    /// </summary>
    public abstract class LogicBase
    {
        private readonly ConnectionTargetType _connectionTarget;

        protected LogicBase()
            : this(DALBase.LocalConnectionTarget)
        {
        }

        protected LogicBase(ConnectionTargetType connectionTarget)
        {
            _connectionTarget = connectionTarget;
        }

        /// <summary>
        /// 本控制类的实体类型：LoadAll and LoadById read this type.
        /// </summary>
        protected abstract Type TargetType { get; }

        public ISession OpenSession()
        {
            return DALBase.OpenSession(_connectionTarget);
        }

        #region 查询

        /// <summary>
        /// 执行SQL：each row is an object[] (a single column gives its values).
        /// </summary>
        public IList LoadListFroSQL(string sql)
        {
            using (ISession session = OpenSession())
            {
                return session.CreateSQLQuery(sql).List();
            }
        }

        /// <summary>
        /// 执行带参数的SQL：each value binds to the :name of its key in the SQL.
        /// </summary>
        public IList LoadListFroSQL(string sql, IDictionary<string, object> parameters)
        {
            using (ISession session = OpenSession())
            {
                IQuery query = session.CreateSQLQuery(sql);
                foreach (KeyValuePair<string, object> parameter in parameters)
                {
                    query.SetParameter(parameter.Key, parameter.Value);
                }
                return query.List();
            }
        }

        /// <summary>
        /// 执行SQL，返回单列的值
        /// </summary>
        public IList<T> LoadListFroSQL<T>(string sql)
        {
            using (ISession session = OpenSession())
            {
                return session.CreateSQLQuery(sql).List<T>();
            }
        }

        /// <summary>
        /// 执行SQL，行映射为实体：the SQL returns the entity's columns under the alias.
        /// </summary>
        public IList<T> LoadListFroSQL<T>(string sql, string returnAlias)
        {
            using (ISession session = OpenSession())
            {
                return session.CreateSQLQuery(sql).AddEntity(returnAlias, typeof(T)).List<T>();
            }
        }

        public IList LoadListFroSQL(string sql, string returnAlias, Type type)
        {
            using (ISession session = OpenSession())
            {
                return session.CreateSQLQuery(sql).AddEntity(returnAlias, type).List();
            }
        }

        public T LoadObjectFromSQL<T>(string sql, string returnAlias)
        {
            IList<T> list = LoadListFroSQL<T>(sql, returnAlias);
            return list.Count > 0 ? list[0] : default(T);
        }

        public IList LoadListFromHQL(string hql)
        {
            using (ISession session = OpenSession())
            {
                return session.CreateQuery(hql).List();
            }
        }

        public IList<T> LoadListFromHQL<T>(string hql)
        {
            using (ISession session = OpenSession())
            {
                return session.CreateQuery(hql).List<T>();
            }
        }

        /// <summary>
        /// The first object the HQL returns, or null.
        /// </summary>
        public object LoadObjectFromHQL(string hql)
        {
            IList list = LoadListFromHQL(hql);
            return list.Count > 0 ? list[0] : null;
        }

        /// <summary>
        /// 执行SQL，返回第一行第一列：null when there is none; a number comes back as decimal, which
        /// callers cast or convert to the type they need. Statements that return no rows
        /// (delete, update) just run.
        /// </summary>
        public object ExecuteSQLForSingle(string sql)
        {
            using (ISession session = OpenSession())
            using (System.Data.Common.DbCommand command = session.Connection.CreateCommand())
            {
                command.CommandText = sql;
                object value = command.ExecuteScalar();
                if (value == null || value is DBNull)
                {
                    return null;
                }
                if (value is long || value is int || value is double)
                {
                    return Convert.ToDecimal(value);
                }
                return value;
            }
        }

        public IList LoadAll()
        {
            using (ISession session = OpenSession())
            {
                return session.CreateCriteria(TargetType).List();
            }
        }

        public object LoadById(long id)
        {
            using (ISession session = OpenSession())
            {
                return session.Get(TargetType, id);
            }
        }

        #endregion

        #region 保存

        public void Save(object target)
        {
            Write(session => session.Save(target));
        }

        public void Update(object target)
        {
            Write(session => session.Update(target));
        }

        private void Write(Action<ISession> action)
        {
            using (ISession session = OpenSession())
            using (ITransaction transaction = session.BeginTransaction())
            {
                action(session);
                transaction.Commit();
            }
        }

        #endregion
    }
}
