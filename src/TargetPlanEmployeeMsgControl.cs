using System;
using System.Collections.Generic;
using NHibernate;
using XManager.DAL;
using XManager.Common;
using XManager.Model;
using System.Collections;

namespace XManager.Logic
{
    /// <summary>
    /// Reads and stores staff daily-target data and the per-employee daily figures measured against
    /// it.
    /// </summary>
    public class TargetPlanEmployeeMsgControl : LogicBase
    {
        /// <summary>
        /// The DAL is created per instance, independent of the constructor used.
        /// </summary>
        private TargetPlanEmployeeMsgDAL _targetPlanEmployeeMsgDAL = new TargetPlanEmployeeMsgDAL();

        protected override Type TargetType
        {
            get { return typeof(TargetPlanEmployeeMsg); }
        }

        public TargetPlanEmployeeMsgControl()
        { }

        public TargetPlanEmployeeMsgControl(ConnectionTargetType connectionTarget)
            : base(connectionTarget)
        { }


        /// <summary>
        /// 根据对象保存
        /// </summary>
        /// <param name="target"></param>
        public void Save(TargetPlanEmployeeMsg target)
        {
            _targetPlanEmployeeMsgDAL.Save(target);
        }

        /// <summary>
        /// 根据对象更新
        /// </summary>
        /// <param name="target"></param>
        public void Update(object target)
        {
            _targetPlanEmployeeMsgDAL.Update(target);
        }

        /// <summary>
        /// 获取该员工计划员工目标表
        /// </summary>
        /// <param name="shopcode"> 门店单号</param>
        /// <returns></returns>
        public TargetPlanEmployeeMsg GetTargetPlanEmployeeByCode(string EmployeeCode, DateTime CurrentTime, string shopcode)
        {
            return _targetPlanEmployeeMsgDAL.GetTargetPlanEmployeeByCode(EmployeeCode, CurrentTime, shopcode);
        }
        /// <summary>
        /// 获取所有员工当天的项目销售数量计算
        /// </summary>
        /// <param name="shopcode">门店编号</param>
        /// <param name="CurrentTime">当天时间</param>
        /// <returns></returns>
        public Dictionary<string, int> GetAllEmployeeRevsionCustomerNumber(string shopcode, DateTime CurrentTime)
        {
            return _targetPlanEmployeeMsgDAL.GetAllEmployeeRevsionCustomerNumber(shopcode, CurrentTime);
        }
        /// <summary>
        /// 查询全部员工实销客户-根据消费人查询
        /// </summary>
        /// <param name="shopcode">门店编号</param>
        /// <param name="CurrentTime">当天时间</param>
        /// <returns></returns>
        public Dictionary<string, int> GetAllEmployeeRevsionArriveNumber(string shopcode, DateTime CurrentTime)
        {
            return _targetPlanEmployeeMsgDAL.GetAllEmployeeRevsionArriveNumber(shopcode, CurrentTime);
        }
        /// <summary>
        /// 找到所有员工-当天的服务次数
        /// </summary>
        /// <param name="shopcode">门店编号</param>
        /// <param name="CurrentTime">当天时间</param>
        /// <returns>员工编码-服务次数</returns>
        public Dictionary<string, int> GetAllEmployeeServiceMemberTimes(string shopcode, DateTime CurrentTime)
        {
            return _targetPlanEmployeeMsgDAL.GetAllEmployeeServiceMemberTimes(shopcode, CurrentTime);
        }
        /// <summary>
        /// 获取所有员工当天做过项目数量计算
        /// </summary>
        /// <param name="shopcode">门店编号</param>
        /// <param name="CurrentTime">当天时间</param>
        /// <returns></returns>
        public Dictionary<string, int> GetAllEmployeeOperationItem(string shopcode, DateTime CurrentTime)
        {
            return _targetPlanEmployeeMsgDAL.GetAllEmployeeOperationItem(shopcode, CurrentTime);
        }
        /// <summary>
        /// 获取预约客户数量
        /// </summary>
        /// <param name="shopcode"> 门店单号</param>
        /// <param name="employeecode">员工code</param>
        /// <param name="CurrentTime">当天时间</param>
        /// <returns></returns>
        public int GetAppointCustomerNumber(string shopcode, string employeecode, DateTime CurrentTime)
        {
            return _targetPlanEmployeeMsgDAL.GetAppointCustomerNumber(shopcode, employeecode, CurrentTime);
        }
        /// <summary>
        /// 获取今日消费
        /// </summary>
        /// <param name="shopcode"> 门店单号</param>
        /// <param name="employeecode">员工code</param>
        /// <param name="CurrentTime">当天时间</param>
        /// <returns></returns>
        public IList<ConsumptionMsg> GetToDayConsumptionMsg(string shopcode, string employeecode, DateTime CurrentTime)
        {
            return _targetPlanEmployeeMsgDAL.GetToDayConsumptionMsg(shopcode, employeecode, CurrentTime);
        }
        /// <summary>
        /// 获取今日欠款
        /// </summary>
        /// <param name="shopcode"> 门店单号</param>
        /// <param name="employeecode">员工code</param>
        /// <param name="CurrentTime">当天时间</param>
        /// <returns></returns>
        public IList<ArrearageMsg> GetToDayArrearageMsg(string shopcode, string employeecode, DateTime CurrentTime)
        {
            return _targetPlanEmployeeMsgDAL.GetToDayArrearageMsg(shopcode, employeecode, CurrentTime);
        }
        /// <summary>
        /// 获取今日回款
        /// </summary>
        /// <param name="shopcode"> 门店单号</param>
        /// <param name="employeecode">员工code</param>
        /// <param name="CurrentTime">当天时间</param>
        /// <returns></returns>
        public IList<PerformanceCompensationMsg> GetToDayPerformanceCompensationMsg(string shopcode, string employeecode, DateTime CurrentTime)
        {
            return _targetPlanEmployeeMsgDAL.GetToDayPerformanceCompensationMsg(shopcode, employeecode, CurrentTime);
        }
        /// <summary>
        /// 获取今日消费-员工PO
        /// </summary>
        /// <param name="shopcode"> 门店单号</param>
        /// <param name="employeecode">员工code</param>
        /// <param name="CurrentTime">当天时间</param>
        /// <returns></returns>
        public IList<ConsumptionMsg> GetToDayPOConsumptionMsg(string shopcode, string employeecode, DateTime CurrentTime)
        {
            return _targetPlanEmployeeMsgDAL.GetToDayPOConsumptionMsg(shopcode, employeecode, CurrentTime);
        }
        /// <summary>
        /// 获取今日欠款-员工PO
        /// </summary>
        /// <param name="shopcode"> 门店单号</param>
        /// <param name="employeecode">员工code</param>
        /// <param name="CurrentTime">当天时间</param>
        /// <returns></returns>
        public IList<ArrearageMsg> GetToDayPOArrearageMsg(string shopcode, string employeecode, DateTime CurrentTime)
        {
            return _targetPlanEmployeeMsgDAL.GetToDayPOArrearageMsg(shopcode, employeecode, CurrentTime);
        }

