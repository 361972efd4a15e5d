/*
 * Thin pass-through to the project element DAL: each method forwards its argument and returns the
 * DAL's answer unchanged.
 */
using XManager.Model;
using XManager.DAL.frmProfessionArchivesReport_DAL;

namespace XManager.Logic.frmProfessionArchivesReport_Logic
{
    public class frmProfessionArchivesReportProjectElement_BLL
    {
        private frmProfessionArchivesReportProjectElement_DAL _professionArchivesReportProjectElement_DAL = new frmProfessionArchivesReportProjectElement_DAL();

        /// <summary>
        /// Returns whatever the DAL gives for this code.
        /// </summary>
        public ProjectElement GetProjectElement(string code)
        {
            return _professionArchivesReportProjectElement_DAL.GetProjectElement(code);
        }
        /// <summary>
        /// Forwards sqlcx unchanged and returns the DAL's bool.
        /// </summary>
        public bool CheckAutoSend(string sqlcx)
        {
          return _professionArchivesReportProjectElement_DAL.CheckAutoSend(sqlcx);
        }
    }
}
