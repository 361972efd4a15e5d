/*
 * Part of MemberControl that does two jobs: it writes changes to member cards, times cards and
 * their items, and it reads member lists through hand-built SQL. Each write method queues updates
 * and inserts on a new XControl_Writer and saves them with one SaveAndCommit call, so a card
 * change and its log entry go out together. Each read method opens an NHibernate session and
 * builds a SQL string alongside a dictionary of named parameters. It then binds each parameter and
 * maps the positional object[] rows onto STRMember objects holding display-formatted strings.
 * SplitListLiteral splits a comma list of member states so that each state becomes its own bound
 * parameter in the first lost-member query.
 */
using System;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using NHibernate.Criterion;
using XManager.Model;
using NHibernate;
using XManager.DAL;
using System.Data.SqlClient;
using XManager.Common;
using NHibernate.SqlCommand;
using XManager.SMSInterface;

namespace XManager.Logic
{
    public partial class MemberControl : LogicBase
    {
        /// <summary>
        /// 设置计次卡和充次的可用状态
        /// </summary>
        /// <param name="timesCard">计次卡</param>
        /// <param name="log">日志</param>
        /// <param name="list">充次列表 可空</param>
        public bool SetTimesCardEnableState(MemberTimesCard timesCard, TimesCardChangeInfo log, IList list)
        {
            // A new writer is created for each call, so nothing queued by an earlier call is
            // carried into this commit.
            XControl_Writer writer = new XControl_Writer();
            // The card is queued first, then its items, then the log; the single SaveAndCommit at
            // the end writes all of them.
            writer.AddUpdateObject(timesCard);
            // A null list and an empty list both mean that only the card and the log are written.
            if (list != null)
            {
                if (list.Count > 0)
                {
                    // The foreach casts each element to MemberTimesCardItem, so an element of any
                    // other type throws InvalidCastException before SaveAndCommit is reached.
                    foreach (MemberTimesCardItem item in list)
                    {
                        writer.AddUpdateObject(item);
                    }
                }
            }
            writer.AddInsertObject(log);
            // The bool returned by SaveAndCommit is passed straight back to the caller.
            return writer.SaveAndCommit();
        }

        /// <summary>
        /// 设置卡的可用状态
        /// </summary>
        public bool SetCardEnableState(MemberCardInfo memberCard, CardModifiedLog log)
        {
            // This follows the same pattern as SetTimesCardEnableState: one card update and one
            // log insert go out in a single commit, and its bool result is returned.
            XControl_Writer writer = new XControl_Writer();
            writer.AddUpdateObject(memberCard);
            writer.AddInsertObject(log);
            return writer.SaveAndCommit();
        }

        /// <summary>
        /// 设置卡的有效期
        /// </summary>
        public string SetCardValidDate(MemberCardInfo memberCard, MemberTimesCard timesCard, CardModifiedLog log)
        {
            // memberCard and timesCard are each optional; whichever is non-null is updated, and
            // the log is inserted in every case.
            XControl_Writer writer = new XControl_Writer();
            if (memberCard != null)
            {
                writer.AddUpdateObject(memberCard);
            }
            if (timesCard != null)
            {
                // The times card's items are loaded by card code and shop code so that each item's
                // EndDate can be set to the card's EndDate.
                IList list = new MemberCardControl().LoadTimesCardMatter(timesCard.Code, timesCard.ShopCode);
                if (list.Count > 0)
                {
                    foreach (MemberTimesCardItem item in list)
                    {
                        // The card's end date is copied onto the item in memory before the item is
                        // queued, so the items and the card are written with the same end date in
                        // one commit.
                        item.EndDate = timesCard.EndDate;
                        writer.AddUpdateObject(item);
                    }
                }
                // The card itself is queued after its items.
                writer.AddUpdateObject(timesCard);
            }
            writer.AddInsertObject(log);
            // The commit result is not checked; the method builds its return value either way.
            writer.SaveAndCommit();
            // The reference string is a fixed prefix, then today's date as eight digits
            // (yyyyMMdd), then log.Id read after the commit and padded to at least three digits.
            // An Id of 7 ends the string in "007", while an Id of 1234 ends it in "1234", so the
            // string gets longer once Ids pass 999.
            return "hyxqxg" + DateTime.Now.ToString("yyyyMMdd") + log.Id.ToString("000");
        }

        /// <summary>
        /// 设置计次卡有效期
        /// </summary>
        public string SetTimesCardValidDate(MemberTimesCard timesCard, TimesCardChangeInfo log)
        {
            // This works like SetCardValidDate but for a times card only, with a
            // TimesCardChangeInfo log; a null timesCard still causes the log to be inserted.
            XControl_Writer writer = new XControl_Writer();
            if (timesCard != null)
            {
                IList list = new MemberCardControl().LoadTimesCardMatter(timesCard.Code, timesCard.ShopCode);
                if (list.Count > 0)
                {
                    foreach (MemberTimesCardItem item in list)
                    {
                        // Item end dates follow the card's EndDate, as they do in
                        // SetCardValidDate.
                        item.EndDate = timesCard.EndDate;
                        writer.AddUpdateObject(item);
                    }
                }
                writer.AddUpdateObject(timesCard);
            }
            writer.AddInsertObject(log);
            writer.SaveAndCommit();
            // The layout matches SetCardValidDate's reference string but uses a different fixed
            // prefix; for example, an Id of 42 ends the string in "042".
            return "cyxqxg" + System.DateTime.Now.ToString("yyyyMMdd") + log.Id.ToString("000");
        }

