/*
 * Pushes replacement lists of employees, members, units, goods and customised times cards into the
 * database, one list type per method. Each method forwards to a single ResetZjmDAL instance and
 * returns its boolean result unchanged. No logic sits between caller and DAL, and the methods are
 * independent, so callers choose which lists to send and in what order.
 */
using System;
using System.Collections.Generic;
using XManager.Common;
using XManager.DAL;
using XManager.Model;

namespace XManager.Logic
{
    /// <summary>
    /// 资金帐与新数据同步
    /// </summary>
    public class ResetZjmControl : LogicBase
    {
        /// <summary>
        /// One DAL instance, built by a field initializer, serves all methods. It does not receive
        /// the connection target given to the constructor.
        /// </summary>
        ResetZjmDAL _resetZjmDAL = new ResetZjmDAL();
        #region 构造函数

        public ResetZjmControl()
            : base()
        {
        }
        /// <summary>
        /// The connection target goes only to LogicBase.
        /// </summary>
        public ResetZjmControl(ConnectionTargetType connectionTarget)
            : base(connectionTarget)
        {
        }
        #endregion

        #region 更新员工资料
        /// <summary>
        /// 更新员工资料-------这个版本必须要清除掉数据库的数据再更新
        /// </summary>
        /// <param name="_listEmp">员工集合</param>
        /// <returns>成功或失败</returns>
        public bool UpdateEmployeeInfo(IList<EmployeeInfo> _listEmp)
        {
            // There is no exception handling here, so anything the DAL throws reaches the caller;
            // otherwise the bool is the DAL's own result.
            return _resetZjmDAL.UpdateEmployeeInfo(_listEmp);
        }
        #endregion

        #region 更新会员资料
        /// <summary>
        /// 更新会员资料-------这个版本必须要清除掉数据库的数据再更新
        /// </summary>
        /// <param name="_listMem">会员集合</param>
        /// <returns>成功或失败</returns>
        public bool UpdateMemberInfo(IList<MemberInfo> _listMem)
        {
            return _resetZjmDAL.UpdateMemberInfo(_listMem);
        }
        #endregion

        #region 更新项目
        /// <summary>
        /// 更新项目-------这个版本必须要清除掉数据库的数据再更新
        /// </summary>
        /// <param name="_listUnit">项目集合</param>
        /// <returns>成功或失败</returns>
        public bool UpdateUnitInfo(IList<UnitInfo> _listUnit)
        {
            return _resetZjmDAL.UpdateUnitInfo(_listUnit);
        }
        #endregion

        #region 更新商品
        /// <summary>
        /// 更新商品-------这个版本必须要清除掉数据库的数据再更新
        /// </summary>
        /// <param name="_listGoods">产品集合</param>
        /// <returns>成功或失败</returns>
        public bool UpdateGoodsInfo(IList<GoodsInfo> _listGoods)
        {
            return _resetZjmDAL.UpdateGoodsInfo(_listGoods);
        }
        #endregion

        #region 更新定制次卡

        /// <summary>
        /// 更新定制次卡-------这个版本必须要清除掉数据库的数据再更新
        /// </summary>
        /// <param name="_listTimesCard">定制次卡集合</param>
        /// <returns>成功或失败</returns>
        public bool UpdateCustomizationTimesCardInfo(IList<CustomizationTimesCardInfo> _listTimesCard)
        {
            return _resetZjmDAL.UpdateCustomizationTimesCardInfo(_listTimesCard);
        }

        #endregion

        /// <summary>
        /// 目标数据类型
        /// </summary>
        protected override Type TargetType
        {
            get
            {
                // Reports EmployeeInfo even though the methods also handle members, units, goods
                // and times cards, so anything LogicBase does with TargetType sees the employee
                // type.
                return typeof(EmployeeInfo);
            }
        }      
    }
}
