/*
 * Business logic for customization times cards: their definitions, the matter rows each card
 * holds, their history rows, member times cards and the service records booked against them. Reads
 * go one of three ways: delegation to the TimesCardDAL field, NHibernate sessions opened and
 * closed inside one method, or HQL and native SQL strings built by concatenation with values
 * passed through EscapeSql (and QuoteSqlList for comma lists). Writes go through an
 * XControl_Writer created per call, which queues objects and commits them with SaveAndCommit. The
 * two four-argument Save/Update methods must write the card first, because its Id supplies the
 * code that every matter and history row is linked by. Most queries are scoped by a shop code, and
 * some fall back to RunTimeData.Instance.LocalShop.ShopCode, which must be set before they run.
 */
using System;
using System.Collections.Generic;
using System.Text;
using XManager.DAL;
using XManager.Model;
using System.Collections;
using XManager.Common;
using NHibernate;
using NHibernate.Util;

namespace XManager.Logic
{
    /// <summary>
    /// Entry point for times card operations; the entity type given to LogicBase is
    /// CustomizationTimesCardInfo, while many methods here return other model types through casts.
    /// </summary>
    public class TimesCardControl : LogicBase
    {
        /// <summary>
        /// Each TimesCardControl instance gets its own DAL; every delegating method below passes
        /// its arguments straight through to it.
        /// </summary>
        TimesCardDAL dal = new TimesCardDAL();

        /// <summary>
        /// Plain string holder for one consumption detail row: member, unit code and name, up to
        /// three service persons and the values ServiceRoyalt1 to ServiceRoyalt3. The setters do no
        /// validation or conversion, so numbers placed in the royalt fields stay text.
        /// </summary>
        public class TimesCardConsumptionDetails
        {
            private string _memberName;
            private string _unitCode;
            private string _unitName;
            private string _servicePerson1;
            private string _servicePerson2;
            private string _servicePerson3;
            private string _serviceRoyalt1;
            private string _serviceRoyalt2;
            private string _serviceRoyalt3;

            public string MemberName
            {
                get { return _memberName; }
                set { _memberName = value; }
            }

            public string UnitCode
            {
                get { return _unitCode; }
                set { _unitCode = value; }
            }

            public string UnitName
            {
                get { return _unitName; }
                set { _unitName = value; }
            }

            public string ServicePerson1
            {
                get { return _servicePerson1; }
                set { _servicePerson1 = value; }
            }

            public string ServicePerson2
            {
                get { return _servicePerson2; }
                set { _servicePerson2 = value; }
            }

            public string ServicePerson3
            {
                get { return _servicePerson3; }
                set { _servicePerson3 = value; }
            }

            public string ServiceRoyalt1
            {
                get { return _serviceRoyalt1; }
                set { _serviceRoyalt1 = value; }
            }

            public string ServiceRoyalt2
            {
                get { return _serviceRoyalt2; }
                set { _serviceRoyalt2 = value; }
            }

            public string ServiceRoyalt3
            {
                get { return _serviceRoyalt3; }
                set { _serviceRoyalt3 = value; }
            }
        }

        public TimesCardControl()
        {
        }

        /// <summary>
        /// Passes the chosen connection target to LogicBase; the parameterless constructor above
        /// leaves the choice to the base default.
        /// </summary>
        public TimesCardControl(ConnectionTargetType connectionTarget)
            : base(connectionTarget)
        {
        }

        /// <summary>
        /// LogicBase reads this to know which mapped entity this control works with.
        /// </summary>
        protected override Type TargetType
        {
            get { return typeof(CustomizationTimesCardInfo); }
        }

        /// <summary>
        /// Doubles every single quote so the value can sit inside a '...' literal in the strings
        /// built below: O'Neil becomes O''Neil. Null is returned as null, which string.Format and +
        /// both render as an empty string, so a null argument ends up matching ''.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Turns a comma list into SQL IN-list text. A null list throws at Split. An empty list
        /// yields a single '' item, so an IN clause built from it matches only empty values.
        /// </summary>
        private static string QuoteSqlList(string list)
        {
            List<string> items = new List<string>();
            foreach (string part in list.Split(','))
            {
                // Spaces around each item are dropped, so "01, A" and "01,A" give the same result.
                string item = part.Trim();
                long number;
                // An item already wrapped in quotes is unwrapped and its doubled quotes undone, so
                // it is not escaped twice: 'A''B' becomes A'B here and is re-quoted as 'A''B'
                // below. A lone quote (length 1) is not unwrapped and comes out as ''''.
                if (item.Length >= 2 && item.StartsWith("'") && item.EndsWith("'"))
                {
                    item = item.Substring(1, item.Length - 2).Replace("''", "'");
                }
                else if (long.TryParse(item, out number))
                {
                    items.Add(item);
                    continue;
                }
                items.Add("'" + EscapeSql(item) + "'");
            }
            return string.Join(",", items.ToArray());
        }

        public IList LoadValidList(string shopCode)
        {
            // Returns only rows with DeleteState=0 for the given shop; LoadByCode below applies no
            // such filter.
            return LoadListFromHQL(string.Format(
                                       "from XManager.Model.CustomizationTimesCardInfo where DeleteState=0 and ShopCode='{0}'",EscapeSql(shopCode)));
        }

        public IList LoadValidListByUnitCode(string unitTypeCode, string shopCode)
        {
            // Same as LoadValidList, narrowed to one UnitTypeCode.
            return LoadListFromHQL(string.Format(
                                       "from XManager.Model.CustomizationTimesCardInfo where DeleteState=0 and UnitTypeCode = '{0}' and ShopCode='{1}'", EscapeSql(unitTypeCode), EscapeSql(shopCode)));
        }

        public IList<CustomizationTimesCardInfo> LoadTimesCardList()
        {
            return dal.LoadTimesCardList();
        }

        //根据Nid(也就是时间戳)查询CustomizationTimesCardInfoHistory
        public CustomizationTimesCardInfoHistory LoadByNid(string nid)
        {
            // Straight pass-through to the DAL lookup by nid.
            return dal.LoadByNid(nid);
        }

        /// <summary>
        /// 获取会员次卡表中ID的最大值
        /// </summary>
        /// <returns></returns>
        public int GetMemberTimesCardMaxId()
        {
            return dal.GetMemberTimesCardMaxId();
        }

        /// <summary>
        /// 获取当前年月项目的完成价值合计；如果没有则返回0
        /// </summary>
        /// <returns></returns>
        public decimal GetCurrentItemAchievement(string strNid,string UnitCode,string ShopCode)
        {
            // The DAL returns 0 when nothing matches, per the summary above; this method adds
            // nothing.
            return dal.GetCurrentItemAchievement(strNid, UnitCode,ShopCode);
        }

        /// <summary>
        /// 获取当前年月项目的完成价值的平均值；如果没有则返回0
        /// </summary>
        /// <returns></returns>
        public decimal GetCurrentItemAverageAchievement(string strNid,string ShopCode)
        {
            return dal.GetCurrentItemAverageAchievement(strNid, ShopCode);
        }