        /// <summary>
        /// 保存数据修改日志
        /// </summary>
        public void SaveChangeLog(MemberInfoChangeLogs changlog) {
            // A single change-log row is inserted in its own commit, and the commit result is
            // discarded.
            XControl_Writer writer = new XControl_Writer();
            writer.AddInsertObject(changlog);
            writer.SaveAndCommit();
        }

        /// <summary>
        /// 保存会员数据
        /// </summary>
        /// <param name="member">会员信息</param>
        /// <param name="memberData">会员数据</param>
        /// <param name="memberCardList">会员卡信息</param>
        /// <param name="timesCardList">次卡信息</param>
        /// <param name="timesCardMatter">次卡项目信息</param>
        /// <param name="memberCodeObject">卡号的修改</param>
        /// <param name="telbook">联系人集合</param>
        public bool Update(MemberInfo member,  MemberData memberData, IList<MemberCardInfo> memberCardList ,IList<MemberTimesCard> timesCardList, IList timesCardMatter, ELROLINMemberCode memberCodeObject, IList<TelBook> telbook)
        {
            // Everything queued below is saved by the one SaveAndCommit at the end: the member,
            // member data, cards, contacts, times-card items, times cards and the optional member
            // code.
            XControl_Writer writer = new XControl_Writer();
            writer.AddUpdateObject(member);
            writer.AddUpdateObject(memberData);
            // The whole card list goes to AddUpdateObject in one call, and timesCardMatter and
            // timesCardList are passed the same way below.
            writer.AddUpdateObject(memberCardList);
            // Contacts are queued as inserts rather than updates, so each TelBook passed here
            // becomes a new row.
            if (telbook != null)
            {
                if (telbook.Count > 0)
                {
                    foreach (TelBook item in telbook)
                    {
                        // Each contact is stamped with the member's Id, number and name as they
                        // stand at call time, so the new rows refer to this member.
                        item.MemberId = member.Id;
                        item.MemberCode = member.MemberNum;
                        item.MemberName = member.Name;
                        writer.AddInsertObject(item);
                    }
                }
            }
            writer.AddUpdateObject(timesCardMatter);
            writer.AddUpdateObject(timesCardList);
            // The member code change is saved only for ELROLIN clients, and only when one is
            // given.
            if (RunTimeData.Instance.IsELROLINClient && memberCodeObject != null)
            {
                writer.AddUpdateObject(memberCodeObject);
            }
            return writer.SaveAndCommit();
        }

