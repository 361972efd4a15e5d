using System;
using System.Collections.Generic;
using System.Linq;
using NHibernate;
using XManager.Model;

namespace XManager.DAL
{
    /// <summary>
    /// 清空数据表
    /// </summary>
    public class ClearAllTableDAL : DALBase
    {
        /// <summary>
        /// 清空全部表
        /// </summary>
        public void ClearAllTalble()
        {
            Clear(XManagerMapping.EntityTypes);
        }

        /// <summary>
        /// 清空部分表：every table but the shop and its settings.
        /// </summary>
        public void ClearPartTable()
        {
            Clear(XManagerMapping.EntityTypes.Where(t => t != typeof(ShopInfo) && t != typeof(SystemConfig)));
        }

        /// <summary>
        /// 清空会员三表：members, member data and member cards.
        /// </summary>
        public void ClearThreeTable()
        {
            Clear(new[] { typeof(MemberInfo), typeof(MemberData), typeof(MemberCardInfo) });
        }

        private void Clear(IEnumerable<Type> entities)
        {
            Write(session =>
            {
                foreach (Type entity in entities)
                {
                    session.CreateQuery("delete from " + entity.FullName).ExecuteUpdate();
                }
            });
        }
    }
}