        /// <summary>
        /// 获取定制次卡表：次卡调整(CustomizationTimesCardInfoHistory)中的ID的最大值
        /// </summary>
        /// <returns></returns>
        public int GetCustomizationTimesCardInfoHistoryMaxId()
        {
            return dal.GetCustomizationTimesCardInfoHistoryMaxId();
        }

        /// <summary>
        /// 此定制次卡在定制次卡表把
        /// </summary>
        /// <param name="cardTypeCode"></param>
        /// <returns></returns>
        public bool isUseCustomizationTimesCardInfo(string cardTypeCode)
        {
            // Result comes entirely from the DAL; no caching here, so each call queries again.
            return dal.isUseCustomizationTimesCardInfo(cardTypeCode);
        }

        /// <summary>
        /// 根据Nid(也就是时间戳)检查会员次卡表中ID的最大值
        /// </summary>
        /// <returns></returns>
        public bool checkMemberTimesCardMaxNid(string nid)
        {
            // Pass-through; the check itself lives in the DAL.
            return dal.checkMemberTimesCardMaxNid(nid);
        }

        /// <summary>
        /// 根据Nid(也就是时间戳)检查定制次卡表：次卡调整(CustomizationTimesCardInfoHistory)中的ID的最大值
        /// </summary>
        /// <returns></returns>
        public bool checkCustomizationTimesCardInfoMaxNid(string nid)
        {
            return dal.checkCustomizationTimesCardInfoMaxNid(nid);
        }

        /// <summary>
        /// 根据会员次卡表Nid查询会员拥有定制次项目表(即r_membertimescard表)
        /// </summary>
        /// <param name="MemberTimesCardNid"></param>
        /// <returns></returns>
        public r_MemberTimesCard GetR_MemberTimesCardByMemberTimesCardNid(string MemberTimesCardNid)
        {
            return dal.GetR_MemberTimesCardByMemberTimesCardNid(MemberTimesCardNid);
        }

        /// <summary>
        /// 根据Nid(也就是时间戳)查询CustomizationTimesCardMatterHistory
        /// </summary>
        /// <param name="nid"></param>
        /// <returns></returns>
        public IList<CustomizationTimesCardMatterHistory> LoadCustomizationTimesCardMatterHistoryByNid(string nid)
        {
            return dal.LoadCustomizationTimesCardMatterHistoryByNid(nid);
        }

        /// <summary>
        /// 根据次卡Nid(也就是时间戳)查询会员拥有的定制次项目信息
        /// </summary>
        /// <param name="nid"></param>
        /// <returns></returns>
        public r_MemberTimesCard GetR_MemberTimesCardByNid(string nid)
        {
            return dal.GetR_MemberTimesCardByNid(nid);
        }

        /// <summary>
        /// 获取当前系统当天售卖的定制次卡的历史价格。
        /// </summary>
        /// <param name="cardtypecode">定制次卡的编号</param>
        /// <param name="cardtype">be（基础版）和bt（高级版）</param>
        /// <returns></returns>
        public CustomizationTimesCardInfoHistory GetTimescardHistoryByCardCodeAndCardType(string cardtypecode, string cardtype, string shopCode)
        {
            // The cardtype argument is passed unchanged to the DAL, which decides how the be/bt
            // values are matched.
            return dal.GetTimescardHistoryByCardCodeAndCardType(cardtypecode, cardtype,shopCode);
        }

        //定制次卡只能新增，定制次卡已经在系统中产生过次卡后能做任何修改动作(赠送次卡也是一样)
        public void Save(CustomizationTimesCardInfoHistory timesCardHistory, CustomizationTimesCardInfo timesCard, IList<CustomizationTimesCardMatter> mettterList, IList<CustomizationTimesCardMatterHistory> mettterListHistory)
        {
            // This session serves only the existing-matter query further down and is closed right
            // after it; writes go through the writer instead.
            ISession session = base.OpenSession();

            // The card and its history row are written with Save() before the code is filled in,
            // because the code below is built from the card's Id.
            XControl_Writer w = new XControl_Writer();
            w.AddInsertOrUpdateObject(timesCard);
            w.AddInsertObject(timesCardHistory);
            w.Save();

            // Code.Length throws if Code is null, so callers must set an empty string for a new
            // card. Id 7 gives "007" and Id 1234 gives "1234", since "000" only pads to three
            // digits.
            if (timesCard.Code.Length == 0)//手工补增流水号（尚未保存定制次卡时)
            {
                timesCard.Code = timesCard.Id.ToString("000");
            }
            // The history row takes the same code so it links to the card it records.
            timesCardHistory.Code = timesCard.Code;

            // Each matter in the list is tied to this card's code and queued as insert-or-update;
            // history matters are always queued as new inserts.
            foreach (CustomizationTimesCardMatter metter in mettterList)
            {
                metter.TimesCardCode = timesCard.Code;
                w.AddInsertOrUpdateObject(metter);
            }
            foreach (CustomizationTimesCardMatterHistory metterHistory in mettterListHistory)
            {
                metterHistory.TimesCardCode = timesCard.Code;
                w.AddInsertObject(metterHistory);
            }
            // Reads the matters stored for this card code before the final commit, so the queued
            // list can be compared with what the table holds.
            IList<CustomizationTimesCardMatter> existsMetterList = session.CreateQuery("from XManager.Model.CustomizationTimesCardMatter where TimesCardCode=:cardCode").SetAnsiString("cardCode", timesCard.Code).List<CustomizationTimesCardMatter>();
            session.Close();
            int count = existsMetterList.Count;

            // Stored matters whose Id is absent from mettterList are collected for removal: with
            // stored Ids 1, 2 and 3 and a list holding 1 and 3, only 2 is collected. The
            // comparison is a nested scan, costing stored count times list count.
            IList<CustomizationTimesCardMatter> needDelMetterList = new List<CustomizationTimesCardMatter>();
            foreach (CustomizationTimesCardMatter item in existsMetterList)
            {
                bool isNeed = false;
                foreach (CustomizationTimesCardMatter check in mettterList)
                {
                    if (item.Id == check.Id)
                    {
                        isNeed = true;
                        break;
                    }
                }
                if (!isNeed)
                {
                    needDelMetterList.Add(item);
                }
            }
            if (needDelMetterList.Count > 0)
            {
                // Deletes run one at a time as direct SQL, outside the writer, so each one takes
                // effect on its own rather than with the SaveAndCommit below.
                foreach (CustomizationTimesCardMatter metter in needDelMetterList)
                {
                    string sql = string.Format("delete from tbCustomizationTimesCardMatter where id={0}", metter.Id);
                    // A result of -1 ends the method at once, skipping the remaining deletes and
                    // the SaveAndCommit, so the queued matters and history matters are not
                    // committed.
                    if (Convert.ToInt32(this.ExecuteSQLForSingle(sql)) == -1)
                    {
                        return;
                    }
                }
            }

            // Commits the queued matter and history matter rows.
            w.SaveAndCommit();
        }

