using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.Common;
using System.IO;
using NHibernate;
using NHibernate.Cfg;
using NHibernate.Connection;
using NHibernate.Tool.hbm2ddl;
using XManager.Common;
using XManager.Stubs.SqlServer;

namespace XManager.DAL
{
    /// <summary>
    /// 数据访问基类：one session factory per connection target, sessions, and the generic writes
    /// every DAL offers. A database file that does not exist yet gets the schema when first opened.
    /// </summary>
    public class DALBase
    {
        private static readonly object _sync = new object();
        private static readonly Dictionary<ConnectionTargetType, ISessionFactory> _factories = new Dictionary<ConnectionTargetType, ISessionFactory>();
        private static Configuration _configuration;
        private static string _emptyDatabase;

        [ThreadStatic]
        private static Dictionary<ConnectionTargetType, ISession> _openWriters;

        private readonly ConnectionTargetType _connectionTarget;

        public DALBase()
            : this(LocalConnectionTarget)
        {
        }

        public DALBase(ConnectionTargetType connectionTarget)
        {
            _connectionTarget = connectionTarget;
        }

        /// <summary>
        /// 本地连接目标：the target of every DAL and control built without one.
        /// </summary>
        public static ConnectionTargetType LocalConnectionTarget { get; set; } = ConnectionTargetType.Intranet;

        #region 会话

        /// <summary>
        /// Opens a session on the target. While an XControl_Writer of this thread holds a
        /// transaction on the target, the session shares its connection, so it reads what the
        /// writer has written and its writes join the writer's transaction.
        /// </summary>
        public static ISession OpenSession(ConnectionTargetType connectionTarget)
        {
            ISession writer = OpenWriter(connectionTarget);
            if (writer != null)
            {
                return writer.SessionWithOptions().Connection().OpenSession();
            }
            return GetSessionFactory(connectionTarget).OpenSession();
        }

        public ISession OpenSession()
        {
            return OpenSession(_connectionTarget);
        }

        internal static void EnterWriter(ConnectionTargetType connectionTarget, ISession session)
        {
            if (_openWriters == null)
            {
                _openWriters = new Dictionary<ConnectionTargetType, ISession>();
            }
            if (OpenWriter(connectionTarget) == null)
            {
                _openWriters[connectionTarget] = session;
            }
        }

        private static bool JoinsWriter(ConnectionTargetType connectionTarget)
        {
            return OpenWriter(connectionTarget) != null;
        }

        /// <summary>
        /// The session of this thread's writer on the target, if it is still open on the target's
        /// database file; a writer left behind open on another file is forgotten.
        /// </summary>
        private static ISession OpenWriter(ConnectionTargetType connectionTarget)
        {
            ISession writer;
            if (_openWriters == null || !_openWriters.TryGetValue(connectionTarget, out writer))
            {
                return null;
            }
            if (writer.IsOpen && writer.Connection.DataSource == UserConfig.GetDatabaseFile(connectionTarget))
            {
                return writer;
            }
            _openWriters.Remove(connectionTarget);
            return null;
        }

        internal static void LeaveWriter(ConnectionTargetType connectionTarget, ISession session)
        {
            ISession open;
            if (_openWriters != null && _openWriters.TryGetValue(connectionTarget, out open) && open == session)
            {
                _openWriters.Remove(connectionTarget);
            }
        }

        public static ISessionFactory GetSessionFactory(ConnectionTargetType connectionTarget)
        {
            lock (_sync)
            {
                ISessionFactory factory;
                if (!_factories.TryGetValue(connectionTarget, out factory))
                {
                    Configuration configuration = GetConfiguration();
                    configuration.SetProperty(TargetConnectionProvider.TargetProperty, connectionTarget.ToString());
                    factory = configuration.BuildSessionFactory();
                    _factories[connectionTarget] = factory;
                }
                return factory;
            }
        }

        private static Configuration GetConfiguration()
        {
            if (_configuration == null)
            {
                Configuration configuration = new Configuration();
                configuration.DataBaseIntegration(db =>
                {
                    db.Dialect<TSqlDialect>();
                    db.Driver<TSqlDriver>();
                    db.ConnectionProvider<TargetConnectionProvider>();
                    db.ConnectionString = "Data Source=:memory:";
                    db.KeywordsAutoImport = Hbm2DDLKeyWords.None;
                });
                configuration.SetProperty(NHibernate.Cfg.Environment.QueryTranslator, typeof(KeywordAliasQueryTranslatorFactory).AssemblyQualifiedName);
                configuration.AddMapping(XManagerMapping.Compile());
                _configuration = configuration;
            }
            return _configuration;
        }

        /// <summary>
        /// The connection string of a target's database file, creating the file with the schema
        /// (tables from the mapping, then DAL/Views.sql) when it does not exist.
        /// </summary>
        internal static string GetConnectionString(ConnectionTargetType connectionTarget)
        {
            string file = UserConfig.GetDatabaseFile(connectionTarget);
            if (!File.Exists(file))
            {
                lock (_sync)
                {
                    if (!File.Exists(file))
                    {
                        Directory.CreateDirectory(Path.GetDirectoryName(file));
                        File.Copy(GetEmptyDatabase(), file);
                    }
                }
            }
            return "Data Source=" + file;
        }

