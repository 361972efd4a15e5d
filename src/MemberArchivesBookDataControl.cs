/*
 * Stores and looks up member archive books, and offers one shared instance of its own class. Each
 * constructor opens an NHibernate session through LogicBase and keeps it in _session. The public
 * methods then forward their arguments to one MemberArchivesBookDataDAL and return its result.
 * Instance() builds a single object with the parameterless constructor on first use and reuses it
 * on later calls.
 */
using System;
using Newtonsoft;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Collections;
using XManager.Common;
using XManager.DAL;
using XManager.Model;
using NHibernate;
using NHibernate.Linq;

namespace XManager.Logic
{
    /// <summary>
    /// 会员档案电子存档业务逻辑层
    /// </summary>
    public class MemberArchivesBookDataControl : LogicBase
    {
        /// <summary>
        /// NH对象
        /// </summary>
        ISession _session;

        /// <summary>
        /// 获得数据访问对象
        /// </summary>
        private MemberArchivesBookDataDAL _memberArchivesBookDataDAL = new MemberArchivesBookDataDAL();
        /// <summary>
        /// 会员档案电子存档单例
        /// </summary>
        private static MemberArchivesBookDataControl _memberArchivesBookDataControl = null;//单例控制
        /// <summary>
        /// 初始化
        /// </summary>
        public MemberArchivesBookDataControl()
        {
            //打开NH会话
            _session = this.OpenSession();
        }
        /// <summary>
        /// 构造方法 初始化数据库连接类型
        /// </summary>
        public MemberArchivesBookDataControl(ConnectionTargetType connectionTarget)
            : base(connectionTarget)
        {
            //打开NH会话
            _session = this.OpenSession();
        }
        /// <summary>
        /// 单例
        /// </summary>
        public static MemberArchivesBookDataControl Instance()
        {
            // The first call creates the object and opens its session. Later calls return that
            // same object, so every caller of Instance() shares one session, while objects made
            // with new stay separate.
            if (_memberArchivesBookDataControl == null)
            {
                // Uses the parameterless constructor, so a connection target chosen through the
                // other constructor never reaches this shared object.
                _memberArchivesBookDataControl = new MemberArchivesBookDataControl();
            }
            return _memberArchivesBookDataControl;
        }
        /// <summary>
        /// 向下提供的调用属性(会员档案电子存档实体)
        /// </summary>
        protected override Type TargetType
        {
            // Reports MemberArchivesBookData to LogicBase as this class's entity type.
            get { return typeof(MemberArchivesBookData); }
        }

        /// <summary>
        /// 创建会员档案电子存档
        /// </summary>
        /// <param name="_memberArchivesBookData">会员档案电子存档数据</param>
        public bool SaveMemberArchivesBookData(IList<MemberArchivesBookData> _memberArchivesBookData, MemberData _memberData, MemberArchivesBookInformation _memberArchivesBookInformation)
        {
            // The archive rows, the member and the archive information travel together in one
            // call, and the DAL's bool is returned as is.
            return _memberArchivesBookDataDAL.SaveMemberArchivesBookData(_memberArchivesBookData,_memberData,_memberArchivesBookInformation);
        }
        /// <summary>
        /// 判断会员档案电子存档编号是否重复
        /// </summary>
        /// <param name="ArchivesCode">存档编号</param>
        /// <returns>存在返回true</returns>
        public bool HaveTheSameArchivesCode(string ArchivesCode)
        {
            // The result comes straight from the DAL; true means the code is already in use.
            return _memberArchivesBookDataDAL.HaveTheSameArchivesCode(ArchivesCode);
        }

        /// <summary>
        /// 加载会员档案电子存档数据
        /// </summary>
        /// <param name="MemberCode">会员编号</param>
        public IList<MemberArchivesBookData> LoadMemberArchivesBookData(string MemberCode, string ArchivesBookCode, string shopCode)
        {
            // All three codes go to the DAL unchanged, so whether an empty one widens the search
            // is decided there.
            return _memberArchivesBookDataDAL.LoadMemberArchivesBookData(MemberCode, ArchivesBookCode, shopCode);
        }

        /// <summary>
        /// 加载指定时间的电子存档基础信息
        /// </summary>
        /// <param name="shopCode">门店编号</param>
        /// <param name="start">开始时间</param>
        /// <param name="end">结束时间</param>
        public IList<MemberArchivesBookInformation> LoadMemberArchivesBookInformation(string shopCode, DateTime start, DateTime end)
        {
            // The shop code comes first, then the date span, in the same order as the DAL method.
            return _memberArchivesBookDataDAL.LoadMemberArchivesBookInformation(shopCode, start, end);
        }
    }
}