        #region 生日
        /// <summary>
        /// 获取流失会员列表
        /// </summary>
        public IList<STRMember> GetMemberListForLost(int day, int daymost, DateTime nowVisiteDate, DateTime firstVisiteDate, DateTime lastVisiteDate, bool memberCardBalance, string memberName, string mobile, string nickName, string sex, DateTime birthday, string phone, string address, String shopCode, String memberstate, params string[] unitItems)
        {
            // The session is opened before the SQL is built and is closed after the rows have been
            // mapped.
            ISession session = OpenSession();
            string sql = "";
            // Named parameters are collected here while the SQL text grows, then bound in one loop
            // once the string is complete; each :name written into the SQL needs an entry in this
            // dictionary.
            Dictionary<string, object> parameters = new Dictionary<string, object>();
            // shopCode is always bound, because both base queries below use :shopCode whether or
            // not a shop filter is appended later.
            parameters["shopCode"] = shopCode;
            // When memberCardBalance is set, the card table is joined and only members holding a
            // card with CardBalance above zero qualify. Both branches select the same columns in
            // the same order, so the row mapping below works for either.
            if (memberCardBalance) //按照会员卡余额
            {
                // qq is the number of day boundaries from ComeOnDate to the database's current
                // date, and the outer query filters on it. One member can hold several cards with
                // a positive balance, which repeats that member in the join. Because no card
                // column is selected, select distinct over t.* collapses those repeats.
                sql = string.Format("select distinct t.* from( select data.Name, info.Sex , Info.Mobile, info.Phone, data.ComeOnDate, data.Arrearage, data.Subscription, info.Birthday, info.solar, info.lunar, info.ServiceEmployeeName, info.MemberNum , DATEDIFF([Day], ComeOnDate, getdate()) as qq ,info.memberstate from tbMemberData as data,tbMemberInfo as info , tbMemberCardInfo as card where card.MemberCode=data.MemberCode and card.ShopCode=data.ShopCode and data.MemberCode=info.MemberNum and data.ShopCode=info.ShopCode and card.CardBalance>0 and info.DeleteState=0  and data.shopcode=:shopCode and  info.shopcode=:shopCode and card.shopcode=:shopCode ");
            }
            else
            {
                sql = string.Format("select distinct t.* from( select  data.Name, info.Sex , Info.Mobile, info.Phone, data.ComeOnDate, data.Arrearage, data.Subscription, info.Birthday, info.solar, info.lunar, info.ServiceEmployeeName, info.MemberNum , DATEDIFF([Day], ComeOnDate, getdate()) as qq,info.memberstate  from tbMemberData as data,tbMemberInfo as info where info.DeleteState=0 and data.MemberCode=info.MemberNum and data.ShopCode=info.ShopCode and data.shopcode=:shopCode and  info.shopcode=:shopCode ");
            }
            StringBuilder sb = new StringBuilder();
            // Each optional filter goes into this subquery over tbMemberInfo, matched on member
            // number and shop code joined by a hyphen, so the filters test the member's own info
            // row.
            sb.Append("and info.MemberNum + '-' + info.ShopCode in (select MemberNum + '-' + ShopCode from tbMemberInfo where 1=1 ");
            // Each text filter must be non-null because .Length is read; an empty string skips
            // that filter.
            if (memberName.Length > 0)
            {
                sb.Append(" and Name like :memberName");
                // Name, nickname and address are matched as "contains" (a % on both sides), while
                // mobile and phone below are matched as "starts with" (a % only at the end).
                parameters["memberName"] = "%" + memberName + "%";
            }
      
            if (memberstate.Length > 0)
            {
                // The state text is split into separate values, each bound as its own parameter.
                // For the input "'A', 'B'" this binds memberstate0 = A and memberstate1 = B and
                // appends "in (:memberstate0,:memberstate1)".
                IList<string> states = SplitListLiteral(memberstate);
                List<string> stateNames = new List<string>();
                for (int i = 0; i < states.Count; i++)
                {
                    string name = "memberstate" + i;
                    stateNames.Add(":" + name);
                    parameters[name] = states[i];
                }
                sb.Append(string.Format(" and info.memberstate in ({0})", string.Join(",", stateNames)));
            }

            if (mobile.Length > 0)
            {
                sb.Append(" and Mobile like :mobile");
                parameters["mobile"] = mobile + "%";
            }

            if (nickName.Length > 0)
            {
                sb.Append(" and NickName like :nickName");
                parameters["nickName"] = "%" + nickName + "%";
            }

            if (phone.Length > 0)
            {
                sb.Append(" and Phone like :phone");
                parameters["phone"] = phone + "%";
            }

            if (address.Length > 0)
            {
                sb.Append(" and Address like :address");
                parameters["address"] = "%" + address + "%";
            }


            if (sex.Length > 0)
            {
                sb.Append(" and Sex = :sex");
                parameters["sex"] = sex;
            }

            // This clause reuses the :shopCode value bound above. When shopCode is empty the
            // clause is left out, but the base query still compares the shop columns with the
            // empty string.
            if (shopCode.Length > 0)
            {
                sb.Append(" and ShopCode = :shopCode");
            }

            // Up to ten unit values are applied, in order, to Unit1 through Unit10 as
            // contains-matches; any values after the tenth are not used.
            if (unitItems != null && unitItems.Length > 0)
            {
                if (unitItems.Length > 0)
                {
                    sb.Append(" and Unit1 like :unit1");
                    parameters["unit1"] = "%" + unitItems[0] + "%";
                }
                if (unitItems.Length > 1)
                {
                    sb.Append(" and Unit2 like :unit2");
                    parameters["unit2"] = "%" + unitItems[1] + "%";
                }
                if (unitItems.Length > 2)
                {
                    sb.Append(" and Unit3 like :unit3");
                    parameters["unit3"] = "%" + unitItems[2] + "%";
                }
                if (unitItems.Length > 3)
                {
                    sb.Append(" and Unit4 like :unit4");
                    parameters["unit4"] = "%" + unitItems[3] + "%";
                }
                if (unitItems.Length > 4)
                {
                    sb.Append(" and Unit5 like :unit5");
                    parameters["unit5"] = "%" + unitItems[4] + "%";
                }
                if (unitItems.Length > 5)
                {
                    sb.Append(" and Unit6 like :unit6");
                    parameters["unit6"] = "%" + unitItems[5] + "%";
                }
                if (unitItems.Length > 6)
                {
                    sb.Append(" and Unit7 like :unit7");
                    parameters["unit7"] = "%" + unitItems[6] + "%";
                }
                if (unitItems.Length > 7)
                {
                    sb.Append(" and Unit8 like :unit8");
                    parameters["unit8"] = "%" + unitItems[7] + "%";
                }
                if (unitItems.Length > 8)
                {
                    sb.Append(" and Unit9 like :unit9");
                    parameters["unit9"] = "%" + unitItems[8] + "%";
                }
                if (unitItems.Length > 9)
                {
                    sb.Append(" and Unit10 like :unit10");
                    parameters["unit10"] = "%" + unitItems[9] + "%";
                }
            }
            // This closes the subquery and the derived table t, then keeps rows whose day count
            // lies strictly between the two bounds. For example, day 30 and daymost 90 keep
            // members last seen 31 to 89 days ago.
            sb.Append(") ) as t " + " where t.qq >" + day + " and t.qq<" + daymost);


            sql += sb.ToString();

            // The SQL is run as a native query, and each collected parameter is bound by name.
            IQuery query = session.CreateSQLQuery(sql);
            foreach (KeyValuePair<string, object> parameter in parameters)
            {
                query.SetParameter(parameter.Key, parameter.Value);
            }
            // Each row is an object array in select order: Name, Sex, Mobile, Phone, ComeOnDate,
            // Arrearage, Subscription, Birthday, solar, lunar, ServiceEmployeeName, MemberNum, qq,
            // memberstate.
            IList<object[]> data = query.List<object[]>();
            // A null result from List is returned as null rather than as an empty list.
            if (data == null)
            {
                return null;
            }
            IList<STRMember> list = new List<STRMember>();
            foreach (object[] item in data)
            {
                STRMember member = new STRMember();
                member.Name = item[0].ToString();
                // Sex is read as a boolean: true maps to "男" and false maps to "女".
                member.Sex = Convert.ToBoolean(item[1]) ? "男" : "女";
                member.Mobile = item[2].ToString();
                member.Phone = item[3].ToString();
                member.ComeOnDate = ((DateTime)item[4]).ToString("yyyy-MM-dd");
                // The "0.##" format drops trailing zeros, so 12.50 shows as "12.5" and 3.00 shows
                // as "3".
                member.Arrearage = ((decimal)item[5]).ToString("0.##");
                member.Subscription = ((decimal)item[6]).ToString("0.##");
                member.Solar = Convert.ToBoolean( item[8]);
                member.Lunar = Convert.ToBoolean(item[9]);
                // The birthday is shown only when the solar or lunar flag is set; otherwise an
                // empty string is stored.
                if (member.Solar || member.Lunar)
                {
                    member.Birthday = ((DateTime)item[7]).ToString("yyyy-MM-dd");
                }
                else
                {
                    member.Birthday = "";
                }
                member.ServiceEmployeeName = item[10].ToString();
                member.MemberCode = item[11].ToString();
               list.Add(member);
            }
            session.Close();
            return list;
        }





