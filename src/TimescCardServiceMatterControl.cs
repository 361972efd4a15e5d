/*
 * Exposes queries over times-card service records by passing each call straight to one
 * TimescCardServiceMatterDAL created with the instance. The two consumption-list methods take the
 * same filters and differ only in which DAL query they call, one of them the largess variant. The
 * ticket lookups come in a shop-only form and a shop-plus-unit form. TargetType tells LogicBase
 * that the entity is MemberTimesCardServiceMatter.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using XManager.Common;
using XManager.DAL;
using XManager.Model;

namespace XManager.Logic
{
    public class TimescCardServiceMatterControl : LogicBase
    {
        /// <summary>
        /// Created once per control and shared by every method; it is built without the
        /// connectionTarget passed to the second constructor.
        /// </summary>
        TimescCardServiceMatterDAL _timescCardServiceMatterDAL = new TimescCardServiceMatterDAL();

        public TimescCardServiceMatterControl()
        {
        }

        public TimescCardServiceMatterControl(ConnectionTargetType connectionTarget)
            : base(connectionTarget)
        {
        }

        /// <summary>
        /// Returns the DAL's untyped IList as it is. departmentCode is an array, so several
        /// department codes can be handed to the DAL in one call.
        /// </summary>
        public IList TimescCardConsumMatterList(string shopCode, DateTime consumDateStart, DateTime consumDateEnd,
                                                string memberCode, string[] departmentCode, string timesCardTypeCode,
                                                string consumTypes)
        {
            return
                _timescCardServiceMatterDAL.TimescCardConsumMatterList(shopCode, consumDateStart, consumDateEnd,
                                                                       memberCode, departmentCode, timesCardTypeCode,
                                                                       consumTypes);
        }

        public IList TimescCardConsumMatterListForLargess(string shopCode, DateTime consumDateStart,
                                                          DateTime consumDateEnd, string memberCode,
                                                          string[] departmentCode, string timesCardTypeCode,
                                                          string consumTypes)
        {
            return
                _timescCardServiceMatterDAL.TimescCardConsumMatterListForLargess(shopCode, consumDateStart, consumDateEnd,
                                                                                 memberCode, departmentCode,
                                                                                 timesCardTypeCode, consumTypes);
        }

        public IList<MemberTimesCardServiceMatter> LoadListByTicket(string ticket, string shopCode)
        {
            return _timescCardServiceMatterDAL.LoadListByTicket(ticket, shopCode);
        }

        /// <summary>
        /// Does the same lookup as the two-argument overload, with an extra unitcode filter that is
        /// also handed to the DAL.
        /// </summary>
        public IList<MemberTimesCardServiceMatter> LoadListByTicket(string ticket, string shopcode, string unitcode)
        {
            return _timescCardServiceMatterDAL.LoadListByTicket(ticket, shopcode, unitcode);
        }

        protected override Type TargetType
        {
            get { return typeof(MemberTimesCardServiceMatter); }
        }
    }
}
