/*
 * Fetches one project option by its code; when several rows share that code, the one with the
 * highest Id is returned.
 */
using XManager.Model;

namespace XManager.DAL.frmProfessionArchivesReport_DAL
{
    public class frmProfessionArchivesReportProjectOption_DAL : DALBase
    {
        public ProjectOption GetProjectOption(string code)
        {
            return QueryFirst<ProjectOption>("from ProjectOption where code = :code order by Id desc", "code", code);
        }
    }
}
