/*
 * Looks up base type rows by base type name, code or name, mostly within one shop. It also checks
 * whether a name is already taken. The Exists queries build the entity name from the given Type at
 * run time and count the matching rows.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using XManager.Model;

namespace XManager.DAL
{
    /// <summary>
    /// 基本类型数据访问
    /// </summary>
    public class BaseTypeDAL : DALBase
    {
        public IList<BaseType> LoadTypeList(string basetypename)
        {
            return Query<BaseType>("from BaseType where BaseTypeName = :name order by Code, Id", "name", basetypename);
        }

        public IList LoadTypeList(string basetypename, string shopcode)
        {
            return (IList)LoadOneTypeList(basetypename, shopcode);
        }

        public IList<BaseType> LoadOneTypeList(string basetypename, string shopcode)
        {
            return Query<BaseType>("from BaseType where BaseTypeName = :name and ShopCode = :shopCode order by Code, Id", "name", basetypename, "shopCode", shopcode);
        }

        public BaseType GetSignBaseType(string typecode, string shopcode)
        {
            // When several rows in the shop share the code, the one with the lowest Id is
            // returned.
            return QueryFirst<BaseType>("from BaseType where Code = :code and ShopCode = :shopCode order by Id", "code", typecode, "shopCode", shopcode);
        }

        public BaseType GetSignBaseTypeByName(string typename, string shopcode)
        {
            return QueryFirst<BaseType>("from BaseType where Name = :name and ShopCode = :shopCode order by Id", "name", typename, "shopCode", shopcode);
        }

        /// <summary>
        /// 类型名是否已存在：a row of the type (BaseType or a subclass) under the base type with
        /// the name, other than the one whose Id is withoutId.
        /// </summary>
        public bool Exists(Type type, string basetype, string name, int withoutId)
        {
            // count(*) comes back as a single long, read from the first element, and withoutId is
            // widened to long to match Id. Example: one other row with the name gives 1, so true.
            return Query<long>("select count(*) from " + type.FullName + " where BaseTypeCode = :baseType and Name = :name and Id <> :id",
                "baseType", basetype, "name", name, "id", (long)withoutId)[0] > 0;
        }

        public bool Exists(Type type, string basetype, string name, int withoutId, string shopcode)
        {
            // The same count, further limited to one shop, so the same name in another shop does
            // not count.
            return Query<long>("select count(*) from " + type.FullName + " where BaseTypeCode = :baseType and Name = :name and Id <> :id and ShopCode = :shopCode",
                "baseType", basetype, "name", name, "id", (long)withoutId, "shopCode", shopcode)[0] > 0;
        }
    }
}