        /// <summary>
        /// 获取流失会员列表
        /// </summary>
        public IList<STRMember> NewGetMemberListForLost(int day, int twoDay, int threeDay,  bool memberCardBalance, string memberName, string mobile, string nickName, string sex, DateTime birthday, string phone, string address, String shopCode,  params string[] unitItems)
        {
            // newday ends up as the largest of day, twoDay and threeDay, with ties going to the
            // later one; for 30, 60 and 90 it is 90.
            int newday = day;
            if (twoDay >= day)
            {
                newday = twoDay;
            }
            if (threeDay >= newday)
            {
                newday = threeDay;
            }
            ISession session = OpenSession();
            string sql = "";
            Dictionary<string, object> parameters = new Dictionary<string, object>();
            parameters["shopCode"] = shopCode;
            if (memberCardBalance) //按照会员卡余额
            {
                // These are the same base queries as in the first GetMemberListForLost, with the
                // qq day count, the memberstate column and distinct over the card join.
                sql = string.Format("select distinct t.* from( select data.Name, info.Sex , Info.Mobile, info.Phone, data.ComeOnDate, data.Arrearage, data.Subscription, info.Birthday, info.solar, info.lunar, info.ServiceEmployeeName, info.MemberNum , DATEDIFF([Day], ComeOnDate, getdate()) as qq, info.memberstate  from tbMemberData as data,tbMemberInfo as info , tbMemberCardInfo as card where card.MemberCode=data.MemberCode and card.ShopCode=data.ShopCode and data.MemberCode=info.MemberNum and data.ShopCode=info.ShopCode and card.CardBalance>0 and info.DeleteState=0  and data.shopcode=:shopCode and  info.shopcode=:shopCode and card.shopcode=:shopCode ");
            }
            else
            {
                sql = string.Format("select distinct t.* from( select  data.Name, info.Sex , Info.Mobile, info.Phone, data.ComeOnDate, data.Arrearage, data.Subscription, info.Birthday, info.solar, info.lunar, info.ServiceEmployeeName, info.MemberNum , DATEDIFF([Day], ComeOnDate, getdate()) as qq ,info.memberstate from tbMemberData as data,tbMemberInfo as info where info.DeleteState=0 and data.MemberCode=info.MemberNum and data.ShopCode=info.ShopCode and data.shopcode=:shopCode and  info.shopcode=:shopCode ");
            }
            StringBuilder sb = new StringBuilder();
            // This is the same optional filter subquery as in the first overload, except that it
            // has no member-state filter.
            sb.Append("and info.MemberNum + '-' + info.ShopCode in (select MemberNum + '-' + ShopCode from tbMemberInfo where 1=1 ");
            if (memberName.Length > 0)
            {
                sb.Append(" and Name like :memberName");
                parameters["memberName"] = "%" + memberName + "%";
            }

            if (mobile.Length > 0)
            {
                sb.Append(" and Mobile like :mobile");
                parameters["mobile"] = mobile + "%";
            }

            if (nickName.Length > 0)
            {
                sb.Append(" and NickName like :nickName");
                parameters["nickName"] = "%" + nickName + "%";
            }

            if (phone.Length > 0)
            {
                sb.Append(" and Phone like :phone");
                parameters["phone"] = phone + "%";
            }

            if (address.Length > 0)
            {
                sb.Append(" and Address like :address");
                parameters["address"] = "%" + address + "%";
            }


            if (sex.Length > 0)
            {
                sb.Append(" and Sex = :sex");
                parameters["sex"] = sex;
            }

            if (shopCode.Length > 0)
            {
                sb.Append(" and ShopCode = :shopCode");
            }

            if (unitItems != null && unitItems.Length > 0)
            {
                if (unitItems.Length > 0)
                {
                    sb.Append(" and Unit1 like :unit1");
                    parameters["unit1"] = "%" + unitItems[0] + "%";
                }
                if (unitItems.Length > 1)
                {
                    sb.Append(" and Unit2 like :unit2");
                    parameters["unit2"] = "%" + unitItems[1] + "%";
                }
                if (unitItems.Length > 2)
                {
                    sb.Append(" and Unit3 like :unit3");
                    parameters["unit3"] = "%" + unitItems[2] + "%";
                }
                if (unitItems.Length > 3)
                {
                    sb.Append(" and Unit4 like :unit4");
                    parameters["unit4"] = "%" + unitItems[3] + "%";
                }
                if (unitItems.Length > 4)
                {
                    sb.Append(" and Unit5 like :unit5");
                    parameters["unit5"] = "%" + unitItems[4] + "%";
                }
                if (unitItems.Length > 5)
                {
                    sb.Append(" and Unit6 like :unit6");
                    parameters["unit6"] = "%" + unitItems[5] + "%";
                }
                if (unitItems.Length > 6)
                {
                    sb.Append(" and Unit7 like :unit7");
                    parameters["unit7"] = "%" + unitItems[6] + "%";
                }
                if (unitItems.Length > 7)
                {
                    sb.Append(" and Unit8 like :unit8");
                    parameters["unit8"] = "%" + unitItems[7] + "%";
                }
                if (unitItems.Length > 8)
                {
                    sb.Append(" and Unit9 like :unit9");
                    parameters["unit9"] = "%" + unitItems[8] + "%";
                }
                if (unitItems.Length > 9)
                {
                    sb.Append(" and Unit10 like :unit10");
                    parameters["unit10"] = "%" + unitItems[9] + "%";
                }
            }
            // A row is kept when its day count equals day, twoDay or threeDay exactly (each range
            // runs from one below to one above, both exclusive), or when the count modulo 30
            // equals newday. With day 5, twoDay 10 and threeDay 15, newday is 15, so counts 5, 10
            // and 15 match, and 45 and 75 match through the modulo test.
            sb.Append(") ) as t " + " where (t.qq >" + (day-1) + " and t.qq<" + (day+1)+")"+"or("+" t.qq >" + (twoDay-1)+" and t.qq<"+(twoDay+1)+")" +" or ("+"t.qq >" + (threeDay-1) + " and t.qq<" + (threeDay+1) + ") or (t.qq%30 =" + newday+")");


            sql += sb.ToString();

            IQuery query = session.CreateSQLQuery(sql);
            foreach (KeyValuePair<string, object> parameter in parameters)
            {
                query.SetParameter(parameter.Key, parameter.Value);
            }
            IList<object[]> data = query.List<object[]>();
            if (data == null)
            {
                return null;
            }
            IList<STRMember> list = new List<STRMember>();
            foreach (object[] item in data)
            {
                STRMember member = new STRMember();
                member.Name = item[0].ToString();
                member.Sex = Convert.ToBoolean(item[1]) ? "男" : "女";
                member.Mobile = item[2].ToString();
                member.Phone = item[3].ToString();
                member.ComeOnDate = ((DateTime)item[4]).ToString("yyyy-MM-dd");
                member.Arrearage = ((decimal)item[5]).ToString("0.##");
                member.Subscription = ((decimal)item[6]).ToString("0.##");
                member.Solar = Convert.ToBoolean(item[8]);
                member.Lunar = Convert.ToBoolean(item[9]);
                if (member.Solar || member.Lunar)
                {
                    member.Birthday = ((DateTime)item[7]).ToString("yyyy-MM-dd");
                }
                else
                {
                    member.Birthday = "";
                }
                member.ServiceEmployeeName = item[10].ToString();
                member.MemberCode = item[11].ToString();
                // Unlike the first overload, this one fills MemberState, and it shows "正常" when
                // the stored state is an empty string.
                member.MemberState = item[13].ToString() == "" ? "正常" : item[13].ToString();
                list.Add(member);
            }
            session.Close();
            return list;
        }



