using System.Collections.Generic;
using XManager.Model;

namespace XManager.DAL
{
    /// <summary>
    /// 提成方式数据访问
    /// </summary>
    public class RoyaltyKindDAL : DALBase
    {
        /// <summary>
        /// 某一类型（商品、项目…）的提成区间，按起始金额
        /// </summary>
        public IList<RoyaltyMatter> LoadRoyaltyMatterList(string type)
        {
            return Query<RoyaltyMatter>("from RoyaltyMatter where Type = :type order by StartMoney, Id", "type", type);
        }
    }
}
