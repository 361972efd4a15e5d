using System.Collections.Generic;
using System.Text;
using XManager.Model;

namespace XManager.DAL.frmProfessionArchivesReport_DAL
{
    /// <summary>
    /// 专业档案报表：member archive values of the elements the report shows.
    /// </summary>
    public class frmProfessionArchivesReportMemberArchivesInfo_DAL : DALBase
    {
        /// <summary>
        /// The entries whose element code is in codes, a quoted list such as 'A','B' (as the
        /// report builds it), by member and then as written.
        /// </summary>
        public IList<MemberArchivesInfo> GetMemberArchivesInfoList(string codes)
        {
            return Query<MemberArchivesInfo>("from MemberArchivesInfo where code in (:codes) order by memberNum, Id", "codes", SplitQuoted(codes));
        }

        private static List<string> SplitQuoted(string list)
        {
            List<string> values = new List<string>();
            StringBuilder value = null;
            for (int i = 0; i < (list ?? "").Length; i++)
            {
                char c = list[i];
                if (value == null)
                {
                    value = c == '\'' ? new StringBuilder() : null;
                }
                else if (c == '\'' && i + 1 < list.Length && list[i + 1] == '\'')
                {
                    value.Append(c);
                    i++;
                }
                else if (c == '\'')
                {
                    values.Add(value.ToString());
                    value = null;
                }
                else
                {
                    value.Append(c);
                }
            }
            if (values.Count == 0)
            {
                values.Add("");
            }
            return values;
        }
    }
}