        //定制次卡只能新增，定制次卡已经在系统中产生过次卡后能做任何修改动作(赠送次卡也是一样)
        public void Update(CustomizationTimesCardInfoHistory timesCardHistory, CustomizationTimesCardInfo timesCard, IList<CustomizationTimesCardMatter> mettterList, IList<CustomizationTimesCardMatterHistory> mettterListHistory)
        {
            // Follows the same steps as the four-argument Save. The only difference is that stale
            // matters are queued on the same writer as deletes instead of being removed one by one
            // with direct SQL.
            ISession session = base.OpenSession();

            XControl_Writer w = new XControl_Writer();
            w.AddInsertOrUpdateObject(timesCard);
            w.AddInsertObject(timesCardHistory);
            w.Save();

            // As in Save: Code must not be null, and an empty Code is filled from the Id padded to
            // three digits.
            if (timesCard.Code.Length == 0)//手工补增流水号（尚未保存定制次卡时)
            {
                timesCard.Code = timesCard.Id.ToString("000");
            }
            timesCardHistory.Code = timesCard.Code;

            foreach (CustomizationTimesCardMatter metter in mettterList)
            {
                metter.TimesCardCode = timesCard.Code;
                w.AddInsertOrUpdateObject(metter);
            }
            foreach (CustomizationTimesCardMatterHistory metterHistory in mettterListHistory)
            {
                metterHistory.TimesCardCode = timesCard.Code;
                w.AddInsertObject(metterHistory);
            }

            // Finds stored matters for this card code so those no longer in mettterList can be
            // removed.
            IList<CustomizationTimesCardMatter> existsMetterList = session.CreateQuery("from XManager.Model.CustomizationTimesCardMatter where TimesCardCode=:cardCode").SetAnsiString("cardCode", timesCard.Code).List<CustomizationTimesCardMatter>();
            session.Close();
            int count = existsMetterList.Count;

            // Same Id comparison as in Save: a stored matter is kept only if some list entry has
            // the same Id.
            IList<CustomizationTimesCardMatter> needDelMetterList = new List<CustomizationTimesCardMatter>();
            foreach (CustomizationTimesCardMatter item in existsMetterList)
            {
                bool isNeed = false;
                foreach (CustomizationTimesCardMatter check in mettterList)
                {
                    if (item.Id == check.Id)
                    {
                        isNeed = true;
                        break;
                    }
                }
                if (!isNeed)
                {
                    needDelMetterList.Add(item);
                }
            }
            if (needDelMetterList.Count > 0)
            {
                // The deletes join the writer's queue, so they are committed by the same
                // SaveAndCommit call as the inserts and updates.
                w.AddDeleteObject(needDelMetterList);
            }

            w.SaveAndCommit();
        }

        public CustomizationTimesCardInfo LoadByCode(string code)
        {
            // Requires RunTimeData.Instance.LocalShop to be set; the code is looked up only in the
            // local shop.
            return LoadByCode(code, RunTimeData.Instance.LocalShop.ShopCode);
        }

        public CustomizationTimesCardInfo LoadByCode(string code, string shopCode)
        {
            // Matches Code and ShopCode with no DeleteState filter, so a deleted definition can
            // still be returned; the cast fails if LoadObjectFromHQL returns a different type.
            return (CustomizationTimesCardInfo)LoadObjectFromHQL(string.Format(
                "from XManager.Model.CustomizationTimesCardInfo where Code='{0}' and ShopCode='{1}'",EscapeSql(code),EscapeSql(shopCode)));
        }

        public MemberTimesCard GetTimesCardInfo(int id)
        {
            return dal.GetTimesCardInfo(id);
        }

        public MemberTimesCard LoadByCode1(string code,string shopCode)
        {
            // Same lookup as LoadByCode, but against member times cards; "as" is not used, so a
            // wrong type throws rather than yielding null.
            return (MemberTimesCard)LoadObjectFromHQL(string.Format(
                "from XManager.Model.MemberTimesCard where Code='{0}' and ShopCode='{1}'", EscapeSql(code),EscapeSql(shopCode)));
        }

        public IList<MemberTimesCard> LoadTimeCard(string code, string type, string ConumeGoodsCode)
        {
            // The Source value is a fixed literal, so only cards created through that source are
            // returned; the card's code is compared with the ConumeGoodsCode argument.
            string hql = "from XManager.Model.MemberTimesCard where membercode='" + EscapeSql(code) + "' and cardtypename='" + EscapeSql(type) + "'"
                        + "and source = '调整次卡项目' and code='" + EscapeSql(ConumeGoodsCode) + "'";
            return LoadListFromHQL<MemberTimesCard>(hql);
        }

        /// <summary>
        /// 取购买次卡时卡包含的项目明细及项目的价格
        /// </summary>
        /// <param name="code"></param>
        /// <returns></returns>
        public IList<CustomizationTimesCardMatter> GetTimesCardMatterListForLocal(string code)
        {
            // Joins each matter to the UnitInfo with the same code and shop, so matters without a
            // matching unit in the local shop are left out of the result.
            ISession session = base.OpenSession();
            StringBuilder sql = new StringBuilder();
            sql.Append("select metter,unitInfo.Price,unitInfo.UnitTypeCode,unitInfo.UnitTypeName ");
            sql.Append("from  XManager.Model.CustomizationTimesCardMatter as metter,XManager.Model.UnitInfo as unitInfo ");
            sql.Append("where metter.UnitCode = unitInfo.Code and metter.ShopCode = unitInfo.ShopCode ");
            sql.Append("and metter.TimesCardCode=:code ");
            sql.Append("and metter.ShopCode = :shopCode");

            // Each result row is an object array: the matter entity, then Price, UnitTypeCode and
            // UnitTypeName in select order.
            IList list = session.CreateQuery(sql.ToString()).SetAnsiString("code", code).SetAnsiString("shopCode", RunTimeData.Instance.LocalShop.ShopCode).List();
            IList<CustomizationTimesCardMatter> rList = new List<CustomizationTimesCardMatter>();
            foreach (object[] s in list)
            {
                CustomizationTimesCardMatter ctcm = s[0] as CustomizationTimesCardMatter;
                // Unboxing with (decimal) throws if a unit's Price comes back null. The three
                // values are copied onto the matter so callers get them without a second query.
                ctcm.Price = (decimal)s[1];
                ctcm.UnitTypeCode = (string)s[2];
                ctcm.UnitTypeName = (string)s[3];
                rList.Add(ctcm);
            }
            // The session is closed only after the loop; the returned matters keep the copied
            // price and type fields.
            session.Close();
            return rList;
        }

        /// <summary>
        /// 取购买次卡时卡包含的项目明细及项目的价格
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public CustomizationTimesCardMatter GetTimesCardMatter(long id)
        {
            // Unlike the list version, this one does not filter by shop; it matches the matter Id
            // and joins on the matter's own shop.
            ISession session = base.OpenSession();
            StringBuilder sql = new StringBuilder();
            sql.Append("select metter,unitInfo.Price ");
            sql.Append("from  XManager.Model.CustomizationTimesCardMatter as metter,XManager.Model.UnitInfo as unitInfo ");
            sql.Append("where metter.UnitCode = unitInfo.Code and metter.ShopCode = unitInfo.ShopCode ");
            sql.Append("and metter.Id = :id");

            IList list = session.CreateQuery(sql.ToString()).SetInt64("id", id).List();
            session.Close();
            // Null means either no matter with this Id or no UnitInfo matching its unit code and
            // shop.
            if (list.Count == 0)
            {
                return null;
            }
            // Only the first row is used; the price is copied onto the matter as in
            // GetTimesCardMatterListForLocal.
            object[] data = list[0] as object[];
            CustomizationTimesCardMatter m = data[0] as CustomizationTimesCardMatter;
            m.Price = (decimal)data[1];
            return m;
        }

