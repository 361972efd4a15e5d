/*
 * Reads and writes report layouts (SetReport) and the items that belong to them, each query being
 * a fixed HQL string with named parameters passed as name/value pairs. Items are tied to a layout
 * only through a shared Code. SetRrportSave therefore gives every item that code and replaces the
 * old item set under it in the same write.
 */
using System;
using System.Collections.Generic;
using XManager.Common;
using XManager.Model;

namespace XManager.DAL
{
    /// <summary>
    /// 报表设计数据访问
    /// </summary>
    public class SetReportDAL : DALBase
    {
        public SetReport Load(string formInfo, string location)
        {
            // Several layouts can match one form and location; ordering by Id makes the row with
            // the lowest Id the result.
            return QueryFirst<SetReport>("from SetReport where FormInfo = :form and Location = :location order by Id", "form", formInfo, "location", location);
        }

        public IList<SetReport> LoadByFormInfo(string formInfo)
        {
            return Query<SetReport>("from SetReport where FormInfo = :form order by Id", "form", formInfo);
        }

        public IList<SetReportItem> LoadItemByCode(string code)
        {
            return Query<SetReportItem>("from SetReportItem where Code = :code order by OrderNum, Id", "code", code);
        }

        /// <summary>
        /// 保存报表设计：the layout and, in place of its former items, these items, in one
        /// transaction. A new layout without a code gets its Id as code.
        /// </summary>
        public bool SetRrportSave(IList<SetReportItem> items, SetReport mode)
        {
            // The delete must run after the code is known and before the items are saved; in the
            // other order it would remove the items just written. An empty items list leaves the
            // layout with no items at all.
            return TryWrite("报表设计保存失败", session =>
            {
                session.SaveOrUpdate(mode);
                if (string.IsNullOrEmpty(mode.Code))
                {
                    // Flushing writes the new row so its Id is assigned; the Code set next on the
                    // persistent entity is then written with the rest of the session.
                    session.Flush();
                    mode.Code = mode.Id.ToString();
                }
                session.CreateQuery("delete from SetReportItem where Code = :code").SetParameter("code", mode.Code).ExecuteUpdate();
                foreach (SetReportItem item in items)
                {
                    item.Code = mode.Code;
                    // Save inserts, so every item is stored as a new row each time, even one that
                    // was loaded earlier.
                    session.Save(item);
                }
            });
        }

        /// <summary>
        /// 公式对应的对象：the layout of the form's grid holding the expression, or null.
        /// </summary>
        public SetReport GetByExpressionName(string formInfo, string dgvname, string expressionName)
        {
            return QueryFirst<SetReport>("from SetReport where FormInfo = :form and DgvName = :dgv and ExpressionName = :expression order by Id",
                "form", formInfo, "dgv", dgvname, "expression", expressionName);
        }

        public bool TiteleExist(string text, string location)
        {
            // count(*) comes back as long in HQL and the query yields exactly one row, hence [0].
            return Query<long>("select count(*) from SetReport where Title = :text and Location = :location", "text", text, "location", location)[0] > 0;
        }

        /// <summary>
        /// 标题是否已被别的报表设计使用
        /// </summary>
        public bool TextExist(string text, long id)
        {
            // Id <> :id leaves out the layout being edited, so keeping its own title is not
            // reported as taken.
            return Query<long>("select count(*) from SetReport where Title = :text and Id <> :id", "text", text, "id", id)[0] > 0;
        }
    }
}
