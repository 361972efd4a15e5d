/*
 * Forwards member archive work to a MemberArchivesInfoDAL instance. This covers loading, saving
 * and deleting archive lists, reading project templates, options and elements for a shop, generic
 * save and update of any object, getting a bill number, and custom SQL queries for archive rows.
 * Every public method here passes its arguments straight to the DAL method of the same name and
 * returns its result, with no checks or changes in between. The two constructors differ only in
 * the connection target handed to LogicBase, and TargetType tells the base class that this control
 * works with MemberArchivesInfo.
 */
using System;
using System.Collections.Generic;
using XManager.Model;
using NHibernate;
using XManager.DAL;
using System.Collections;
using XManager.Common;
namespace XManager.Logic
{
    /// <summary>
    /// 会员档案控制类
    /// </summary>
    public class MemberArchivesInfoControl : LogicBase
    {
        //操作数据库对象
        private ISession _session;
        /// <summary>
        /// Each control object creates its own DAL instance when it is constructed, and every
        /// method below goes through that instance.
        /// </summary>
        private MemberArchivesInfoDAL _memberArchivesInfoDAL = new MemberArchivesInfoDAL();
     
        #region 构造
        public MemberArchivesInfoControl() : base()
        {
            _session = base.OpenSession();
        }

        public MemberArchivesInfoControl(ConnectionTargetType connectionTarget)
            : base(connectionTarget)
        {
            _session = base.OpenSession();
        }
        /// <summary>
        /// LogicBase reads this to know which model type the control handles.
        /// </summary>
        protected override Type TargetType
        {
            get
            {
                return typeof(MemberArchivesInfo);
            }
        }
        #endregion

        #region 会员档案信息操作
        /// <summary>
        /// 根据会员编号得到档案列表
        /// </summary>
        /// <param name="MemberNum">会员编号</param>
        /// <param name="memberArchivesInfoList">MemberArchivesInfo对象列表</param>
        public void LoadMemberArchivesInfoList(string MemberNum, ref IList<MemberArchivesInfo> memberArchivesInfoList)
        {
             // Nothing is returned. Results reach the caller only through the ref parameter, which
             // the DAL may fill or replace, so callers must pass a variable and read it after the
             // call.
             _memberArchivesInfoDAL.LoadMemberArchivesInfoList(MemberNum, ref memberArchivesInfoList);
        }
        /// <summary>
        /// 保存会员档案信息列表
        /// </summary>
        /// <param name="memberArchivesInfoList">MemberArchivesInfo对象列表</param>
        /// <returns>是否保存成功</returns>
        public bool SaveMemberArchivesInfo(IList<MemberArchivesInfo> memberArchivesInfoList)
        {
            // The bool is the DAL's own success result and is passed back unchanged.
            return _memberArchivesInfoDAL.SaveMemberArchivesInfo(memberArchivesInfoList);
        }

        /// <summary>
        /// 读取项目模板列表
        /// </summary>
        /// <param name="shopCode">门店编号</param>
        /// <returns></returns>
        public IList<ProjectTemplate> LoadProjectTemplateList(string shopCode)
        {
            // Templates, options and elements are each read separately by shop code. Callers that
            // need all three make three calls.
            return _memberArchivesInfoDAL.LoadProjectTemplateList(shopCode);
        }

        /// <summary>
        /// 读取项目选项列表
        /// </summary>
        /// <param name="shopCode">门店编号</param>
        /// <returns></returns>
        public IList<ProjectOption> LoadProjectOptionList(string shopCode)
        {
            return _memberArchivesInfoDAL.LoadProjectOptionList(shopCode);
        }

        /// <summary>
        /// 系统设置-项目模板- 读取项目元素列表
        /// </summary>
        /// <param name="shopCode">门店编号</param>
        /// <returns></returns>
        public IList<ProjectElement> LoadProjectElementList(string shopCode)
        {
            return _memberArchivesInfoDAL.LoadProjectElementList(shopCode);
        }
        /// <summary>
        /// 根据memberArchivesInfo对象删除记录
        /// </summary>
        /// <param name="memberArchivesInfoList">MemberArchivesInfo对象列表</param>
        /// <returns>是否删除成功</returns>
        public bool DelMemberArchivesInfo(IList<MemberArchivesInfo> memberArchivesInfoList)
        {
            // Deletes by the given objects and passes back the DAL's success flag.
            return _memberArchivesInfoDAL.DelMemberArchivesInfo(memberArchivesInfoList);
        }
        /// <summary>
        /// 保存对象
        /// </summary>
        /// <param name="target">object对象</param>
        public void Save(object target)
        {
            // Save, Update and SaveOrUpdate accept any object and leave it to the DAL to map it.
            // The choice between insert, update or either is made by which of the three is called.
            _memberArchivesInfoDAL.Save(target);
        }
        /// <summary>
        /// 更新对象
        /// </summary>
        /// <param name="target">object对象</param>
        public void Update(object target)
        {
            _memberArchivesInfoDAL.Update(target);
        }

        /// <summary>
        /// 如果已有则更新，没有则新增
        /// </summary>
        /// <param name="target">object对象</param>
        public void SaveOrUpdate(object target)
        {
            _memberArchivesInfoDAL.SaveOrUpdate(target);
        }

        /// <summary>
        /// The bill number comes entirely from the DAL. No format or uniqueness rule is applied
        /// here.
        /// </summary>
        public string GetbillNum()
        {
            return _memberArchivesInfoDAL.GetbillNum();
        }
        #endregion

        #region 自定义Sql查询
        /// <summary>
        /// 查询档案详细
        /// </summary>
        /// <param name="memberCode">会员编码</param>
        /// <param name="shopCode">门店编码</param>
        /// <returns>档案单头列表</returns>
        public IList GetMemberArchivePartList(string shopCode, string memberCode)
        {
            // This overload and the next take the shop code first and the member code second.
            return _memberArchivesInfoDAL.GetMemberArchivePartList(shopCode, memberCode);
        }

        /// <summary>
        /// 查询档案详细
        /// </summary>
        /// <param name="shopCode">门店编码</param>
        /// <param name="memberCode">会员编码</param>
        /// <param name="code">条件</param>
        /// <returns>档案单头列表</returns>
        public IList GetMemberArchivePartList(string shopCode, string memberCode, string code)
        {
            // The extra code argument is passed as a further condition to the DAL overload with
            // three parameters.
            return _memberArchivesInfoDAL.GetMemberArchivePartList(shopCode, memberCode, code);
        }

        /// <summary>
        /// The argument order here is member number first, then shop code, the reverse of the two
        /// overloads above, so take care when switching between them.
        /// </summary>
        public IList<MemberArchivesInfo> GetMemberArchiverByMemberNum(string memberNum, string shopCode)
        {
            return _memberArchivesInfoDAL.GetMemberArchiverByMemberNum(memberNum, shopCode);
        }
        #endregion
    }
}
