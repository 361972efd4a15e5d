/*
 * Forwards memorial-day name operations to a MemorialDayNameDAL built with each instance: loading
 * by name or code, several list loads, saving, updating, the load-count update and the record
 * count. No method adds checks or changes the DAL's results, and TargetType names MemorialDayName
 * for LogicBase.
 */
using System;
using System.Collections.Generic;
using XManager.Common;
using XManager.DAL;
using XManager.Model;

namespace XManager.Logic
{
    public class MemorialDayNameControl : LogicBase
    {
        /// <summary>
        /// Built by the field initializer under either constructor, so the connection target passed
        /// to the base does not reach this DAL.
        /// </summary>
        MemorialDayNameDAL memorialDayNameDAL = new MemorialDayNameDAL();
        public MemorialDayNameControl() { }
        public MemorialDayNameControl(ConnectionTargetType connectionTarget)
            : base(connectionTarget) { }
        protected override Type TargetType
        {
            get { return typeof(MemorialDayName); }
        }

        public MemorialDayName LoadDayByName(string MemorialDayName)
        {
            return memorialDayNameDAL.LoadDayByName(MemorialDayName);
        }

        /// <summary>
        /// 加载纪念日信息
        /// </summary>
        /// <returns></returns>
        public IList<MemorialDayName> LoadMemorialDayNameList()
        {
            // LoadMemorialDayNameList, LoadMemorialDayNames and dLoadMemorialDNames call three
            // separate DAL methods; any difference between their results lies in the DAL.
            return memorialDayNameDAL.LoadMemorialDayNameList();
        }
        /// <summary>
        /// 加载纪念日信息
        /// </summary>
        /// <returns></returns>
        public IList<MemorialDayName> LoadMemorialDayNames()
        {
            return memorialDayNameDAL.LoadMemorialDayNames();
        }
        /// <summary>
        /// 修改纪念日信息
        /// </summary>
        /// <param name="memorialdayname"></param>
        public void Update(MemorialDayName memorialdayname)
        {
            memorialDayNameDAL.Update(memorialdayname);
        }

        public IList<MemorialDayName> LoadMemorialDayNameCode(string code)
        {
            return memorialDayNameDAL.LoadMemorialDayNameCode(code);
        }
        /// <summary>
        /// 加载纪念日名称
        /// </summary>
        /// <returns></returns>
        public IList<MemorialDayName> dLoadMemorialDNames()
        {
            return memorialDayNameDAL.dLoadMemorialDNames();
        }
        /// <summary>
        /// 更改加载次数
        /// </summary>
        /// <param name="id"></param>
        public void UpdateLoadNames(long id)
        {
            // The id is passed unchanged to the DAL, which applies the update.
            memorialDayNameDAL.UpdateLoadNames(id);
        }
        /// <summary>
        /// 保存
        /// </summary>
        /// <param name="memorialdayname"></param>
        public void Save(MemorialDayName memorialdayname)
        {
            memorialDayNameDAL.Save(memorialdayname);
        }
        /// <summary>
        /// 加载纪念日总条数
        /// </summary>
        /// <returns></returns>
        public int GetMemorialDayNameDataCount()
        {
            // Returns the DAL's count unchanged.
            return memorialDayNameDAL.GetMemorialDayNameDataCount();
        }
    }
}