        public IList<CustomizationTimesCardMatter> LoadCustomizationTimesCardMatterByUnit(string untiCode)
        {
            ISession session = base.OpenSession();
            // No shop filter: matters from every shop that use this unit code are returned.
            IList<CustomizationTimesCardMatter> list = session.CreateQuery("from XManager.Model.CustomizationTimesCardMatter where UnitCode = :unitCode").
                SetAnsiString("unitCode", untiCode).
                List<CustomizationTimesCardMatter>();
            session.Close();
            return list;
        }

        public IList<CustomizationTimesCardMatterHistory> GetCustomizationTimesCardMatterHistoryList(string nid)
        {
            // Uses Factory.OpenSession directly rather than base.OpenSession; the query returns
            // history matters from every shop with this nid.
            ISession session = Factory.OpenSession();
            IList<CustomizationTimesCardMatterHistory> list = session.CreateQuery("from XManager.Model.CustomizationTimesCardMatterHistory where nid=:nid ").
                SetAnsiString("nid", nid).
                List<CustomizationTimesCardMatterHistory>();
            session.Close();
            return list;
        }

        public IList<CustomizationTimesCardMatter> GetCustomizationTimesCardMatterList(string timesCardCode, string shopCode)
        {
            ISession session = Factory.OpenSession();
            // Both card code and shop must match; an unknown code returns an empty list.
            IList<CustomizationTimesCardMatter> list = session.CreateQuery("from XManager.Model.CustomizationTimesCardMatter where TimesCardCode = :timesCardCode and ShopCode=:shopCode").
                SetAnsiString("timesCardCode", timesCardCode).SetAnsiString("shopCode", shopCode).
                List<CustomizationTimesCardMatter>();
            session.Close();
            return list;
        }

        public bool CheckTimesCardIsGoodsBoxCard(MemberTimesCard timesCard, out GoodsInfo goods)
        {
            // goods is null whenever false is returned, because it is only ever assigned from
            // goodsControl.Load results.
            goods = null;
            // A card with a CardTypeCode is linked to a customization definition (the joins in
            // GetTimeCardInfoList match cardtypecode to tbCustomizationTimesCardInfo.code), so
            // only cards without one are checked.
            if (timesCard.CardTypeCode.Length > 0)
            {
                return false;
            }
            MemberCardControl control = new MemberCardControl();
            // Items are read through MemberCardControl and then cast to MemberTimesCardItem in the
            // loop; a card with no items is never a goods box card.
            IList list = control.LoadTimesCardMatter(timesCard.Code, timesCard.ShopCode);
            if (list.Count == 0)
            {
                return false;
            }
            GoodsControl goodsControl = new GoodsControl();
            bool isUseGoods = false;
            // Only these three fixed Source values can qualify; any other source skips the loop
            // and returns false.
            if (timesCard.Source == "初始化套盒商品" || timesCard.Source == "前台" || timesCard.Source == "赠送商品")
            {
                foreach (MemberTimesCardItem item in list)
                {
                    // The first item with no CardTypeCode whose UnitTypeCode loads as a GoodsInfo
                    // decides the result, and the scan stops there.
                    if (item.CardTypeCode.Length <= 0 && item.UnitTypeCode.Length != 0)
                    {
                        goods = goodsControl.Load(item.UnitTypeCode);
                        if (goods != null)
                        {
                            isUseGoods = true;
                            break;
                        }
                    }
                }
            }
            return isUseGoods;
        }

        /// <summary>
        /// 判断是不是大项次卡
        /// </summary>
        /// <param name="timesCard"></param>
        /// <param name="unit"></param>
        /// <returns></returns>
        public bool CheckTimesCardIsLargeUnit(MemberTimesCard timesCard, out UnitInfo unit)
        {
            // As in the goods check, unit stays null whenever false is returned.
            unit = null;
            // This lets a card with a CardTypeCode through only when its Source is the fixed gift
            // value; the later Source check rejects every other source anyway.
            if (timesCard.CardTypeCode.Length > 0 && timesCard.Source != "赠送项目")
            {
                return false;
            }
            MemberCardControl control = new MemberCardControl();
            IList list = control.LoadTimesCardMatter(timesCard.Code, timesCard.ShopCode);
            if (list.Count == 0)
            {
                return false;
            }
            //大项次卡必须为赠送项目
            if (timesCard.Source != "赠送项目")
            {
                return false;
            }
            UnitInfoControl unitControl = new UnitInfoControl();
            bool isUseUnit = false;

            // The first item without a CardTypeCode whose UnitTypeCode loads as a UnitInfo is
            // returned through unit.
            foreach (MemberTimesCardItem item in list)
            {
                if (item.CardTypeCode.Length <= 0 && item.UnitTypeCode.Length != 0)
                {
                    unit = unitControl.Load(item.UnitTypeCode);
                    if (unit != null)
                    {
                        isUseUnit = true;
                        break;
                    }
                }
            }
            return isUseUnit;
        }

        /// <summary>
        /// 根据条件获得以此会员次交的服务而成生的次卡的卡号
        /// </summary>
        /// <param name="memberCode"></param>
        /// <param name="start"></param>
        /// <param name="end"></param>
        /// <param name="shopCode"></param>
        /// <returns></returns>
        public IList GetTimesCardCode(string memberCode, DateTime start, DateTime end, string shopCode)
        {
            string sql = "";
            // An empty member code means all members of the shop. Null is not empty and takes the
            // other branch, where EscapeSql(null) makes the filter memberNum=''.
            if (memberCode == "")
            {
                // The upper bound is the day after end at 00:00, so the whole end day is included.
                // BETWEEN is inclusive, so rows stamped exactly at that midnight also match.
                // Tickets ending in '-' are excluded, and rows are filtered by the member's shop.
                sql = "select distinct(TimesCardCode) " +
                    "from tbMemberTimesCardServiceMatter " +
                    "where ServiceTime between '" + start.Date.ToString("yyyy-MM-dd") + "' and '" + end.AddDays(1).ToString("yyyy-MM-dd") + "' " +
                    "and TimesCardCode!='' " +
                    "and MemberShopCode='" + EscapeSql(shopCode) + "' " +
                    "and TicketNum not like '%-'";

            }
            else
            {
                sql = "select distinct(TimesCardCode) " +
                      "from tbMemberTimesCardServiceMatter " +
                      "where memberNum='" + EscapeSql(memberCode) + "' and ServiceTime between '" + start.Date.ToString("yyyy-MM-dd") + "' and '" + end.AddDays(1).ToString("yyyy-MM-dd") + "' " +
                      "and TimesCardCode!='' " +
                      "and MemberShopCode='" + EscapeSql(shopCode) + "' " +
                      "and TicketNum not like '%-'";
            }
            // Each row is a single TimesCardCode value.
            return LoadListFroSQL(sql);
        }

