/*
 * Ticket records are loaded by ticket code, searched by code and time range, and saved through one
 * TicketRecordDAL instance. Each method besides the constructors and TargetType forwards its
 * arguments unchanged and returns the DAL's result.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using XManager.DAL;
using XManager.Model;
using XManager.Common;

namespace XManager.Logic
{
    public class TicketRecordControl:LogicBase
    {
        private TicketRecordDAL _ticketRecordDAL = new TicketRecordDAL();

        public TicketRecordControl()
        {
        }

        public TicketRecordControl(ConnectionTargetType connectionTarget)
            : base(connectionTarget)
        {
        }

        protected override Type TargetType
        {
            get { return typeof(TicketRecord); }
        }

        public TicketRecord Load(string ticketCode)
        {
            return _ticketRecordDAL.Load(ticketCode);
        }

        public IList<TicketRecord> GetTicketInfo(string ticketCode,DateTime startTime,DateTime endTime)
        {
            // startTime and endTime pass through unchanged, and nothing here checks their order.
            return _ticketRecordDAL.GetTicketInfo(ticketCode, startTime, endTime);
        }

        public void Save(object target)
        {
            this._ticketRecordDAL.Save(target);
        }

        public void Update(object target)
        {
            this._ticketRecordDAL.Update(target);
        }

        public void SaveOrUpdate(object target)
        {
            this._ticketRecordDAL.SaveOrUpdate(target);
        }

    }
}
