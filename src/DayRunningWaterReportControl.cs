using System;
using System.Collections.Generic;

using XManager.DAL;

namespace XManager.Logic
{
    ///<summary>
    ///日流水账
    ///</summary>
    public class DayRunningWaterReportControl
    {
        private DayRunningWaterReportDAL dayRunReportDAl = new DayRunningWaterReportDAL();

        /// <summary>
        /// 报表数据
        /// </summary>
        /// <param name="start"></param>
        /// <param name="end"></param>
        /// <param name="shopCode"></param>
        /// <returns></returns>
        public System.Collections.IList GetConsumptionTypeInfo(DateTime start, DateTime end, string shopCode, string timesCardName, string type, string typeDetail)
        {
            // timesCardName, type and typeDetail go to the DAL unchanged as filters.
            return dayRunReportDAl.GetConsumptionTypeInfo(start, end, shopCode, timesCardName, type, typeDetail);
        }

        /// <summary>
        /// 报表数据
        /// </summary>
        /// <param name="start"></param>
        /// <param name="end"></param>
        /// <param name="shopCode"></param>
        /// <param name="memberCode"></param>
        /// <returns></returns>
        public System.Collections.IList GetBaseInFieldDetailInfo(DateTime start, DateTime end, string shopCode, string memberCode, string type, string typeDetail)
        {
            return dayRunReportDAl.GetBaseInFieldDetailInfo(start, end, shopCode, memberCode, type, typeDetail);
        }

        /// <summary>
        /// 报表数据
        /// </summary>
        /// <param name="start"></param>
        /// <param name="end"></param>
        /// <param name="shopCode"></param>
        /// <returns></returns>
        public System.Collections.IList GetBaseInFieldCollectInfo(DateTime start, DateTime end, string shopCode, string memberCode)
        {
            // This summary query takes no type filters, unlike the detail query.
            return dayRunReportDAl.GetBaseInFieldCollectInfo(start, end, shopCode, memberCode);
        }

    }
}
