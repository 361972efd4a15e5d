/*
 * Forwards consumption and performance queries for an employee, shop and date range to
 * ConsumptionCodeDAL, passing every argument unchanged and returning its untyped list as is. It
 * does not derive from LogicBase, and each call builds a new DAL object, so nothing is kept
 * between calls.
 */
using System;
using System.Collections.Generic;
using XManager.DAL;
using System.Collections;
using XManager.Common;
using XManager.Model;

namespace XManager.Logic
{
    public class MemberCardPerformanceControl
    {
        public IList GetComsumptionCodeForCash(DateTime startDate, DateTime endDate, string employeeCode, string shopCode)
        {
            return new ConsumptionCodeDAL().GetComsumptionCode(startDate, endDate, employeeCode, shopCode);
        }

        public IList GetConsumptionCodeForHuaMemberCard(DateTime startDate, DateTime endDate, string employeeCode, string shopCode)
        {
            return new ConsumptionCodeDAL().GetConsumptionCodeHuaMemberCard(startDate, endDate, employeeCode, shopCode);

        }

        public IList GetConsumptionCodeForHuaSendMemberCard(DateTime startDate, DateTime endDate, string employeeCode, string shopCode)
        {
            return new ConsumptionCodeDAL().GetConsumptionCodeHuaSendMemberCard(startDate, endDate, employeeCode, shopCode);

        }

        public IList GetConsumptionCodeForSendUnitServiceAchievement(DateTime startDate, DateTime endDate, string employeeCode, string shopCode)
        {
            return new ConsumptionCodeDAL().GetConsumptionCodeSendUnitServiceAchievement(startDate, endDate, employeeCode, shopCode);
        }

        /// <summary>
        /// Wrapper and DAL method names differ here and elsewhere in the class, so pair each
        /// wrapper with its DAL method by the call, not by name.
        /// </summary>
        public IList GetForMemberSum(DateTime startDate, DateTime endDate, string employeeCode, string shopCode)
        {
            return new ConsumptionCodeDAL().GetMemberSum(startDate, endDate, employeeCode, shopCode);
        }
    }
}
