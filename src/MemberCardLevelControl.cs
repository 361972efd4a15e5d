/*
 * Reads and writes member card level records (MemberCardLevelSetup, table mMemberCardLevelSetup)
 * on top of LogicBase sessions and XControl_Writer transactions. Most reads return only rows with
 * DeleteState 0, optionally limited to one shop. Codes 999, 998 and 997 are handled apart from the
 * rest: some queries keep only them, others leave them out. Restoring a card is a two-step flow:
 * LoadMemberCardLevelAll finds rows with DeleteState 1 by InputCode, then UpdateLoadMemberCardLeve
 * sets a chosen id back to 0.
 */
using System;
using System.Collections.Generic;
using XControl = XManager.Model;
using XManager.Model;
using NHibernate;
using NHibernate.Criterion;
using System.Collections;
using XManager.Common;

namespace XManager.Logic
{
    /// <summary>
    /// 会员卡级别设置模块Control
    /// </summary>
    public class MemberCardLevelControl : LogicBase
    {
        public MemberCardLevelControl()
        { }

        /// <summary>
        /// Passes the connection target to LogicBase, so sessions opened through OpenSession use
        /// that connection.
        /// </summary>
        public MemberCardLevelControl(ConnectionTargetType connectionTarget)
            : base(connectionTarget)
        { }

        #region LogicBase
        /// <summary>
        /// Tells LogicBase that this logic works on MemberCardLevelSetup.
        /// </summary>
        protected override Type TargetType
        {
            get
            {
                return typeof(XManager.Model.MemberCardLevelSetup);
            }
        }
        #endregion

