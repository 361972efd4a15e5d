/*
 * Reads member-information change logs. Both constructors get a MemberInfoChangeLogDAL from the
 * field initializer, and Load hands the time range, member, operating-employee and shop filters to
 * it, returning its list unchanged.
 */
using System;
using System.Collections.Generic;
using XManager.Model;
using XManager.Common;
using XManager.DAL;

namespace XManager.Logic
{
    public class MemberInfoChangeLogControl : LogicBase
    {
        MemberInfoChangeLogDAL _memberinfologDAL = new MemberInfoChangeLogDAL();

        public MemberInfoChangeLogControl() { }

        public MemberInfoChangeLogControl(ConnectionTargetType connectionTarget) : base(connectionTarget) { }

        protected override Type TargetType
        {
            get { return typeof(MemberInfoChangeLogs); }
        }

        /// <summary>
        /// 读取会员信息变更日志
        /// </summary>
        public IList<MemberInfoChangeLogs> Load(DateTime start, DateTime end, string membercode, string operationEmployeCode, string shopcode)
        {
            return _memberinfologDAL.Load(start, end, membercode, operationEmployeCode, shopcode);
        }
    }
}