        private static string GetEmptyDatabase()
        {
            if (_emptyDatabase == null)
            {
                string file = Path.Combine(Path.GetTempPath(), "XManager-schema-" + Guid.NewGuid().ToString("N") + ".db");
                using (TSqlConnection connection = new TSqlConnection("Data Source=" + file + ";Pooling=False"))
                {
                    connection.Open();
                    new SchemaExport(GetConfiguration()).Execute(false, true, false, connection, null);
                    using (Stream views = typeof(DALBase).Assembly.GetManifestResourceStream("XManager.DAL.Views.sql"))
                    using (StreamReader reader = new StreamReader(views))
                    using (DbCommand command = connection.CreateCommand())
                    {
                        foreach (string statement in reader.ReadToEnd().Split(new[] { "\nGO" }, StringSplitOptions.RemoveEmptyEntries))
                        {
                            if (statement.Trim().Length > 0)
                            {
                                command.CommandText = statement;
                                command.ExecuteNonQuery();
                            }
                        }
                        command.CommandText = "PRAGMA journal_mode=DELETE";
                        command.ExecuteNonQuery();
                    }
                }
                _emptyDatabase = file;
            }
            return _emptyDatabase;
        }

        #endregion

        #region 基础方法

        /// <summary>
        /// 由对象，创建插入一条数据
        /// </summary>
        /// <param name="target">Model.BasicInfo类或子类</param>
        public void Save(object target)
        {
            Write(session => session.Save(target));
        }

        /// <summary>
        /// 由对象，更新一条数据
        /// </summary>
        public void Update(object target)
        {
            Write(session => session.Update(target));
        }

        /// <summary>
        /// 由对象，保存或者更新数据
        /// </summary>
        public void SaveOrUpdate(object target)
        {
            Write(session => session.SaveOrUpdate(target));
        }

        /// <summary>
        /// 删除数据
        /// </summary>
        public void Delete(object target)
        {
            Write(session => session.Delete(target));
        }

        /// <summary>
        /// Runs the action in a session and a transaction of this DAL's target, and commits.
        /// </summary>
        protected void Write(Action<ISession> action)
        {
            // Inside an open writer of this thread the session shares the writer's transaction:
            // the work joins it, and the writer commits or rolls it back.
            if (JoinsWriter(_connectionTarget))
            {
                using (ISession joined = OpenSession())
                {
                    action(joined);
                    joined.Flush();
                }
                return;
            }
            using (ISession session = OpenSession())
            using (ITransaction transaction = session.BeginTransaction())
            {
                action(session);
                transaction.Commit();
            }
        }

        /// <summary>
        /// The next number of the day: prefix, today's date and a number (at least digits wide) one
        /// past the highest of the day in the entities' property, a cancellation's "-" ignored.
        /// </summary>
        protected string NextTicket(string prefix, int digits, string property, params string[] entities)
        {
            string start = prefix + DateTime.Now.ToString("yyyyMMdd");
            int max = 0;
            foreach (string entity in entities)
            {
                foreach (string code in Query<string>("select distinct x." + property + " from " + entity + " x where x." + property + " like :start", "start", start + "%"))
                {
                    int number;
                    if (int.TryParse(code.TrimEnd('-').Substring(start.Length), out number) && number > max)
                    {
                        max = number;
                    }
                }
            }
            return start + (max + 1).ToString(new string('0', digits));
        }

        /// <summary>
        /// Runs the action as Write does: false, with the error logged, when it fails.
        /// </summary>
        protected bool TryWrite(string what, Action<ISession> action)
        {
            try
            {
                Write(action);
                return true;
            }
            catch (Exception e)
            {
                XLog.WriteError(what, e);
                return false;
            }
        }

        /// <summary>
        /// Runs an HQL query; the arguments are pairs of parameter name and value.
        /// </summary>
        protected IList<T> Query<T>(string hql, params object[] parameters)
        {
            using (ISession session = OpenSession())
            {
                return Bind(session.CreateQuery(hql), parameters).List<T>();
            }
        }

        /// <summary>
        /// The first row of an HQL query, or null.
        /// </summary>
        protected T QueryFirst<T>(string hql, params object[] parameters) where T : class
        {
            using (ISession session = OpenSession())
            {
                IList<T> list = Bind(session.CreateQuery(hql), parameters).SetMaxResults(1).List<T>();
                return list.Count > 0 ? list[0] : null;
            }
        }

        /// <summary>
        /// Runs an HQL update or delete and returns the rows it changed.
        /// </summary>
        protected int Execute(string hql, params object[] parameters)
        {
            using (ISession session = OpenSession())
            {
                return Bind(session.CreateQuery(hql), parameters).ExecuteUpdate();
            }
        }

        /// <summary>
        /// Runs a SQL query; the arguments are pairs of parameter name and value.
        /// </summary>
        protected IList QuerySQL(string sql, params object[] parameters)
        {
            using (ISession session = OpenSession())
            {
                return Bind(session.CreateSQLQuery(sql), parameters).List();
            }
        }

        protected static IQuery Bind(IQuery query, object[] parameters)
        {
            for (int i = 0; i + 1 < parameters.Length; i += 2)
            {
                string name = (string)parameters[i];
                object value = parameters[i + 1];
                if (value is ICollection && !(value is string))
                {
                    query.SetParameterList(name, (IEnumerable)value);
                }
                else if (value == null)
                {
                    query.SetParameter(name, null, NHibernateUtil.String);
                }
                else
                {
                    query.SetParameter(name, value);
                }
            }
            return query;
        }

        #endregion
    }

    /// <summary>
    /// Hands NHibernate the connection string of its factory's target, read from the settings
    /// each time a connection opens.
    /// </summary>
    public class TargetConnectionProvider : DriverConnectionProvider
    {
        public const string TargetProperty = "xmanager.connection_target";

        private ConnectionTargetType _target;

        public override void Configure(IDictionary<string, string> settings)
        {
            base.Configure(settings);
            _target = (ConnectionTargetType)Enum.Parse(typeof(ConnectionTargetType), settings[TargetProperty]);
        }

        public override DbConnection GetConnection()
        {
            return GetConnection(DALBase.GetConnectionString(_target));
        }
    }
}
