/*
 * Logic-layer wrapper for ExchangeIntergal records; each method forwards its arguments unchanged
 * to one ExchangeIntergalDAL and returns that call's result.
 */
using System;
using System.Collections.Generic;
using XManager.Model;
using XManager.DAL;
using XManager.Common;

namespace XManager.Logic
{
    public class ExchangeIntergalControl : LogicBase
    {
        private XManager.DAL.ExchangeIntergalDAL _exchangeIntergalDAL = new ExchangeIntergalDAL();


        public ExchangeIntergalControl()
        { }

        public ExchangeIntergalControl(ConnectionTargetType connectionTarget)
            : base(connectionTarget)
        { }

        protected override Type TargetType => typeof(ExchangeIntergal);

        public IList<ExchangeIntergal> LoadListByMember(string memberCode)
        {
            return _exchangeIntergalDAL.LoadListByMember(memberCode);
        }

        public IList<ExchangeIntergal> LoadAll(string ShopCode, string Ticket, string MemberCode, string StartDate, string EndDate)
        {
            // StartDate and EndDate arrive as strings and are passed on unparsed, so their format
            // is whatever the DAL expects.
            return _exchangeIntergalDAL.LoadAll(ShopCode, Ticket, MemberCode, StartDate, EndDate);
        }

        public bool Save(ExchangeIntergal exchange, MemberData memberData)
        {
            // Gives the exchange and the member data to a single DAL call, so any joint change to
            // the two happens there; the bool is the DAL's result.
            return _exchangeIntergalDAL.Save(exchange, memberData);
        }

        public void Save(object target)
        {
            _exchangeIntergalDAL.Save(target);
        }

        public void Update(object target)
        {
            _exchangeIntergalDAL.Update(target);
        }

        public void SaveOrUpdate(object target)
        {
            _exchangeIntergalDAL.SaveOrUpdate(target);
        }
    }
}
