/*
 * Turns member archive records into a filterable table for a report. Compute quotes the requested
 * element codes into a list and loads the matching MemberArchivesInfo records. It groups them by
 * memberNum with GroupByMemberCode, then FillData writes one DataRow per member into a
 * string-typed DataTable whose columns are named "c" + code + "X". The static elmentp list is
 * rebuilt on every Compute call with the distinct member numbers in first-appearance order.
 * Compute finally applies the caller's filter with DataTable.Select and returns the matching rows,
 * or null.
 */
using System;
using System.Collections.Generic;
using System.Data;
using XManager.Model;
using XManager.DAL.frmProfessionArchivesReport_DAL;

namespace XManager.Logic.frmProfessionArchivesReport_Logic
{
    public class frmProfessionArchivesReportMemberArchivesInfo_BLL
    {
        /// <summary>
        /// Data access object created per instance; every load goes through it.
        /// </summary>
        private frmProfessionArchivesReportMemberArchivesInfo_DAL _frmProfessionArchivesReportMemberArchivesInfo_DAL = new frmProfessionArchivesReportMemberArchivesInfo_DAL();
        /// <summary>
        /// Being static, this list is shared by all instances and holds the member numbers from the
        /// most recent Compute call. Compute clears it first.
        /// </summary>
        public static IList<string> elmentp = new List<string>();
       
        /// <summary>
        /// Passes the argument straight to the DAL. Compute gives it a quoted, comma-joined code
        /// list rather than a single code.
        /// </summary>
        public IList<MemberArchivesInfo> GetMemberArchivesInfoList(string tabPageCode)
        {
            return _frmProfessionArchivesReportMemberArchivesInfo_DAL.GetMemberArchivesInfoList(tabPageCode);
        }
       
        /// <summary>
        /// Groups records by memberNum, keeping first-appearance order, and appends the groups to
        /// archivesInfoConnection. Members 7, 9, 7 give [[first 7, second 7], [9]]. Each record
        /// scans the existing groups in turn.
        /// </summary>
        private void GroupByMemberCode(IList<MemberArchivesInfo> memberArchivesInfoList, IList<IList<MemberArchivesInfo>> archivesInfoConnection)
        {
            foreach (MemberArchivesInfo item in memberArchivesInfoList)
            {
                // An empty collection takes the first group directly. After that, a record joins
                // the first group whose leading item has the same memberNum, or else starts a new
                // group.
                if (archivesInfoConnection != null && archivesInfoConnection.Count <= 0)
                {
                    IList<MemberArchivesInfo> connectionChild = new List<MemberArchivesInfo>();
                    connectionChild.Add(item);
                    archivesInfoConnection.Add(connectionChild);
                }
                else
                {
                    bool isExist = false;
                    foreach (IList<MemberArchivesInfo> connectionChild in archivesInfoConnection)
                    {
                        if (connectionChild != null && connectionChild.Count > 0 && item.memberNum == connectionChild[0].memberNum)
                        {
                            connectionChild.Add(item);
                            isExist = true;
                            break;
                        }
                    }

                    if (!isExist)
                    {
                        IList<MemberArchivesInfo> connectionChild = new List<MemberArchivesInfo>();
                        connectionChild.Add(item);
                        archivesInfoConnection.Add(connectionChild);
                    }
                }
            }
        }

        /// <summary>
        /// Writes one row per non-empty group, setting the "c" + code + "X" column for each item's
        /// code to its valueInfo. Codes without a matching column are skipped, and a later item
        /// with the same code overwrites an earlier one.
        /// </summary>
        private void FillData(DataTable dt, IList<IList<MemberArchivesInfo>> archivesInfoConnection)
        {
            if (dt != null && archivesInfoConnection.Count > 0)
            {
                foreach (IList<MemberArchivesInfo> archivesInfo in archivesInfoConnection)
                {
                    if (archivesInfo != null && archivesInfo.Count > 0)
                    {
                        DataRow row = dt.NewRow();

                        foreach (MemberArchivesInfo item in archivesInfo)
                        {
                            if (dt.Columns.Contains("c" +item.code + "X"))
                            {
                                row["c" + item.code + "X"] = item.valueInfo;
                            }
                        }
                        dt.Rows.Add(row);
                    }
                }
            }
        }

        /// <summary>
        /// Returns the rows of the built table that match filter, in group order. The inner catch
        /// rethrows and the outer catch discards every exception, so an empty table or any failure
        /// returns null.
        /// </summary>
        public DataRow[] Compute(string tabPageCode, List<ProjectElement> projectElementList, string filter)
        {
            DataRow[] rows = null;
            elmentp.Clear();
            try
            {
                string codeinfo = "";
                // Builds the code list for the query: codes A and B become 'A','B' once the
                // trailing comma is trimmed. A null projectElementList throws here and ends in the
                // null return.
                foreach (ProjectElement item in projectElementList)
                {
                    codeinfo = codeinfo + "'" + item.Code + "',";
                }
                codeinfo = codeinfo.TrimEnd(",".ToCharArray());

                IList<MemberArchivesInfo> memberArchivesInfoList = GetMemberArchivesInfoList(codeinfo);

                if (memberArchivesInfoList.Count > 0)
                {
                    // Collects distinct memberNum values in first-appearance order. The first
                    // record is added without a check because the list was just cleared.
                    for (int i = 0; i < memberArchivesInfoList.Count; i++)
                    {
                        if (i != 0)
                        {
                            if (!elmentp.Contains(memberArchivesInfoList[i].memberNum))
                            {
                                elmentp.Add(memberArchivesInfoList[i].memberNum);
                            }
                        }
                        else
                        {
                            elmentp.Add(memberArchivesInfoList[i].memberNum);
                        }
                    }
                }
                DataTable dt = null;
                // Creates one string column per distinct element code. With an empty list dt stays
                // null, the later uses of dt throw into the outer catch, and Compute returns null.
                if (projectElementList != null && projectElementList.Count > 0)
                {
                    dt = new DataTable();
                    foreach (ProjectElement item in projectElementList)
                    {
                        if (!dt.Columns.Contains("c" + item.Code + "X"))
                        {
                            if ("MemberCode" == item.Code && dt.Columns.Contains("MemberCode"))
                            {
                                dt.Columns.Remove("MemberCode");
                            }
                            dt.Columns.Add("c" + item.Code + "X", typeof(string));
                        }
                    }
                }
                IList<IList<MemberArchivesInfo>> archivesInfoConnection = new List<IList<MemberArchivesInfo>>();
                // Rows are filled only when records were loaded; otherwise dt keeps its columns
                // and has no rows.
                if (memberArchivesInfoList != null && memberArchivesInfoList.Count > 0)
                {
                    GroupByMemberCode(memberArchivesInfoList, archivesInfoConnection);
                    dt.Clear();
                    FillData(dt, archivesInfoConnection);
                }

                // Select runs only when the table has rows, so an empty table gives null rather
                // than an empty array.
                if (dt.Rows.Count > 0)
                {
                    try
                    {
                        // filter is a DataTable.Select expression over the "c" + code + "X"
                        // columns. A malformed expression throws and, through both catches, yields
                        // null.
                        rows = dt.Select(filter);
                    }
                    catch
                    {
                        throw;
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Message.ToString();
            }
            return rows;
        }
    }
   
}
