/*
 * Reads one project option by code and turns its name into a field array by splitting it on the
 * U+0003 control character.
 */
using System;
using XManager.Model;
using XManager.DAL.frmProfessionArchivesReport_DAL;

namespace XManager.Logic.frmProfessionArchivesReport_Logic
{
    public class frmProfessionArchivesReportProjectOption_BLL
    {
        private frmProfessionArchivesReportProjectOption_DAL _professionArchivesReportProjectOption_DAL = new frmProfessionArchivesReportProjectOption_DAL();

        public string[] GetProjectOption(string code)
        {
            string[] arrField = null;
            ProjectOption item = _professionArchivesReportProjectOption_DAL.GetProjectOption(code);
            if (item!=null&&!string.IsNullOrEmpty(item.name))
            {
                if (item.name.Contains('\u0003'.ToString()))
                {
                    arrField = item.name.Split('\u0003');
                }
                else
                {
                    arrField = new string[] { item.name };
                }

            }
            return arrField;
        }
    }
}
