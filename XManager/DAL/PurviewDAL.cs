/*
 * Stores and checks employee permissions: an employee holds a permission when a PurviewModel row
 * pairs the employee code with the permission name. SavePurview writes a list after optional
 * caller SQL. The checks look rows up by code, or first resolve a login number and password to
 * employees.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using XManager.Common;
using XManager.Model;

namespace XManager.DAL
{
    /// <summary>
    /// 权限数据访问
    /// </summary>
    public class PurviewDAL : DALBase
    {
        /// <summary>修改折扣的权限地址</summary>
        public const string DiscountPurview = "修改折扣";

        /// <summary>
        /// 保存：runs the caller's SQL as given (such as clearing the employee's old permissions),
        /// then saves the list for the employee, in one transaction.
        /// </summary>
        public bool SavePurview(IList<PurviewModel> purview, string employeCode, string strSql)
        {
            return TryWrite("保存权限失败", session =>
            {
                if (!string.IsNullOrEmpty(strSql))
                {
                    // strSql runs as raw SQL before the saves and in the same transaction, so a
                    // clearing statement takes effect before the new rows go in.
                    session.CreateSQLQuery(strSql).ExecuteUpdate();
                }
                foreach (PurviewModel item in purview)
                {
                    // Rows that already carry an employee code keep it; only blank ones take
                    // employeCode.
                    if (string.IsNullOrEmpty(item.EmployeeCode))
                    {
                        item.EmployeeCode = employeCode;
                    }
                    session.SaveOrUpdate(item);
                }
            });
        }

        public IList<PurviewModel> GetPurview(string employeeCode)
        {
            return Query<PurviewModel>("from PurviewModel p where p.EmployeeCode = :emp order by p.Purview, p.Id", "emp", employeeCode);
        }

        public IList<PurviewModel> NewGetPurview()
        {
            return Query<PurviewModel>("from PurviewModel p order by p.EmployeeCode, p.Purview, p.Id");
        }

        public bool HasPurview(string employeeCode, string purview)
        {
            return QueryFirst<PurviewModel>("from PurviewModel p where p.EmployeeCode = :emp and p.Purview = :purview", "emp", employeeCode, "purview", purview) != null;
        }

        /// <summary>
        /// 工号和密码正确，且该员工有此权限
        /// </summary>
        public bool HasPurview(string number, string password, string purview)
        {
            // Every employee matching the number and password is tried. The result is true as soon
            // as one of them holds the permission, and false when none match.
            return new EmployeeDAL().LoadByNumberAndPassword(number, password).Any(e => HasPurview(e.EmployeeNum, purview));
        }

        public bool HasPurviewPasswordCheck(string OperatorCode)
        {
            return HasPurview(OperatorCode, DiscountPurview);
        }
    }
}