        /// <summary>
        /// 根据条件获得以此会员服务而成生的次卡的卡号
        /// </summary>
        /// <param name="memberCode"></param>
        /// <param name="start"></param>
        /// <param name="end"></param>
        /// <param name="shopCode"></param>
        /// <returns></returns>
        public IList NewGetTimesCardCode(string memberCode, DateTime start, DateTime end, string shopCode)
        {
            string sql = "";
            // Unlike GetTimesCardCode, this filters on ShopCode, the shop of the service row, and
            // also returns membershopcode, so rows are two-element arrays.
            if (memberCode == "")
            {
                // A ticket T is dropped when a row with ticket T- exists in the same shop. With
                // tickets A1 and A1- present, neither is returned, and tickets starting with
                // kdckxf are excluded too.
                sql = "select distinct(TimesCardCode),membershopcode " +
                    " from tbMemberTimesCardServiceMatter" +
                    " where  ServiceTime between '" + start.Date.ToString("yyyy-MM-dd") + "' and '" + end.AddDays(1).ToString("yyyy-MM-dd") + "' " +
                    "and TimesCardCode!='' " + "and ShopCode='" + EscapeSql(shopCode) + "' " +
                    " and TicketNum + '-' not in " +
                    " (select TicketNum from tbMemberTimesCardServiceMatter where TicketNum like'%-' and shopcode = '" + EscapeSql(shopCode) + "')" +
                    " and TicketNum not like '%-' and TicketNum not like 'kdckxf%' ";
            }
            else
            {
                // Same filters as the branch above, restricted to one memberNum.
                sql = "select distinct(TimesCardCode),membershopcode " +
                      "from tbMemberTimesCardServiceMatter " +
                      "where memberNum='" + EscapeSql(memberCode) + " ' and ServiceTime between '" + start.Date.ToString("yyyy-MM-dd") + "' and '" + end.AddDays(1).ToString("yyyy-MM-dd") + "' " +
                      "and TimesCardCode!='' " +
                      "and ShopCode='" + EscapeSql(shopCode) + "'" +
                      " and TicketNum + '-' not in " +
                      " (select TicketNum from tbMemberTimesCardServiceMatter where TicketNum like'%-' and shopcode = '" + EscapeSql(shopCode) + "')" +
                      " and TicketNum not like '%-' and TicketNum not like 'kdckxf%'";
            }
            return LoadListFroSQL(sql);
        }

        //获得在制定时间内该会员现存及耗费完毕的次卡列表。
        public IList<MemberTimesCard> GetTimeCardInfoList(string memberCode, DateTime start, DateTime end, string shopCode, string DepartMentCode)
        {
            // Returns null, not an empty list, when no card code is found; once codes exist, the
            // result is a list that may be empty.
            IList cardList = NewGetTimesCardCode(memberCode, start, end, shopCode);
            IList<MemberTimesCard> timeCardList = new List<MemberTimesCard>();
            if (cardList.Count == 0)
            {
                return null;
            }
            if (DepartMentCode == "")
            {
                foreach (object[] obj in cardList)
                {
                    // Values read back from the first query are escaped again because they are
                    // placed into a new literal.
                    string cardCode = EscapeSql(obj[0].ToString());
                    string cardShopCode = EscapeSql(obj[1].ToString());
                    // {t.*} is the NHibernate native-SQL placeholder that LoadListFroSQL fills in
                    // for alias t. The first half of the union requires only that some
                    // tbCustomizationTimesCardInfo row exists in the card's shop; the second
                    // requires a service matter of this card whose UnitCode is a goods code in
                    // that shop.
                    string sql = "select {t.*} from ( select tbMemberTimesCard.* " +
                        " from tbMemberTimesCard,tbCustomizationTimesCardInfo where " +
                        "  tbMemberTimesCard.Code='" + cardCode + "' and tbMemberTimesCard.ShopCode='" + cardShopCode + "'" +
                        " and tbCustomizationTimesCardInfo.ShopCode='" + cardShopCode + "' " +
                        " union select tbMemberTimesCard.* from tbMemberTimesCard,tbGoodsInfo,tbMemberTimesCardServiceMatter " +
                        " where tbMemberTimesCard.code=tbMemberTimesCardServiceMatter.TimesCardCode" +
                        " and tbMemberTimesCardServiceMatter.UnitCode=tbGoodsInfo.code " +
                        " and tbMemberTimesCard.Code='" + cardCode + "' and tbMemberTimesCard.ShopCode='" + cardShopCode + "'" +
                        " and tbGoodsInfo.ShopCode='" + cardShopCode + "' and tbmembertimescardservicematter.shopcode='" + cardShopCode + "' )" +
                        " as t";

                    IList<MemberTimesCard> tempList = LoadListFroSQL<MemberTimesCard>(sql, "t");
                    // A union can return the same card more than once in different shapes; only
                    // the first row is kept, so each code adds at most one card.
                    if (tempList.Count != 0)
                    {
                        timeCardList.Add(tempList[0]);
                    }
                }
            }
            else
            {
                // Built once, outside the loop. "01,A" becomes 01,'A', so numeric department codes
                // are compared unquoted.
                string departmentList = QuoteSqlList(DepartMentCode);
                foreach (object[] obj in cardList)
                {
                    string cardCode = EscapeSql(obj[0].ToString());
                    string cardShopCode = EscapeSql(obj[1].ToString());
                    // With a department filter, the card's CardTypeCode must name a definition
                    // whose unittypecode is in the list, or one of its service matters must name a
                    // goods item whose TypeCode is in the list. These tables are scoped by the
                    // shopCode argument, not by the card's own shop.
                    string sql = "select {t.*} from ( select tbMemberTimesCard.* from tbMemberTimesCard,tbCustomizationTimesCardInfo where " +
                                          "tbMemberTimesCard.cardtypecode=tbCustomizationTimesCardInfo.code and tbMemberTimesCard.Code='" + cardCode + "' and tbMemberTimesCard.ShopCode='" + cardShopCode + "' and tbCustomizationTimesCardInfo.ShopCode='" + EscapeSql(shopCode) + "' " +
                                          "and tbCustomizationTimesCardInfo.unittypecode in (" + departmentList + ") " +
                                          "union select tbMemberTimesCard.* from tbMemberTimesCard,tbGoodsInfo,tbMemberTimesCardServiceMatter where tbMemberTimesCard.code=tbMemberTimesCardServiceMatter.TimesCardCode and " +
                                          "tbMemberTimesCardServiceMatter.UnitCode=tbGoodsInfo.code and tbMemberTimesCard.Code='" + cardCode + "' and tbMemberTimesCard.ShopCode='" + cardShopCode + "' " +
                                          "and tbMemberTimesCardServiceMatter.ShopCode='" + EscapeSql(shopCode) + "' and tbGoodsInfo.ShopCode='" + EscapeSql(shopCode) + "' " +
                                          "and tbGoodsInfo.TypeCode in (" + departmentList + ")) as t";

                    IList<MemberTimesCard> tempList = LoadListFroSQL<MemberTimesCard>(sql, "t");
                    if (tempList.Count != 0)
                    {
                        timeCardList.Add(tempList[0]);
                    }
                }
            }
            return timeCardList;
        }

