/*
 * Gives the logic layer access to commission setup rules, stored as EmployeeJobPerformanceSetup
 * records, for service and sales work. Every method forwards its arguments unchanged to one
 * EmployeePerformanceRoyaltySetupDAL held by the instance and returns that call's result, with no
 * checks or caching here.
 */
using System;
using System.Collections.Generic;
using XManager.Model;
using System.Collections;
using XManager.DAL;
using XManager.Common;

namespace XManager.Logic
{
    public class EmployeePerformanceRoyaltySetupContorl : LogicBase
    {
        /// <summary>
        /// Created with each instance and without arguments, so the connection target given to the
        /// second constructor reaches only the base class, not this DAL.
        /// </summary>
        private EmployeePerformanceRoyaltySetupDAL _employeePerformanceRoyaltySetupDAL = new EmployeePerformanceRoyaltySetupDAL();
        
        public EmployeePerformanceRoyaltySetupContorl()
        {
        }

        public EmployeePerformanceRoyaltySetupContorl(ConnectionTargetType connectionTarget)
            : base(connectionTarget)
        { 
        }
        
       
        /// <summary>
        /// Names EmployeeJobPerformanceSetup as the entity type for the base class.
        /// </summary>
        protected override Type TargetType
        {
            get { return typeof(EmployeeJobPerformanceSetup); }
        }

        /// <summary>
        /// 加载所有维修的信息
        /// </summary>
        /// <returns></returns>
        public IList<EmployeeJobPerformanceSetup> LoadServiceALL()
        {
            return _employeePerformanceRoyaltySetupDAL.LoadServiceALL();
        }
        /// <summary>
        /// 加载特定的维修信息
        /// </summary>
        /// <param name="Code"></param>
        /// <returns></returns>
        public IList<EmployeeJobPerformanceSetup> LoadServiceCode(string Code)
        {
            // Code goes to the DAL as given, with no null or empty check made here.
            return _employeePerformanceRoyaltySetupDAL.LoadServiceCode(Code);
        }
        /// <summary>
        /// 加载销售的所有信息
        /// </summary>
        /// <returns></returns>
        public IList<EmployeeJobPerformanceSetup> LoadSaleALL()
        {
            return _employeePerformanceRoyaltySetupDAL.LoadSaleALL();
        }
        /// <summary>
        /// 加载销售的特定信息
        /// </summary>
        /// <param name="Code"></param>
        /// <returns></returns>
        public IList<EmployeeJobPerformanceSetup> LoadSaleCode(string Code)
        {
            return _employeePerformanceRoyaltySetupDAL.LoadSaleCode(Code);
        }
        /// <summary>
        /// 保存单条的提成信息
        /// </summary>
        /// <param name="target"></param>
        /// <returns></returns>
        public bool SaveOrUpdate(object target)
        {
            // target is typed object and passed on without a type check, so the DAL decides what
            // it accepts; the bool comes straight from the DAL.
            return _employeePerformanceRoyaltySetupDAL.SaveOrUpdate(target);
        }
        /// <summary>
        /// 保存多条的提成信息
        /// </summary>
        /// <param name="Emp"></param>
        /// <returns></returns>
        public bool SaveList(IList <EmployeeJobPerformanceSetup > Emp)
        {
            // The whole list goes to the DAL in one call, and its result is returned unchanged.
            return _employeePerformanceRoyaltySetupDAL.SaveList(Emp);
        }
    }
}
