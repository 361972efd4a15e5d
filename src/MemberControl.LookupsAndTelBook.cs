/*
 * Builds and runs the raw SQL and HQL queries behind the member screens, and maps the result rows
 * to member objects. The two list builders put a shop-scoped member query together piece by piece.
 * One builds it from card-type, balance and account thresholds. The other builds it from a
 * birthday window or a consumption total. Both run the query through an NHibernate session and
 * copy the object[] rows into STRMember by column position. Smaller methods look up members,
 * member data and phone-book rows by code, phone or card, save through XControl_Writer, or pick
 * the employee who served a member most often. Text values go through EscapeSqlText before they
 * are spliced into SQL; only Login binds named parameters.
 */
using System.Collections.Generic;
using System.Text;
using System;
using System.Collections;
using XManager.Logic;
using NHibernate;
using XManager.Model;
using XManager.Common;
using XManager.DAL;
using System.Linq;

namespace XManager.Logic
{
    /// <summary>
    /// 会员资料模块
    /// </summary>
    public partial class MemberControl : LogicBase
    {
        /// <summary>
        /// Builds one nested query. The inner part (totalSql) joins member info to member data for
        /// the shop and left-joins tb2, an aggregate of active card balances. The outer part wraps
        /// it as t1 and applies whereSql. Each filter is written twice, once into the join text and
        /// once into whereSql. Because the join copies sit in a LEFT JOIN's ON clause, they only
        /// limit which tb2 rows attach. It is the outer where on t1 that actually drops members,
        /// which is the case the Chinese note further down describes.
        /// </summary>
        public IList<STRMember> NewGetMemberListForMemberClass(string cardTypeCode, bool isSubscription, decimal subscription, bool isArrearage, decimal arrearage, bool isIntergal, decimal intergal, bool isBalance, decimal balance, bool isOverBalance, decimal overBalance, string shopCode, string MemberType)
        {
            // Collects the outer filters on t1. Every branch below opens it with " where " while
            // it is empty and adds " and " after that, so conditions can be added in any order.
            StringBuilder whereSql = new StringBuilder();

            string sql = "select tbMemberData.EntityCardCode, tbMemberInfo.Name, tbMemberInfo.Birthday, tbMemberInfo.Mobile, tbMemberInfo.Phone, "
               + "tbMemberData.Arrearage, tbMemberData.Subscription, tbMemberData.Integal, tbMemberInfo.Memo, tbMemberInfo.solar, tbMemberInfo.lunar, tbMemberData.ConsumptionSum,tb2.total ,tbMemberInfo.MemberType,tb2.MemberCardTypeCode "
               + "from tbMemberInfo inner join tbMemberData on  tbMemberInfo.MemberNum = tbMemberData.MemberCode and  tbMemberInfo.ShopCode = tbMemberData.ShopCode and " +
               "   tbMemberInfo.Name=tbMemberData.Name and tbMemberInfo.DeleteState=0 AND  tbMemberData.shopcode='" + EscapeSqlText(shopCode) + "' ";
            // An empty MemberType adds no filter. Otherwise the type is matched both in the inner
            // join and in the outer where.
            if (MemberType != "")
            {
                sql += " and tbMemberInfo.MemberType='" + EscapeSqlText(MemberType) + "' ";
                if (whereSql.Length <= 0)
                {
                    whereSql.Append(" where MemberType='" + EscapeSqlText(MemberType) + "' ");
                }
                else
                {
                    whereSql.Append(" and MemberType='" + EscapeSqlText(MemberType) + "' ");
                }
            }

            StringBuilder aggregateSql = new StringBuilder();
            // The card aggregate is always built: the select list reads tb2.total and
            // tb2.MemberCardTypeCode, so without it the SQL fails.
            {
                // The base of the aggregate keeps only cards with CardState=1 whose
                // NullificationDate has not passed. The cardTypeCode branches below finish the
                // statement: each supplies its own grouping, or unions, or both.
                aggregateSql.Append("select sum(cardbalance) as total ,membercode,shopcode,tbMemberCardInfo.MemberCardTypeCode from tbMemberCardInfo  where CardState=1 and  NullificationDate>=getdate() ");

                // This reads cardTypeCode.Length, so a null card type throws here. An empty string
                // skips both branches and falls through to the plain-member filter below.
                if (cardTypeCode.Length > 0)
                {
                    // "全部" turns tb2 into a three-part union. Part one sums members'
                    // positive-balance cards whose Code starts with zs. Part two sums the
                    // remaining non-zs cards of members not in part one. Part three lists members
                    // holding times-card items with ResidualTimes>0 from the listed sources who
                    // appear in neither earlier part, with total 0 and an empty card type.
                    if (cardTypeCode.Equals("全部"))
                    {
                        //赠送账号
                        aggregateSql.Append(string.Format(
                                @"and (Code like 'zs%' and cardbalance>0) AND tbMemberCardInfo.shopcode='{0}' group by membercode,shopcode,MemberCardTypeCode 
                                union select sum(cardbalance) as total ,membercode,shopcode,tbMemberCardInfo.MemberCardTypeCode from tbMemberCardInfo  where CardState=1 
                               AND tbMemberCardInfo.shopcode='{0}' and (Code NOT like 'zs%' )and membercode not in 
                                (select membercode from tbMemberCardInfo  where CardState=1 
                                and 1=1 AND tbMemberCardInfo.shopcode='{0}' and (Code like 'zs%' and cardbalance>0))
                                group by MemberCode,shopcode,MemberCardTypeCode 
                                union select DISTINCT 0 as total ,tbMemberTimesCard.membercode ,tbMemberTimesCard.shopcode,'' as MemberCardTypeCode  from tbMemberTimesCard 
                                INNER JOIN 
                                tbMemberTimesCardItem ON tbMemberTimesCardItem.TimesCardCode=tbMemberTimesCard.Code AND
                                tbMemberTimesCard.deletestate=0 and tbMemberTimesCard.source in ('赠送次卡','赠送项目','前台','赠送商品')
                                AND tbMemberTimesCardItem.ResidualTimes>0
                                AND tbMemberTimesCardItem.shopcode=tbMemberTimesCard.shopcode 
                                AND tbMemberTimesCardItem.shopcode='{0}' 
				                AND tbMemberTimesCard.shopcode='{0}' 
                                AND tbMemberTimesCard.MemberCode NOT IN 
                                (SELECT MemberCode FROM(select sum(cardbalance) as total ,membercode,shopcode,tbMemberCardInfo.MemberCardTypeCode
                                from tbMemberCardInfo  where CardState=1  AND tbMemberCardInfo.shopcode='{0}' 
                                and (Code like 'zs%' and cardbalance>0) group by MemberCode,shopcode,MemberCardTypeCode 
                                union select sum(cardbalance) as total ,membercode,shopcode,tbMemberCardInfo.MemberCardTypeCode from tbMemberCardInfo  where CardState=1 
                                AND tbMemberCardInfo.shopcode='{0}'
                                and (Code NOT like 'zs%' )and membercode not in 
                                (select membercode from tbMemberCardInfo  where CardState=1 
                                and 1=1 AND tbMemberCardInfo.shopcode='{0}' and (Code like 'zs%' and cardbalance>0))
                                group by MemberCode,shopcode,MemberCardTypeCode  )AS a)", EscapeSqlText(shopCode)));
                    }
                    else if (cardTypeCode != "999")// 卡类型就毛是除了全部 剩下的就是  会员卡类型+ 赠送账户   999是表示赠送账户
                    {
                        //除了全部还有赠送账户

                        if (whereSql.Length <= 0)
                        {

                            // Any other code except 999 filters both the outer query and the
                            // aggregate to that one MemberCardTypeCode.
                            whereSql.Append(string.Format(" where MemberCardTypeCode='{0}' ", EscapeSqlText(cardTypeCode)));
                        }
                        else
                        {
                            whereSql.Append(string.Format(" and MemberCardTypeCode='{0}' ", EscapeSqlText(cardTypeCode)));
                        }

                        aggregateSql.Append(string.Format(" and MemberCardTypeCode='{0}' ", EscapeSqlText(cardTypeCode)));
                    }
                }

                //加入限制条件，只查会员不查赠送账户（999）
                if (cardTypeCode != "999" && !cardTypeCode.Equals("全部"))
                {
                    if (whereSql.Length <= 0)
                    {
                        // In the outer where, "is not null" also removes members with no matching
                        // tb2 row. In this path the left join therefore behaves like an inner
                        // join.
                        whereSql.Append(" where MemberCardTypeCode != '997' and MemberCardTypeCode != '998' and MemberCardTypeCode != '999' and MemberCardTypeCode is not null");
                    }
                    else
                    {
                        whereSql.Append(" and MemberCardTypeCode != '997' and MemberCardTypeCode != '998' and MemberCardTypeCode != '999' and MemberCardTypeCode is not null");
                    }
                    // The aggregate gets the same exclusions, so sums for codes 997, 998 and 999
                    // never reach tb2.
                    aggregateSql.Append(string.Format(" and MemberCardTypeCode != '997' and MemberCardTypeCode != '998' and MemberCardTypeCode != '999' ", balance.ToString()));
                }

                // Code 999 aggregates only positive-balance zs cards per member. It adds, with
                // total 0, times-card holders that have no such card, and it adds no card-type
                // exclusion.
                if (cardTypeCode == "999")
                {
                    //赠送账户 包含会员 赠送账户金额  赠送次数
                    aggregateSql.Append(string.Format(
    @" and( Code like 'zs%' and cardbalance>0 ) group by MemberCode,shopcode,MemberCardTypeCode 
                        union select DISTINCT 0 as total ,tbMemberTimesCard.membercode,tbMemberTimesCard.shopcode,'' as MemberCardTypeCode from tbMemberTimesCard INNER JOIN 
                        tbMemberTimesCardItem ON tbMemberTimesCardItem.TimesCardCode=tbMemberTimesCard.Code AND
                        tbMemberTimesCard.deletestate=0 and tbMemberTimesCard.source in('赠送次卡','赠送项目','前台','赠送商品')
                        AND tbMemberTimesCardItem.ResidualTimes>0
                        AND tbMemberTimesCardItem.shopcode=tbMemberTimesCard.shopcode
                        AND tbMemberTimesCard.membercode not IN (select membercode from tbMemberCardInfo  where CardState=1 
                        and ( Code like 'zs%' and cardbalance>0 ) )
                        ", balance.ToString()));
                }
                // Only the plain-member path needs a closing GROUP BY here; the "全部" and 999
                // branches already end in their own grouping or union.
                if (cardTypeCode != "999" && !cardTypeCode.Equals("全部"))
                {
                    aggregateSql.Append("  group by MemberCode,shopcode,MemberCardTypeCode");
                }
            }

            StringBuilder totalSql = new StringBuilder();
            totalSql.AppendLine(sql);

            // tb2 is joined when an aggregate was built.
            if (aggregateSql.ToString().Trim().Length > 0)
            {
                // The aggregate text always holds at least the base select, so tb2 is joined on
                // every call. Worked example: cardTypeCode "A1", empty MemberType, isBalance with
                // balance 100. whereSql then reads " where MemberCardTypeCode='A1' and
                // MemberCardTypeCode != '997' ... is not null and total < 100".
                totalSql.AppendLine(string.Format(" left join ({0}) as tb2 on tbMemberData.memberCode = tb2.MemberCode  and tbMemberdata.shopcode = tb2.shopcode ", aggregateSql.ToString()));
            }
            //新增 余额超过与余额低于

            //其他属性一样，只有余额属性不能为null，如果不加条件的话，他会查询所有会员，包括空余额会员到最后where的时候会按照条件where 'a'=11查出空余额会员，加了才不会
            if (isBalance)
            {
                // The decimal threshold is written with ToString() under the current culture
                // rather than quoted, so it reaches SQL as a bare number.
                totalSql.Append(" and tb2.total < " + balance.ToString() + " ");
                if (whereSql.Length <= 0)
                {
                    whereSql.Append(" where total < " + balance.ToString() + " ");
                }
                else
                {
                    whereSql.Append(" and total < " + balance.ToString() + " ");
                }
            }

            if (isOverBalance)
            {
                totalSql.Append(" and tb2.total > " + overBalance.ToString() + " ");
                if (whereSql.Length <= 0)
                {
                    whereSql.Append(" where total > " + overBalance.ToString() + " ");
                }
                else
                {
                    whereSql.Append(" and total > " + overBalance.ToString() + " ");
                }
            }

            if (isSubscription)
            {
                totalSql.Append(" and tbMemberData.Subscription > " + subscription.ToString() + " ");
                if (whereSql.Length <= 0)
                {
                    whereSql.Append(" where Subscription > " + subscription.ToString() + " ");
                }
                else
                {
                    whereSql.Append(" and Subscription > " + subscription.ToString() + " ");
                }

            }
            if (isArrearage)
            {
                totalSql.Append(" and tbMemberData.arrearage > " + arrearage.ToString() + " ");
                if (whereSql.Length <= 0)
                {
                    whereSql.Append(" where arrearage > " + arrearage.ToString() + " ");
                }
                else
                {
                    whereSql.Append(" and arrearage > " + arrearage.ToString() + " ");
                }

            }
            if (isIntergal)
            {
                totalSql.Append(" and tbMemberData.Integal > " + intergal.ToString() + " ");
                if (whereSql.Length <= 0)
                {
                    whereSql.Append(" where Integal > " + intergal.ToString() + " ");
                }
                else
                {
                    whereSql.Append(" and Integal > " + intergal.ToString() + " ");
                }
            }
            // With a non-empty shop code, the join condition also ties tb2 and member info to that
            // shop.
            if (shopCode != "")
            {
                totalSql.AppendLine(string.Format(" AND \ttbMemberInfo.shopcode=tbMemberdata.shopcode and tb2.ShopCode='{0}' AND tbMemberInfo.shopcode='{0}' ", EscapeSqlText(shopCode)));
            }
            // The outer filters name columns without a table prefix (MemberType,
            // MemberCardTypeCode, total, Subscription, Arrearage, Integal). Each one must stay in
            // the inner select list, or the query fails.
            string newSql = "select * from (" + totalSql.ToString() + ") as t1 " + whereSql.ToString();

            ISession s = OpenSession();
            // The timeout is in seconds. List() returns one object[] per row, in the order of the
            // select list.
            IList queryList = s.CreateSQLQuery(newSql).SetTimeout(7200).List();

            IList<STRMember> strMemberList = new List<STRMember>();

            // Indexes 0 to 12 follow the inner select order. MemberType and MemberCardTypeCode, at
            // 13 and 14, are read only by the outer where. Birthday, Arrearage and Subscription
            // are unboxed with no null check, so those columns must never be null.
            foreach (object[] value in queryList)
            {
                STRMember member = new STRMember();
                member.MemberCode = value[0].ToString();
                member.Name = value[1].ToString();
                member.Birthday = ((DateTime)value[2]).ToString("yyyy-MM-dd");
                member.Mobile = value[3].ToString();
                member.Phone = value[4].ToString();
                // "0.##" drops trailing zeros: 12.50 becomes "12.5" and 3.00 becomes "3".
                member.Arrearage = ((decimal)value[5]).ToString("0.##");
                member.Subscription = ((decimal)value[6]).ToString("0.##");
                member.Intergal = value[7].ToString();
                member.Memo = value[8].ToString();
                member.Solar = System.Convert.ToBoolean(value[9]);
                member.Lunar = System.Convert.ToBoolean(value[10]);
                if (value[11] == null)
                {
                    member.ConsumptionSum = "0";
                }
                else
                {
                    member.ConsumptionSum = ((decimal)value[11]).ToString("0.##");
                }
                // total comes through the left join and can be null for a member with no card row,
                // so it falls back to "0".
                if (value[12] == null)
                {
                    member.Cardblance = "0";
                }
                else
                {
                    member.Cardblance = ((decimal)value[12]).ToString("0.##");
                }

                strMemberList.Add(member);
            }



            s.Close();
            return strMemberList;
        }
        /// <summary>
        /// Runs in one of two modes. Both keep only shop members with at least one undeleted,
        /// active, unexpired card, summed as cardbalancetotal. The birthday mode filters on
        /// birthday month and day. The other mode keeps members whose net spending in the date
        /// range reaches consumptionTotal.
        /// </summary>
        public IList<STRMember> NewGetMemberListForMemberClass(DateTime startDate, DateTime endDate, bool isBirthday, bool isConsumption, decimal consumptionTotal, string shopCode)
        {
            StringBuilder sql = new StringBuilder();
            ISession s;
            IList<STRMember> strMemberList;


            // Birthdays are compared on month and day only: both the birthday and the bounds are
            // moved onto year 2000. Month 3, day 15 becomes 2000-03-15. A window that wraps past
            // year end gives a lower bound later than the upper one, and BETWEEN then matches no
            // row. Year 2000 is a leap year, so a 29 February birthday still converts.
            if (isBirthday)
            {
                // 查看生日范围
                sql.AppendLine(string.Format
                  (@"select isnull(tbMemberData.EntityCardCode, '') as EntityCardCode,tbMemberInfo.Name,tbMemberInfo.Birthday,tbMemberInfo.Mobile,tbMemberInfo.Phone,tbMemberData.Arrearage,tbMemberData.Subscription,tbMemberData.Integal,tbMemberInfo.Memo,tbMemberInfo.solar,tbMemberInfo.lunar,'0' as total,c.cardbalancetotal from tbMemberInfo inner join tbMemberData on tbMemberInfo.MemberNum = tbMemberData.MemberCode and tbMemberInfo.ShopCode = tbMemberData.ShopCode and tbMemberInfo.[Name] = tbMemberData.[Name]  and tbMemberInfo.DeleteState = 0 AND tbMemberData.shopcode='" + EscapeSqlText(shopCode) + @"' inner join(select sum(cardbalance) as cardbalancetotal, membercode, shopcode from tbMemberCardInfo where deletestate = 0 and CardState = 1 and  NullificationDate >= getdate() and shopcode = '" + EscapeSqlText(shopCode) + @"' group by MemberCode, shopcode) as c on c.shopcode = tbMemberInfo.ShopCode and c.membercode = tbMemberInfo.MemberNum AND tbMemberInfo.shopcode='" + EscapeSqlText(shopCode) + @"' and convert(DateTime, ('2000' + '-' + convert(char(2), Month(tbMemberInfo.Birthday)) + '-' + convert(char(2), day(tbMemberInfo.Birthday))))  between '{0}' and '{1}' and (tbMemberInfo.solar=1 or tbMemberInfo.lunar=1)", startDate.ToString("'2000'-MM-dd"), endDate.ToString("'2000'-MM-dd")));
            }
            else
            {
                // The inner join on c drops members without a live card. total comes from tb4 and
                // falls back to 0.
                string mainSql = @"select isnull(tbMemberData.EntityCardCode,'') as EntityCardCode, tbMemberInfo.Name, tbMemberInfo.Birthday, tbMemberInfo.Mobile, tbMemberInfo.Phone, tbMemberData.Arrearage, tbMemberData.Subscription, tbMemberData.Integal, tbMemberInfo.Memo, tbMemberInfo.solar, tbMemberInfo.lunar, isnull(tb4.total,0) as total, c.cardbalancetotal  from tbMemberInfo inner join tbMemberData on  tbMemberInfo.MemberNum = tbMemberData.MemberCode and   tbMemberInfo.ShopCode = tbMemberData.ShopCode and tbMemberInfo.[Name]= tbMemberData.[Name]  and tbMemberInfo.DeleteState=0  inner join (select sum(cardbalance) as cardbalancetotal ,membercode,shopcode from tbMemberCardInfo where deletestate=0 and CardState=1 and  NullificationDate>=getdate() and shopcode='" + EscapeSqlText(shopCode) + @"'  group by MemberCode,shopcode ) as c on c.shopcode= tbMemberInfo.ShopCode and c.membercode=tbMemberInfo.MemberNum";

                string n = Environment.NewLine;
                // Works out each member's net amount for the period. It adds payments on xf
                // consumption orders and payments on qk arrearage tickets, then subtracts refunds.
                // Rows are kept only when at least one of the three parts exists for the member
                // and the result is at or above the threshold ({3}).
                string consumptionSql = @"select  " + n +
                                        @"	tbMemberData.MemberCode, " + n +
                                        @"	(isnull(ConsumptionTotal,0) + isnull(ReckonTotal,0) - isnull(RefundmentMoney,0) ) as total  " + n +
                                        @"from tbMemberData  " + n +
                                        "-- 消费单 " + n +
                                        "left join (  " + n +
                                        @"    select isnull(t2.MemberCode,'') as MemberCode ,sum(isnull(ReckonMoney,0)) as ConsumptionTotal  " + n +
                                        @"    from tbConsumptionForPayMatter  " + n +
                                        @"		left join (  " + n +
                                        @"			select distinct MemberCode,ConsumptionCode  " + n +
                                        @"			from tbConsumptionInformation  " + n +
                                        @"			where ConsumptionCode like 'xf%' and  " + n +
                                        "\t\t\t\t\tConsumptionDate between '{1}' and '{2}' and\t " + n +
                                        @"					shopcode='{0}' ) as t2  " + n +
                                        @"		on t2.ConsumptionCode=tbConsumptionForPayMatter.ConsumptionCode   " + n +
                                        @"    where    " + n +
                                        @"        shopcode='{0}' and  " + n +
                                        @"        AddDate between '{1}' and '{2}' and  " + n +
                                        @"        MemberCode <> ''  " + n +
                                        @"        group by MemberCode) as tConsump  " + n +
                                        @"on tbMemberData.MemberCode = tConsump.MemberCode  and tbMemberData.shopcode='{0}'  " + n +
                                        "--欠款 " + n +
                                        "left join (    " + n +
                                        @"    select tbArrearageInfo.MemberCode,sum(isnull(ReckonMoney,0)) as ReckonTotal   " + n +
                                        @"    from tbConsumptionForPayMatter , tbArrearageInfo       " + n +
                   @"    where	tbConsumptionForPayMatter.ConsumptionCode = tbArrearageInfo.ticket and       " + n +
                    @"        tbArrearageInfo.AddDate between '{1}' and '{2}' and        " + n +
                    @"        tbArrearageInfo.shopcode='{0}' and    " + n +
                    @"        tbConsumptionForPayMatter.shopcode = '{0}' and       " + n +
                    @"        tbArrearageInfo.Ticket like 'qk%'   " + n +
                    @"    group by tbArrearageInfo.MemberCode) as tArrayage on tbMemberData.MemberCode = tArrayage.MemberCode   " + n +
                    @"-- 欠款单据作废 " + n +
                    @"left join (   " + n +
                    @"    select MemberCode,SUM(RefundmentMoney) as RefundmentMoney   " + n +
                    @"    from tbRefundment " + n +
                    @"    where AddDate between '{1}' and '{2}' and    " + n +
                    @"        shopcode='{0}'   " + n +
                    @"    group by MemberCode) as tRefundment on tbMemberData.MemberCode = tRefundment.MemberCode  " + n +
                    @"--添加shopcode条件（查看端查看数据时有问题）-dev-2017.3.31 " + n +
                    @"where  tbMemberData.shopcode='{0}'   and " + n +
                    @"	(len(tConsump.MemberCode)>0 or " + n +
                    @"	len(tArrayage.MemberCode)>0 or " + n +
                    @"	len(tRefundment.MemberCode)>0)and  " + n +
                    @"	isnull(ConsumptionTotal,0) + isnull(ReckonTotal,0) - isnull(RefundmentMoney,0)  >={3}  ";
                // The upper bound is the day after endDate, so BETWEEN takes in the whole of the
                // end day. An end date D becomes D plus one day in yyyy-MM-dd form.
                string temp = string.Format(consumptionSql, EscapeSqlText(shopCode), startDate.Date.ToString("yyyy-MM-dd"), endDate.Date.AddDays(1).ToString("yyyy-MM-dd"), consumptionTotal.ToString());

                string birthdaySql = string.Format("select memberNum,ShopCode from (select memberNum,Birthday,Lunar,Solar,ShopCode from tbMemberInfo where DeleteState=0 and (solar=1 or lunar=1)) as t where convert(DateTime,('2000'+'-'+convert(char(2),Month(Birthday))+'-'+convert(char(2),day(Birthday)))) between '{0}' and '{1}' ", startDate.ToString("'2000'-MM-dd"), endDate.ToString("'2000'-MM-dd"));

                sql.AppendLine(mainSql);
                if (isBirthday)
                {
                    sql.AppendLine(string.Format(" inner join ({0}) as tb3 on tbMemberData.memberCode = tb3.memberNum and   tbMemberData.ShopCode=tb3.ShopCode ", birthdaySql));
                }

                // The inner join on tb4 limits the result to members who passed the consumption
                // filter.
                sql.AppendLine(string.Format(" inner join ({0}) as tb4 on tbMemberData.memberCode = tb4.memberCode ", temp));
                if (shopCode != "")
                {
                    sql.AppendLine(string.Format(" where tbMemberInfo.ShopCode='{0}' ", EscapeSqlText(shopCode)));
                }

            }

            s = OpenSession();
            IList queryList = s.CreateSQLQuery(sql.ToString()).SetTimeout(7200).List();

            strMemberList = new List<STRMember>();

            foreach (object[] value in queryList)
            {
                STRMember member = new STRMember();
                member.MemberCode = value[0].ToString();
                member.Name = value[1].ToString();
                member.Birthday = ((DateTime)value[2]).ToString("yyyy-MM-dd");
                member.Mobile = value[3].ToString();
                member.Phone = value[4].ToString();
                member.Arrearage = ((decimal)value[5]).ToString("0.##");
                member.Subscription = ((decimal)value[6]).ToString("0.##");
                member.Intergal = value[7].ToString();
                member.Memo = value[8].ToString();
                member.Solar = System.Convert.ToBoolean(value[9]);
                member.Lunar = System.Convert.ToBoolean(value[10]);
                // In birthday mode, column 11 is the text literal '0', not a decimal, so it is not
                // unboxed and the sum is fixed at "0".
                if (isBirthday)
                {
                    member.ConsumptionSum = "0";
                }
                else if (value[11] == null)
                {
                    member.ConsumptionSum = "0";
                }
                else
                {
                    member.ConsumptionSum = ((decimal)value[11]).ToString("0.##");
                }
                // cardbalancetotal comes through an inner join in both modes, so the null branch
                // is only a fallback.
                if (value[12] == null)
                {
                    member.Cardblance = "0";
                }
                else
                {
                    member.Cardblance = ((decimal)value[12]).ToString("0.##");
                }

                strMemberList.Add(member);
            }
            s.Close();
            return strMemberList;
        }

        /// <summary>
        /// 查看未同步注册的顾客资料
        /// </summary>
        /// <param name="shopCode"></param>
        /// <returns></returns>
        public IList<MemberInfo> GetMemberListForNoRegisterAtELROLIN(string shopCode)
        {
            // Returns this shop's members whose MemberNum does not appear among the non-empty
            // codes in mELROLINMemberCode.
            string temp = string.Format("select * from tbMemberInfo where MemberNum not in (select 顾客编号 from mELROLINMemberCode where len(顾客编号)>0 ) and ShopCode='{0}'", EscapeSqlText(shopCode));
            // The second argument names the entity alias the native rows are mapped to.
            return LoadListFroSQL<MemberInfo>(temp, "tbMemberInfo");
        }

        /// <summary>
        /// 删除顾客
        /// </summary>
        /// <param name="member"></param>
        /// <param name="memberCardList"></param>
        /// <param name="memberTimesCardList"></param>
        /// <param name="memberTimesCardItemList"></param>
        /// <returns></returns>
        public bool DeleteMember(MemberInfo member, IList<MemberCardInfo> memberCardList, IList<MemberTimesCard> memberTimesCardList, IList<MemberTimesCardItem> memberTimesCardItemList)
        {
            // Nothing is removed here. The member and each non-null, non-empty related list are
            // queued as updates on one writer. Whatever state the caller set on them is saved in a
            // single commit.
            XControl_Writer writer = new XControl_Writer();
            writer.AddUpdateObject(member);
            if (memberCardList != null && memberCardList.Count > 0)
            {
                writer.AddUpdateObject(memberCardList);
            }
            if (memberTimesCardList != null && memberTimesCardList.Count > 0)
            {
                writer.AddUpdateObject(memberTimesCardList);
            }
            if (memberTimesCardItemList != null && memberTimesCardItemList.Count > 0)
            {
                writer.AddUpdateObject(memberTimesCardItemList);
            }
            // Returns what the commit reports.
            return writer.SaveAndCommit();
        }

        /// <summary>
        /// 按条件获取列表
        /// </summary>
        /// <param name="sql"></param>
        /// <param name="mustList">条件 为空则全选 不为空 则按照条件筛选</param>
        /// <returns></returns>
        private IList<string> GetValueList(string sql, IList<string> mustList)
        {
            // When mustList is non-empty, only values found in it are kept. They keep the order
            // the query returned, and duplicate query values stay duplicated.
            IList<string> valueList = this.LoadListFroSQL<string>(sql);

            if (mustList == null || mustList.Count == 0)
            {
                return valueList;
            }

            IList<string> returnList = new List<string>();

            foreach (string value in valueList)
            {
                if (mustList.Contains(value))
                {
                    returnList.Add(value);
                }
            }

            return returnList;
        }
        /// <summary>
        /// 职员登录
        /// </summary>
        /// <param name="userName"></param>
        /// <param name="password"></param>
        /// <returns></returns>
        public EmployeeInfo Login(string userName, string shopCode, string password)
        {
            ISession s = OpenSession();
            // User name and password are bound as ANSI string parameters. The name may match
            // either Name or Number. Only employees with CanLogin=1 in the given shop qualify.
            IList<EmployeeInfo> employeeList = s.CreateQuery("from XManager.Model.EmployeeInfo where (Name = :name or Number=:name) and Password=:password and CanLogin=1 and ShopCode=:shopCode")
                .SetAnsiString("name", userName)
                .SetAnsiString("password", password)
.SetAnsiString("shopCode", shopCode)
                                                      .List<EmployeeInfo>();
            // The session is closed before the result is inspected; the list is already loaded.
            s.Close();

            if (employeeList != null && employeeList.Count > 0)
            {
                // With several matches, the first in list order is returned; no match returns
                // null.
                return employeeList[0];
            }

            return null;
        }
        /// <summary>
        /// 按添加日期获取会员
        /// </summary>
        /// <param name="start"></param>
        /// <param name="end"></param>
        /// <returns></returns>
        public IList<MemberInfo> MemberAddDate(DateTime start, DateTime end, string shopCode)
        {
            string hql = "from XManager.Model.MemberInfo where AddDate between '{0}' and '{1}'";
            // The range runs from midnight of start to midnight after end, so the whole end day is
            // included. BETWEEN also takes in a row stamped exactly at that closing midnight.
            string temp=string.Format(hql, start.Date.ToString("yyyy-MM-dd 00:00:00"), end.AddDays(1).Date.ToString("yyyy-MM-dd 00:00:00"));
            return LoadListFromHQL<MemberInfo>(temp);
        }
        /// <summary>
        /// 获取会员电话信息
        /// </summary>
        /// <param name="memberId"></param>
        /// <returns></returns>
        public IList<TelBook> GetTelBook(int memberId)
        {
            // memberId is an int, so it is spliced in unquoted. In NHibernate native SQL, {t1.*}
            // expands to the entity columns for the alias passed as the second argument.
            string sql = "select {t1.*} from (select * from tbTelBook where MemberId=" + memberId + ") as t1";
            return base.LoadListFroSQL<TelBook>(sql, "t1");
        }
        /// <summary>
        /// 获取最后操作顾客
        /// </summary>
        /// <returns></returns>
        public IList<MemberInfo> GetLastMember()
        {
            // The inner TOP 1 ordered by id descending yields the row with the highest id. An
            // empty table gives an empty list.
            string sql = "select {t1.*} from (select top 1 * from tbMemberInfo order by id desc) as t1";
            return base.LoadListFroSQL<MemberInfo>(sql, "t1");
        }
        /// <summary>
        /// 保存电话
        /// </summary>
        /// <param name="telBook"></param>
        public void SaveTelBook(IList<TelBook> telBook)
        {
            XControl_Writer writer = new XControl_Writer();
            // A null list throws on Count. An empty list still calls SaveAndCommit with nothing
            // queued.
            if (telBook.Count > 0)
            {
                writer.AddInsertObject(telBook);
            }

            writer.SaveAndCommit();
        }
        /// <summary>
        /// 获取会员按手机查询
        /// </summary>
        /// <param name="tel"></param>
        /// <returns></returns>
        public IList<MemberInfo> GetMemberByTel(string tel)
        {
            // Matches the number against either Mobile or Phone, across all shops and including
            // rows whose DeleteState is set.
            string sql = "select {t1.*} from (select * from tbMemberInfo where Mobile='" + EscapeSqlText(tel) + "' or Phone='" + EscapeSqlText(tel) + "') as t1";
            return base.LoadListFroSQL<MemberInfo>(sql, "t1");
        }

        /// <summary>
        /// 获取会员按手机查询
        /// </summary>
        /// <param name="tel"></param>
        /// <returns></returns>
        public IList<MemberInfo> GetMemberByTel(string tel, string shopcode)
        {
            // Same match as the one-argument overload, limited to undeleted members of one shop.
            string sql = "select {t1.*} from (select * from tbMemberInfo where (Mobile='" + EscapeSqlText(tel) + "' or Phone='" + EscapeSqlText(tel) + "') and deletestate=0 and shopcode='" + EscapeSqlText(shopcode) + "') as t1";
            return base.LoadListFroSQL<MemberInfo>(sql, "t1");
        }

        //根据顾客编号获取会员
        public IList<MemberInfo> GetMemberByMemberCode(string membercode, string shopcode)
        {
            string sql = "select {t1.*} from (select * from tbmemberinfo where  membernum='" + EscapeSqlText(membercode) + "' and deletestate=0 and shopcode='" + EscapeSqlText(shopcode) + "') as t1";
            return base.LoadListFroSQL<MemberInfo>(sql, "t1");
        }
        public IList<MemberInfo> NewGetMemberByTel(string tel, string shopcode)
        {
            // Matches Mobile only. Mobile !='' keeps an empty tel from matching every member who
            // has no mobile.
            string sql = "select {t1.*} from (select * from tbMemberInfo where Mobile='" + EscapeSqlText(tel) + "'  and deletestate=0 and Mobile !=''   and shopcode='" + EscapeSqlText(shopcode) + "') as t1";//去除为空的手机号码
            return base.LoadListFroSQL<MemberInfo>(sql, "t1");
        }
        /// <summary>
        /// 获取会员档案按编号查询
        /// </summary>
        /// <param name="code"></param>
        /// <returns></returns>
        public MemberData GetMemberDataByCode(string code)
        {
            // Not limited to one shop. When the code exists in several shops, the first returned
            // row wins; no row gives null.
            string sql = "select {t1.*} from (select * from tbMemberData where MemberCode='" + EscapeSqlText(code) + "') as t1";
            IList<MemberData> mdList = base.LoadListFroSQL<MemberData>(sql, "t1");
            if (mdList.Count > 0)
            {
                return mdList[0];
            }

            return null;
        }

        public MemberData GetMemberDataByCode(string code, string shopCode)
        {
            // NOLOCK makes SQL Server read without shared locks, so the row may reflect changes
            // that are not yet committed.
            string sql = "select {t1.*} from (select * from tbMemberData WITH (NOLOCK) where MemberCode='" + EscapeSqlText(code) + "' and ShopCode='" + EscapeSqlText(shopCode) + "') as t1";
            IList<MemberData> mdList = base.LoadListFroSQL<MemberData>(sql, "t1");
            if (mdList != null && mdList.Count > 0)
            {
                return mdList[0];
            }

            return null;
        }

        /// <summary>
        /// 获取会员档案按手机号查询
        /// </summary>
        /// <param name="code"></param>
        /// <returns></returns>
        public MemberData GetMemberDataByMobile(string mobile, string shopCode)
        {
            // Member data is reached through member info on both code and shop, so the mobile is
            // matched within that shop. The first match wins.
            string sql = "select {t1.*} from (select md.* from tbMemberData md inner join tbmemberinfo mi on md.membercode=mi.membernum and  md.shopcode=mi.shopcode where mi.mobile='" + EscapeSqlText(mobile) + "' and mi.ShopCode='" + EscapeSqlText(shopCode) + "') as t1";
            IList<MemberData> mdList = base.LoadListFroSQL<MemberData>(sql, "t1");
            if (mdList.Count > 0)
            {
                return mdList[0];
            }

            return null;
        }

        public bool IsSameMobile(string mobile, string shopCode)
        {
            string sql = "from XManager.Model.MemberInfo where DeleteState=0 and Mobile='" + EscapeSqlText(mobile) + "' and shopcode='" + EscapeSqlText(shopCode) + "'";
            base.LoadListFromHQL<MemberInfo>(sql);
            // True when any undeleted member of the shop already has this mobile.
            if (base.LoadListFromHQL<MemberInfo>(sql).Count > 0)
            {
                return true;
            }
            else { return false; }
        }
        /// <summary>
        /// 获取会员按实体卡查询
        /// </summary>
        /// <param name="entityCardCode"></param>
        /// <returns></returns>
        public MemberData GetMemberDataByEntityCode(string entityCardCode)
        {
            string hql = string.Format("from XManager.Model.MemberData where EntityCardCode ='{0}'", EscapeSqlText(entityCardCode));
            // The "as" cast returns null when nothing is found or the object is not MemberData.
            return LoadObjectFromHQL(hql) as MemberData;
        }


        public MemberData GetMemberDataByEntityCodeAndMobile(string entityCardCode)
        {
            // The same value is tried both as an entity card code and as a mobile number, across
            // all shops. The rows are mapped through the md alias.
            string hql = string.Format("select md.* from tbmemberdata md inner join tbmemberinfo mi on ( md.entitycardcode='{0}' or mi.mobile='{0}') and mi.membernum=md.membercode", EscapeSqlText(entityCardCode));
            return LoadObjectFromSQL<MemberData>(hql, "md");
        }

        /// <summary>
        /// 按手机号获取电话列表
        /// </summary>
        /// <param name="tel"></param>
        /// <returns></returns>
        public IList<TelBook> GetMemberCodeByTel(string tel)
        {
            // Matches TelNumber exactly, in every shop.
            string sql = "select {t1.*} from (select * from tbTelBook where TelNumber='" + EscapeSqlText(tel) + "') as t1";
            return base.LoadListFroSQL<TelBook>(sql, "t1");
        }


        /// <summary>
        /// 获取电话列表
        /// </summary>
        /// <param name="tel"></param>
        /// <returns></returns>
        public IList<TelBook> GetMemberCodeByTel(string tel, string shopcode)
        {
            string sql = "select {t1.*} from (select * from tbTelBook where TelNumber='" + EscapeSqlText(tel) + "'and shopcode='" + EscapeSqlText(shopcode) + "') as t1";
            return base.LoadListFroSQL<TelBook>(sql, "t1");
        }
        /// <summary>
        /// 按编码获取手机列表
        /// </summary> 
        /// <param name="Code"></param>
        /// <returns></returns>
        public IList<TelBook> GetTelBookByCode(string Code)
        {
            // Returns all phone-book rows for one member code, in every shop.
            string sql = "select {t1.*} from (select * from tbTelBook where MemberCode='" + EscapeSqlText(Code) + "') as t1";
            return base.LoadListFroSQL<TelBook>(sql, "t1");
        }
        /// <summary>
        /// 获取会员短信信息
        /// </summary>
        /// <returns></returns>
        public IList<MemberInfo> GetMemberInfoSendMessage()
        {
            // All undeleted members with a non-empty mobile, from every shop.
            string hql = "from XManager.Model.MemberInfo where DeleteState=0 and Mobile!=''";
            return base.LoadListFromHQL<MemberInfo>(hql);
        }

        /// <summary>
        /// 设置服务最多理发师
        /// </summary>
        /// <param name="memberList"></param>
        public void SetMostServiceEmployeeName(IList<MemberInfo> memberList)
        {
            // Defaults to not overwriting, so only members with a blank name are filled.
            SetMostServiceEmployeeName(memberList, false);
        }

        /// <summary>
        /// 设置最多理发师
        /// </summary>
        /// <param name="memberList"></param>
        /// <param name="isoverride">是否重写覆盖</param>
        public void SetMostServiceEmployeeName(IList<MemberInfo> memberList, bool isoverride)
        {
            foreach (MemberInfo member in memberList)
            {
                // Trim is called on ServiceEmployeeName, so a null name throws. Each member that
                // qualifies costs two queries.
                if (member.ServiceEmployeeName.Trim().Length <= 0 || isoverride)
                {
                    // The code is cleared because the computed value is one name, or several
                    // comma-joined names, with no matching code.
                    member.ServiceEmployeeCode = "";
                    member.ServiceEmployeeName = GetMostServiceEmployeeName(member.MemberNum, member.ShopCode);
                }
            }
        }
        /// <summary>
        /// 获取顾客经常服务的理发师
        /// </summary>
        /// <param name="memberCode"></param>
        /// <returns></returns>
        public string GetMostServiceEmployeeName(string memberCode, string shopcode)
        {
            // Counts service records per employee name from times-card services and from
            // consumption royalties, then merges the two counts. Worked example: times cards {A:3,
            // B:2} and royalties {B:4, C:1} give A 3, B 6, C 1, so the result is "B". A tie such
            // as {A:2, B:2} gives "A,B". No rows in either source gives "".
            string timesCardHql = string.Format("select EmployeeName,isnull(count(*),0) from     tbMemberTimesCardServiceMatter where MemberNum='{0}' and EmployeeNum!='' and shopcode='{1}' group by EmployeeName", EscapeSqlText(memberCode), EscapeSqlText(shopcode));
            string consumptionRoyaltyHql = string.Format("select EmployeeName,isnull(count(*),0) from tbConsumptionRoyalty as royalty \tinner join tbConsumptionInformation as con  on con.ConsumptionCode = royalty.ConsumptionCode and con.ConsumptionOrder = royalty.ConsumptionOrder where MemberCode='{0}' and EmployeeCode != '' and royalty.shopcode='{1}' and con.shopcode='{1}' group by EmployeeName ", EscapeSqlText(memberCode), EscapeSqlText(shopcode));
            IList timesCardList = LoadListFroSQL(timesCardHql);
            IList royaltyList = LoadListFroSQL(consumptionRoyaltyHql);
            // Returning early avoids building an empty result when neither source has any rows.
            if (timesCardList.Count == 0 && royaltyList.Count == 0) { return ""; }
            foreach (object[] royaltyO in royaltyList)
            {
                string employeeName = royaltyO[0].ToString();
                // Counts are parsed from their text form so the code works whatever numeric type
                // the driver returns.
                long count = long.Parse(royaltyO[1].ToString());
                bool isAdd = false;
                for (int i = 0; i < timesCardList.Count; i++)
                {
                    object[] timesCardO = timesCardList[i] as object[];
                    string tempEmployee = timesCardO[0].ToString();
                    long tempCount = long.Parse(timesCardO[1].ToString());
                    // Names are compared exactly, case included. Rows are grouped by name in each
                    // query, so each name occurs at most once per list.
                    if (tempEmployee == employeeName)
                    {
                        isAdd = true;
                        tempCount += count;
                        // The merged count is written back into the times-card row array, so the
                        // later passes see the summed value.
                        timesCardO[1] = tempCount;
                        break;
                    }
                }

                if (!isAdd)
                {
                    // A royalty-only employee is appended to timesCardList, which from here on
                    // holds the merged counts.
                    timesCardList.Add(royaltyO);
                }

            }

            //最大的
            long maxCount = 0;

            foreach (object[] timesCardO in timesCardList)
            {
                long tempCount = long.Parse(timesCardO[1].ToString());
                // maxCount starts at 0, so it ends as the highest count found.
                maxCount = Math.Max(maxCount, tempCount);

            }

            StringBuilder returnBuilder = new StringBuilder();

            foreach (object[] timesCardO in timesCardList)
            {
                string tempEmployee = timesCardO[0].ToString();
                long tempCount = long.Parse(timesCardO[1].ToString());
                // Every employee tied at the top count is kept, in list order.
                if (tempCount == maxCount)
                {
                    if (returnBuilder.Length > 0)
                    {
                        returnBuilder.Append(",");
                    }
                    returnBuilder.Append(tempEmployee);
                }
            }

            return returnBuilder.ToString();
        }

        /// <summary>
        /// 设置最后理发师
        /// </summary>
        /// <param name="memberList"></param>
        public void SetLastServiceEmployeeName(IList<MemberInfo> memberList)
        {
            // Overwrites LastServerEmployeeName for every member, whatever it held before, with
            // one lookup per member.
            foreach (MemberInfo member in memberList)
            {
                member.LastServerEmployeeName = GetLastServiceEmployeeName(member.MemberNum, member.ShopCode);
            }
        }
    }
}
