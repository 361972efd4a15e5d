/*
 * Gives the logic layer access to service commission settings, stored as
 * EmployeeServiceRoyaltySetInfo records, by performance code and by job code, and saves lists of
 * them. Each method passes its arguments straight to one EmployeeServiceRoyaltySetDAL created with
 * the instance and returns its result unchanged.
 */
using System;
using System.Collections.Generic;
using XManager.Common;
using XManager.Model;
using XManager.DAL;
using System.Collections;

namespace XManager.Logic
{
    public class EmployeeServiceRoyaltySetControl : LogicBase
    {
        /// <summary>
        /// Built with the instance; the class has only a parameterless constructor, so no
        /// connection target is chosen here.
        /// </summary>
        private EmployeeServiceRoyaltySetDAL _employeeServiceRoyaltySetDAL=new EmployeeServiceRoyaltySetDAL();

        protected override Type TargetType
        {
            get { return typeof(EmployeeServiceRoyaltySetInfo); }
        }

        public EmployeeServiceRoyaltySetControl()
        {
        }

        /// <summary>
        /// 根据性能编码加载员工提成视图
        /// </summary>
        /// <param name="shopCode"></param>
        /// <param name="performanceCode"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        public IList<EmployeeServiceRoyaltySetInfo> GetEmployeeServiceRoyaltySetByPerformanceCode(string shopCode, string performanceCode, string type)
        { 
            return _employeeServiceRoyaltySetDAL.GetEmployeeServiceRoyaltySetByPerformanceCode(shopCode, performanceCode,type);
        }

        /// <summary>
        /// 根据小类编码查服务提成的实体
        /// </summary>
        /// <param name="shopCode"></param>
        /// <param name="performanceCode"></param>
        /// <param name="jobCode">岗位编码</param>
        /// <param name="type"></param>
        /// <returns></returns>
        public EmployeeServiceRoyaltySetInfo GetEmployeeServiceRoyaltySetJobCode(string shopCode, string performanceCode,string jobCode, string type) 
        {
            // Returns a single entity rather than a list; what comes back when nothing matches is
            // decided by the DAL.
            return _employeeServiceRoyaltySetDAL.GetEmployeeServiceRoyaltySetJobCode(shopCode, performanceCode, jobCode, type);
        }

        /// <summary>
        /// 保存设置信息
        /// </summary>
        /// <param name="royaltySetList"></param>
        /// <returns></returns>
        public bool Save(IList<EmployeeServiceRoyaltySetInfo> royaltySetList) 
        {
            // The list is handed over in one call, and the DAL's bool is returned as is.
            return _employeeServiceRoyaltySetDAL.Save(royaltySetList);
        }

    }
}