        /// <summary>
        /// Doubles each single quote so a value can sit inside a quoted SQL or HQL literal, e.g.
        /// O'Neil becomes O''Neil; null stays null.
        /// </summary>
        private static string SqlEscape(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        #region Save
        /// <summary>
        /// Inserts a new level and sets its Code from its Id. The Id is read only after
        /// writer.Save, and Code is assigned before Commit.
        /// </summary>
        public void Save(XManager.Model.MemberCardLevelSetup cardSetup)
        {
            XControl.XControl_Writer writer = new XControl.XControl_Writer();
            writer.AddInsertObject(cardSetup);            
            writer.Save();
            // The format "000" pads to at least three digits: Id 7 gives "007", Id 1234 gives
            // "1234".
            cardSetup.Code = cardSetup.Id.ToString("000");//更新卡类
            writer.Commit();
        }
        #endregion

        #region LoadValidList
        /// <summary>
        /// 加载有效记录
        /// </summary>
        /// <returns></returns>
        public IList<XManager.Model.MemberCardLevelSetup> LoadValidList()
        {
            // Returns all non-deleted levels of every shop, including the 999/998/997 codes. The
            // session is closed before the list is returned.
            ISession session = OpenSession();
            IList<XManager.Model.MemberCardLevelSetup> resultList = session.CreateQuery("from XManager.Model.MemberCardLevelSetup where DeleteState = 0")
                .List<XManager.Model.MemberCardLevelSetup>();
            session.Close();
            return resultList;
        }
        #endregion

        #region 按卡的基本信息查询卡
        /// <summary>
        /// 按卡的基本信息查询卡
        /// </summary>
        /// <returns></returns>
        public IList<XManager.Model.MemberCardLevelSetup> LoadMemberCardLevelAll(string code)
        {
            // Finds levels with DeleteState 1 by InputCode. These are the candidates that
            // UpdateLoadMemberCardLeve can restore.
            ISession session = OpenSession();
            IList<XManager.Model.MemberCardLevelSetup> resultList = session.CreateQuery("from XManager.Model.MemberCardLevelSetup where InputCode = '" + SqlEscape(code) + "' and deletestate = '1'")
                .List<XManager.Model.MemberCardLevelSetup>();
            session.Close();
            return resultList;
        }
        #endregion

        #region 还原会员卡信息
        /// <summary>
        /// 还原会员卡信息
        /// </summary>
        /// <param name="id">卡的ID</param>
        public void UpdateLoadMemberCardLeve(long id)
        {
            // Runs a raw SQL update that sets deletestate back to '0' for one id. The id is a
            // long, so it is the only value concatenated into the statement.
            string sqlCommand = "update mMemberCardLevelSetup set deletestate ='0' where id = '" + id + "'";
            LoadListFroSQL<XManager.Model.MemberSource>(sqlCommand);
        }
        #endregion

        #region 查询选中卡的集合

        /// <summary>
        /// 查询选中卡的集合
        /// </summary>
        /// <returns></returns>
        public IList<XManager.Model.MemberCardLevelSetup> LoadSelectedMemberCardList(string code, string type, string item, string shopcode)
        {
            // Any exception makes this method return null rather than an empty list, so callers
            // must check for null.
            try
            {
                // Keeps non-deleted levels of the shop, excluding codes 998 and 997. A level's
                // code must also appear as itemcode in tbSaleAndServiceCulationContainItems for
                // the given code, type, item and shop.
                string sql = "select * from  mMemberCardLevelSetup where DeleteState = 0 and ShopCode='" + SqlEscape(shopcode) + "' \r\n                and code <>'998' and code <>'997'\r\n                and code in \r\n                (select itemcode  from tbSaleAndServiceCulationContainItems where\r\n                 code='" + SqlEscape(code) + "' and type='" + SqlEscape(type) + "' and item='" + SqlEscape(item) + "' and deletestate=0 and shopcode='" + SqlEscape(shopcode) + "')";
                return LoadListFroSQL<XManager.Model.MemberCardLevelSetup>(sql, "mMemberCardLevelSetup");
            }
            catch (Exception)
            {
                return null;
            }
        }
        #endregion

        #region 加载有效记录
        /// <summary>
        /// 加载有效记录
        /// </summary>
        /// <returns></returns>
        public IList<XManager.Model.MemberCardLevelSetup> LoadValidList(string shopcode)
        {
            // Like LoadValidList(), but for one shop, and it leaves out codes 998 and 997 while
            // keeping 999. shopcode is bound as an ANSI string parameter, so it needs no escaping.
            ISession session = OpenSession();
            IList<XManager.Model.MemberCardLevelSetup> resultList = session.CreateQuery(@"from XManager.Model.MemberCardLevelSetup where DeleteState = 0 and ShopCode=:shopcode  and code <>998 and code <>997")
                .SetAnsiString("shopcode", shopcode)
                .List<XManager.Model.MemberCardLevelSetup>();
            session.Close();
            return resultList;
        }
        #endregion

        #region 根据是否赠送额度得到会员等级列表
        /// <summary>
        /// 根据是否赠送额度得到会员等级列表
        /// </summary>
        /// <param name="shopcode">门店代码</param>
        /// <param name="IsLargess">是否赠送额度</param>
        /// <returns></returns>
        public IList<XManager.Model.MemberCardLevelSetup> LoadValidListIsLargess(string shopcode, bool IsLargess)
        {
            ISession session = OpenSession();
            IList<XManager.Model.MemberCardLevelSetup> resultList = null;
            // The IsLargess flag splits the shop's levels into two disjoint sets: the three codes
            // 999/998/997, or every other code.
            if (IsLargess)
            {
                resultList = session.CreateQuery(@"from XManager.Model.MemberCardLevelSetup where DeleteState = 0 and code in ('999','998','997') and ShopCode=:shopcode ")
                 .SetAnsiString("shopcode", shopcode)
                 .List<XManager.Model.MemberCardLevelSetup>();
            }
            else
            {
                resultList = session.CreateQuery(@"from XManager.Model.MemberCardLevelSetup where DeleteState = 0 and code not in ('999','998','997') and ShopCode=:shopcode ")
               .SetAnsiString("shopcode", shopcode)
               .List<XManager.Model.MemberCardLevelSetup>();
            }
            session.Close();
            return resultList;
        }
        #endregion

        #region 加载有效记录
        /// <summary>
        /// 加载有效记录
        /// </summary>
        /// <returns></returns>
        public IList<XManager.Model.MemberCardLevelSetup> LoadValidListWithoutSpecalTag()
        {
            // Keeps only non-deleted levels whose SpecalTag is 0. The session is closed on both
            // the success path and the failure path, and a query failure returns null.
            ISession session = OpenSession();

            try
            {
                IList<XManager.Model.MemberCardLevelSetup> resultList = session.CreateQuery("from XManager.Model.MemberCardLevelSetup where DeleteState = 0 and SpecalTag = 0")
                             .List<XManager.Model.MemberCardLevelSetup>();
                session.Close();
                return resultList;
            }
            catch (Exception)
            {
                session.Close();
                return null;
            }           
        }
        #endregion

        /// <summary>
        /// Opens its session from Persistence.Factory instead of OpenSession. It matches Code
        /// across all shops and returns the first non-deleted match, or null when nothing matches.
        /// </summary>
        public XManager.Model.MemberCardLevelSetup LoadCard(string Code)
        {
            ISession session = Persistence.Factory.OpenSession();
            IList list = session.CreateQuery("from XManager.Model.MemberCardLevelSetup where deletestate=0 and Code=:Code")
                .SetAnsiString("Code", Code).List();
            session.Close();
            if (list.Count <= 0)
            {
                return null;
            }
            return list[0] as XManager.Model.MemberCardLevelSetup;
        }

        /// <summary>
        /// 根据卡名称查询卡
        /// </summary>
        /// <param name="name">卡名</param>
        /// <returns>会员卡</returns>
        public XManager.Model.MemberCardLevelSetup LoadCardByName(string name)
        {
            // Matches by Name across all shops. When several non-deleted levels share a name, only
            // the first one in the list is returned.
            ISession session = Persistence.Factory.OpenSession();
            IList list = session.CreateQuery("from XManager.Model.MemberCardLevelSetup where deletestate=0 and Name=:Name")
                .SetAnsiString("Name", name).List();
            session.Close();
            if (list.Count <= 0)
            {
                return null;
            }
            return list[0] as XManager.Model.MemberCardLevelSetup;
        }

        /// <summary>
        /// Same as LoadCard(Code), but the match is also limited to shopCode, because the same Code
        /// can occur in several shops.
        /// </summary>
        public XManager.Model.MemberCardLevelSetup LoadCard(string Code, string shopCode)
        {
            ISession session = Persistence.Factory.OpenSession();
            IList list = session.CreateQuery("from XManager.Model.MemberCardLevelSetup where deletestate=0 and Code=:Code and shopcode=:shopCode")
                .SetAnsiString("Code", Code).SetAnsiString("shopCode", shopCode).List();
            session.Close();
            if (list.Count <= 0)
            {
                return null;
            }
            return list[0] as XManager.Model.MemberCardLevelSetup;
        }



        #region 添加对象和保存对象


        /// <summary>
        /// Inserts any entity and commits it in one writer call. Unlike Save(MemberCardLevelSetup),
        /// it does not set Code.
        /// </summary>
        public void Save(object target)
        {
            XControl.XControl_Writer writer = new XControl.XControl_Writer();
            writer.AddInsertObject(target);
            writer.SaveAndCommit();
        }

        /// <summary>
        /// Updates an existing entity through its own writer and commits it at once.
        /// </summary>
        public void Update(object target)
        {
            XControl.XControl_Writer writer = new XControl.XControl_Writer();
            writer.AddUpdateObject(target);
            writer.SaveAndCommit();
        }

        /// <summary>
        /// Lets the writer decide between insert and update. An exception is rethrown to the caller
        /// and nothing is swallowed.
        /// </summary>
        public void SaveOrUpdate(object target)
        {
            try
            {
                XControl.XControl_Writer writer = new XControl.XControl_Writer();
                writer.AddInsertOrUpdateObject(target);                
                writer.SaveAndCommit();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        #endregion

        #region 判断卡类
        /// <summary>
        /// 判断卡是否存在
        /// </summary>
        /// <param name="code">卡类Code</param>
        /// <returns>布尔型 如果存在为 true</returns>
        public bool MemberCardCodeExist(string code)
        {
            // Checks InputCode, not Code, and counts only non-deleted rows. It returns true as
            // soon as one match exists.
            IList resultList = LoadListFromHQL(string.Format("from XManager.Model.MemberCardLevelSetup where DeleteState=0 and InputCode='{0}'", SqlEscape(code)));
            if (resultList != null && resultList.Count > 0)
            {
                return true;
            }
            else { return false; }
        }
        #endregion

        #region 根据部门加载会员卡级别
        /// <summary>
        /// DepartmentCode is a comma-separated list, and "" means no department filter. A null
        /// value reaches Split and throws, and like any other exception here that makes the method
        /// return null.
        /// </summary>
        public IList<XManager.Model.MemberCardLevelSetup> LoadMemberCardListByDepartment(string DepartmentCode, string ShopCode)
        {
            try
            {
                string sql = "SELECT * \r\n                                FROM mMemberCardLevelSetup  where DeleteState=0 and  Code not in ('999','998','997')";
                if (DepartmentCode != "")
                {
                   string[] departmentCode = DepartmentCode.Split(',');
                   string tmp = " ";
                   // Each code becomes a charindex test ORed with the others, so a level matches
                   // if any listed code appears anywhere in departmentforcardcode as a substring.
                   foreach (string d in departmentCode)
                   {
                       tmp += "charindex('" + SqlEscape(d.Trim()) + "',departmentforcardcode)>0 or ";                  
                   }
                    // For "A,B", tmp is " charindex('A',...)>0 or charindex('B',...)>0 or ".
                    // Dropping the last three characters removes the trailing "or ", which leaves
                    // a valid OR chain inside the parentheses.
                    if (tmp != "")
                        sql += " and (" + tmp.Substring(0, tmp.Length - 3) + ")";
                }
                // The shop filter is added whether or not there is a department filter. Ordering
                // by code and then departmentforcardcode gives a stable listing.
                sql += " and ShopCode='" + SqlEscape(ShopCode) + "' order by code,departmentforcardcode";
                return LoadListFroSQL<XManager.Model.MemberCardLevelSetup>(sql, "mMemberCardLevelSetup");
            }
            catch (Exception)
            {
                return null;
            }
        }
        #endregion
    }
}
