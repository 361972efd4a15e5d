/*
 * Provides read-only lookups on the member times-card view, both forwarded to a single
 * ViewMemberTimesCardDAL. One finds a card by its code within a shop; the other finds every card
 * that shares an entity card code within a shop.
 */
using System;
using System.Collections.Generic;
using XManager.Common;
using XManager.DAL;
using XManager.Model;

namespace XManager.Logic
{
    public class ViewMemberTimesCardControl : LogicBase
    {
        private ViewMemberTimesCardDAL dal = new ViewMemberTimesCardDAL();

        public ViewMemberTimesCardControl()
            : base()
        {
        }

        public ViewMemberTimesCardControl(ConnectionTargetType connectionTarget) : base(connectionTarget)
        {
        }

        public ViewMemberTimesCard LoadByTimesCardCode(string timesCardCode, string shopCode)
        {
           return dal.LoadByTimesCardCode(timesCardCode, shopCode);
        }

        public IList<ViewMemberTimesCard> LoadListByEntityCardCode(string entityCardCode, string shopCode)
        {
            // Returns a list because several times cards may share one entity card code.
            return dal.LoadListByEntityCardCode(entityCardCode, shopCode);
        }

        protected override Type TargetType
        {
            get { return typeof(ViewMemberTimesCard); }
        }
    }
}
