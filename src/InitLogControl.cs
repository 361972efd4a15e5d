/*
 * Records and queries InitLog entries by forwarding to one InitLogDAL. Save, Update and
 * SaveOrUpdate accept any object. One query filters by date range, member, operation type and
 * shop; the other filters by member card and shop.
 */
using System;
using System.Collections.Generic;
using XManager.Model;
using XManager.DAL;
using System.Collections;

namespace XManager.Logic
{
    public class InitLogControl : LogicBase
    {
        XManager.DAL.InitLogDAL _initLogDAL = new XManager.DAL.InitLogDAL();
        public InitLogControl() { }

        public InitLogControl(XManager.Common.ConnectionTargetType connectionTarget)
            : base(connectionTarget)
        { }

        protected override Type TargetType
        {
            get { return typeof(InitLog); }
        }

        public void Save(Object target)
        {
            _initLogDAL.Save(target);
        }

        public void Update(Object target)
        {
            _initLogDAL.Update(target);
        }

        public void SaveOrUpdate(Object target)
        {
            _initLogDAL.SaveOrUpdate(target);
        }

        /// <summary>
        /// Returns a non-generic IList, unlike LoadMemberCard. The dates and string filters are
        /// passed through untouched, so how null or empty filters behave is left to the DAL.
        /// </summary>
        public IList Load(DateTime start, DateTime end, string membercode,string operationtype,string shopcode)
        {
            return _initLogDAL.Load(start, end, membercode, operationtype, shopcode);
        }
        /// <summary>
        /// 查询指定会员卡
        /// </summary>
        /// <param name="membercode"></param>
        /// <param name="shopcode"></param>
        /// <returns></returns>
        public IList<InitLog> LoadMemberCard(string membercode,string shopcode)
        {
            // Typed list of log entries for one member code within one shop.
            return _initLogDAL.LoadMemberCard(membercode,shopcode);
        }
    }
}
