/*
 * Builds SQL and HQL report queries over members, consumption records and times-card service
 * records, runs them through the shared LoadListFroSQL and LoadListFromHQL helpers, and adds thin
 * save wrappers. The report builders pass shop and member codes through EscapeSqlLiteral and
 * department lists through ToSqlInList, turn the date arguments into whole-day bounds, and usually
 * add a shop condition only when a shop code is given. A consumption code or ticket number ending
 * in a hyphen marks a reversal of the code without the hyphen, so the queries drop both the
 * hyphenated row and the row it reverses. Most methods return untyped rows whose column order
 * callers must know; the member lookups return the first mapped entity or null.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using NHibernate.Criterion;
using XManager.Common;
using XManager.DAL;
using XManager.Model;

namespace XManager.Logic
{
    public partial class MemberControl: LogicBase
    {

        /// <summary>
        /// 获取最近的施工人员
        /// </summary>
        /// <param name="memberCode">会员编码</param>
        public string GetLastServiceEmployeeName(string memberCode, string shopcode)
        {
            // Both codes pass through EscapeSqlLiteral before being formatted into the two
            // queries. The shop placeholder {1} is used for both the royalty table and the
            // consumption table, so both sides of the join are limited to one shop.
            memberCode = EscapeSqlLiteral(memberCode);
            shopcode = EscapeSqlLiteral(shopcode);
            // Returns one row (EmployeeName, ConsumptionDate) per royalty entry on the member's
            // latest ConsumptionDate. Rows with an empty EmployeeCode are left out of both the
            // result and the choice of the latest date, so every returned row carries that same
            // date.
            string strConsume = string.Format(
                @"select royalty.EmployeeName,con.ConsumptionDate from tbConsumptionRoyalty as royalty 	
                                                            inner join tbConsumptionInformation as con   
                                                                on con.ConsumptionCode = royalty.ConsumptionCode and con.ConsumptionOrder = royalty.ConsumptionOrder
                                                            where MemberCode='{0}' and EmployeeCode != '' and royalty.shopcode='{1}' and con.shopcode='{1}' and  
                                                            ConsumptionDate in 
                                                                (select Max(ConsumptionDate) from tbConsumptionInformation 
                                                                where shopcode='{1}' and  MemberCode='{0}' and EmployeeCode != '') ", memberCode, shopcode);
            // Does the same for times-card service records and returns (EmployeeName, ServiceTime)
            // rows at the member's latest ServiceTime among rows that name an employee.
            string serviceMatterSQL =
                string.Format(@"select EmployeeName,ServiceTime from tbMemberTimesCardServiceMatter where  MemberNum='{0}' and EmployeeNum != '' and shopcode='{1}' and ServiceTime in ( 
	select max(ServiceTime) from tbMemberTimesCardServiceMatter 
	where MemberNum='{0}' and EmployeeNum != '' and shopcode='{1}') ", memberCode, shopcode);
            // Each list holds object[] rows. Index 0 is the employee name and index 1 the date,
            // and the steps below rely on that layout.
            var listConsumption = LoadListFroSQL(strConsume);
            var listMatter = LoadListFroSQL(serviceMatterSQL);
            // When neither source has a row there is no employee to report, so the method returns
            // an empty string rather than null.
            if (listConsumption.Count == 0 && listMatter.Count == 0)
            {
                return "";
            }
            // Only the first row's date is read, because every row in a list shares the same
            // maximum date. An empty list becomes DateTime.MinValue, so the other source is
            // chosen.
            DateTime consumptionDate = listConsumption.Count > 0
                ? DateTime.Parse(((object[])listConsumption[0])[1].ToString())
                : DateTime.MinValue;
            DateTime serviceMatterDate = listMatter.Count > 0
                ? DateTime.Parse(((object[])listMatter[0])[1].ToString())
                : DateTime.MinValue;
            // The consumption list is used only when its date is strictly later, and equal dates
            // pick the service list. Example: a consumption at 10:00 and a service at 09:30 give
            // the consumption names, while both at 10:00 give the service names.
            var lastList = consumptionDate.CompareTo(serviceMatterDate) > 0 ? listConsumption : listMatter;
            var employeeNameSb = new StringBuilder();
            // Names are joined with commas in row order and are not de-duplicated. Rows for A then
            // B give "A,B", and two rows for A give "A,A".
            foreach (object[] item in lastList)
            {
                if (employeeNameSb.Length > 0)
                {
                    employeeNameSb.Append(",");
                }
                employeeNameSb.Append(item[0].ToString());
            }
            return employeeNameSb.ToString();
        }

        /// <summary>
        /// 获取开卡数
        /// </summary>
        public IList GetNewMember(DateTime start, DateTime end)
        {
            // Selects distinct members added in the range who have at least one consumption row.
            // The inner join on tbConsumptionInformation does that filtering. The left joins add
            // no condition and only multiply rows, and DISTINCT collapses them back to one row per
            // member. Members whose DeleteState is not 0 are skipped.
            string sql = @"select  distinct member.id,member.MemberNum,member.AddDate  from tbMemberInfo as member 
 join tbConsumptionInformation as consum
  on member.memberNum=consum.MemberCode
  left join tbMemberTimesCardServiceMatter as memberTimesCard
  on member.memberNum=memberTimesCard.MemberNum
  left join tbLargessInfo as largess
  on member.MemberNum=largess.MemberCode
  left join tbRefundment as ref
  on member.MemberNum=ref.MemberCode
  left join tbArrearageInfo as arrearage
  on member.MemberNum=arrearage.MemberCode
  where member.AddDate between '{0}' and '{1}' 
  and member.DeleteState=0";
            // The upper bound is midnight of the day after end, and BETWEEN is inclusive. A
            // single-day call for day D therefore covers D 00:00:00 through D+1 00:00:00,
            // including that following midnight. The time of day in start and end is discarded.
            string sqlFormat = string.Format(sql, start.Date.ToString("yyyy-MM-dd 00:00:00"), end.AddDays(1).Date.ToString("yyyy-MM-dd 00:00:00"));
            return LoadListFroSQL(sqlFormat);
        }

        /// <summary>
        /// 获取开卡数
        /// </summary>
        public IList GetNewMember(DateTime start, DateTime end, string shopcode)
        {
            // Same query as the overload above, with an extra condition on the member's shopcode
            // only. The joined tables are not limited by shop.
            shopcode = EscapeSqlLiteral(shopcode);
            string sql = @"select  distinct member.id,member.MemberNum,member.AddDate  from tbMemberInfo as member 
 join tbConsumptionInformation as consum
  on member.memberNum=consum.MemberCode
  left join tbMemberTimesCardServiceMatter as memberTimesCard
  on member.memberNum=memberTimesCard.MemberNum
  left join tbLargessInfo as largess
  on member.MemberNum=largess.MemberCode
  left join tbRefundment as ref
  on member.MemberNum=ref.MemberCode
  left join tbArrearageInfo as arrearage
  on member.MemberNum=arrearage.MemberCode
  where member.AddDate between '{0}' and '{1}' 
  and member.DeleteState=0 and member.shopcode='{2}'";
            // The shop code fills placeholder {2}. The date bounds are built exactly as in the
            // overload without a shop.
            string sqlFormat = string.Format(sql, start.Date.ToString("yyyy-MM-dd 00:00:00"), end.AddDays(1).Date.ToString("yyyy-MM-dd 00:00:00"), shopcode);
            return LoadListFroSQL(sqlFormat);
        }

        /// <summary>
        /// 获取主要消费
        /// </summary>
        public IList NewGetNewMemberPartOne(DateTime start1, DateTime end1, string shopcode, string departmentcode)
        {
            // Returns consumptions of the three listed types for every member who had at least one
            // non-reversed consumption in the date range. Only the member set is limited to the
            // range, not the returned rows. Rows are (consumptioncode, membercode, shopcode,
            // consumptiondate, DepartMentCode), ordered by consumptiondate.
            shopcode = EscapeSqlLiteral(shopcode);
            string strDepartMent = "";
            // An empty departmentcode means no department filter. Otherwise the output of
            // ToSqlInList is placed inside an IN list on DepartMentCode.
            if (departmentcode != "")
            {
                strDepartMent = "and DepartMentCode in (" + ToSqlInList(departmentcode) + ")";
            }

            string sql1;
            // The bounds are 00:00:00 on the start day and 23:59:59 on the end day, so a one-day
            // call covers that whole day and ignores the argument times. Unlike GetNewMember, the
            // upper bound stays inside the end day.
            string start = start1.ToString("yyyy-MM-dd")+" 00:00:00";
            string end = end1.ToString("yyyy-MM-dd")+" 23:59:59";
            sql1 = " select distinct * from " +
                   " (select  consumptioncode,membercode,shopcode,consumptiondate ,DepartMentCode from v_ConsumptionInformation where ";
            // Each optional shop fragment ends in "and" and goes right before the next condition.
            // When shopcode is empty, the WHERE clause starts directly at that next condition. The
            // same check recurs in every subquery below.
            if (shopcode != "")
            {
                sql1 = sql1 + "shopcode = '" + shopcode + "' and" ;
            }
            // Reversal rule: "not like '%-'" removes the hyphenated rows. The NOT IN list, built
            // by cutting the last character off every hyphenated code, removes the codes they
            // reverse. Example: with A100 and A100- both present, neither is returned, while A101
            // stays.
            sql1 = sql1 +" consumptiontype in  ('商品','项目','办次卡') " + " and membercode!=''  " + strDepartMent +
                              "  and ConsumptionCode not like '%-'" +
                              "and ConsumptionCode not in " +
                              "    (select left(ConsumptionCode,len(ConsumptionCode)-1)" +
                              "from tbConsumptionInformation where ";
            if (shopcode != "")
            {
                sql1 = sql1 + "shopcode = '" + shopcode + "' and ";
            }
            // This IN subquery defines the member set: members with a non-empty code who have at
            // least one non-reversed consumption of any type between start and end, within the
            // shop when one is given.
            sql1 = sql1 + " ConsumptionCode like '%-')" +
                             "    and membercode in (select distinct(membercode) from tbConsumptionInformation where consumptiondate " +
                             " between '" + start + "' and '" + end + "' " +
                             " and membercode!='' ";
            if (shopcode != "")
            {
                sql1 = sql1 + " and shopcode='" + shopcode + "'";
            }
            sql1 = sql1 + " and ConsumptionCode not like '%-' " +
                              "and ConsumptionCode not in " +
                              "    (select left(ConsumptionCode,len(ConsumptionCode)-1)" +
                              "from tbConsumptionInformation where ";
            if (shopcode != "")
            {
                sql1 = sql1 + "shopcode = '" + shopcode + "' and ";
            }
            // The three closing parentheses end the reversal subquery, the member subquery and the
            // derived table aliased ComputeJobPerformance. DISTINCT * then drops duplicate rows.
            sql1 = sql1 + " ConsumptionCode like '%-')))" +
                              " ComputeJobPerformance  order by consumptiondate";
            return LoadListFroSQL(sql1);
        }
        /// <summary>
        /// 获取办会员卡和充值
        /// </summary>
        public IList NewGetNewMemberPartTwo(DateTime start1, DateTime end1, string shopcode, string departmentcode){
            // Built the same way as NewGetNewMemberPartOne, but for the two consumption types
            // listed below instead of three, and with no department condition on the rows.
            shopcode = EscapeSqlLiteral(shopcode);

            string start = start1.ToString("yyyy-MM-dd") + " 00:00:00";
            string end = end1.ToString("yyyy-MM-dd") + " 23:59:59";
            var sql1 = @" select distinct * from 
 (  
   select   consumptioncode,membercode,shopcode,consumptiondate ,DepartMentCode from v_ConsumptionInformation where ";
            if (shopcode != "")
            {
                sql1 = sql1 + "shopcode = '" + shopcode + "' and " ;
            }
            // Rows are again filtered by type, non-empty member code and the hyphen reversal rule,
            // and are not limited to the date range.
            sql1 = sql1 +" consumptiontype in  ('办会员卡','充值')" +
                  "  and membercode!=''  " +
                  "  and ConsumptionCode not like '%-'" +
                  "and ConsumptionCode not in " +
                  "    (select left(ConsumptionCode,len(ConsumptionCode)-1)" +  
                  "from tbConsumptionInformation where ";
            if (shopcode != "")
            {
                sql1 = sql1 + "shopcode = '" + shopcode + "' and ";
            }
            // The member subquery follows the same rules as in the part-one query: non-reversed
            // consumption of any type in the day range, within the shop if one is given.
            sql1 = sql1 + " ConsumptionCode like '%-')" +  
                  "    and membercode in " +
                  "(select distinct(membercode) from tbConsumptionInformation " +
                   "where consumptiondate " +
                  " between '" + start + "' and '" + end + "' " +
                  " and membercode!='' ";
            if (shopcode != "")
            {
                sql1 = sql1 + " and shopcode='" + shopcode + "'";
            }
            sql1 = sql1 +
                  "and ConsumptionCode not like '%-'" +
                  " and ConsumptionCode not in " +
                  "   (select left(ConsumptionCode,len(ConsumptionCode)-1)" +
                  "from tbConsumptionInformation where ";
            if (shopcode != "")
            {
                sql1 = sql1 + "shopcode = '" + shopcode + "' and ";
            }
            // The closing parentheses end the reversal subquery, the member subquery and the
            // derived table, in that order.
            sql1 = sql1 + " ConsumptionCode like '%-'))) " +
                        " ComputeJobPerformance  order by consumptiondate";
            return LoadListFroSQL(sql1);
        }



        /// <summary>
        /// 获取主要消费
        /// </summary>
        public IList NewGetNewMember(DateTime start1, DateTime end1, string shopcode, string departmentcode)
        {
            // Merges the bodies of NewGetNewMemberPartOne and NewGetNewMemberPartTwo into one
            // query. It is a UNION ALL of the three-type branch, which has the department filter,
            // and the two-type branch, which has none. The union is wrapped in SELECT DISTINCT and
            // ordered by consumptiondate.
            shopcode = EscapeSqlLiteral(shopcode);
            string strDepartMent = "";
            if (departmentcode != "")
            {
                strDepartMent = "and DepartMentCode in (" + ToSqlInList(departmentcode) + ")";
            }

            string sql1;
            string start = start1.ToString("yyyy-MM-dd") + " 00:00:00";
            string end = end1.ToString("yyyy-MM-dd") + " 23:59:59";
            sql1 = " select distinct * from " +
             " (select  consumptioncode,membercode,shopcode,consumptiondate ,DepartMentCode from v_ConsumptionInformation where ";
            if (shopcode != "")
            {
                sql1 = sql1 + "shopcode = '" + shopcode + "' and";
            }
            // Here the reversal test is written as ConsumptionCode+'-' NOT IN the hyphenated codes
            // instead of cutting the hyphen off them. Example: with A100- present, A100+'-' equals
            // A100-, so A100 is dropped.
            sql1 = sql1 + " consumptiontype in  ('商品','项目','办次卡') " +
                 " and membercode!=''    " + strDepartMent +
                 "  and ConsumptionCode not like '%-'" +
                 "and ConsumptionCode+'-' not in " +
                 "    (select  ConsumptionCode " +
                 "from tbConsumptionInformation where ";
            if (shopcode != "")
            {
                sql1 = sql1 + "shopcode = '" + shopcode + "' and ";
            }
            sql1 = sql1 + " ConsumptionCode like '%-')" +
                          "    and membercode in (select distinct(membercode) from tbConsumptionInformation where consumptiondate " +
                          " between '" + start + "' and '" + end + "' " +
                          " and membercode!='' ";
            if (shopcode != "")
            {
                sql1 = sql1 + " and shopcode='" + shopcode + "'";
            }
            sql1 = sql1 + " and ConsumptionCode not like '%-' " +
                              "and ConsumptionCode+'-' not in " +
                              "    (select  ConsumptionCode " +
                              "from tbConsumptionInformation where ";
            if (shopcode != "")
            {
                sql1 = sql1 + "shopcode = '" + shopcode + "' and ";
            }
            // The first branch closes its reversal and member subqueries here but leaves the
            // derived table open. UNION ALL keeps every row of both branches, and the outer
            // DISTINCT removes exact duplicates afterwards.
            sql1 = sql1 + " ConsumptionCode like '%-'))" +
                         "  union all " +
                         "  select  consumptioncode,membercode,shopcode,consumptiondate ,DepartMentCode from v_ConsumptionInformation where ";
            if (shopcode != "")
            {
                sql1 = sql1 + "shopcode = '" + shopcode + "' and ";
            }
            // The second branch uses the same member-set rule and day bounds, but no department
            // condition.
            sql1 = sql1 + " consumptiontype in  ('办会员卡','充值')" +
                  "  and membercode!=''  " +
                  "  and ConsumptionCode not like '%-'" +
                  "and ConsumptionCode+'-' not in " +
                  "    (select  ConsumptionCode " +
                  "from tbConsumptionInformation where ";
            if (shopcode != "")
            {
                sql1 = sql1 + "shopcode = '" + shopcode + "' and ";
            }
            sql1 = sql1 + " ConsumptionCode like '%-')" +
                  "    and membercode in " +
                  "(select distinct(membercode) from tbConsumptionInformation " +
                   "where consumptiondate " +
                  " between '" + start + "' and '" + end + "' and membercode!='' ";
            if (shopcode != "")
            {
                sql1 = sql1 + " and shopcode='" + shopcode + "'";
            }
            sql1 = sql1 +
                  "and ConsumptionCode not like '%-'" +
                  " and ConsumptionCode+'-' not in " +
                  "   (select  ConsumptionCode " +
                  "from tbConsumptionInformation where ";
            if (shopcode != "")
            {
                sql1 = sql1 + "shopcode = '" + shopcode + "' and ";
            }
            // The three parentheses close the reversal subquery, the member subquery and the
            // derived table.
            sql1 = sql1 + " ConsumptionCode like '%-')))" +
                        "ComputeJobPerformance  order by consumptiondate ";
            return LoadListFroSQL(sql1);
        }

        /// <summary>
        /// 获取没有会员卡的会员号码集合
        /// </summary>
        public IList NewGetNewMember2(DateTime start1, DateTime end1, string shopcode, string departmentcode)
        {
            // For each walk-in consumption (empty MemberCode) in the range, counts how many
            // distinct type codes it involves. Each row comes back as (that count as text under
            // the name ConsumptionCode, an empty membercode, da).
            shopcode = EscapeSqlLiteral(shopcode);
            string strDepartMent = "";
            if (departmentcode != "")
            {
              // Here departmentcode filters TypeCode, not DepartMentCode, and is applied at the
              // outer level after the first grouping.
              strDepartMent="typecode IN("+ToSqlInList(departmentcode)+")";
            }

            string sql1;
            string start = start1.ToString("yyyy-MM-dd") + " 00:00:00";
            string end = end1.ToString("yyyy-MM-dd") + " 23:59:59"; 
            // The inner UNION joins walk-in consumptions once to tbUnitInfo, taking UnitTypeCode
            // as TypeCode, and once to tbGoodsinfo, taking its TypeCode. Both joins match on goods
            // code and shop, and UNION removes duplicate rows. da is consumptiondate converted to
            // a ten-character string, and later groupings use that text.
            sql1 = " select  ConsumptionCode=convert(varchar(10),COUNT(TypeCode)),membercode='',da FROM "+
                   " ( "+
                   "        SELECT ConsumptionCode,TypeCode,da "+
                   " FROM "+
                   "( "+
                   "        SELECT ConsumptionCode ,tbConsumptionInformation.ConsumeGoodsName,convert(varchar(10),tbConsumptionInformation.consumptiondate) as da, "+
                   "   TypeCode=UnitTypeCode,tbConsumptionInformation.ConsumptionType "+
                   "    from  tbConsumptionInformation,tbUnitInfo WHERE MemberCode='' and consumptiondate between "+
                   "   '" + start + "' and '" + end + "' " + 
                   "   AND tbConsumptionInformation.ConsumeGoodsCode= tbUnitInfo.Code and tbConsumptionInformation.shopcode= tbUnitInfo.shopcode   ";
            if (shopcode != "")
            {
                sql1 = sql1 + " and  tbConsumptionInformation.shopcode='" + shopcode + "'  ";
            }
            sql1 = sql1+
                   "    union " +
                   "  SELECT ConsumptionCode ,tbConsumptionInformation.ConsumeGoodsName,convert(varchar(10),tbConsumptionInformation.consumptiondate) as da,  " +
                   "  TypeCode,tbConsumptionInformation.ConsumptionType " +
                   "    from  tbConsumptionInformation,tbGoodsinfo WHERE MemberCode=''  and consumptiondate between " +
                   "   '" + start + "' and '" + end + "'  " +
                   "   AND tbConsumptionInformation.ConsumeGoodsCode= tbGoodsinfo.Code  and tbConsumptionInformation.shopcode= tbGoodsinfo.shopcode   ";
            if (shopcode != "")
            {
                sql1 = sql1 + " and  tbConsumptionInformation.shopcode='" + shopcode + "'  ";
            }
            // Applies the code+'-' reversal test as in NewGetNewMember. The reversal lookup is
            // limited to a shop only when a shop code is given.
            sql1 = sql1 +
                   " ) a where  ConsumptionCode not like '%-' and ConsumptionCode+'-' not in "+
                   "   (select  ConsumptionCode from tbConsumptionInformation where  ";
            if (shopcode != "")
            {
                sql1 = sql1 + " shopcode = '" + shopcode + "' and ";
            }
            // Grouping by code, type and da leaves one row per distinct type within a consumption,
            // and the outer GROUP BY counts them. Example: ticket T with two goods of type G1 and
            // one item of type U1 yields (T,G1) and (T,U1), so the count is 2. With a filter
            // keeping only U1 the count is 1, and a ticket with no matching type drops out.
            sql1=sql1+ "  ConsumptionCode like  '%-' ) " +
                     "   GROUP BY ConsumptionCode,TypeCode,da "+
                     "  ) b ";
            if (strDepartMent != "")
            {
                sql1 = sql1 + "  where " + strDepartMent;
            }
            sql1=sql1+" GROUP BY ConsumptionCode,da  ";
            return LoadListFroSQL(sql1);
        }

        /// <summary>
        /// 获取没有会员卡的会员号码集合
        /// </summary>
        public IList GetNoCardNewMember(DateTime start1, DateTime end1, string shopcode, string departmentcode)
        {
            // Same walk-in query as NewGetNewMember2, but it returns each qualifying
            // ConsumptionCode once per da instead of a type count. The result is the walk-in
            // consumption codes that touch at least one matching type.
            shopcode = EscapeSqlLiteral(shopcode);
            string strDepartMent = "";
            if (departmentcode != "")
            {
              strDepartMent="typecode IN("+ToSqlInList(departmentcode)+")";
            }

            string sql1;
            string start = start1.ToString("yyyy-MM-dd") + " 00:00:00";
            string end = end1.ToString("yyyy-MM-dd") + " 23:59:59";
            sql1 = " select  ConsumptionCode,membercode='',da FROM "+
                   " ( "+
                   "        SELECT ConsumptionCode,TypeCode,da "+
                   " FROM "+
                   "( "+
                   "        SELECT ConsumptionCode ,tbConsumptionInformation.ConsumeGoodsName,convert(varchar(10),tbConsumptionInformation.consumptiondate) as da, "+
                   "   TypeCode=UnitTypeCode,tbConsumptionInformation.ConsumptionType "+
                   "    from  tbConsumptionInformation,tbUnitInfo WHERE MemberCode='' and consumptiondate between "+
                   "   '" + start + "' and '" + end + "' " + 
                   "   AND tbConsumptionInformation.ConsumeGoodsCode= tbUnitInfo.Code and tbConsumptionInformation.shopcode= tbUnitInfo.shopcode   ";
            if (shopcode != "")
            {
                sql1 = sql1 + " and  tbConsumptionInformation.shopcode='" + shopcode + "'  ";
            }
            sql1 = sql1+
                   "    union " +
                   "  SELECT ConsumptionCode ,tbConsumptionInformation.ConsumeGoodsName,convert(varchar(10),tbConsumptionInformation.consumptiondate) as da,  " +
                   "  TypeCode,tbConsumptionInformation.ConsumptionType " +
                   "    from  tbConsumptionInformation,tbGoodsinfo WHERE MemberCode=''  and consumptiondate between " +
                   "   '" + start + "' and '" + end + "'  " +
                   "   AND tbConsumptionInformation.ConsumeGoodsCode= tbGoodsinfo.Code  and tbConsumptionInformation.shopcode= tbGoodsinfo.shopcode   ";
            if (shopcode != "")
            {
                sql1 = sql1 + " and  tbConsumptionInformation.shopcode='" + shopcode + "'  ";
            }
            // This reversal check uses right(...,1) to detect the hyphen and cuts the last
            // character for the lookup. That lookup has no shop condition, so a reversal in any
            // shop removes the code.
            sql1 = sql1+
                 " ) a where right(ConsumptionCode,1)!='-'and ConsumptionCode not in "+
                 "   (select left(ConsumptionCode,len(ConsumptionCode)-1)from tbConsumptionInformation where right(ConsumptionCode,1)='-' ) "+
                 "   GROUP BY ConsumptionCode,TypeCode,da "+
                  "  ) b ";
            if (strDepartMent != "")
            {
                sql1 = sql1 + "  where " + strDepartMent;
            }
            // Grouping by code and da collapses the per-type rows to one row per consumption code
            // and day.
            sql1=sql1+" GROUP BY ConsumptionCode,da  ";
            return LoadListFroSQL(sql1);
        }

        /// <summary>
        /// 获取主要消费
        /// </summary>
        public IList NewGetOldMemberPartOne(DateTime start1, DateTime end1, string shopcode, string departmentcode)
        {
            // Like NewGetNewMemberPartOne, returns three-type consumptions of a member set. Here
            // the set also includes members with a non-reversed times-card service in the range,
            // so a member who only used a card in the period still contributes their consumption
            // rows.
            shopcode = EscapeSqlLiteral(shopcode);
            string strDepartMent = "";
            if (departmentcode != "")
            {
                // The department and shop conditions go directly after the type and member-code
                // conditions, so the optional shop fragment starts with "and" instead of ending
                // with it.
                strDepartMent = " and DepartMentCode in (" + ToSqlInList(departmentcode) + ") ";
            }
            string sql1;
            string start = start1.ToString("yyyy-MM-dd") + " 00:00:00";
            string end = end1.ToString("yyyy-MM-dd") + " 23:59:59";
            sql1 = " select distinct * from " +
                   " (select  consumptioncode,membercode,shopcode,consumptiondate ,DepartMentCode from v_ConsumptionInformation where consumptiontype in  ('商品','项目','办次卡') " +
                   " and membercode!=''  " + strDepartMent;
                   if (shopcode != "")
                   {
                       sql1 = sql1 + "  and shopcode='" + shopcode + "' ";
                   }
                 sql1 = sql1 +
                   " and ConsumptionCode not like '%-'" +
                   "and ConsumptionCode not in " +  
                   "    (select left(ConsumptionCode,len(ConsumptionCode)-1)from tbConsumptionInformation where ";
            if (shopcode != "")
            {
                sql1 = sql1 + "shopcode = '" + shopcode + "' and ";
            }
            sql1 = sql1 +" ConsumptionCode like '%-')" +   
                         "    and membercode in (select distinct(membercode) from tbConsumptionInformation where ";
            // When a shop is given, the member subquery applies the shop condition both here and
            // again below. The two conditions are the same test.
            if (shopcode != "")
            {
                sql1 = sql1 + "shopcode = '" + shopcode + "' and ";
            }
            sql1 = sql1+ " consumptiondate "+
                          " between '" + start + "' and '" + end + "' " +
                          " and membercode!='' ";
            if (shopcode != "")
            {
                sql1 = sql1 + " and shopcode='" + shopcode + "'";
            }
            sql1 = sql1 + " and ConsumptionCode not like '%-' " +
                          "and ConsumptionCode not in " +   
                          "    (select left(ConsumptionCode,len(ConsumptionCode)-1)from tbConsumptionInformation where ";
            if (shopcode != "")
            {
                sql1 = sql1 + "shopcode = '" + shopcode + "' and ";
            }
            // The UNION inside the member-code IN subquery adds members who had a non-reversed
            // times-card service within the range.
            sql1 = sql1 +" ConsumptionCode like '%-') "+
                      "union " +
           "select distinct(membernum)from tbMemberTimesCardServiceMatter where " +
          " servicetime " +
          " between  '" + start + "' and '" + end + "' " +
          " and membernum!=''   " +
          " and ticketnum  not like '%-'" +
          " and ticketnum not in " +
          "  (select left(ticketnum,len(ticketnum)-1)from tbMemberTimesCardServiceMatter where ticketnum like '%-'" +
          (shopcode != "" ? " and shopcode='" + shopcode + "'" : "") + " ) ";
            // This shop condition lands in the WHERE of the times-card branch of the member UNION,
            // after its reversal subquery, so it limits service rows to the shop. The reversal
            // lookup inside that branch uses the inline conditional above.
            if (shopcode != "")
            {
                sql1 = sql1 + "  and shopcode='" + shopcode + "' ";
            }
            // The first parenthesis closes the member IN subquery and the second closes the
            // derived table.
            sql1 = sql1 + ")  " +
                       ")ComputeJobPerformance   order by consumptiondate";
            return LoadListFroSQL(sql1);
        }
        /// <summary>
        /// 获取办会员卡和充值
        /// </summary>
        public IList NewGetOldMemberPartTwo(DateTime start1, DateTime end1, string shopcode, string departmentcode)
        {
            // Returns the two-type consumptions of members who consumed in the range, plus
            // times-card service rows in the range, in one five-column shape. UNION ALL takes
            // column names from the first branch. Service rows therefore put ticketnum, membernum,
            // shopcode, servicetime and the card type's unittypecode under the consumption column
            // names.
            shopcode = EscapeSqlLiteral(shopcode);
            string strDepartMentTime = "";
            if (departmentcode != "")
            {
                // The department list filters only the card type's unittypecode in the service
                // branch. The consumption branch has no department condition.
                strDepartMentTime = " and i.unittypecode in (" + ToSqlInList(departmentcode) + ") ";
            }
            string sql1;
            string start = start1.ToString("yyyy-MM-dd") + " 00:00:00";
            string end = end1.ToString("yyyy-MM-dd") + " 23:59:59";  
            sql1 = " select distinct * from " +
                   " (   "+
                   "   select consumptioncode,membercode,shopcode,consumptiondate ,DepartMentCode from v_ConsumptionInformation where ";
            if (shopcode != "")
            {
                sql1 = sql1 + "shopcode = '" + shopcode + "' and ";
            }
            sql1 = sql1 +" consumptiontype in  ('办会员卡','充值') " +
                   " and membercode!=''  " +
                   "and ConsumptionCode not like '%-'" +
                   "and ConsumptionCode not in " +   
                   "    (select left(ConsumptionCode,len(ConsumptionCode)-1)from tbConsumptionInformation where ";
            if (shopcode != "")
            {
                sql1 = sql1 + "shopcode = '" + shopcode + "' and ";
            }
            sql1 = sql1 +" ConsumptionCode like '%-')" +   
                      "    and membercode in (select distinct(membercode) from tbConsumptionInformation where consumptiondate "+
                      " between '" + start + "' and '" + end + "' "+
                      " and membercode!='' ";
            if (shopcode != "")
            {
                sql1 = sql1 + " and shopcode='" + shopcode + "'";
            }
            sql1 = sql1 +"and ConsumptionCode not like '%-'" +
			"and ConsumptionCode not in " + 
			"   (select left(ConsumptionCode,len(ConsumptionCode)-1)from tbConsumptionInformation where ";
            if (shopcode != "")
            {
                sql1 = sql1 + "shopcode = '" + shopcode + "' and ";
            }
            // Each service row is joined to its times card on card code, member, member shop and
            // shop, and the card is joined to its type definition. The department condition sits
            // in that inner join's ON clause, where it removes rows just as a WHERE would.
            sql1 = sql1 + " ConsumptionCode like '%-')) " +
 "" +
" union all "+
" select  ticketnum,membernum,s.shopcode,servicetime,i.unittypecode from tbMemberTimesCardServiceMatter as " +
" s "+
" inner join "+
" tbMemberTimesCard as t on s.timescardcode=t.code and s.membernum=t.membercode "+
" and s.membershopcode=t.shopcode  "+
"  and s.shopcode=t.shopcode "+
" inner join tbCustomizationTimesCardInfo as i "+
" on t.cardtypecode=i.code and t.shopcode=i.shopcode " +
"  " + strDepartMentTime + "" +
" where servicetime between '" + start + "' and '" + end + "' " +
" and (select  count(*) "+
" from tbConsumptionInformation where ";
            if (shopcode != "")
            {
                sql1 = sql1 + "shopcode = '" + shopcode + "' and ";
            }
            // A service row is dropped when a times-card purchase consumption for the same card
            // code exists on the same day (DATEDIFF in days is 0). Ticket numbers follow the same
            // hyphen reversal rule as consumption codes.
            sql1 = sql1+" consumptiontype='办次卡'"+
" and datediff(d, consumptiondate ,s.servicetime)=0  "+
" and consumegoodscode=s.timescardcode " +
" )=0"+
" and s.ticketnum not like '%-' and s.ticketnum not in " +
" (select left(ticketnum,len(ticketnum)-1)from tbMemberTimesCardServiceMatter " +
" where ";
            if (shopcode != "")
            {
                sql1 = sql1 + "shopcode = '" + shopcode + "' and ";
            }
            sql1 = sql1 + " ticketnum like '%-'" +
			" )" +
			" ";
			
            // The last shop condition applies to the service row itself, through s.shopcode.
            if (shopcode != "")
            {
                sql1 = sql1 + " and s.shopcode='" + shopcode + "'";
            }
            // This parenthesis closes the derived table that holds both branches.
            sql1 = sql1 + ")" +
                      "ComputeJobPerformance   order by consumptiondate";
            return LoadListFroSQL(sql1);
        }



		/// <summary>
        /// 获取主要消费
        /// </summary>
        public IList NewGetOldMember(DateTime start1, DateTime end1, string shopcode, string departmentcode)
        {
            // Combines three branches with UNION ALL under SELECT DISTINCT. They are: three-type
            // consumptions of members who consumed or used a times card in the range, as in
            // NewGetOldMemberPartOne; two-type consumptions of members who consumed in the range;
            // and times-card service rows, as in NewGetOldMemberPartTwo. Every reversal test uses
            // the code+'-' NOT IN form.
            shopcode = EscapeSqlLiteral(shopcode);
            string strDepartMent = "";
            string strDepartMentTime = "";
            if (departmentcode != "")
            {
                strDepartMent = " and DepartMentCode in (" + ToSqlInList(departmentcode) + ") ";
                // One department list feeds two filters: DepartMentCode on the first consumption
                // branch and the card type's unittypecode on the service branch. The second
                // consumption branch gets neither.
                strDepartMentTime = " and i.unittypecode in (" + ToSqlInList(departmentcode) + ") ";
            }
            string sql1;
            string start = start1.ToString("yyyy-MM-dd") + " 00:00:00";
            string end = end1.ToString("yyyy-MM-dd") + " 23:59:59";
            sql1 = " select distinct * from " +
            " (select  consumptioncode,membercode,shopcode,consumptiondate ,DepartMentCode from v_ConsumptionInformation where consumptiontype in  ('商品','项目','办次卡') " +
            " and membercode!=''  " + strDepartMent;
            if (shopcode != "")
            {
                sql1 = sql1 + "  and shopcode='" + shopcode + "' ";
            }
            sql1 = sql1 +
            " and ConsumptionCode not like '%-'" +
            "and ConsumptionCode+'-' not in " +   
            "    (select  ConsumptionCode from tbConsumptionInformation where ";
            if (shopcode != "")
            {
                sql1 = sql1 + "shopcode = '" + shopcode + "' and ";
            }
            sql1 = sql1 + " ConsumptionCode like '%-')" +   
                        "    and membercode in (select distinct(membercode) from tbConsumptionInformation where ";
            if (shopcode != "")
            {
                sql1 = sql1 + "shopcode = '" + shopcode + "' and ";
            }
            sql1 = sql1 + " consumptiondate " +
                          " between '" + start + "' and '" + end + "' " +
                          " and membercode!='' ";
            if (shopcode != "")
            {
                sql1 = sql1 + " and shopcode='" + shopcode + "'";
            }
            sql1 = sql1 + " and ConsumptionCode not like '%-' " +
                          "and ConsumptionCode+'-' not in " +   
                          "    (select  ConsumptionCode from tbConsumptionInformation where ";
            if (shopcode != "")
            {
                sql1 = sql1 + "shopcode = '" + shopcode + "' and ";
            }
            // The UNION inside the member subquery adds members with a non-reversed times-card
            // service in the range, as in NewGetOldMemberPartOne.
            sql1 = sql1 + " ConsumptionCode like '%-') " +
                      "union " +
           "select distinct(membernum)from tbMemberTimesCardServiceMatter where " +
          " servicetime " +
          " between  '" + start + "' and '" + end + "' " +
          " and membernum!=''   " +
          " and ticketnum  not like '%-'" +
          " and ticketnum+'-' not in " +
          "  (select  ticketnum from tbMemberTimesCardServiceMatter where ticketnum like '%-'" +
          (shopcode != "" ? " and shopcode='" + shopcode + "'" : "") + " ) ";
            if (shopcode != "")
            {
                sql1 = sql1 + "  and shopcode='" + shopcode + "' ";
            }
            // This parenthesis closes the member subquery of the first branch, and the two-type
            // consumption branch starts after it.
            sql1 = sql1 + ")  "+ 
						"" +
"union all "+
 "select  consumptioncode,membercode,shopcode,consumptiondate ,DepartMentCode from v_ConsumptionInformation where " +
 "";
            if (shopcode != "")
            {
                sql1 = sql1 + "shopcode = '" + shopcode + "' and ";
            }
            sql1 = sql1 + " consumptiontype in  ('办会员卡','充值') " +
                   " and membercode!=''  " +
                   "and ConsumptionCode not like '%-'" +
                   "and ConsumptionCode+'-' not in " +   
                   "    (select  ConsumptionCode from tbConsumptionInformation where ";
            if (shopcode != "")
            {
                sql1 = sql1 + "shopcode = '" + shopcode + "' and ";
            }
            sql1 = sql1 + " ConsumptionCode like '%-')" +  
                      "    and membercode in (select distinct(membercode) from tbConsumptionInformation where consumptiondate " +
                      " between '" + start + "' and '" + end + "' " +
                      " and membercode!='' ";
            if (shopcode != "")
            {
                sql1 = sql1 + " and shopcode='" + shopcode + "'";
            }
            sql1 = sql1 + "and ConsumptionCode not like '%-'" +
            "and ConsumptionCode+'-' not in " +
            "   (select  ConsumptionCode from tbConsumptionInformation where ";
            if (shopcode != "")
            {
                sql1 = sql1 + "shopcode = '" + shopcode + "' and ";
            }
            // The two parentheses close the reversal and member subqueries of the second branch
            // before the service branch starts.
            sql1 = sql1 + " ConsumptionCode like '%-'))" +
 "" +
"union all "+
" select  ticketnum,membernum,s.shopcode,servicetime,i.unittypecode from tbMemberTimesCardServiceMatter as " +
" s "+
" inner join "+
" tbMemberTimesCard as t on s.timescardcode=t.code and s.membernum=t.membercode "+
" and s.membershopcode=t.shopcode  "+
"  and s.shopcode=t.shopcode "+
" inner join tbCustomizationTimesCardInfo as i "+
" on t.cardtypecode=i.code and t.shopcode=i.shopcode " +
"  "+strDepartMentTime +"" +
" where servicetime between '" + start + "' and '" + end + "' " +
" and (select  count(*) "+
" from tbConsumptionInformation where ";
            if (shopcode != "")
            {
                sql1 = sql1 + "shopcode = '" + shopcode + "' and ";
            }
            // As in NewGetOldMemberPartTwo, a service on the same day as a times-card purchase
            // consumption for that card is left out.
            sql1 = sql1+" consumptiontype='办次卡'"+
" and datediff(d, consumptiondate ,s.servicetime)=0  "+
" and consumegoodscode=s.timescardcode " +
" )=0"+
" and s.ticketnum not like '%-' and s.ticketnum+'-' not in " +
" (select ticketnum from tbMemberTimesCardServiceMatter " +
" where ";
            if (shopcode != "")
            {
                sql1 = sql1 + "shopcode = '" + shopcode + "' and ";
            }
            sql1 = sql1 + " ticketnum like '%-'" +
			" )" +
			" ";
			
            if (shopcode != "")
            {
                sql1 = sql1 + " and s.shopcode='" + shopcode + "'";
            }
            // This parenthesis closes the derived table that holds all three branches.
            sql1 = sql1 + ")" +
                       "ComputeJobPerformance   order by consumptiondate";
            return LoadListFroSQL(sql1);
        }

        /// <summary>
        /// 获取最近的服务员
        /// </summary>
        public IList GetLastServiceEmployee(string memberCode)
        {
            // Finds the member's latest AddDate across consumption and times-card service records
            // in every shop. It then returns the EmployeeName rows from tbConsumptionRoyalty whose
            // AddDate equals that value.
            memberCode = EscapeSqlLiteral(memberCode);
            // MAX yields one row per table, NULL when the member has no rows there. UNION removes
            // duplicates, so equal maxima or two NULLs come back as one row.
            string sql =
                string.Format(@"select Max(AddDate) from tbConsumptionInformation as c where MemberCode='{0}' 
Union (select Max(AddDate) from tbMemberTimesCardServiceMatter as m where MemberNum='{0}')", memberCode);
            IList list = LoadListFroSQL(sql);
            string serviceTime = "";
            // UNION does not fix the row order, so the two values are compared instead of assuming
            // which table came first. The later one wins, and a tie takes the second element.
            if (list != null && list.Count == 2)
            {
                if (Convert.ToDateTime(list[0]) > Convert.ToDateTime(list[1]))
                {
                    serviceTime = list[0].ToString();
                }
                else
                {
                    serviceTime = list[1].ToString();
                }
            }
            else if (list != null && list.Count == 1 && list[0] != null)
            {
                // A single row means both tables gave the same value. The null check skips that
                // value when it is missing.
                serviceTime = list[0].ToString();
            }
            // serviceTime stays empty when no date was found, and the lookup still runs with that
            // empty value. In this overload the date text comes from the value's default ToString.
            string employeeName =
                string.Format("select EmployeeName from tbConsumptionRoyalty  where AddDate='{0}'", serviceTime);
            return LoadListFroSQL(employeeName);
        }
        /// <summary>
        /// 获取最近的服务员
        /// </summary>
        public IList GetLastServiceEmployee(string memberCode, string shopCode)
        {
            // In this shop-limited variant, TOP 1 with ORDER BY AddDate DESC picks each table's
            // latest AddDate in the shop, read WITH (NOLOCK). A table with no matching rows
            // contributes no row at all, so the list can hold zero, one or two values.
            memberCode = EscapeSqlLiteral(memberCode);
            shopCode = EscapeSqlLiteral(shopCode);
            string sql =
                string.Format(@" SELECT AddDate FROM(select top 1 AddDate from tbConsumptionInformation as c with(nolock) where MemberCode = '{0}'  and ShopCode = '{1}'  ORDER BY AddDate desc) AS tb1  UNION  SELECT AddDate FROM(select top 1 AddDate from tbMemberTimesCardServiceMatter as m with(nolock) where MemberNum = '{0}'  and ShopCode = '{1}'  ORDER BY AddDate desc)  AS tb2",
                    memberCode, shopCode);
            IList list = LoadListFroSQL(sql);
            string serviceTime = "";
            if (list != null && list.Count == 2)
            {
                // The later value is chosen as in the overload above and formatted as yyyy-MM-dd
                // HH:mm:ss, so the text compared below carries no fraction of a second.
                if (Convert.ToDateTime(list[0]) > Convert.ToDateTime(list[1]))
                {
                    serviceTime = Convert.ToDateTime(list[0]).ToString("yyyy-MM-dd HH:mm:ss");
                }
                else
                {
                    serviceTime = Convert.ToDateTime(list[1]).ToString("yyyy-MM-dd HH:mm:ss");
                }
            }
            else if (list != null && list.Count == 1 && list[0] != null)
            {
                serviceTime = Convert.ToDateTime(list[0]).ToString("yyyy-MM-dd HH:mm:ss");
            }
            // The royalty lookup matches both AddDate and shop. An empty serviceTime still runs
            // the query.
            string employeeName =
                string.Format("select EmployeeName from tbConsumptionRoyalty with (nolock)  where AddDate='{0}' and ShopCode='{1}'", serviceTime,  shopCode);
            return LoadListFroSQL(employeeName);
        }

        /// <summary>
        /// 通过名称获取会员资料
        /// </summary>
        public MemberData GetMemberDataByName(string name,string _shopcode)
        {
            // Both values pass through EscapeSqlLiteral and go into a native SQL query. Its {t1.*}
            // placeholder lets LoadListFroSQL<MemberData> map alias t1 to MemberData. Returns the
            // first match, or null when none exists. There is no ORDER BY, so which of several
            // matches comes first is not fixed.
            name = EscapeSqlLiteral(name);
            _shopcode = EscapeSqlLiteral(_shopcode);
            string strSql = "select {t1.*} from (select * from tbMemberData where Name='" + name + "' and shopcode='" + _shopcode + "' ) as t1";
            IList<MemberData> md = LoadListFroSQL<MemberData>(strSql, "t1");
            if (md.Count > 0)
            {
                return md[0];
            }
            return null;
        }

        /// <summary>
        /// Same lookup as GetMemberDataByName, matching membercode instead of Name, with the same
        /// first-or-null result.
        /// </summary>
        public MemberData GetMemberDataByName1(string membernum, string _shopcode)
        {
            membernum = EscapeSqlLiteral(membernum);
            _shopcode = EscapeSqlLiteral(_shopcode);
            string strSql = "select {t1.*} from (select * from tbMemberData where membercode='" + membernum + "' and shopcode='" + _shopcode + "' ) as t1";
            IList<MemberData> md = LoadListFroSQL<MemberData>(strSql, "t1");
            if (md.Count > 0)
            {
                return md[0];
            }
            return null;
        }
        /// <summary>
        /// Runs an HQL query for the MemberInfo records of one calendar month of AddDate in one
        /// shop. Year and month are formatted as plain integers, so a month outside 1 to 12 matches
        /// no rows. Only the shop code passes through EscapeSqlLiteral, because it is the only text
        /// value.
        /// </summary>
        public IList<MemberInfo> LoadAllMember(int _year, int _month,string _shopcode)
        {
            _shopcode = EscapeSqlLiteral(_shopcode);
            string strSql =
                string.Format(
                    "from XManager.Model.MemberInfo where year(AddDate)={0} and month(AddDate)={1} and shopcode='{2}'", _year,
                    _month ,_shopcode);

            return LoadListFromHQL<MemberInfo>(strSql);
        }

        /// <summary>
        /// Each call creates its own XControl_Writer, queues the one object as an insert and calls
        /// SaveAndCommit, so separate calls share no writer.
        /// </summary>
        public void Save(object target)
        {
            XControl_Writer wirter = new XControl_Writer();
            wirter.AddInsertObject(target);
            wirter.SaveAndCommit();
        }

        /// <summary>
        /// Works like Save, but queues the object as an update on a fresh writer.
        /// </summary>
        public void Update(object target)
        {
            XControl_Writer wirter = new XControl_Writer();
            wirter.AddUpdateObject(target);
            wirter.SaveAndCommit();
        }

        /// <summary>
        /// Queues the object with AddInsertOrUpdateObject on a fresh writer and commits. Any
        /// exception from the writer is thrown on to the caller.
        /// </summary>
        public void SaveOrUpdate(object target)
        {
            try
            {
                XControl_Writer wirte = new XControl_Writer();
                wirte.AddInsertOrUpdateObject(target);
                wirte.SaveAndCommit();
            }
            catch (Exception exc)
            {
                throw exc;
            }
        }
    }
}
