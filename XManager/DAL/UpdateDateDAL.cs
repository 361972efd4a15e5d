/*
 * Returns a shop's update-date record for a code. When several match, ordering by Id descending
 * picks the one with the highest Id.
 */
using XManager.Model;

namespace XManager.DAL
{
    /// <summary>
    /// 更新日期数据访问
    /// </summary>
    public class UpdateDateDAL : DALBase
    {
        public UpdateDateInfo GetUpdateDateInfoByCode(string shopCode, string code)
        {
            return QueryFirst<UpdateDateInfo>("from UpdateDateInfo where ShopCode = :shopCode and Code = :code order by Id desc",
                "shopCode", shopCode, "code", code);
        }
    }
}
