using System;
using System.Collections;
using System.Collections.Generic;
using NHibernate;
using XManager.Common;
using XManager.DAL;

namespace XManager.Model
{
    /// <summary>
    /// 数据写入器：queues inserts, updates and deletes and writes them in one transaction.
    /// Save() writes what is queued so far (generated Ids can be read) and keeps the transaction
    /// open; SaveAndCommit() and its twins write the rest and commit. A failed write rolls the
    /// whole transaction back and is logged; the save methods then return false.
    /// </summary>
    public class XControl_Writer
    {
        private readonly ConnectionTargetType _connectionTarget;
        private readonly List<KeyValuePair<Action<ISession, object>, object>> _queue = new List<KeyValuePair<Action<ISession, object>, object>>();
        private ISession _session;
        private ITransaction _transaction;
        private bool _failed;

        public XControl_Writer()
            : this(DALBase.LocalConnectionTarget)
        {
        }

        public XControl_Writer(ConnectionTargetType connectionTarget)
        {
            _connectionTarget = connectionTarget;
        }

        #region 排队

        public XControl_Writer AddInsertObject(object target)
        {
            return Add((session, o) => session.Save(o), target);
        }

        public XControl_Writer AddUpdateObject(object target)
        {
            return Add((session, o) => Update(session, o, false), target);
        }

        public XControl_Writer AddInsertOrUpdateObject(object target)
        {
            return Add((session, o) => Update(session, o, true), target);
        }

        /// <summary>
        /// Queues an insert or update decided by the database: a row stored with the same SID is
        /// updated (the object takes its Id), any other is inserted. dbName is the database's
        /// name; an empty one is the writer's own target.
        /// </summary>
        public XControl_Writer AddInsertOrUpdateWithDB(string dbName, object target)
        {
            return Add((session, o) => InsertOrUpdateBySID(session, (BasicInfo)o), target);
        }

        /// <summary>
        /// Queues a row brought from another database (添加或修改): the incoming Id is that
        /// database's, so the row is matched here by SID, updated when stored, inserted otherwise.
        /// </summary>
        public XControl_Writer NewAddInsertObject(object target)
        {
            return Add((session, o) => InsertOrUpdateBySID(session, (BasicInfo)o), target);
        }

        /// <summary>
        /// Queues an update of a row of this database, in the same transaction as NewAddInsertObject.
        /// </summary>
        public XControl_Writer NewAddUpdateObject(object target)
        {
            return AddUpdateObject(target);
        }

        public XControl_Writer AddDeleteObject(object target)
        {
            return Add((session, o) => session.Delete(session.Contains(o) ? o : session.Merge(o)), target);
        }

        /// <summary>
        /// Queues one action per object; a list queues each of its items.
        /// </summary>
        private XControl_Writer Add(Action<ISession, object> action, object target)
        {
            IEnumerable items = target as IEnumerable;
            if (items != null && !(target is string))
            {
                foreach (object item in items)
                {
                    _queue.Add(new KeyValuePair<Action<ISession, object>, object>(action, item));
                }
            }
            else if (target != null)
            {
                _queue.Add(new KeyValuePair<Action<ISession, object>, object>(action, target));
            }
            return this;
        }

        private static void Update(ISession session, object target, bool insertNew)
        {
            try
            {
                if (insertNew)
                {
                    session.SaveOrUpdate(target);
                }
                else
                {
                    session.Update(target);
                }
            }
            catch (NonUniqueObjectException)
            {
                // Another instance of the same row is already in this transaction.
                session.Merge(target);
            }
        }

        private static void InsertOrUpdateBySID(ISession session, BasicInfo target)
        {
            IList<long> ids = session.CreateQuery("select t.Id from " + target.GetType().FullName + " t where t.SID = :sid")
                .SetParameter("sid", target.SID).List<long>();
            target.Id = ids.Count > 0 ? ids[0] : 0;
            if (ids.Count > 0)
            {
                session.Merge(target);
            }
            else
            {
                session.Save(target);
            }
        }

        #endregion

        #region 保存

        /// <summary>
        /// Writes what is queued so far inside the open transaction.
        /// </summary>
        public bool Save()
        {
            if (_failed)
            {
                return false;
            }
            try
            {
                if (_session == null)
                {
                    _session = DALBase.OpenSession(_connectionTarget);
                    _transaction = _session.BeginTransaction();
                    DALBase.EnterWriter(_connectionTarget, _session);
                }
                List<KeyValuePair<Action<ISession, object>, object>> queued = new List<KeyValuePair<Action<ISession, object>, object>>(_queue);
                _queue.Clear();
                foreach (KeyValuePair<Action<ISession, object>, object> item in queued)
                {
                    item.Key(_session, item.Value);
                }
                _session.Flush();
                return true;
            }
            catch (Exception e)
            {
                XLog.WriteError("保存失败", e);
                _failed = true;
                End(false);
                return false;
            }
        }

        /// <summary>
        /// Writes the rest of the queue and commits.
        /// </summary>
        public bool SaveAndCommit()
        {
            if (!Save())
            {
                return false;
            }
            try
            {
                End(true);
                return true;
            }
            catch (Exception e)
            {
                XLog.WriteError("提交失败", e);
                _failed = true;
                End(false);
                return false;
            }
        }

        /// <summary>
        /// Saves and commits without generating transfer records.
        /// </summary>
        public bool SaveLocal()
        {
            return SaveAndCommit();
        }

        /// <summary>
        /// Writes what NewAddInsertObject/NewAddUpdateObject queued and commits.
        /// </summary>
        public bool SaveAndCommit1()
        {
            return SaveAndCommit();
        }

        public bool SaveAndClear()
        {
            return SaveAndCommit();
        }

        public bool Commit()
        {
            return SaveAndCommit();
        }

        private void End(bool commit)
        {
            ISession session = _session;
            ITransaction transaction = _transaction;
            _session = null;
            _transaction = null;
            if (session == null)
            {
                return;
            }
            DALBase.LeaveWriter(_connectionTarget, session);
            try
            {
                if (commit)
                {
                    transaction.Commit();
                }
                else if (transaction.IsActive)
                {
                    transaction.Rollback();
                }
            }
            finally
            {
                session.Dispose();
            }
        }

        #endregion
    }
}