        /// <summary>
        /// 获取流失会员列表
        /// </summary>
        public IList<STRMember> GetMemberListForLost(DateTime lastVisiteDate,  bool memberCardBalance, string memberName, string mobile, string nickName, string sex, DateTime birthday, string phone, string address,  params string[] unitItems)
        {
            // This overload selects members whose ComeOnDate is before lastVisiteDate in every
            // shop, since no shop condition is included.
            ISession session = OpenSession();
            string sql = "";
            Dictionary<string, object> parameters = new Dictionary<string, object>();
            if (memberCardBalance) //按照会员卡余额
            {
                // lastVisiteDate is written into the SQL as yyyy-MM-dd, so its time of day is
                // ignored, and the comparison is strict: a member last seen on that day is
                // excluded. No qq or memberstate column is selected here, so each row holds
                // indexes 0 to 11.
                sql = string.Format("select distinct * from( select data.Name, info.Sex , Info.Mobile, info.Phone, data.ComeOnDate, data.Arrearage, data.Subscription, info.Birthday, info.solar, info.lunar, info.ServiceEmployeeName, info.MemberNum from tbMemberData as data,tbMemberInfo as info , tbMemberCardInfo as card where card.MemberCode=data.MemberCode and card.ShopCode=data.ShopCode and data.MemberCode=info.MemberNum and data.ShopCode=info.ShopCode and card.CardBalance>0 and info.DeleteState=0 and data.comeonDate < '{0}' ", lastVisiteDate.ToString("yyyy-MM-dd"));
            }
            else
            {
                sql = string.Format("select distinct * from( select data.Name, info.Sex , Info.Mobile, info.Phone, data.ComeOnDate, data.Arrearage, data.Subscription, info.Birthday, info.solar, info.lunar, info.ServiceEmployeeName, info.MemberNum from tbMemberData as data,tbMemberInfo as info where info.DeleteState=0 and data.MemberCode=info.MemberNum and data.ShopCode=info.ShopCode and data.comeonDate < '{0}' ", lastVisiteDate.ToString("yyyy-MM-dd"));
            }
            StringBuilder sb = new StringBuilder();
            // This is the same filter subquery as in the other lost-member queries, with no shop
            // or state filter.
            sb.Append(" and info.MemberNum + '-' + info.ShopCode in (select MemberNum + '-' + ShopCode from tbMemberInfo where 1=1 ");
            if (memberName.Length > 0)
            {
                sb.Append(" and Name like :memberName");
                parameters["memberName"] = "%" + memberName + "%";
            }

            if (mobile.Length > 0)
            {
                sb.Append(" and Mobile like :mobile");
                parameters["mobile"] = mobile + "%";
            }

            if (nickName.Length > 0)
            {
                sb.Append(" and NickName like :nickName");
                parameters["nickName"] = "%" + nickName + "%";
            }

            if (phone.Length > 0)
            {
                sb.Append(" and Phone like :phone");
                parameters["phone"] = phone + "%";
            }

            if (address.Length > 0)
            {
                sb.Append(" and Address like :address");
                parameters["address"] = "%" + address + "%";
            }


            if (sex.Length > 0)
            {
                sb.Append(" and Sex = :sex");
                parameters["sex"] = sex;
            }

      

            if (unitItems != null && unitItems.Length > 0)
            {
                if (unitItems.Length > 0)
                {
                    sb.Append(" and Unit1 like :unit1");
                    parameters["unit1"] = "%" + unitItems[0] + "%";
                }
                if (unitItems.Length > 1)
                {
                    sb.Append(" and Unit2 like :unit2");
                    parameters["unit2"] = "%" + unitItems[1] + "%";
                }
                if (unitItems.Length > 2)
                {
                    sb.Append(" and Unit3 like :unit3");
                    parameters["unit3"] = "%" + unitItems[2] + "%";
                }
                if (unitItems.Length > 3)
                {
                    sb.Append(" and Unit4 like :unit4");
                    parameters["unit4"] = "%" + unitItems[3] + "%";
                }
                if (unitItems.Length > 4)
                {
                    sb.Append(" and Unit5 like :unit5");
                    parameters["unit5"] = "%" + unitItems[4] + "%";
                }
                if (unitItems.Length > 5)
                {
                    sb.Append(" and Unit6 like :unit6");
                    parameters["unit6"] = "%" + unitItems[5] + "%";
                }
                if (unitItems.Length > 6)
                {
                    sb.Append(" and Unit7 like :unit7");
                    parameters["unit7"] = "%" + unitItems[6] + "%";
                }
                if (unitItems.Length > 7)
                {
                    sb.Append(" and Unit8 like :unit8");
                    parameters["unit8"] = "%" + unitItems[7] + "%";
                }
                if (unitItems.Length > 8)
                {
                    sb.Append(" and Unit9 like :unit9");
                    parameters["unit9"] = "%" + unitItems[8] + "%";
                }
                if (unitItems.Length > 9)
                {
                    sb.Append(" and Unit10 like :unit10");
                    parameters["unit10"] = "%" + unitItems[9] + "%";
                }
            }
            // No day bounds apply here, so the derived table is closed without an outer condition.
            sb.Append(") ) as t" );


            sql += sb.ToString();

            IQuery query = session.CreateSQLQuery(sql);
            foreach (KeyValuePair<string, object> parameter in parameters)
            {
                query.SetParameter(parameter.Key, parameter.Value);
            }
            IList<object[]> data = query.List<object[]>();
            if (data == null)
            {
                return null;
            }
            IList<STRMember> list = new List<STRMember>();
            foreach (object[] item in data)
            {
                STRMember member = new STRMember();
                member.Name = item[0].ToString();
                member.Sex = Convert.ToBoolean(item[1]) ? "男" : "女";
                member.Mobile = item[2].ToString();
                member.Phone = item[3].ToString();
                member.ComeOnDate = ((DateTime)item[4]).ToString("yyyy-MM-dd");
                member.Arrearage = ((decimal)item[5]).ToString("0.##");
                member.Subscription = ((decimal)item[6]).ToString("0.##");
                member.Solar = Convert.ToBoolean(item[8]);
                member.Lunar = Convert.ToBoolean(item[9]);
                if (member.Solar || member.Lunar)
                {
                    member.Birthday = ((DateTime)item[7]).ToString("yyyy-MM-dd");
                }
                else
                {
                    member.Birthday = "";
                }
                member.ServiceEmployeeName = item[10].ToString();
                member.MemberCode = item[11].ToString();
                list.Add(member);
            }
            session.Close();
            return list;
        }

