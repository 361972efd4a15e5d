/*
 * Reads and clears the queue of outgoing transfer records in tbtransmit and the
 * failed-cancellation records in tbBillCancelFail. The lookups select rows still marked
 * isSuccessful=0 for a shop, either through HQL or, for the oldest single row, through raw SQL.
 * Callers then mark a row done with UpdateTransmit or remove it with a Delete method, each keyed
 * by its sid. String arguments are quote-escaped before they are spliced into the query text,
 * while Guid keys are concatenated directly.
 */
using XManager.Common;
using XManager.DAL;
using XManager.Model;
using System;

using System.Collections.Generic;

namespace XManager.Logic
{
    public class TransmitControl : LogicBase
    {
        public TransmitControl()
            : base()
        {
        }

        public TransmitControl(ConnectionTargetType connectionTarget)
            : base(connectionTarget)
        {
        }

        protected override Type TargetType
        {
            get { return typeof(Transmit); }
        }

        /// <summary>
        /// 得到未上传的资料
        /// </summary>
        public IList<Transmit> GetNoTransferDataList(string shopcode, string membercode)
        {
            // Selects unsent rows for one member that come from one source shop.
            string strTransferDataHQL =
                string.Format(@"from XManager.Model.Transmit where  isSuccessful=0 and  membercode='" + EscapeSqlValue(membercode) + "' and  sourceshopcode='" + EscapeSqlValue(shopcode) + "'");
            return LoadListFromHQL<Transmit>(strTransferDataHQL);
        }

        /// <summary>
        /// 得到未上传的资料
        /// </summary>
        public IList<Transmit> GetNoTransferDataList(string shopcode)
        {
            // Unlike the two-argument overload, this one ignores members. It keeps only the rows
            // whose target shop code equals the fixed value written in the query.
            string strTransferDataHQL =
                string.Format(@"from XManager.Model.Transmit where  isSuccessful=0 and targetshopcode='99999999'  and  sourceshopcode='" + EscapeSqlValue(shopcode) + "'  ");
            return LoadListFromHQL<Transmit>(strTransferDataHQL);
        }

        /// <summary>
        /// 得到未上传的资料
        /// </summary>
        public IList<Transmit> GetNoTransferDataList1(string shopcode)
        {
            // top 1 together with order by adddate asc returns at most the single oldest unsent
            // row for the shop, so the list has zero or one item.
            string sql = @"select top 1 [sid]
      ,[sourceshopcode]
      ,[sourceshopname]
      ,[targetshopcode]
      ,[targetshopname]
      ,[targetpackage]
      ,[issuccessful]
      ,[info]
      ,[transferdate]
      ,[adddate]
      ,[membercode]
      ,[id] from  tbtransmit where  isSuccessful=0  and  sourceshopcode='" + EscapeSqlValue(shopcode) + "' order by adddate asc ";
            return LoadListFroSQL<Transmit>(sql, "tbtransmit");
        }

        /// <summary>
        /// 得到未上传的资料
        /// </summary>
        public IList<BillCancelFail> GetNoBillCancelFailList1(string shopcode)
        {
            // Any exception, including a failed query, is turned into a null result, so callers
            // must handle null as well as an empty list.
            try
            {
                string strTransferDataHQL =
                    string.Format(@"from XManager.Model.BillCancelFail where  isSuccessful=0 and targetshopcode='" + EscapeSqlValue(shopcode) + "'  ");
                return LoadListFromHQL<BillCancelFail>(strTransferDataHQL);
            }
            catch (System.Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// 更新传输数据
        /// </summary>
        /// <param name="sID"></param>
        public void UpdateTransmit(Guid sID)
        {
            // A Guid's text holds only hex digits and dashes, so it is concatenated without
            // EscapeSqlValue.
            string strHQL = "update tbtransmit set issuccessful = 1 where sid='" + sID + "' ";
            this.ExecuteSQLForSingle(strHQL);
        }

        public void DeleteTransmit(Guid sID)
        {
            string strHQL = "delete from  tbtransmit where sid='" + sID + "' ";
            this.ExecuteSQLForSingle(strHQL);
        }

        /// <summary>
        /// 删除作废失败数据
        /// </summary>
        /// <param name="sID"></param>
        public void DeleteBillCancelFail(Guid sID)
        {
            string strHQL = "delete from  tbBillCancelFail where sid='" + sID + "' ";
            this.ExecuteSQLForSingle(strHQL);
        }

        public void DeleteMemberTimesCardServiceMatter(string ticketNum, string shopCode)
        {
            // Removes every service record of one ticket in one shop, not just a single row.
            string strHQL = "delete from  tbMemberTimesCardServiceMatter where TicketNum='" + EscapeSqlValue(ticketNum) + "' and shopcode='" + EscapeSqlValue(shopCode) + "' ";
            this.ExecuteSQLForSingle(strHQL);
        }

        /// <summary>
        /// 保存传输数据
        /// </summary>
        /// <param name="target"></param>
        public static bool Save(object target)
        {
            // Being static, it can be called without a control instance. It returns the result of
            // Commit on a fresh writer.
            return new XControl_Writer().AddInsertOrUpdateWithDB("", target).Commit();
        }

        public bool SaveBillCancelFail(object target)
        {
            return new XControl_Writer().AddInsertObject(target).SaveAndClear();
        }

        private static string EscapeSqlValue(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }
    }
}