        /// <summary>
        /// 获取预约取消
        /// </summary>
        /// <param name="shopcode">门店单号</param>
        /// <param name="employeecode">员工code</param>
        /// <param name="CurrentTime">当天时间</param>
        /// <returns>预约取消次数</returns>
        public int GetRevsionCancelNumber(string shopcode, string employeecode, DateTime CurrentTime)
        {
            return _targetPlanEmployeeMsgDAL.GetRevsionCancelNumber(shopcode, employeecode, CurrentTime);
        }

        /// <summary>
        /// 获取服务人次
        /// </summary>
        /// <param name="shopcode">门店单号</param>
        /// <param name="employeecode">员工code</param>
        /// <param name="CurrentTime">当天时间</param>
        /// <returns>服务人次</returns>
        public int GetServiceMemberTimes(string shopcode, string employeecode, DateTime CurrentTime)
        {
            return _targetPlanEmployeeMsgDAL.GetServiceMemberTimes(shopcode, employeecode, CurrentTime);
        }

        /// <summary>
        /// 本月 预约客户数
        /// </summary>
        /// <param name="shopcode">门店单号</param>
        /// <param name="employeecode">员工code</param>
        /// <param name="CurrentTime">当天时间</param>
        /// <returns>本月 预约客户数</returns>
        public int GetMonthAppointMemberTimes(string shopcode, string employeecode, DateTime CurrentTime)
        {
            return _targetPlanEmployeeMsgDAL.GetMonthAppointMemberTimes(shopcode, employeecode, CurrentTime);
        }
    }
}
