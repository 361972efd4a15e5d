/*
 * Serves employee job-assignment data as a logic layer over SelaEmployeeJobInFoDAL. Every public
 * member forwards its arguments unchanged to one shared DAL instance and returns its result, so
 * the queries, deletes and saves behind them are carried out in the DAL. The class keeps no state
 * apart from that field. The practical-operation and cash deletes come in pairs: a parameterless
 * one that returns nothing and a WithServer one that takes an object and reports success as a
 * bool.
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
    /// 工作分配
    /// </summary>
    public class SelaEmployeeJobInFoContorl : LogicBase
    {
        public SelaEmployeeJobInFoContorl()
        {
        }
        public SelaEmployeeJobInFoContorl(ConnectionTargetType connectionTarget)
            : base(connectionTarget)
        {
        }
        /// <summary>
        /// Built with its parameterless constructor, so the connection target given to the second
        /// constructor reaches LogicBase only.
        /// </summary>
        SelaEmployeeJobInFoDAL _selaEmployeeJobInFoDAL = new SelaEmployeeJobInFoDAL();

        /// <summary>
        /// Reports SelaEmployeeJobInFo to LogicBase as the model type, while LoadServiceJob and
        /// SaveOrUpdate work with EmployeeJobInFo instead.
        /// </summary>
        protected override Type TargetType
        {
            get { return typeof(SelaEmployeeJobInFo); }
        }
        /// <summary>
        /// 待作处理，录入
        /// </summary>        
        public bool SaveList(SelaEmployeeJobInFo Emp)
        {
            // Returns the DAL's success flag unchanged; this layer adds no check of Emp.
            return _selaEmployeeJobInFoDAL.SaveList(Emp);
        }


        /// <summary>
        /// 删除表TbSalaEmployeeJobInFoList数据
        /// </summary>
        public void TruncateTabel(string TypeCode)
        {
            // TypeCode is forwarded as is; ServiceTruncateTabel below takes the same argument.
            _selaEmployeeJobInFoDAL.TruncateTabel(TypeCode);
        }

        /// <summary>
        /// 删除表服务员分配数据
        /// </summary>
        public void ServiceTruncateTabel(string TypeCode)
        {
            _selaEmployeeJobInFoDAL.ServiceTruncateTabel(TypeCode);
        }


        /// <summary>
        /// 删除表 实操分配明细
        /// </summary>
        public void PracticalOperationTruncateTabel()
        {
            _selaEmployeeJobInFoDAL.PracticalOperationTruncateTabel();
        }


        /// <summary>
        /// 删除表 PracticalOperationTruncateTabelWithServer
        /// </summary>
        public bool PracticalOperationTruncateTabelWithServer(object target)
        {
            // Takes an untyped target and returns the DAL's bool, unlike the parameterless
            // PracticalOperationTruncateTabel above, which returns nothing.
            return _selaEmployeeJobInFoDAL.PracticalOperationTruncateTabelWithServer(target);
        }


        /// <summary>
        /// 删除表 收银分配明细
        /// </summary>
        public void CashTruncateTabel()
        {
            _selaEmployeeJobInFoDAL.CashTruncateTabel();
        }


        /// <summary>
        /// 删除表 CashTruncateTabelWithServer
        /// </summary>
        public bool CashTruncateTabelWithServer(object target)
        {
            return _selaEmployeeJobInFoDAL.CashTruncateTabelWithServer(target);
        }

        /// <summary>
        /// 服务员大岗工作类型中的明细（一个服务员分配多个大岗）
        /// </summary>
        /// <returns></returns>
        public IList<EmployeeJobInFo> LoadServiceJob()
        {
            return _selaEmployeeJobInFoDAL.LoadServiceJob();
        }

        /// <summary>
        /// 取得服务员名称，查询后
        /// </summary>
        public IList<SelaEmployeeJobInFo> LoadServiceALL()
        {
            return _selaEmployeeJobInFoDAL.LoadServiceALL();
        }


        /// <summary>
        /// 销售项目
        /// </summary>
        public IList<SelaEmployeeJobInFo> LoadSaleJobByTypeCode(string Type,string TypeCode,string ShopCode)
        {
            // Arguments are forwarded in the order Type, TypeCode, ShopCode.
            return _selaEmployeeJobInFoDAL.LoadSaleJobByTypeCode(Type,TypeCode,ShopCode);
        }


        /// <summary>
        /// 取得实操项目，查询后
        /// </summary>
        public IList<SelaEmployeeJobInFo> LoadPracticalOperationSaleJob()
        {
            return _selaEmployeeJobInFoDAL.LoadPracticalOperationSaleJob();
        }

        /// <summary>
        /// 取得实操项目，查询后
        /// </summary>
        public IList<SelaEmployeeJobInFo> LoadPracticalOperationSaleJobALL()
        {
            return _selaEmployeeJobInFoDAL.LoadPracticalOperationSaleJobALL();
        }


        /// <summary>
        /// 取得收银员，查询后
        /// </summary>
        public IList<SelaEmployeeJobInFo> LoadCashSaleJob()
        {
            return _selaEmployeeJobInFoDAL.LoadCashSaleJob();
        }

        /// <summary>
        /// 取得收银员，查询后
        /// </summary>
        public IList<SelaEmployeeJobInFo> LoadCashSaleJobAll()
        {
            return _selaEmployeeJobInFoDAL.LoadCashSaleJobAll();
        }

        /// <summary>
        /// 销售员大岗工作类型中的明细（一个销售员分配多个大岗）
        /// </summary>
        /// <returns></returns>
        public IList<SelaEmployeeJobInFo> LoadSaleJob(string SmallJobCode,string type,string SalePerformanceCode,string ShopCode)
        {
            // Four arguments are forwarded in order: SmallJobCode, type, SalePerformanceCode,
            // ShopCode.
            return _selaEmployeeJobInFoDAL.LoadSaleJob(SmallJobCode, type, SalePerformanceCode, ShopCode);
        }

        /// <summary>
        /// 取得销售项目，查询后
        /// </summary>
        public IList<SelaEmployeeJobInFo> LoadSaleALL()
        {
            return _selaEmployeeJobInFoDAL.LoadSaleALL();
        }
       
     

      

        /// <summary>
        /// 保存方案结果方法
        /// </summary>
        /// <param name="list"></param>

        public bool SaveOrUpdate(IList<EmployeeJobInFo> list)
        {
            // Hands the whole list to the DAL in one call and returns its single bool; the list
            // holds EmployeeJobInFo, not the SelaEmployeeJobInFo type this control reports.
            return _selaEmployeeJobInFoDAL.SaveOrUpdate(list);
        }



         /// <summary>
        /// 查询出保存行的*****作员分岗位信息
        /// </summary>
        public IList<SelaEmployeeJobInFo> GetEmployeeAllJobTypeList(string shopcode)
        {
            // The shop code is the only filter; GetPOEmployeeAllJobTypeList below takes the same
            // argument for the practical-operation posts.
            return _selaEmployeeJobInFoDAL.GetEmployeeAllJobTypeList(shopcode);
        }

        /// <summary>
        /// 查询出保存行的实操分岗位信息
        /// </summary>
        public IList<SelaEmployeeJobInFo> GetPOEmployeeAllJobTypeList(string shopcode)
        {
            return _selaEmployeeJobInFoDAL.GetPOEmployeeAllJobTypeList(shopcode);
        }
      
       
       


       
    }
}
