/*
 * Runs the named SQL query for remaining customer card balances, binding the shop code, the member
 * number and the card type as named parameters, and returns its rows as a non-generic list. The
 * class declares MemberCardInfo as its target type to the LogicBase base class.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using XManager.Model;
using XManager.Model.Extent.Temp;
using XManager.Common;

namespace XManager.Logic.ManageReport
{
    /// <summary>
    /// 顾客卡项剩余查询
    /// </summary>
    public class frmMemberCardBalance : LogicBase
    {
        #region 构造函数
        public frmMemberCardBalance() : base() { }
        public frmMemberCardBalance(XManager.Common.ConnectionTargetType connectionTarget) : base(connectionTarget) { }
        #endregion

        /// <summary>
        /// 顾客卡项剩余查询
        /// </summary>
        /// <param name="shopCode"></param>
        /// <param name="memberCode"></param>
        /// <param name="cardType"></param>
        /// <returns></returns>
        public IList GetList(string shopCode, string memberCode, AllType cardType)
        {
            // The query is looked up by its configured name. The parameter names bound below must
            // match the ones that query uses, and memberCode is bound under the name memberNum.
            SQLConfigHelper sqlConfig = new SQLConfigHelper("顾客卡项剩余查询");
            sqlConfig.SetPars("shopCode", shopCode);
            sqlConfig.SetPars("memberNum", memberCode);
            // The card type is bound as the AllType value itself, not converted to a string here.
            sqlConfig.SetPars("cardType", cardType);

            return sqlConfig.ExecuteList();
        }

        protected override Type TargetType
        {
            get { return typeof(MemberCardInfo); }
        }
    }
}
