/*
 * Pages, counts and looks up rows of one entity table for a single shop, by building SQL text and
 * running it through LogicBase helpers. The constructor fixes the entity type, shop code and table
 * name. NextPage and NextPageNew walk the table in ascending id order through the shared public
 * _id cursor, and each non-empty page moves that cursor to its last row's Id. GetTableMaxID,
 * GetTableTransID and GetTransTable read tbTransTable rows by table name instead. List reads log
 * and return null on failure, GetTransTable returns null, and the scalar lookups return 0.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using XManager.Common;
using XManager.Model;

namespace XManager.Logic
{
    public class LoadAllControl : LogicBase
    {
        Type _type;
        /// <summary>
        /// Highest Id already returned by the paging methods; 0 starts from the first row, and
        /// since it is public a caller can reset it.
        /// </summary>
        public long _id = 0;
        string _shopCode = "";
        string _tableName = "";

        public LoadAllControl(Type type, string shopCode)
        {
            _type = type;
            _shopCode = shopCode;
            _tableName = Persistence.GetTableNameFormEntity(_type);
        }

        /// <summary>
        /// Doubles each single quote so a value can sit inside a quoted SQL literal, e.g. a'b
        /// becomes a''b; null stays null.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        #region"数据加载相关"

        /// <summary>
        /// Reads at most 200 of this shop's rows with Id above _id, in id order. Example: with _id
        /// 0 and rows 1 to 200 returned, _id becomes 200, so the next call asks for Id&gt;200. An
        /// empty list marks the end and leaves _id unchanged; null means the read failed or the
        /// rows lack IChain.
        /// </summary>
        public IList NextPage()
        {
            string sql = string.Format("select top 200 * from {1} as t where ShopCode='{0}' and Id>{2} order by id", EscapeSql(_shopCode), _tableName, _id);

            IList list = null;
            try
            {
                list = LoadListFroSQL(sql, "t", _type);
                if (list == null)
                {
                    XLog.WriteLog(string.Format("生成日志时，分页读取数据失败!生成日志已忽略此表！ - [{0}]", sql));
                    return null;
                }
            }
            catch
            {
                XLog.WriteLog(string.Format("生成日志时，分页读取数据失败!生成日志已忽略此表！ - [{0}]", sql));
                return null;
            }

            if (list.Count > 0)
            {
                // Only the last row needs IChain, because its Id alone advances the cursor; when
                // the check fails the cursor does not move.
                IChain tmpTable = list[list.Count - 1] as IChain;

                if (tmpTable == null)
                {
                    XLog.WriteLog(string.Format("对象未实现IChain接口，不会生成日志； - {0}", _type));
                    return null;
                }

                _id = tmpTable.Id;
            }
            return list;
        }

        /// <summary>
        /// Same paging as NextPage with an exclusive upper bound: with _id 400 and tableMaxid 450
        /// it reads ids 401 to 449 at most, 200 per call.
        /// </summary>
        public IList NextPageNew(long  tableMaxid)
        {
            string sql = string.Format("select top 200 * from {1} as t where ShopCode='{0}' and Id>{2} "
                + " and id<" + tableMaxid + " order by id", EscapeSql(_shopCode), _tableName, _id);

            IList list = null;
            try
            {
                list = LoadListFroSQL(sql, "t", _type);
                if (list == null)
                {
                    XLog.WriteLog(string.Format("生成日志时，分页读取数据失败!生成日志已忽略此表！ - [{0}]", sql));
                    return null;
                }
            }
            catch
            {
                XLog.WriteLog(string.Format("生成日志时，分页读取数据失败!生成日志已忽略此表！ - [{0}]", sql));
                return null;
            }

            if (list.Count > 0)
            {
                IChain tmpTable = list[list.Count - 1] as IChain;

                if (tmpTable == null)
                {
                    XLog.WriteLog(string.Format("对象未实现IChain接口，不会生成日志； - {0}", _type));
                    return null;
                }
                _id = tmpTable.Id;
            }
            return list;
        }

        /// <summary>
        ///检索出现相同SID的数据
        /// </summary>
        /// <returns></returns>
        public IList GetSameSID()
        {
            // Returns every row in the table whose sid occurs two or more times; no ShopCode
            // condition or page size applies.
            string sql = string.Format("select * from  {1}  where sid in ( select sid from {1}  group by sid having count(*)>=2)", _shopCode, _tableName);

            IList list = null;
            try
            {
                list = LoadListFroSQL(sql, "t", _type);
                if (list == null)
                {
                    XLog.WriteLog(string.Format("生成日志时，分页读取数据失败!生成日志已忽略此表！ - [{0}]", sql));
                    return null;
                }
            }
            catch
            {
                XLog.WriteLog(string.Format("检索表SID 数据失败!生成日志已忽略此表！ - [{0}]", sql));
                return null;
            }
            // Only the last element is tested for IChain; an empty list is returned as is.
            if (list.Count > 0 && !(list[list.Count - 1] is IChain))
            {
                XLog.WriteLog(string.Format("对象未实现IChain接口，不会生成日志； - {0}", _type));
                return null;
            }
            return list;
        }

        /// <summary>
        /// Returns this shop's rows whose id equals maxID, or an empty list when none match.
        /// </summary>
        public IList GetTableRecordByID(long maxID)
        {
            string sql = string.Format("select * from  {1}  where shopcode='{0}' and id =" + maxID, EscapeSql(_shopCode), _tableName);
            IList list = null;
            try
            {
                list = LoadListFroSQL(sql, "t", _type);
                if (list == null)
                {
                    XLog.WriteLog(string.Format("根据最大ID读取数据失败!生成日志已忽略此表！ - [{0}]", sql));
                    return null;
                }
            }
            catch
            {
                XLog.WriteLog(string.Format("根据最大ID读取数据失败!生成日志已忽略此表！ - [{0}]", sql));
                return null;
            }
            if (list.Count > 0 && !(list[list.Count - 1] is IChain))
            {
                XLog.WriteLog(string.Format("对象未实现IChain接口，不会生成日志； - {0}", _type));
                return null;
            }
            return list;
        }

        public long GetCount()
        {
            string sql = string.Format("select count(*) from {1} where ShopCode='{0}'", EscapeSql(_shopCode), _tableName);
            try
            {
                // The scalar is parsed from its text; any exception, from the query or the parse,
                // yields 0, so 0 also stands for failure.
                return long.Parse(ExecuteSQLForSingle(sql).ToString());

            }
            catch
            {
                return 0;
            }
        }

        /// <summary>
        /// Counts ids in an inclusive range, e.g. transID 101 and maxid 300 cover ids 101 through
        /// 300.
        /// </summary>
        public long GetCountNew(long transID,  long maxid)
        {
            string sql = string.Format("select count(*) from {1} where ShopCode='{0}' and id>=" + transID
                + "  and id <=" + maxid, EscapeSql(_shopCode), _tableName);
            try
            {
                return long.Parse(ExecuteSQLForSingle(sql).ToString());

            }
            catch
            {
                return 0;
            }
        }

        /// <summary>
        /// 获取表的最大ID，导出导入笛卡尔表处理使用
        /// </summary>
        /// <returns></returns>
        public long GetTableMaxID(string objectName)
        {
            // Keyed only by tablename in tbTransTable; any exception yields 0.
            string sql = string.Format("select Maxid from  tbTransTable where tablename='{1}'", _shopCode, EscapeSql(objectName));

            try
            {
                return long.Parse(ExecuteSQLForSingle(sql).ToString());

            }
            catch
            {
                return 0;
            }
        }

        public long GetTableTransID(string objectName)
        {
            string sql = string.Format("select TransID from  tbTransTable where tablename='{1}'", _shopCode, EscapeSql(objectName));

            try
            {
                return long.Parse(ExecuteSQLForSingle(sql).ToString());

            }
            catch
            {
                return 0;
            }
        }

        public long GetMaxID()
        {
            string sql = string.Format("select max(id) from {1} where ShopCode='{0}'", EscapeSql(_shopCode), _tableName);
            try
            {
                return long.Parse(ExecuteSQLForSingle(sql).ToString());

            }
            catch
            {
                return 0;
            }
        }

        #endregion
        /// <summary>
        /// Returns the type given at construction, so this one control class serves any entity
        /// table.
        /// </summary>
        protected override Type TargetType
        {
            get { return _type; }
        }

        /// <summary>
        /// Returns null without logging on any exception.
        /// </summary>
        public TransTable GetTransTable(string objectName)
        {
            try
            {
                string sql = string.Format(@"select [id]
      ,[tablename]
      ,[maxid]
      ,[transid] from tbTransTable  where  tablename='{0}'", EscapeSql(objectName));

                return LoadObjectFromSQL<TransTable>(sql, "tbTransTable");
            }
            catch
            {
                return null;
            }
        }
    }
}
