/*
 * Only names POSRelationTicket as the entity type for LogicBase; it adds no members of its own.
 */
using XManager.DAL;
using XManager.Model;
using System;
using XManager.Common;

namespace XManager.Logic
{
   public class POSRelationTicketControl:LogicBase
   {
        protected override Type TargetType
        {
            get { return typeof(POSRelationTicket); }
        }
        public POSRelationTicketControl()
        { }
    }
}
