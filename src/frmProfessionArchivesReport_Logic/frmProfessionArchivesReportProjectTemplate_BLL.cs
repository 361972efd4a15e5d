/*
 * Forwards a template-type string to its DAL and returns the ProjectTemplate list the DAL yields.
 */
using System.Collections.Generic;
using XManager.Model;
using XManager.DAL.frmProfessionArchivesReport_DAL;

namespace XManager.Logic.frmProfessionArchivesReport_Logic
{
    public class frmProfessionArchivesReportProjectTemplate_BLL
    {
        private frmProfessionArchivesReportProjectTemplate_DAL _professionArchivesReprotProjectTemplate_DAL = new frmProfessionArchivesReportProjectTemplate_DAL();

        /// <summary>
        /// There is no filtering or caching here; each call goes to the DAL.
        /// </summary>
        public IList<ProjectTemplate> GetProjectTemplateList(string templateType)
        {
            return _professionArchivesReprotProjectTemplate_DAL.GetProjectTemplateList(templateType);
        }
    }
}
