/*
 * Reads photo types by shop, by code or by Id, in sorted lists that either skip or keep
 * soft-deleted rows.
 */
using System.Collections.Generic;
using XManager.Model;

namespace XManager.DAL
{
    /// <summary>
    /// 照片类型数据访问
    /// </summary>
    public class MobilePhotoTypeDAL : DALBase
    {
        /// <summary>
        /// 门店未删除的照片类型
        /// </summary>
        public IList<MobilePhotoType> LoadMobilePhotoTypeList(string shopcode)
        {
            return Query<MobilePhotoType>("from MobilePhotoType where ShopCode = :shopCode and DeleteState = false order by Code, Id", "shopCode", shopcode);
        }

        /// <summary>
        /// 未删除的照片类型
        /// </summary>
        public IList<MobilePhotoType> LoadMobilePhotoTypeList()
        {
            // Not limited to one shop.
            return Query<MobilePhotoType>("from MobilePhotoType where DeleteState = false order by Code, Id");
        }

        /// <summary>
        /// 全部照片类型，包括已删除的
        /// </summary>
        public IList<MobilePhotoType> LoadALLMobilePhotoTypeList()
        {
            return Query<MobilePhotoType>("from MobilePhotoType order by Code, Id");
        }

        /// <summary>
        /// 按ID读取 (null when the id is no number or not found)
        /// </summary>
        public MobilePhotoType LoadMobilePhotoTypeId(string id)
        {
            long value;
            // TryParse keeps bad input from throwing: "abc" returns null without a query, while
            // "42" queries Id 42. Deleted rows are not skipped.
            if (!long.TryParse(id, out value))
            {
                return null;
            }
            return QueryFirst<MobilePhotoType>("from MobilePhotoType where Id = :id", "id", value);
        }

        public MobilePhotoType LoadMachineByCode(string code)
        {
            // Matches the code in any shop and either delete state; order by Id decides which of
            // several matches comes first.
            return QueryFirst<MobilePhotoType>("from MobilePhotoType where Code = :code order by Id", "code", code);
        }
    }
}
