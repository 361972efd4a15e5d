/*
 * Stores and reads per-employee tablet permissions. Writes go through the private Try, which
 * passes the session work to the base Write and turns any exception into a logged false.
 * HasPurview and GetMobilePurviewList first find employees through EmployeeDAL, then query those
 * employees' permission rows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NHibernate;
using XManager.Common;
using XManager.Model;

namespace XManager.DAL
{
    /// <summary>
    /// 智能平板权限数据访问：modules have a blank ParentCode, functions the code of their module.
    /// </summary>
    public class MobilePurviewDAL : DALBase
    {
        private const string Order = " order by p.Code, p.Id";

        /// <summary>
        /// 保存：runs the caller's SQL as given, then saves the list for the employee, in one
        /// transaction.
        /// </summary>
        public bool SavePurview(IList<MobilePurview> purview, string employeeCode, string strSql)
        {
            return Try(session =>
            {
                if (!string.IsNullOrEmpty(strSql))
                {
                    // The raw SQL runs first, in the same session, so whatever it changes is done
                    // before the list is saved; a null or empty string skips it.
                    session.CreateSQLQuery(strSql).ExecuteUpdate();
                }
                foreach (MobilePurview item in purview)
                {
                    // Only rows without an employee code take the argument: with employeeCode E1,
                    // a row with "" becomes E1, while a row already set to E2 keeps E2.
                    if (string.IsNullOrEmpty(item.EmployeeCode))
                    {
                        item.EmployeeCode = employeeCode;
                    }
                    session.SaveOrUpdate(item);
                }
            });
        }

        public bool SaveAllPurview(IList<MobilePurview> purview)
        {
            return Try(session =>
            {
                foreach (MobilePurview item in purview)
                {
                    session.SaveOrUpdate(item);
                }
            });
        }

        /// <summary>
        /// new only hides the base member: calls through a DALBase reference still reach the base
        /// version, not this logged, bool-returning one.
        /// </summary>
        public new bool Update(object target)
        {
            return Try(session => session.Update(target));
        }

        public new bool SaveOrUpdate(object target)
        {
            return Try(session => session.SaveOrUpdate(target));
        }

        /// <summary>
        /// 员工的功能权限
        /// </summary>
        public IList<MobilePurview> GetPurview(string employeeCode)
        {
            // Rows whose ParentCode is null or "", the modules, are left out, so only function
            // rows remain.
            return Query<MobilePurview>("from MobilePurview p where p.EmployeeCode = :emp and p.ParentCode is not null and p.ParentCode <> ''" + Order, "emp", employeeCode);
        }

        /// <summary>
        /// 员工的模块和模块中的功能
        /// </summary>
        public IList<MobilePurview> GetPurviewFunction(string employeeCode)
        {
            return Query<MobilePurview>("from MobilePurview p where p.EmployeeCode = :emp" + Order, "emp", employeeCode);
        }

        /// <summary>
        /// 工号和密码正确，且该员工有此权限（编码或名称）
        /// </summary>
        public bool HasPurview(string number, string password, string purview)
        {
            // Any stops at the first employee whose rows match, running one query per employee it
            // checks; finding no employee gives false. The text is tried as Code or as Name, in
            // any shop.
            return new EmployeeDAL().LoadByNumberAndPassword(number, password).Any(e =>
                QueryFirst<MobilePurview>("from MobilePurview p where p.EmployeeCode = :emp and (p.Code = :purview or p.Name = :purview)", "emp", e.EmployeeNum, "purview", purview) != null);
        }

        /// <summary>
        /// 该手机号员工在本店此类型的权限，没有时为 null
        /// </summary>
        public MobilePurview GetMobilePurviewList(string mobile, string shopCode, string type)
        {
            EmployeeInfo employee = new EmployeeDAL().NewLoadByPhone(mobile, shopCode);
            // When no employee has that phone in the shop, no permission query runs.
            return employee == null ? null : GetMobilePurviewListByEmployeeCode(employee.EmployeeNum, shopCode, type);
        }

        public MobilePurview GetMobilePurviewListByEmployeeCode(string employeeCode, string shopCode, string type)
        {
            return QueryFirst<MobilePurview>("from MobilePurview p where p.EmployeeCode = :emp and p.ShopCode = :shop and p.Type = :type" + Order,
                "emp", employeeCode, "shop", shopCode, "type", type);
        }

        public IList<MobilePurview> GetAllMobilePurviewList(string shopCode)
        {
            return Query<MobilePurview>("from MobilePurview p where p.ShopCode = :shop order by p.EmployeeCode, p.Code, p.Id", "shop", shopCode);
        }

        private bool Try(Action<ISession> action)
        {
            try
            {
                Write(action);
                return true;
            }
            catch (Exception e)
            {
                // Catches any exception, logs it and reports false instead of rethrowing.
                XLog.WriteError("保存平板权限失败", e);
                return false;
            }
        }
    }
}
