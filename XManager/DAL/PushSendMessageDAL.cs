/*
 * Manages push-send settings: PushSendParameter rows keyed by parent code, shop, permission name
 * and menu mark, each naming an employee. Both SavePurview overloads go through Replace, which
 * deletes the matching rows and saves the new list in one transaction. CanSend and the recipient
 * queries look rows up by the push type's enum name.
 */
using System;
using System.Collections.Generic;
using XManager.Common;
using XManager.Model;

namespace XManager.DAL
{
    /// <summary>
    /// 推送设置数据访问：a push type is on when it has a setting row (Purview = its name); its
    /// recipients are the working employees named in those rows.
    /// </summary>
    public class PushSendMessageDAL : DALBase
    {
        /// <summary>
        /// Shared ordering appended to the list queries. It starts with a space so it joins the
        /// preceding where clause.
        /// </summary>
        private const string Order = " order by p.Purview, p.EmployeeCode, p.Id";

        public bool SavePurview(IList<PushSendParameter> purview, string str, string parentcode, string shopCode)
        {
            return Replace(purview, str, parentcode, shopCode, null);
        }

        public bool SavePurview(IList<PushSendParameter> purview, string str, string parentcode, string shopCode, string menumark)
        {
            return Replace(purview, str, parentcode, shopCode, menumark);
        }

        public void UpdateEmployeePushSendPurviewPhone(string code, string phone)
        {
            // Updates the phone on every setting row of the employee code, across all parents and
            // shops.
            Execute("update PushSendParameter set Phone = :phone where EmployeeCode = :code", "phone", phone, "code", code);
        }

        public IList<PushSendParameter> LoadDayEndSet(string parentCode)
        {
            return Query<PushSendParameter>("from PushSendParameter p where p.ParentCode = :parent" + Order, "parent", parentCode);
        }

        public IList<PushSendParameter> LoadNumberSet(string parentCode, string menumark)
        {
            return Query<PushSendParameter>("from PushSendParameter p where p.ParentCode = :parent and p.MenuMark = :mark" + Order, "parent", parentCode, "mark", menumark);
        }

        public IList<PushSendParameter> LoadPushSendByPurview(string parentCode, string purview)
        {
            return Query<PushSendParameter>("from PushSendParameter p where p.ParentCode = :parent and p.Purview = :purview" + Order, "parent", parentCode, "purview", purview);
        }

        public bool CanSend(enumFuntionType type)
        {
            // Any row with this name, in any shop or parent, turns the type on. The name is the
            // enum member's ToString text.
            return QueryFirst<PushSendParameter>("from PushSendParameter p where p.Purview = :purview", "purview", type.ToString()) != null;
        }

        public IList<EmployeeInfo> GetEmployeeList(enumFuntionType type)
        {
            // A null manager flag keeps rows of both kinds.
            return Recipients(type, null);
        }

        public IList<EmployeeInfo> GetManagerEmployeeList(enumFuntionType type)
        {
            return Recipients(type, true);
        }

        public IList<EmployeeInfo> GetEmployEmployeeList(enumFuntionType type)
        {
            return Recipients(type, false);
        }

        private IList<EmployeeInfo> Recipients(enumFuntionType type, bool? manager)
        {
            // Returns employees that are neither deleted nor separated and have a row for the push
            // type in their own shop. A null manager drops the IsManager test; true or false keeps
            // only rows with that flag.
            return Query<EmployeeInfo>("from EmployeeInfo e where e.DeleteState = false and e.IsSeparation = false and exists (from PushSendParameter p"
                + " where p.Purview = :purview and p.EmployeeCode = e.EmployeeNum and p.ShopCode = e.ShopCode and (:manager is null or p.IsManager = :manager)) order by e.EmployeeNum, e.Id",
                "purview", type.ToString(), "manager", manager);
        }

        /// <summary>
        /// Replaces the shop's settings named str (all of the parent's when str is blank; of the
        /// menu mark when one is given) with the list, in one transaction.
        /// </summary>
        private bool Replace(IList<PushSendParameter> purview, string str, string parentcode, string shopCode, string menumark)
        {
            // A blank str becomes null, so the delete's ":purview is null" test matches every name
            // under the parent and shop.
            string name = string.IsNullOrEmpty(str) ? null : str;
            return TryWrite("保存推送设置失败", session =>
            {
                session.CreateQuery("delete from PushSendParameter p where p.ParentCode = :parent and p.ShopCode = :shop and (:purview is null or p.Purview = :purview) and (:mark is null or p.MenuMark = :mark)")
                    .SetParameter("parent", parentcode).SetParameter("shop", shopCode)
                    .SetParameter("purview", name, NHibernate.NHibernateUtil.String).SetParameter("mark", menumark, NHibernate.NHibernateUtil.String)
                    .ExecuteUpdate();
                foreach (PushSendParameter item in purview)
                {
                    item.ParentCode = parentcode;
                    item.ShopCode = shopCode;
                    // With no menu mark given, each item keeps its own; with one, the mark is
                    // forced onto every item.
                    item.MenuMark = menumark ?? item.MenuMark;
                    // Items with a blank Purview take str's name, or null when str was blank.
                    // Items that already name a permission keep it.
                    item.Purview = string.IsNullOrEmpty(item.Purview) ? name : item.Purview;
                    session.Save(item);
                }
            });
        }
    }
}