        /// <summary>
        /// Returns the members of one shop who have counted consumption in the date range,
        /// optionally narrowed by member type, card, balance, money and birthday conditions; the
        /// list returned is always the one built inside this method.
        /// </summary>
        public IList<STRMember> GetMemberListForMemberClass(DateTime startDate, DateTime endDate,
                                                           bool isBirthday, bool isConsumption, decimal consumptionTotal, String cardTypeCode, bool isSubscription, decimal subscription, bool isArrearage, decimal arrearage, bool isIntergal, decimal intergal, bool isBalance, decimal balance, bool isOverBalance, decimal overBalance, String shopCode, String MemberType)
        {
            Dictionary<string, object> parameters = new Dictionary<string, object>();
            // A null shopCode is bound as an empty string.
            parameters["shopCode"] = shopCode ?? "";
            // mem joins member info with member data for the shop's non-deleted members. ze sums
            // payment-row Money per member over consumptions dated from startDate to endDate,
            // counting only the listed pay type names and consumption codes matching the 'xf%'
            // pattern. Because the two are inner-joined, a member with no qualifying consumption
            // in the range never appears. The distinct over code, member and date keeps repeated
            // consumption rows from multiplying the sum.
            string mainSql = "select mem.MemberNum, mem.Name, mem.Birthday, mem.Mobile, mem.Phone, mem.Arrearage, mem.Subscription, mem.Integal, mem.Memo, mem.solar, mem.lunar,ze.total as ConsumptionSum from (select tbMemberInfo.*, tbMemberData.Arrearage, tbMemberData.Subscription, tbMemberData.Integal  from tbMemberInfo inner join tbMemberData on  tbMemberInfo.MemberNum = tbMemberData.MemberCode and  tbMemberInfo.ShopCode = tbMemberData.ShopCode and tbMemberInfo.DeleteState=0and tbMemberInfo.ShopCode=:shopCode) mem inner join  (select isnull(t2.MemberCode,'') as MemberCode ,sum(t3.Money) as total,shopcode from ( select distinct(consumptioncode) ,membercode,ConsumptionDate from tbConsumptionInformation where ShopCode=:shopCode)  as t2, tbConsumptionForPayMatter as t3 where ConsumptionDate between '" + startDate.ToString("yyyy-MM-dd") + "' and '" + endDate.ToString("yyyy-MM-dd") + "' and t3.ShopCode=:shopCode  and t3.PayTypeName in ('现金','订金','欠款','银行卡') and t3.ConsumptionCode like 'xf%' and t2.ConsumptionCode=t3.ConsumptionCode group by MemberCode,shopcode) ze on mem.membernum=ze.membercode and mem.shopcode=ze.shopcode";
            // This condition, and each one appended later, is added after the join's ON clause, so
            // it extends the inner-join condition and filters rows just as a WHERE clause would.
            if (MemberType != "")
            {
                mainSql = mainSql + " and mem.MemberType=:memberType ";
                // A null MemberType passes the check above and is bound as an empty string.
                parameters["memberType"] = MemberType ?? "";
            }
            StringBuilder sbFilter = new StringBuilder();
            // The member-code subquery is built only when at least one data or card condition is
            // requested; cardTypeCode must be non-null because its Length is read.
            if ((isSubscription || isArrearage || isIntergal || (cardTypeCode.Length > 0)) || isBalance || isOverBalance)
            {
                // Only cards with CardState 1 are considered; because that condition is placed on
                // the left-joined card table, members with no card at all are also dropped.
                sbFilter.Append("SELECT distinct(data.MemberCode) FROM  tbMemberData as data left join tbMemberCardInfo as card on  data.MemberCode = card.MemberCode where card.CardState=1 and 1=1 and data.shopcode=:shopCode ");
                if (isSubscription)
                {
                    // These thresholds are strict and are written into the SQL text from the
                    // decimal values; for example, subscription 100 keeps members with a
                    // subscription above 100.
                    sbFilter.Append(" and data.Subscription > " + subscription.ToString() + " ");
                }
                if (isArrearage)
                {
                    sbFilter.Append(" and data.arrearage > " + arrearage.ToString() + " ");
                }
                if (isIntergal)
                {
                    sbFilter.Append(" and data.Integal > " + intergal.ToString() + " ");
                }
                if (cardTypeCode.Length > 0)
                {
                    // "全部" adds a condition that is always true, so card type stays unrestricted.
                    if (cardTypeCode.Equals("全部"))
                    {
                        sbFilter.Append(string.Format(" and 1=1"));
                    }
                    else
                    {
                        sbFilter.Append(" and MemberCardTypeCode=:cardTypeCode ");
                        parameters["cardTypeCode"] = cardTypeCode;
                    }   
                }
                // For any card type other than "999", the bound excludes cards whose type code is
                // 997, 998 or 999. For "999" the next block applies instead and restricts to cards
                // whose Code matches 'zs%'. A negative balance turns off both blocks. The & in the
                // next condition evaluates both operands but gives the same result as && for these
                // booleans.
                if (isBalance && balance >= 0 && cardTypeCode!="999")
                {
                    sbFilter.Append(string.Format(" and card.CardBalance< {0} and MemberCardTypeCode != '997' and MemberCardTypeCode != '998' and MemberCardTypeCode != '999' ", balance.ToString()));
                }
                if ((cardTypeCode == "999") & isBalance && balance >= 0)
                {
                    sbFilter.Append(string.Format(" and card.CardBalance< {0} and Code like 'zs%' ", balance.ToString()));
                }

                // The over-balance pair mirrors the balance pair with CardBalance greater than the
                // bound. Both test the same card row, so overBalance 100 together with balance 500
                // keeps cards with a balance above 100 and below 500.
                if (isOverBalance && overBalance >= 0 && cardTypeCode != "999")
                {
                    sbFilter.Append(string.Format(" and card.CardBalance> {0} and MemberCardTypeCode != '997' and MemberCardTypeCode != '998' and MemberCardTypeCode != '999' ", overBalance.ToString()));
                }
                if ((cardTypeCode == "999") & isOverBalance && overBalance >= 0)
                {
                    sbFilter.Append(string.Format(" and card.CardBalance> {0} and Code like 'zs%' ", overBalance.ToString()));
                }
            }
            
            StringBuilder sb = new StringBuilder();
            sb.AppendLine(mainSql);
            if (sbFilter.ToString().Trim().Length > 0)
            {
                // The member-code subquery is added only if it was built, and it is matched on
                // member number alone.
                sb.AppendLine(string.Format(" and membernum in ({0}) ", sbFilter.ToString()));
            }
            if (isBirthday)
            {
                // Birthdays are compared by month and day only, because the birthday and both
                // range ends are moved onto the year 2000. That is a leap year, so a 29 February
                // birthday still converts. The quoted '2000' in the .NET format string is output
                // literally, producing strings of the form 2000-MM-dd.
                sb.AppendLine(string.Format(" and convert(DateTime,('2000'+'-'+convert(char(2),Month(mem.Birthday))+'-'+convert(char(2),day(mem.Birthday)))) between '{0}' and '{1}' ", startDate.ToString("'2000'-MM-dd"), endDate.ToString("'2000'-MM-dd")));
            }
            if (isConsumption)
            {
                // The consumption threshold is inclusive, unlike the strict bounds used for
                // subscription, arrearage, integral and balance.
                sb.AppendLine(" and ze.total >= " + consumptionTotal.ToString());
            }

            if (shopCode != "")
            {
              sb.AppendLine(" and mem.ShopCode=:shopCode ");
            }
            ISession session = OpenSession();
            IQuery query = session.CreateSQLQuery(sb.ToString());
            foreach (KeyValuePair<string, object> parameter in parameters)
            {
                query.SetParameter(parameter.Key, parameter.Value);
            }
            // Each row holds MemberNum, Name, Birthday, Mobile, Phone, Arrearage, Subscription,
            // Integal, Memo, solar, lunar and the consumption total, in that order.
            IList<object[]> data = query.List<object[]>();
            IList<STRMember> list = new List<STRMember>();
            foreach (object[] item in data)
            {
                STRMember member = new STRMember();
                member.MemberCode = item[0].ToString();
                member.Name = item[1].ToString();
                // Unlike in the lost-member lists, the birthday is formatted here regardless of
                // the solar and lunar flags.
                member.Birthday = ((DateTime)item[2]).ToString("yyyy-MM-dd");
                member.Mobile = item[3].ToString();
                member.Phone = item[4].ToString();
                member.Arrearage = ((decimal)item[5]).ToString("0.##");
                member.Subscription = ((decimal)item[6]).ToString("0.##");
                member.Intergal = item[7].ToString();
                member.Memo = item[8].ToString();
                member.Solar = Convert.ToBoolean(item[9]);
                member.Lunar = Convert.ToBoolean(item[10]);
                // A null consumption total is shown as "0"; any other total is formatted with
                // "0.##".
                if (item[11] == null)
                {
                    member.ConsumptionSum = "0";
                }
                else
                {
                    member.ConsumptionSum = ((decimal)item[11]).ToString("0.##");
                }          
                list.Add(member);
            }
            session.Close();
            return list;
        }

