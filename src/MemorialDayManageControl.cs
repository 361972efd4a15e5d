/*
 * Serves as the logic-layer front for memorial-day records. Every public method forwards its
 * arguments to a MemorialDayManageDAL created with the instance and returns the DAL's result as
 * is. The calls cover saving single records and lists, loading by id or by an employee-code
 * argument, listing by shop and member, reminder lookups, name lists and the record count.
 * TargetType ties the class to the MemorialDayManage model for LogicBase.
 */
using System;
using System.Collections.Generic;
using XManager.Model;
using XManager.Common;
using XManager.DAL;
using System.Collections;
namespace XManager.Logic
{
    /// <summary>
    /// 纪念日管理的逻辑类
    /// </summary>
    public class MemorialDayManageControl : LogicBase
    {
        /// <summary>
        /// Created by the field initializer under both constructors; the connection target reaches
        /// only the base class, not this DAL.
        /// </summary>
        MemorialDayManageDAL memorialDayManageDAL = new MemorialDayManageDAL();
        public MemorialDayManageControl() { }
        public MemorialDayManageControl(ConnectionTargetType connectionTarget) : base(connectionTarget) { }
        protected override Type TargetType
        {
            get { return typeof(MemorialDayManage); }
        }
        #region 保存

        /// <summary>
        /// The boolean is the DAL's own result, returned without interpretation.
        /// </summary>
        public bool Save(MemorialDayManage memorialDayManage)
        {
            return memorialDayManageDAL.Save(memorialDayManage);
        }

        public MemorialDayManage LoadBirthday(string currentEmployeeCode)
        {
            return memorialDayManageDAL.LoadBirthday(currentEmployeeCode);
        }


        /// <summary>
        /// Returns a non-generic IList, so callers cast the elements themselves.
        /// </summary>
        public IList LoadByMemberCode(string CurrentEmployeeCode)
        {
            return memorialDayManageDAL.LoadByMemberCode(CurrentEmployeeCode);
        }

        public MemorialDayManage LoadDayById(string Id)
        {
            return memorialDayManageDAL.LoadDayById(Id);
        }

        /// <summary>
        /// Accepts any object, not only MemorialDayManage, and passes it to the DAL unchanged.
        /// </summary>
        public void SaveOrUpdate(object target)
        {
            memorialDayManageDAL.SaveOrUpdate(target);
        }
        /// <summary>
        /// 加载纪念日
        /// </summary>
        /// <param name="shopCode"></param>
        /// <param name="memberCode"></param>
        /// <returns></returns>
        public IList<MemorialDayManage> GetMemorialDayManageList(string shopCode, string memberCode)
        {
            return memorialDayManageDAL.GetMemorialDayManageList(shopCode,memberCode);
        }
        /// <summary>
        /// 纪念日服务提醒新方式调用
        /// </summary>
        /// <param name="shopCode"></param>
        /// <param name="memberCode"></param>
        /// <returns></returns>
        public IList<MemorialDayManage> GetNewMemorialDayManageList(string shopCode, string memberCode)
        {
           // Differs from GetMemorialDayManageList only in the DAL method it calls; both take shop
           // and member codes.
           return memorialDayManageDAL.GetNewMemorialDayManageList(shopCode, memberCode);
        }
        /// <summary>
        /// 加载纪念日名称
        /// </summary>
        /// <param name="shopCode"></param>
        /// <returns></returns>
        public IList<MemorialDayName> GetMemorialDayNameList(string shopCode)
        {
            return memorialDayManageDAL.GetMemorialDayNameList(shopCode);
        }

        /// <summary>
        /// 加载纪念日总数
        /// </summary>
        /// <returns></returns>
        public int GetMemorialDayManageDataCount()
        {
            return memorialDayManageDAL.GetMemorialDayManageDataCount();
        }

        /// <summary>
        /// 保存纪念日管理List
        /// </summary>
        /// <param name="memorialDayManage"></param>
        /// <returns></returns>
        public bool SaveList(IList<MemorialDayManage> memorialDayManage)
        {
            // The whole list goes to the DAL in one call, and its boolean comes back unchanged.
            return memorialDayManageDAL.SaveList(memorialDayManage);
        }

        #endregion

        /// <summary>
        /// 提醒纪念日
        /// </summary>
        /// <param name="shopCode"></param>
        /// <param name="remindTime"></param>
        /// <returns></returns>
        public IList<MemorialDayManage> GetMemorialDayManageListRemind(string shopCode, string remindTime)
        {
            // remindTime is a string whose format and meaning are left entirely to the DAL.
            return memorialDayManageDAL.GetMemorialDayManageListRemind(shopCode, remindTime);
        }
    }
}
