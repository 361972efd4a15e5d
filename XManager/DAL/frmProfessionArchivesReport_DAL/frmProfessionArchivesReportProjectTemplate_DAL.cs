/*
 * Lists the project templates of one template type, leaving out the deleted ones (DeleteState
 * true), sorted by Code.
 */
using System.Collections.Generic;
using XManager.Model;

namespace XManager.DAL.frmProfessionArchivesReport_DAL
{
    public class frmProfessionArchivesReportProjectTemplate_DAL : DALBase
    {
        public IList<ProjectTemplate> GetProjectTemplateList(string templateType)
        {
            return Query<ProjectTemplate>("from ProjectTemplate where TemplateType = :type and DeleteState = false order by Code", "type", templateType);
        }
    }
}
