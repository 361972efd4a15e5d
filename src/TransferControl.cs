/*
 * Records transfer results as TransferInfo rows and reads them back. Save stamps each new row with
 * the next CommitId before inserting it through an XControl_Writer. The lookup by local
 * consumption code and the date-range listing build their HQL strings by hand. The object-typed
 * methods at the end each open their own writer and commit at once.
 */
using NHibernate;
using NHibernate.Criterion;
using System.Text;
using System;
using System.Collections.Generic;
using XManager.Common;
using XManager.DAL;
using XManager.Model;

namespace XManager.Logic
{
    public class TransferControl : LogicBase
    {
        public TransferControl()
            : base()
        {
        }

        public TransferControl(ConnectionTargetType connectionTarget)
            : base(connectionTarget)
        {
        }


        protected override Type TargetType
        {
            get { return typeof(TransferInfo); }
        }

        /// <summary>
        /// 保存数据
        /// </summary>
        public bool Save(TransferInfo transferInfo)
        {
            // CommitId is computed from the table's current maximum just before the insert, so it
            // is one higher than any row already stored.
            transferInfo.CommitId = GetNewCommitID();

            XControl_Writer xcontrol_Writer = new XControl_Writer();
            xcontrol_Writer.AddInsertObject(transferInfo);

            return xcontrol_Writer.SaveAndCommit();
        }

        /// <summary>
        ///  生成CommitId
        /// </summary>
        private long GetNewCommitID()
        {
            // isnull turns the empty-table case into 0. No rows gives CommitId 1, and a stored
            // maximum of 41 gives 42.
            return long.Parse(ExecuteSQLForSingle("select isnull(max(CommitID),0) from tbTransferInfo").ToString()) + 1;
        }
      
        /// <summary>
        /// 取原邮生活的消费记录号
        /// </summary>
        public  string GetELROLINConsumptionCode(string localConsumptionCode)
        {
            string sql = string.Format("from XManager.Model.TransferInfo where CheckCode1='{0}'", EscapeSqlValue(localConsumptionCode));
            IList<TransferInfo> list = LoadListFromHQL<TransferInfo>(sql);
            // When no row matches, an empty string is returned rather than null; otherwise the
            // first match's CheckCode is returned.
            if (list.Count == 0)
                return "";
            return list[0].CheckCode;
        }
        public IList<TransferInfo> LoadTransferList(DateTime start, DateTime end, bool containesSuccessful, bool containesFailed, bool containesTransfer, bool containesNoTransfer)
        {
            StringBuilder strHQL = new StringBuilder();
            strHQL.AppendLine(" from XManager.Model.TransferInfo");
            // The upper bound is the day after end and is exclusive, so every time on the end day
            // is included. Any time of day in start and end is dropped by the date-only format.
            strHQL.AppendLine(string .Format ( " where TransferDate >='{0}' and TransferDate <'{1}'",
                                               start.ToString("yyyy-MM-dd"),
                                               end.AddDays(1).ToString("yyyy-MM-dd")));
            strHQL.AppendLine(" and (");
            // Each pair of flags becomes an OR of two equality tests. Successful true and failed
            // true give =1 or =0, which matches both. True and false give =1 or =1, so only
            // successful rows match. False and true give =0 or =0, so only failed rows match. The
            // IsTransfer group below follows the same pattern.
            strHQL.AppendLine(" IsSuccessful = " + (containesSuccessful? "1" : "0"));
            strHQL.AppendLine(" or IsSuccessful = " + (containesFailed ? "0" : "1"));
            strHQL.AppendLine( ")");
            strHQL.AppendLine(" and (");
            strHQL.AppendLine(" IsTransfer = " + (containesTransfer ? "1" : "0"));
            strHQL.AppendLine(" or IsTransfer = " + (containesNoTransfer ? "0" : "1"));
            strHQL.AppendLine(")");
            return LoadListFromHQL<TransferInfo>(strHQL.ToString());
        }

        private static string EscapeSqlValue(string value)
        {
            // Doubles every single quote, so ab'c becomes ab''c and stays inside its quotes in the
            // query; a null value is returned as null.
            return value == null ? null : value.Replace("'", "''");
        }

        #region   扩展方法
        public void Save(object target)
        {
            XControl_Writer xcontrol_Writer = new XControl_Writer();
            xcontrol_Writer.AddInsertObject(target);
            xcontrol_Writer.SaveAndCommit();
        }

        public void Update(object target)
        {
            XControl_Writer xcontrol_Writer = new XControl_Writer();
            xcontrol_Writer.AddUpdateObject(target);
            xcontrol_Writer.SaveAndCommit();
        }

        public void SaveOrUpdate(object target)
        {
            try
            {
                XControl_Writer xcontrol_Writer = new XControl_Writer();
                xcontrol_Writer.AddInsertOrUpdateObject(target);
                xcontrol_Writer.SaveAndCommit();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        #endregion
    }
}
