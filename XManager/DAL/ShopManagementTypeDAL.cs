/*
 * Lists and looks up shop-management types, and saves one, turning a failed save into a logged
 * error and a false result.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using XManager.Common;
using XManager.Model;

namespace XManager.DAL
{
    /// <summary>
    /// 店务管理类型数据访问
    /// </summary>
    public class ShopManagementTypeDAL : DALBase
    {
        public IList LoadAllTypes()
        {
            return (IList)GetShopManagementType();
        }

        public ShopManagementType LoadByTypeCode(string code)
        {
            return QueryFirst<ShopManagementType>("from ShopManagementType where Code = :code order by Id", "code", code);
        }

        public IList<ShopManagementType> GetShopManagementType()
        {
            return Query<ShopManagementType>("from ShopManagementType order by Code, Id");
        }

        /// <summary>
        /// 保存，成功返回true
        /// </summary>
        public bool Save(ShopManagementType shopmanaType)
        {
            try
            {
                // The cast to object calls the base class Save(object) rather than this overload,
                // which would otherwise call itself without end.
                Save((object)shopmanaType);
                return true;
            }
            catch (Exception e)
            {
                // Any exception is logged with the message and swallowed, so callers learn of a
                // failure only from the false result.
                XLog.WriteError("店务管理类型保存失败", e);
                return false;
            }
        }
    }
}