        /// <summary>
        /// 列出制定次卡的所有服务明细
        /// </summary>
        /// <param name="cardCode"></param>
        /// <returns></returns>
        public IList<MemberTimesCardServiceMatter> GetTimescardServiceDetailsList(string cardCode, DateTime start, DateTime end, string shopCode)
        {
            // The alias placeholder is written as [t1.*] and turned into {t1.*} only after
            // string.Format, because braces inside the format string would be read as format
            // items. Tickets ending in '-' are excluded, as is any ticket T for which T- exists in
            // any shop, since that subquery has no shop filter.
            string sql = string.Format("select [t1.*] from (select * from tbMemberTimesCardServiceMatter where " +
                    "ServiceTime between '{0}' and '{1}' and TimesCardCode='{2}' " +
                    " and subString(TicketNum,len(TicketNum),1)!='-' and TicketNum " +
                    " not in  (select subString(TicketNum,1,len(TicketNum)-1) from  tbMemberTimesCardServiceMatter where TicketNum like '%-')" +
                    " ) as t1 where ShopCode='{3}' order by id", start.Date.ToString("yyyy-MM-dd")
                    , end.AddDays(1).ToString("yyyy-MM-dd"), EscapeSql(cardCode), EscapeSql(shopCode)).Replace("[t1.*]", "{t1.*}");
            return LoadListFroSQL<MemberTimesCardServiceMatter>(sql, "t1");
        }

        /// <summary>
        /// 列出指定会员的所有项目
        /// </summary>
        /// <returns></returns>
        public IList<MemberTimesCardServiceMatter> GetTimescardServiceDetailsList(string memberCode, string shopCode)
        {
            // Built with + instead of string.Format, so {t1.*} can be written directly. The
            // reversal check is limited to the shop, and rows are sorted by card code, then
            // service time, so one card's services are grouped together.
            string sql = "select {t1.*} from (select * from tbMemberTimesCardServiceMatter where " +
                         "TicketNum not like 'kdckxf%' and TicketNum not like '%-' " +
                         " and TicketNum+'-' not in " +
                         " (select TicketNum from tbMemberTimesCardServiceMatter " +
                         " where TicketNum not like 'kdckxf%' and TicketNum like " +
                         "  '%-' and shopcode='" + EscapeSql(shopCode) + "') " +
                         " and MemberNum='" + EscapeSql(memberCode) + "' and MemberShopCode='" + EscapeSql(shopCode) + "' " +
                         " and shopcode='" + EscapeSql(shopCode) + "') as t1 Order By TimesCardCode Asc,ServiceTime Asc";
            return LoadListFroSQL<MemberTimesCardServiceMatter>(sql, "t1");
        }

        public MemberTimesCard GetTimesCardByCardCode(string code, string shopcode)
        {
            return dal.GetTimesCardByCardCode(code, shopcode);
        }

        public MemberTimesCard GetTimesCardByConsumptionCode(string code)
        {
            // No shop filter: the first card with this ConsumptionCode is returned, or null when
            // none matches.
            string sql = "from XManager.Model.MemberTimesCard where ConsumptionCode='" + EscapeSql(code) + "'";

            return LoadObjectFromHQL(sql) as MemberTimesCard;
        }

        public MemberTimesCardItem GetTimesCardItemByConsumptionCode(string code)
        {
            // Same lookup for items; the "as" cast yields null rather than throwing if nothing
            // matches.
            string sql = "from XManager.Model.MemberTimesCardItem where ConsumptionCode='" + EscapeSql(code) + "'";

            return LoadObjectFromHQL(sql) as MemberTimesCardItem;
        }

        /// <summary>
        /// 根据日期段查询
        /// </summary>
        /// <param name="start"></param>
        /// <param name="end"></param>
        /// <returns></returns>
        public IList<MemberTimesCardServiceMatter> GetServiceMatterByDate(DateTime start, DateTime end, string shopcode)
        {
            // Uses the same day-after upper bound as the native queries, but through HQL on the
            // mapped entity.
            string sql = "" +
                " from XManager.Model.MemberTimesCardServiceMatter where " +
                "ServiceTime between '" + start.Date.ToString("yyyy-MM-dd") + "' and  " +
                " '" + end.AddDays(1).ToString("yyyy-MM-dd") + "' and shopcode='" + EscapeSql(shopcode) + "'";

            return LoadListFromHQL<MemberTimesCardServiceMatter>(sql);
        }

        public IList<CardModifiedLog> LoadCardModifiedLog(string MemberCode)
        {
            // Only log entries with this fixed operation value are returned; opertaion is the
            // mapped property name as spelled.
            string sql = " from XManager.Model.CardModifiedLog where opertaion = '次卡项目调整' and membercode = '" + EscapeSql(MemberCode) + "'";
            return LoadListFromHQL<CardModifiedLog>(sql);
        }

        /// <summary>
        /// 根据票据编号查询
        /// </summary>
        /// <param name="code"></param>
        /// <returns></returns>
        public IList<MemberTimesCardServiceMatter> GetMemberTimesCardServiceMatterByTicketCode(string code)
        {
            // Searches every shop; the results are ordered by ServiceStamp, then Id.
            string sql = "" +
             "from XManager.Model.MemberTimesCardServiceMatter where " +
             "TicketNum='" + EscapeSql(code) + "' order by ServiceStamp,Id ";

            return LoadListFromHQL<MemberTimesCardServiceMatter>(sql);
        }

        /// <summary>
        /// 根据票据编号－门店号查询
        /// </summary>
        /// <param name="code"></param>
        /// <returns></returns>
        public IList<MemberTimesCardServiceMatter> GetMemberTimesCardServiceMatterByTicketCode(string code, string shopcode)
        {
            // Shop-scoped version with no ordering, so row order is left to the database.
            string sql = "from XManager.Model.MemberTimesCardServiceMatter where TicketNum='" + EscapeSql(code) + "' and shopcode='" + EscapeSql(shopcode) + "'";
            return LoadListFromHQL<MemberTimesCardServiceMatter>(sql);
        }
        public IList<MemberTimesCardItem> GetMemberTimesCardItemList(string timescardcode, string shopcode)
        {
            return dal.GetMemberTimesCardItemList(timescardcode, shopcode);
        }
        /// <summary>
        /// 返回价格，门店简称，次卡编号
        /// </summary>
        /// <returns></returns>
        public IList GetTimesCardItemPrice(string shopCode, string timescardcode)
        {
            return dal.GetTimesCardItemPrice(shopCode, timescardcode);
        }

        public MemberTimesCardItem GetMemberTimesCardItem(string CardCode, string UnitCode, string shopcode)
        {
            return dal.GetMemberTimesCardItem(CardCode, UnitCode, shopcode);
        }

