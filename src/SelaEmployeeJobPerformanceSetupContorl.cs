/*
 * Serves performance-setup data for employee job posts as a logic layer over
 * SelaEmployeeJobPerformanceSetupDAL. Each public member forwards its arguments unchanged to one
 * shared DAL instance and returns its result, and the class holds no other state. It has the same
 * shape as the job-assignment control: paired deletes (a parameterless form and an object-taking
 * WithServer form), loaders filtered by type, code and shop, and SaveList overloads for a single
 * setup or a list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using XManager.Common;
using XManager.DAL;
using XManager.Model;

namespace XManager.Logic
{
    /// <summary>
    /// 业绩设定
    /// </summary>
    public class SelaEmployeeJobPerformanceSetupContorl : LogicBase
    {
        public SelaEmployeeJobPerformanceSetupContorl()
        {
        }
        public SelaEmployeeJobPerformanceSetupContorl(ConnectionTargetType connectionTarget)
            : base(connectionTarget)
        {
        }
        /// <summary>
        /// Created with its parameterless constructor, so the connection target given to the second
        /// constructor goes to LogicBase only.
        /// </summary>
        SelaEmployeeJobPerformanceSetupDAL _selaEmployeeJobPerformanceSetupDAL = new SelaEmployeeJobPerformanceSetupDAL();

        /// <summary>
        /// 删除表TbSalaEmployeeJobPerformanceSetupList数据
        /// </summary>
        public void TruncateTabel(string TypeCode)
        {
            _selaEmployeeJobPerformanceSetupDAL.TruncateTabel(TypeCode);
        }


         /// <summary>
        /// 删除服务员岗位数据
        /// </summary>
        public void ServiceTruncateTabel(string TypeCode)
        {
            _selaEmployeeJobPerformanceSetupDAL.ServiceTruncateTabel(TypeCode);
        }


        /// <summary>
        /// 删除表 实操业绩明细
        /// </summary>
        public bool PracticalOperationTruncateTabelWithServer(object target)
        {
            // Returns the DAL's bool for an untyped target, while PracticalOperationTruncateTabel
            // below returns nothing.
            return _selaEmployeeJobPerformanceSetupDAL.PracticalOperationTruncateTabelWithServer(target);
        }


        /// <summary>
        /// 删除表 实操分配明细
        /// </summary>
        public void PracticalOperationTruncateTabel()
        {
            _selaEmployeeJobPerformanceSetupDAL.PracticalOperationTruncateTabel();
        }


        /// <summary>
        /// 删除表 收银业绩明细
        /// </summary>
        public void CashTruncateTabel()
        {
            _selaEmployeeJobPerformanceSetupDAL.CashTruncateTabel();
        }


        /// <summary>
        /// 删除表 CashTruncateTabelWithServer
        /// </summary>
        public bool CashTruncateTabelWithServer(object target)
        {
            return _selaEmployeeJobPerformanceSetupDAL.CashTruncateTabelWithServer(target);
        }

        /// <summary>
        /// 待作处理，录入
        /// </summary>        
        public bool SaveList(SelaEmployeeJobPerformanceSetup Emp)
        {
            // Overload for one SelaEmployeeJobPerformanceSetup; the SaveList further down takes a
            // list of EmployeeJobPerformanceSetup, so which one runs depends on the argument's
            // static type.
            return _selaEmployeeJobPerformanceSetupDAL.SaveList(Emp);
        }
        /// <summary>
        /// Reports SelaEmployeeJobPerformanceSetup to LogicBase as the model type, though the
        /// service loaders return EmployeeJobPerformanceSetup lists.
        /// </summary>
        protected override Type TargetType
        {
            get { return typeof(SelaEmployeeJobPerformanceSetup); }
        }

        /// <summary>
        /// 取得服务员名称，查询后
        /// </summary>
        public IList<EmployeeJobPerformanceSetup> LoadServiceALL()
        {
            return _selaEmployeeJobPerformanceSetupDAL.LoadServiceALL();
        }

        /// <summary>
        /// 某个服务员全部服务员业绩设定数据
        /// </summary>
        public IList<EmployeeJobPerformanceSetup> LoadServiceCode(string Code)
        {
            // Loads the setups for a single code, unlike LoadServiceALL, which takes no filter.
            return _selaEmployeeJobPerformanceSetupDAL.LoadServiceCode(Code);
        }

        /// <summary>
        /// 销售项目
        /// </summary>
        public IList<SelaEmployeeJobPerformanceSetup> LoadSaleALL(string Type, string TypeCode, string ShopCode)
        {
            return _selaEmployeeJobPerformanceSetupDAL.LoadSaleALL(Type, TypeCode, ShopCode);
        }

        /// <summary>
        /// 取得项目，查询后
        /// </summary>
        public IList<SelaEmployeeJobPerformanceSetup> LoadPracticalOperationSaleALL()
        {
            return _selaEmployeeJobPerformanceSetupDAL.LoadPracticalOperationSaleALL();
        }


        /// <summary>
        /// 取得项目，查询后
        /// </summary>
        public IList<SelaEmployeeJobPerformanceSetup> LoadCashSaleALL()
        {
            return _selaEmployeeJobPerformanceSetupDAL.LoadCashSaleALL();
        }

        /// <summary>
        /// 销售项目分组数据
        /// </summary>
        public IList<SelaEmployeeJobPerformanceSetup> ServiceLoadSaleALL()
        {
            return _selaEmployeeJobPerformanceSetupDAL.ServiceLoadSaleALL();
        }

        /// <summary>
        /// 保存前用编码取数据
        /// </summary>
        public IList<SelaEmployeeJobPerformanceSetup> LoadSaleCode(string Code, string type, string SalePerformanceCode, string ShopCode)
        {
            // Arguments are forwarded in the order Code, type, SalePerformanceCode, ShopCode, the
            // same shape as LoadSaleJob in the job-assignment control.
            return _selaEmployeeJobPerformanceSetupDAL.LoadSaleCode(Code, type, SalePerformanceCode, ShopCode);
        }

        /// <summary>
        /// 销售员大岗工作类型中的明细（一个销售员分配多个大岗）
        /// </summary>
        /// <returns></returns>
        public IList<SelaEmployeeJobPerformanceSetup> LoadSaleType(string type, string lei, string SalePerformanceCode, string ShopCode)
        {
            // Forwards type, lei, SalePerformanceCode and ShopCode in that order.
            return _selaEmployeeJobPerformanceSetupDAL.LoadSaleType(type, lei, SalePerformanceCode, ShopCode);
        }


        /// <summary>
        /// 保存方案结果方法
        /// </summary>
        /// <param name="target"></param>

        public bool SaveOrUpdate(object target)
        {
            // Accepts any object and returns the DAL's bool; no type check happens here.
            return _selaEmployeeJobPerformanceSetupDAL.SaveOrUpdate(target);
           
        }


        /// <summary>
        /// 保存list集合
        /// </summary>
        public bool SaveList(IList<EmployeeJobPerformanceSetup> Emp)
        {
            // Sends the whole list in one DAL call and returns a single bool for all items.
            return _selaEmployeeJobPerformanceSetupDAL.SaveList(Emp);
        }


        /// <summary>
        /// 查询出保存行的分组信息
        /// </summary>
        public IList<SelaEmployeeJobPerformanceSetup> GetGroupList(string shopcode)
        {
            // The shop code is the only filter; GetPOGroupList below takes the same argument.
            return _selaEmployeeJobPerformanceSetupDAL.GetGroupList(shopcode);
        }

        /// <summary>
        /// 查询出保存行的分组信息
        /// </summary>
        public IList<SelaEmployeeJobPerformanceSetup> GetPOGroupList(string shopcode)
        {
            return _selaEmployeeJobPerformanceSetupDAL.GetPOGroupList(shopcode);
        }
    }
}