        /// <summary>
        /// 拆分以逗号分隔的值列表(值可带单引号)
        /// </summary>
        private static IList<string> SplitListLiteral(string text)
        {
            // Parses a comma-separated list in which each value is either bare, with surrounding
            // spaces trimmed, or single-quoted, with '' standing for one quote. For "'a''b', c
            // ,,'d'" it returns a'b, c and d, and a string holding only spaces and commas returns
            // an empty list.
            List<string> values = new List<string>();
            int i = 0;
            while (i < text.Length)
            {
                while (i < text.Length && (char.IsWhiteSpace(text[i]) || text[i] == ',')) i++;
                // Whitespace and runs of commas before a value are skipped, so empty entries
                // between commas produce no value.
                if (i >= text.Length) break;
                StringBuilder value = new StringBuilder();
                // For a quoted value, an opening quote with no closing quote takes everything up
                // to the end of the text.
                if (text[i] == '\'')
                {
                    i++;
                    while (i < text.Length)
                    {
                        if (text[i] == '\'')
                        {
                            // Inside quotes, a doubled quote adds one quote character and scanning
                            // continues, while a single quote ends the value.
                            if (i + 1 < text.Length && text[i + 1] == '\'') { value.Append('\''); i += 2; continue; }
                            // After the closing quote, anything up to the next comma is skipped
                            // and discarded, so "'x'y,z" yields x and z.
                            i++;
                            break;
                        }
                        value.Append(text[i]);
                        i++;
                    }
                    while (i < text.Length && text[i] != ',') i++;
                }
                else
                {
                    // A bare value runs to the next comma or the end of the text; the position
                    // stops on the comma, which the skip loop consumes on the next pass.
                    int end = text.IndexOf(',', i);
                    if (end < 0) end = text.Length;
                    value.Append(text.Substring(i, end - i).Trim());
                    i = end;
                }
                // A quoted empty value '' is kept as an empty string.
                values.Add(value.ToString());
            }
            return values;
        }
        #endregion
    }
}
