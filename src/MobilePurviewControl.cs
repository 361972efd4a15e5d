/*
 * Exposes mobile-device permission reads and writes to the logic layer by passing every call
 * except Instance to one MobilePurviewDAL held per instance and returning its result unchanged.
 * The class adds no checks, caching or conversion of its own, so null or empty arguments reach the
 * DAL as given. Instance hands out one shared object built with the parameterless constructor.
 * Callers that need a specific ConnectionTargetType construct their own instance instead.
 */
using System;
using System.Collections.Generic;
using XManager.Common;
using XManager.DAL;
using XManager.Model;
using System.Collections;

namespace XManager.Logic
{
    public class MobilePurviewControl : LogicBase
    {
        /// <summary>
        /// Backing field for Instance. It stays null until the first Instance call and is then
        /// reused for the rest of the process.
        /// </summary>
        private static MobilePurviewControl _purviewControl;

        /// <summary>
        /// Created by the field initializer with no arguments, so both constructors get a DAL built
        /// the same way whatever connection target is passed to the base class.
        /// </summary>
        private MobilePurviewDAL _mobilePurviewDAL = new MobilePurviewDAL();
        public MobilePurviewControl()
        { 
        
        }

        /// <summary>
        /// The connection target goes only to LogicBase; the DAL field above is not given it.
        /// </summary>
        public MobilePurviewControl(ConnectionTargetType connectionTarget)
            :base(connectionTarget)
        {
        }

        /// <summary>
        /// Names MobilePurview as the model type reported to LogicBase.
        /// </summary>
        protected override System.Type TargetType
        {
            get { return typeof(MobilePurview); }
        }

        /// <summary>
        /// The list, employeeCode and strSql are handed to the DAL together without any change, and
        /// its bool is returned as is.
        /// </summary>
        public bool SavePurview(IList<MobilePurview> purview, string employeeCode, string strSql)
        {
            return _mobilePurviewDAL.SavePurview(purview, employeeCode, strSql);
        }
        public bool SaveAllPurview(IList<MobilePurview> purview)
        {
            return _mobilePurviewDAL.SaveAllPurview(purview);
        }

        /// <summary>
        /// 读取指定员工的权限信息
        /// </summary>
        /// <param name="employeeCode"></param>
        /// <returns></returns>
        public IList<MobilePurview> GetPurview(string employeeCode)
        {
            return _mobilePurviewDAL.GetPurview(employeeCode);
        }
        /// <summary>
        /// 取模块和模块中的功能
        /// </summary>
        /// <param name="employeeCode"></param>
        /// <returns></returns>
        public IList<MobilePurview> GetPurviewFunction(string employeeCode)
        {
            return _mobilePurviewDAL.GetPurviewFunction(employeeCode);
        }

        /// <summary>
        /// 以密码和工号登陆智能平板后是否具有相应的权限
        /// </summary>
        /// <param name="number"></param>
        /// <param name="password"></param>
        /// <param name="purview"></param>
        /// <returns></returns>
        public bool HasPurview(string number, string password, string purview)
        {
            return _mobilePurviewDAL.HasPurview(number, password, purview);
        }

        /// <summary>
        /// Lazy singleton: the first call creates an instance with the parameterless constructor,
        /// and every later call returns that same object. Any state held in its DAL is therefore
        /// shared by all callers of Instance.
        /// </summary>
        public static MobilePurviewControl Instance()
        {
            if (_purviewControl == null)
            {
                _purviewControl = new MobilePurviewControl();
            }

            return _purviewControl;
        }

        /// <summary>
        /// Unlike Update and SaveOrUpdate, this returns nothing, so success can't be checked from
        /// here.
        /// </summary>
        public void Save(object target)
        {
            _mobilePurviewDAL.Save(target);
        }
        
        public bool Update(object target)
        {
            
             return _mobilePurviewDAL.Update(target);
        }

        public bool SaveOrUpdate(object target)
        { 
            return _mobilePurviewDAL.SaveOrUpdate(target); 
        }
        /// <summary>
        /// 获取智能平板权限列表
        /// </summary>
        /// <param name="mobile"></param>
        /// <param name="shopCode"></param>
        /// <returns></returns>
        public MobilePurview GetMobilePurviewList(string mobile, string shopCode,string type)
        {
            return _mobilePurviewDAL.GetMobilePurviewList(mobile, shopCode, type);
        }

        /// <summary>
        /// 根据员工编码获取权限
        /// </summary>
        /// <param name="employeeCode"></param>
        /// <param name="shopCode"></param>
        /// <returns></returns>
        public MobilePurview GetMobilePurviewListByEmployeeCode(string employeeCode, string shopCode, string type)
        {
            return _mobilePurviewDAL.GetMobilePurviewListByEmployeeCode(employeeCode, shopCode, type);
        }

        /// <summary>
        /// 获取所有智能平板权限列表
        /// </summary>
        /// <param name="shopCode"></param>
        /// <returns></returns>
        public IList<MobilePurview> GetAllMobilePurviewList(string shopCode)
        {
            return _mobilePurviewDAL.GetAllMobilePurviewList(shopCode);
        }
    }
}