        public IList LoadMemberTimesCardItem(string shopCode)
        {
            // Only undeleted member items of the shop are returned.
            string hql = string.Format("from XManager.Model.MemberTimesCardItem where DeleteState=0 and ShopCode='{0}'", EscapeSql(shopCode));
            return LoadListFromHQL(hql);
        }

        public IList TimesCardLess(string shopcode, int times)
        {
            // The first half covers cards with AllTimes other than 0 and judges them by their own
            // ResidualTimes, which must lie in 1..times. The second half covers cards with
            // AllTimes = 0 and judges them by the sum of their items' ResidualTimes in the shop:
            // with times 3 and items left at 1 and 1, the sum is 2, so the card is listed with
            // ResidualTimes 2 and the summed AllTimes. Both halves must keep the same eight
            // columns in the same order, because UNION pairs them by position.
            string sql = string.Format(@"SELECT a.Code,a.membername,a.cardtypename,a.ResidualTimes, a.AllTimes,a.Entitycardcode,a.adddate ,member.serviceemployeename
                                                        from tbMemberTimesCard as a inner join tbmemberinfo as member on a.membercode=member.membernum and  a.shopcode='{0}' and a.deleteState=0 and a.AllTimes<>0 and a.ResidualTimes <={1} and a.ResidualTimes>0
                                                        union
                                                        SELECT a.Code,a.membername,a.cardtypename, sum(b.ResidualTimes) as ResidualTimes,sum(b.AllTimes) as AllTimes ,a.Entitycardcode,a.adddate ,member.serviceemployeename
                                                        from tbMemberTimesCard as a,tbMemberTimesCardItem as b ,tbmemberinfo as member where a.code=b.TimesCardCode and member.membernum=a.membercode and
                                                        a.AllTimes=0 and a.deleteState=0 and a.shopcode='{0}' and b.shopcode='{0}'   and a.code in(select TimesCardCode from (select TimesCardCode,sum(ResidualTimes) as ResidualTimes from tbMemberTimesCardItem where shopcode='{0}'  group by TimesCardCode ) a where a.ResidualTimes<={1} and a.ResidualTimes>0  )
                                                        group by a.Code, a.Entitycardcode,a.cardtypename,a.membername,a.adddate ,member.serviceemployeename
                                                        ", EscapeSql(shopcode), times);
            return LoadListFroSQL(sql);
        }

        public IList NewTimesCardLess(string shopcode, int times)
        {
            // Same union as TimesCardLess, with memberstate added as a ninth column in both
            // halves.
            string sql = string.Format(@"SELECT a.Code,a.membername,a.cardtypename,a.ResidualTimes, a.AllTimes,a.Entitycardcode,a.adddate ,member.serviceemployeename,member.memberstate 
                                                        from tbMemberTimesCard as a inner join tbmemberinfo as member on a.membercode=member.membernum and  a.shopcode='{0}' and a.deleteState=0 and a.AllTimes<>0 and a.ResidualTimes <={1} and a.ResidualTimes>0
                                                        union
                                                        SELECT a.Code,a.membername,a.cardtypename, sum(b.ResidualTimes) as ResidualTimes,sum(b.AllTimes) as AllTimes ,a.Entitycardcode,a.adddate ,member.serviceemployeename,member.memberstate
                                                        from tbMemberTimesCard as a,tbMemberTimesCardItem as b ,tbmemberinfo as member where a.code=b.TimesCardCode and member.membernum=a.membercode and
                                                        a.AllTimes=0 and a.deleteState=0 and a.shopcode='{0}' and b.shopcode='{0}'   and a.code in(select TimesCardCode from (select TimesCardCode,sum(ResidualTimes) as ResidualTimes from tbMemberTimesCardItem where shopcode='{0}'  group by TimesCardCode ) a where a.ResidualTimes<={1} and a.ResidualTimes>0  )
                                                        group by a.Code, a.Entitycardcode,a.cardtypename,a.membername,a.adddate ,member.serviceemployeename,member.memberstate
                                                        ", EscapeSql(shopcode), times); //增加了会员的状态 
            return LoadListFroSQL(sql);
        }
        //推送短信时，查询会员次卡余额少于X次的会员
        public IList PushNewTimesCardLess(string shopcode, int times)
        {
            // Rows have 14 columns. a.membercode appears at zero-based positions 10 and 13, so
            // callers reading by index must follow this exact order. Both halves of the union must
            // list the same columns.
            string sql = string.Format(@"SELECT a.Code,a.membername,a.cardtypename,a.ResidualTimes, a.AllTimes,a.Entitycardcode,a.adddate ,member.serviceemployeename,member.memberstate,member.serviceemployeecode ,a.membercode,a.CardState,
a.CardFollowUpState ,a.memberCode from tbMemberTimesCard as a inner join tbmemberinfo as member on a.membercode=member.membernum and  a.shopcode='{0}' and a.deleteState=0 and a.AllTimes<>0 and a.ResidualTimes <={1} and a.ResidualTimes>0
                                                        union
                                                        SELECT a.Code,a.membername,a.cardtypename, sum(b.ResidualTimes) as ResidualTimes,sum(b.AllTimes) as AllTimes ,a.Entitycardcode,a.adddate ,member.serviceemployeename,member.memberstate ,member.serviceemployeecode ,a.membercode,a.CardState,a.CardFollowUpState ,a.memberCode
                                                        from tbMemberTimesCard as a,tbMemberTimesCardItem as b ,tbmemberinfo as member where a.code=b.TimesCardCode and member.membernum=a.membercode and
                                                        a.AllTimes=0 and a.deleteState=0 and a.shopcode='{0}' and b.shopcode='{0}'   and a.code in(select TimesCardCode from (select TimesCardCode,sum(ResidualTimes) as ResidualTimes from tbMemberTimesCardItem where shopcode='{0}'  group by TimesCardCode ) a where a.ResidualTimes<={1} and a.ResidualTimes>0  )
                                                        group by a.Code, a.Entitycardcode,a.cardtypename,a.membername,a.adddate ,member.serviceemployeename,member.memberstate,member.serviceemployeecode ,a.membercode,a.CardState,a.CardFollowUpState ,a.memberCode
                                                        ", EscapeSql(shopcode), times); //根据系统参数查询会员次卡中所有会员的次卡信息(条件:会员次卡的次数小于系统参数设置的次数)。
            return LoadListFroSQL(sql);
        }

        public IList PushNewTimesCardLess(string shopcode, int times, string memberCode)
        {
            // The {2} member filter is applied in both halves. The inner sum subquery is not
            // filtered by member, but the outer join to member restricts the cards, and each row
            // has 10 columns.
            string sql = string.Format(@"SELECT a.Code,a.membername,a.cardtypename,a.ResidualTimes, a.AllTimes,a.Entitycardcode,a.adddate ,member.serviceemployeename,member.memberstate,member.serviceemployeecode 
                                                        from tbMemberTimesCard as a inner join tbmemberinfo as member on member.membernum='{2}' and  a.membercode=member.membernum and  a.shopcode='{0}' and a.deleteState=0 and a.AllTimes<>0 and a.ResidualTimes <={1} and a.ResidualTimes>0
                                                        union
                                                        SELECT a.Code,a.membername,a.cardtypename, sum(b.ResidualTimes) as ResidualTimes,sum(b.AllTimes) as AllTimes ,a.Entitycardcode,a.adddate ,member.serviceemployeename,member.memberstate ,member.serviceemployeecode 
                                                        from tbMemberTimesCard as a,tbMemberTimesCardItem as b ,tbmemberinfo as member where a.code=b.TimesCardCode and member.membernum=a.membercode and member.membernum='{2}' and 
                                                        a.AllTimes=0 and a.deleteState=0 and a.shopcode='{0}' and b.shopcode='{0}'   and a.code in(select TimesCardCode from (select TimesCardCode,sum(ResidualTimes) as ResidualTimes from tbMemberTimesCardItem where shopcode='{0}'  group by TimesCardCode ) a where a.ResidualTimes<={1} and a.ResidualTimes>0  )
                                                        group by a.Code, a.Entitycardcode,a.cardtypename,a.membername,a.adddate ,member.serviceemployeename,member.memberstate,member.serviceemployeecode 
                                                        ", EscapeSql(shopcode), times, EscapeSql(memberCode)); //根据系统参数查询会员次卡中所有会员的次卡信息(条件:会员次卡的次数小于系统参数设置的次数)。
            return LoadListFroSQL(sql);
        }

        /// <summary>
        /// 此定制次卡在定制次卡包含记录表里是否有次卡残数使用
        /// </summary>
        /// <param name="code"></param>
        /// <returns></returns>
        public bool getCustomTimeCardByCardTypeCode(string code)
        {
            // No shop filter and no ORDER BY, so if codes repeat across shops, which row is first
            // is up to the database. The method returns true only when that row's RestrictCode
            // text is exactly "50", and false when no row is found.
            string sql = string.Format("select RestrictCode from  tbCustomizationTimesCardInfo where  Code= '{0}'", EscapeSql(code));
            IList list = LoadListFroSQL(sql);
            string restrictCode = "";
            if (list.Count > 0)
            {
                restrictCode = list[0].ToString();
            }
            if (restrictCode == "50")
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 此定制次卡在定制次卡包含记录表里是否有次卡残数使用
        /// </summary>
        /// <param name="code"></param>
        /// <returns></returns>
        public bool getCustomTimeCardByCardTypeCode(string code, string shopCode)
        {
            // Same test, limited to one shop, so the first-row ambiguity across shops does not
            // arise.
            string sql = string.Format("select RestrictCode from  tbCustomizationTimesCardInfo where  Code= '{0}' and shopcode='{1}' ", EscapeSql(code), EscapeSql(shopCode));
            IList list = LoadListFroSQL(sql);
            string restrictCode = "";
            if (list.Count > 0)
            {
                restrictCode = list[0].ToString();
            }
            if (restrictCode == "50")
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 此定制次卡在定制次卡包含记录表里是否有消费抵扣次卡残数使用
        /// </summary>
        /// <param name="code"></param>
        /// <returns></returns>
        public bool getCustomTimeCardByCardTypeCodeForC(string code)
        {
            // Same lookup as getCustomTimeCardByCardTypeCode, but the match value is "30".
            string sql = string.Format("select RestrictCode from  tbCustomizationTimesCardInfo where  Code= '{0}'", EscapeSql(code));
            IList list = LoadListFroSQL(sql);
            string restrictCode = "";
            if (list.Count > 0)
            {
                restrictCode = list[0].ToString();
            }
            if (restrictCode == "30")
            {
                return true;
            }
            return false;
        }

        public void updateMemberTimeCardResidualTimes(MemberTimesCard mtc)
        {
            // A fresh writer commits at once, so this update is not grouped with other pending
            // changes.
            XControl_Writer w = new XControl_Writer();
            // The card's remaining counts are written back as an update of its row.
            w.AddUpdateObject(mtc);
            w.SaveAndCommit();
        }

        public void Save(object target)
        {
            // Each of these three helpers commits on its own writer; two calls are never committed
            // together.
            XControl_Writer w = new XControl_Writer();
            w.AddInsertObject(target);
            w.SaveAndCommit();
        }

        public void Update(object target)
        {
            XControl_Writer w = new XControl_Writer();
            w.AddUpdateObject(target);
            w.SaveAndCommit();
        }

        public void SaveOrUpdate(object target)
        {
            try
            {
                XControl_Writer w = new XControl_Writer();
                w.AddInsertOrUpdateObject(target);
                w.SaveAndCommit();
            }
            catch (Exception err)
            {
                // throw err rethrows the same exception object but restarts its stack trace at
                // this line.
                throw err;
            }
        }

        /// <summary>
        /// 此次卡编码是否已经存在
        /// </summary>
        /// <param name="code"></param>
        /// <returns></returns>
        public bool TimesCardCodeExist(string code)
        {
            // Tests InputCode, not Code, across all shops, and ignores deleted definitions; a null
            // list counts as not existing.
            IList list = LoadListFromHQL(string.Format(
                    "from XManager.Model.CustomizationTimesCardInfo where DeleteState=0 and InputCode='{0}'",EscapeSql(code)));
            if (list != null)
            {
                if (list.Count > 0)
                {
                    return true;
                }
            }
            return false;
        }

        public IList<MemberTimesCard> GetMemberTimesCard(string memberCode, string shopCode)
        {
            // Only cards with cardstate=1, cardfollowupstate=1 and deletestate=0 are returned. The
            // table name doubles as the entity alias passed to LoadListFroSQL.
            string sql = string.Format("select * from  tbmembertimescard where membercode='{0}'" +
            "and shopcode='{1}' and cardstate=1 and cardfollowupstate=1 and deletestate=0", EscapeSql(memberCode),EscapeSql(shopCode));

            return LoadListFroSQL<MemberTimesCard>(sql, "tbmembertimescard");
        }

        //判断大小项次卡的列表
        public IList<CustomizationTimesCardInfo> LoadTimesCardListByDepartment(string DepartmentCode, string ShopCode)
        {
            return dal.LoadTimesCardListByDepartment(DepartmentCode, ShopCode);
        }

        /// <summary>
        /// 当大项次卡没体验完时点击编辑业绩时赋值大项次卡可用次数的功能
        /// </summary>
        /// <param name="TypeCode"></param>
        /// <param name="ticketnum"></param>
        /// <param name="servicestamp"></param>
        /// <param name="EmployeeCode"></param>
        /// <param name="UnitTypeCode"></param>
        /// <param name="ShopCode"></param>
        /// <returns></returns>
        public MemberTimesCardItem LoadTimesCardSingleAchievement(string TypeCode,string ticketnum,string servicestamp,string EmployeeCode,string UnitTypeCode,string ShopCode)
        {
            // Every argument, including the servicestamp text, goes unchanged to the DAL, which
            // does the matching.
            return dal.LoadTimesCardSingleAchievement(TypeCode,ticketnum,servicestamp, EmployeeCode, UnitTypeCode, ShopCode);
        }
    }
}
