using System;
using Newtonsoft;
using Newtonsoft.Json;
using XManager.Common;
using XManager.DAL;
using XManager.Model;
using NHibernate;
using NHibernate.Linq;

namespace XManager.Logic
{
	/// <summary>
	/// 会员档案明细控制层类
	/// </summary>
	public class MemberArchivesDetailInfo : LogicBase
	{
		/// <summary>
		/// NH对象
		/// </summary>
		private ISession _session;

		/// <summary>
		/// 初始化
		/// </summary>
		public MemberArchivesDetailInfo()
		{
			//打开NH会话
			_session = this.OpenSession();
		}
		/// <summary>
		/// 构造方法 初始化数据库连接类型
		/// </summary>
		public MemberArchivesDetailInfo(ConnectionTargetType connectionTarget)
			: base(connectionTarget)
		{
			//打开NH会话
			_session = this.OpenSession();
		}



		/// <summary>
		/// 向下提供的调用属性(会员档案明细实体)
		/// </summary>
		protected override Type TargetType
		{
			// Fully qualified because this class shares the name MemberArchivesDetailInfo with the
			// model entity; a bare name here would refer to this class.
			get { return typeof(XManager.Model.MemberArchivesDetailInfo); }
		}
	}
}
