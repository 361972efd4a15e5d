/*
 * Serves MemberInfoExt lookups by delegating to one MemberInfoExDAL created per control instance,
 * while TargetType ties the LogicBase side to MemberInfoExt. Getmember passes the member and shop
 * codes straight through.
 */
using System;
using System.Collections.Generic;
using XManager.Common;
using XManager.Model;
using XManager.DAL;

namespace XManager.Logic
{
    public class MemberInfoExControl : LogicBase 
    {
        MemberInfoExDAL _memberInfoExDAL = new MemberInfoExDAL();

        protected override Type TargetType
        {
            get { return typeof(MemberInfoExt); }
        }

        public MemberInfoExt Getmember(string memberCode, string shopCode)
        {
            return _memberInfoExDAL.Getmember(memberCode, shopCode);
        }

        /// <summary>
        /// 从扩展会员信息表里获取数据
        /// </summary>
        /// <returns></returns>
        public IList<MemberInfoExt> GetMemberExInfoList()
        {
            return _memberInfoExDAL.GetMemberExInfoList();
        }
    }
}
