/*
 * Implements ISendMessageToMobileApp and adds helpers that save and load push settings, all backed
 * by one PushSendMessageDAL per instance. Each member hands its arguments to the DAL and returns
 * what it gives back. The exception is SaveEmployee, which throws NotSupportedException for any
 * input. TargetType reports PurviewModel to LogicBase.
 */
using System;
using System.Collections.Generic;
using XManager.DAL;
using XManager.Model;
using XManager.Common;


namespace XManager.Logic
{
    public class PushSendMessageControl : LogicBase,ISendMessageToMobileApp
    {
        
        protected override System.Type TargetType
        {
            get { return typeof(PurviewModel); }
        }

        /// <summary>
        /// The field initializer runs on every construction, so each control gets its own DAL.
        /// </summary>
        private PushSendMessageDAL _pushSendMessageDAL = new PushSendMessageDAL();

        public bool SavePurview(IList<PushSendParameter> purview, string str,string parentcode,string shopCode)
        {
            return _pushSendMessageDAL.SavePurview(purview, str, parentcode, shopCode);
        }


        /// <summary>
        /// Overload that adds menumark. The four-argument version above calls the DAL overload
        /// without it.
        /// </summary>
        public bool SavePurview(IList<PushSendParameter> purview, string str,string parentcode,string shopCode,string menumark)
        {
            return _pushSendMessageDAL.SavePurview(purview, str, parentcode, shopCode,menumark);
        }


        /// <summary>
        /// Returns nothing, so callers can't learn the outcome of the phone update from here.
        /// </summary>
        public void UpdateEmployeePushSendPurviewPhone(string code,string phone)
        {
            _pushSendMessageDAL.UpdateEmployeePushSendPurviewPhone(code,phone);
        }

        public IList<PushSendParameter> LoadDayEndSet(string parentCode)
        {
            return _pushSendMessageDAL.LoadDayEndSet(parentCode);
        }

        public IList<PushSendParameter> LoadNumberSet(string parentCode, string menumark)
        {
            return _pushSendMessageDAL.LoadNumberSet(parentCode,menumark);
        }

        public IList<PushSendParameter> LoadPushSendByPurview(string parentCode, string purview)
        {
            return _pushSendMessageDAL.LoadPushSendByPurview(parentCode, purview);
        }

        #region ISendMessageToMobileApp 成员

        /// <summary>
        /// The interface members below pass the function type straight to the DAL method with the
        /// same name.
        /// </summary>
        public bool CanSend(enumFuntionType type)
        {
            return _pushSendMessageDAL.CanSend(type);
        }

        public IList<EmployeeInfo> GetEmployeeList(enumFuntionType type)
        {
            return _pushSendMessageDAL.GetEmployeeList(type);
        }

        public IList<EmployeeInfo> GetManagerEmployeeList(enumFuntionType type)
        {
            return _pushSendMessageDAL.GetManagerEmployeeList(type);
        }

        public IList<EmployeeInfo> GetEmployEmployeeList(enumFuntionType type)
        {
            return _pushSendMessageDAL.GetEmployEmployeeList(type);
        }

        /// <summary>
        /// Throws NotSupportedException on every call. Callers holding this object through the
        /// interface cannot save employees with it.
        /// </summary>
        public bool SaveEmployee(enumFuntionType type, IList<EmployeeInfo> employeeList)
        {
            throw new NotSupportedException();
        }

        #endregion

      
    }
}
