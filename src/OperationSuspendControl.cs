using System;
using System.Collections.Generic;
using XManager.Common;
using XManager.DAL;
using XManager.Model;

namespace XManager.Logic
{
    /// <summary>
    /// 操作挂起控信
    /// </summary>
    public class OperationSuspendControl : LogicBase
    {
        OperationSuspendDAL _operationSuspendControl = new OperationSuspendDAL();

        /// <summary>
        /// 构造函数
        /// </summary>
        public OperationSuspendControl() { }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="connectionTarget">连接对象参数</param>
        public OperationSuspendControl(ConnectionTargetType connectionTarget)
            : base(connectionTarget) { }

        /// <summary>
        /// 目标类型
        /// </summary>
        protected override System.Type TargetType
        {
            get { return typeof(XManager.Model.OperationSuspend); }
        }

        /// <summary>
        /// 挂起
        /// </summary>
        /// <param name="operationSuspend">挂起操作信息</param>
        /// <param name="employeeStateList">挂起员工状态IList</param>
        /// <returns>是否操作成功</returns>
        public bool Suspend(XManager.Model.OperationSuspend operationSuspend, List<EmployeeWorkingState> employeeStateList)
        {
            // This overload also passes the staff working states, so suspending can change
            // employee states along with the order.
            return _operationSuspendControl.Suspend(operationSuspend, employeeStateList);
        }

        /// <summary>
        /// 挂起
        /// </summary>
        /// <param name="operationSuspend">挂起操作信息</param>
        /// <returns>是否操作成功</returns>
        public bool Suspend(XManager.Model.OperationSuspend operationSuspend)
        {
            return _operationSuspendControl.Suspend(operationSuspend);
        }

        /// <summary>
        /// 加载挂起操作信息
        /// </summary>
        /// <param name="operationType">操作类型</param>
        /// <returns>挂起操作信息</returns>
        public IList<OperationSuspend> Load(string operationType)
        {
            return _operationSuspendControl.Load(operationType);
        }

        /// <summary>
        /// 加载挂起操作信息
        /// </summary>
        /// <param name="operationType">操作类型</param>
        /// <param name="bo"></param>
        /// <returns>挂起操作信息</returns>
        public IList<OperationSuspend> Load(string operationType, int bo)
        {
            // bo is passed unchanged to the DAL, which decides what it means.
            return _operationSuspendControl.Load(operationType, bo);
        }

        /// <summary>
        /// 保存
        /// </summary>
        /// <param name="target">操作挂起对象实体</param>
        public void Save(object target)
        {
            _operationSuspendControl.Save(target);
        }

        /// <summary>
        /// 修改
        /// </summary>
        /// <param name="target">操作挂起对象实体</param>
        public void Update(object target)
        {
            _operationSuspendControl.Update(target);
        }

        /// <summary>
        /// 保存或修改
        /// </summary>
        /// <param name="target">操作挂起对象实体</param>
        public void SaveOrUpdate(object target)
        {
            _operationSuspendControl.SaveOrUpdate(target);
        }

        /// <summary>
        /// 根据挂起单据号获取操作挂起
        /// </summary>
        /// <param name="suspendTicketCode">挂起单据号</param>
        public IList<OperationSuspend> LoadList(string suspendTicketCode)
        {
            return _operationSuspendControl.LoadList(suspendTicketCode);
        }

        /// <summary>
        /// 删除挂起
        /// </summary>
        /// <param name="suspendTicketCode">挂起单据号</param>
        public bool Delete(string suspendTicketCode)
        {
            // Deletes by suspend ticket code, so every row sharing that code is affected.
            return _operationSuspendControl.Delete(suspendTicketCode);
        }

        /// <summary>
        /// 根据客户名字模糊查询单据号
        /// </summary>
        /// <param name="suspendmembername">客户名字</param>
        /// <returns></returns>
        public IList<OperationSuspend> LoadTF(string suspendmembername)
        {
            // Finds suspended tickets by a fuzzy match on the member name.
            return _operationSuspendControl.LoadTF(suspendmembername);
        }

        /// <summary>
        /// 更新所有数据至档案库
        /// </summary>
        public void UpdateAll()
        {
            _operationSuspendControl.UpdateAll();
        }
        /// <summary>
        /// 更新并保存
        /// </summary>
        /// <param name="target"></param>
        public void UpdateAndSave(object target)
        {
            _operationSuspendControl.UpdateAndSave(target);
        }

        /// <summary>
        /// 初始加载挂起单
        /// </summary>
        /// <returns></returns>
        public IList<OperationSuspend> Load()
        {
            return _operationSuspendControl.Load();
        }
        /// <summary>
        /// 根据日期加载操作挂起信息
        /// </summary>
        /// <param name="shopcode">门店名称</param>
        /// <param name="datetime">时间</param>
        /// <returns></returns>
        public IList<OperationSuspend> LoadByDateTime(string shopcode, DateTime datetime)
        {
            // Filters held orders by shop and date.
            return _operationSuspendControl.LoadByDateTime(shopcode, datetime);
        }
    }
}
