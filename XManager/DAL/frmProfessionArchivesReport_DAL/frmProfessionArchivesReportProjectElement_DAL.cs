/*
 * Looks up a project element by code, skipping deleted ones, and runs raw SQL supplied by the
 * caller to test whether it returns rows.
 */
using XManager.Model;

namespace XManager.DAL.frmProfessionArchivesReport_DAL
{
    public class frmProfessionArchivesReportProjectElement_DAL : DALBase
    {
        public ProjectElement GetProjectElement(string code)
        {
            // When several live elements share a code, the one with the lowest Id is returned.
            return QueryFirst<ProjectElement>("from ProjectElement where Code = :code and DeleteState = false order by Id", "code", code);
        }

        /// <summary>
        /// Runs the caller's query and answers whether it returns a row.
        /// </summary>
        public bool CheckAutoSend(string sqlcx)
        {
            using (NHibernate.ISession session = OpenSession())
            {
                return session.CreateSQLQuery(sqlcx).List().Count > 0;
            }
        }
    }
}
