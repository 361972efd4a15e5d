/*
 * Builds SQL text for member reports and member lookups and runs it through the inherited
 * LoadListFroSQL, LoadListFroSQL<T>, LoadObjectFromSQL and ExecuteSQLForSingle helpers. Every
 * string parameter goes through EscapeSqlLiteral before being spliced into a quoted literal;
 * integer parameters (days, intSum, id) are concatenated directly. The source reports combine
 * three per-source derived tables joined on the source code: a count of dealing members, a sum of
 * qualifying payments, and a count of members created in the range. The chain lookups page and
 * count a member search, where the shop code "全部" removes the per-shop filter. The only outside
 * state read is RunTimeData.Instance.LocalShop, used by the parameterless GetMemberInfoList.
 */
using System;
using System.Collections.Generic;
using XManager.Model;

using System.Collections;
using System.Data.SqlClient;
using XManager.DAL;
namespace XManager.Logic
{
    public partial class MemberControl:LogicBase 
    {
        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        private static string EscapeSqlLiteral(string value)
        {
            // Doubles every single quote so that a value placed between quotes in the generated
            // SQL stays one literal. For example, O'Neil becomes O''Neil. A null input comes back
            // as null, and an empty string stays empty, so callers can still compare the escaped
            // value with "" afterwards.
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// 会员来源统计
        /// </summary>
        /// <param name="startDate"></param>
        /// <param name="endDate"></param>
        /// <param name="shopCode"></param>
        /// <returns></returns>
        public IList GetNewCustomerSourceInfoNew(DateTime startDate, DateTime endDate, string shopCode, int days)
        {
            // The escaped value is reused in every shopcode filter below. Each alias in each
            // derived table is tied to this one shop.
            shopCode = EscapeSqlLiteral(shopCode);
            // Three derived tables are keyed on source code. cjrs counts, per source, members
            // whose 办 consumption in the range is their first: anyone with a 办 record before
            // startDate is excluded. cjje sums qualifying payments. jdrs counts members created in
            // the range, excluding source codes '无' and ''. The window runs from startDate at
            // midnight to midnight after endDate, because between is inclusive and AddDays(1) is
            // formatted without a time. A code ending in '-' marks a void: code X is dropped when
            // X+'-' exists in the shop, and '-' rows are dropped too.
            string strSQL = @"
                --新客来源统计内容
                select jdrs.Code,jdrs.Name,isnull(cjje.Money,0) as Money
                    ,jdrs.Nums as jdNums,isnull(cjrs.Nums,0) as cjNums  
                from 
                (
	                --新客来源统计--成交人数
	                select mm.code,mm.name, count(tmmm.code) as Nums from mmembersource mm left join(
		                select distinct a.name,a.code, membercode 
		                from mmembersource a,tbMemberInfo as b,tbConsumptionInformation as c
		                where a.Code = b.MemberSourceCode and b.MemberNum = c.MemberCode
		                and c.AddDate 
                            between '" + startDate.Date.ToString("yyyy-MM-dd") + @"' 
                            and '" + endDate.AddDays(1).ToString("yyyy-MM-dd") + @"' 
		                and ConsumptionType like '%办%'
		                and b.DeleteState = '0'
		                and a.DeleteState = '0' 
                        and a.shopcode='" + shopCode + @"' 
                        and b.shopcode='" + shopCode + @"' 
                        and c.shopcode='" + shopCode + @"' 
		                and c.ConsumptionCode not like '%-'
		                and c.ConsumptionCode+'-' not in (select ConsumptionCode from tbConsumptionInformation where ConsumptionCode like 
               '%-'  AND shopcode='" + shopCode + @"' )
		                and b.MemberNum not in (
			                select distinct MemberCode  
			                from tbConsumptionInformation 
			                where ConsumptionType like '%办%' 
                            and shopcode='" + shopCode + @"' 
			                and AddDate < '" + startDate.Date.ToString("yyyy-MM-dd") + @"' 
		                )
	                ) as tmmm on tmmm.Code = mm.Code 
                    where mm.shopcode='" + shopCode + @"'
	                group by mm.code,mm.name
                )cjrs left join
                (
                --新客金额计算*******************************************************************      
                select mm.Code,mm.Name,isnull(Sum(Money),0) as Money from mmembersource mm left join(
                        select distinct mM.Code,mM.Name,cI.MemberCode,cF.PayTypeName,
                        cF.Money,cI.ConsumptionCode,cI.AddDate--,mC.AddDate
                        from tbConsumptionInformation cI 
                        left join tbConsumptionForPayMatter cF
                        on cI.ConsumptionCode = cF.ConsumptionCode 
	                    ,tbMemberInfo mI,mmembersource mM,tbMemberCardInfo mC
                        where 
                        cI.AddDate 
                            between '" + startDate.Date.ToString("yyyy-MM-dd") + @"' 
                            and '" + endDate.AddDays(1).ToString("yyyy-MM-dd") + @"'
	                    and (cI.AddDate < dateadd(day," + days + @",
	                    (	select top 1 adddate 
		                    from tbconsumptioninformation where membercode = mI.MemberNum 
			                    and Consumptiontype like '%办%' 
                                and shopcode = '" + shopCode + @"'
	 	                    order by adddate asc )
	                    ) or (	select top 1 adddate 
		                        from tbconsumptioninformation where membercode = mI.MemberNum 
			                    and Consumptiontype like '%办%' 
                                and shopcode = '" + shopCode + @"'  ) is null)
    	                and cI.shopcode = '" + shopCode + @"'
                        and cF.shopcode = '" + shopCode + @"'
                        and mI.shopcode = '" + shopCode + @"'
                        and mM.shopcode = '" + shopCode + @"'
                        and mC.shopcode = '" + shopCode + @"'
                        and cF.PayTypeName in ('现金','银行卡','订金'" + new DAL.CustomPayTypeDAL().LoadCustomPayTypeByConsumptionName(shopCode) + @") 
                        and mM.Code = mI.MemberSourceCode
                        and cI.MemberCode = mI.MemberNum
	                    --筛选出有来源，并且来源和客人都没有被删除
                        and cI.MemberCode <> '' 
                        and mI.deletestate = '0'
                        and mM.deletestate = '0'
	                    --筛选出单据未作废
                        and cI.ConsumptionCode+'-' not in (select ConsumptionCode from tbConsumptionInformation where ConsumptionCode like 
               '%-'  AND shopcode='" + shopCode + @"' )
	                    --筛选出第一次办卡
	                        and mI.MemberNum not in (
		                    select distinct MemberCode  
		                    from tbConsumptionInformation 
		                    where ConsumptionType like '%办%'
		                    --时间段内，最小日期之前没办过卡
                            and shopcode='" + shopCode + @"'
		                    and AddDate < '" + startDate.Date.ToString("yyyy-MM-dd") + @"'
	                    )
                        and cI.ConsumptionCode not like '%-'
                        and cI.ConsumptionCode not like 'kdxf%'
						and cF.ConsumptionCode not like   'kdxf%'
           union    
	 select distinct mM.Code,mM.Name,cI.MemberCode,cF.PayTypeName,
                        cF.Money,cI.ticket,cI.AddDate--,mC.AddDate
                        from tbarrearageinfo cI 
                        left join tbConsumptionForPayMatter cF
                        on cI.ticket = cF.ConsumptionCode  and cI.kind='还欠款'
	                    ,tbMemberInfo mI,mmembersource mM,tbMemberCardInfo mC
                        where 
                        cI.AddDate 
                            between '" + startDate.Date.ToString("yyyy-MM-dd") + @"' 
                            and '" + endDate.AddDays(1).ToString("yyyy-MM-dd") + @"'
	                    and (cI.AddDate < dateadd(day," + days + @",
	                    (	select top 1 adddate 
		                    from tbarrearageinfo where membercode = mI.MemberNum 
			                    and kind ='还欠款' 
                                and shopcode = '" + shopCode + @"'
	 	                    order by adddate asc )
	                    ) or (	select top 1 adddate 
		                        from tbarrearageinfo where membercode = mI.MemberNum 
			                    and kind ='还欠款'
                                and shopcode = '" + shopCode + @"'  ) is null)
    	                and cI.shopcode = '" + shopCode + @"'
                        and cF.shopcode = '" + shopCode + @"'
                        and mI.shopcode = '" + shopCode + @"'
                        and mM.shopcode = '" + shopCode + @"'
                        and mC.shopcode = '" + shopCode + @"'
                        and cF.PayTypeName in ('现金','银行卡','订金'" + new DAL.CustomPayTypeDAL().LoadCustomPayTypeByConsumptionName(shopCode) + @") 
                        and mM.Code = mI.MemberSourceCode
                        and cI.MemberCode = mI.MemberNum
	                    --筛选出有来源，并且来源和客人都没有被删除
                        and cI.MemberCode <> '' 
                        and mI.deletestate = '0'
                        and mM.deletestate = '0'
	                    --筛选出单据未作废
                        and cI.ticket+'-' not in (select ticket from tbarrearageinfo where ticket like 
               '%-'  AND shopcode='" + shopCode + @"' )
	                    
	                    
                        and cI.ticket not like '%-'
                )tS on tS.Code = mm.Code 
                where mm.shopcode='" + shopCode + @"'
                group by mm.Code,mm.Name
                --*******************************************************************
                )cjje on cjje.Code = cjrs.Code left join 
                (
                        --新客来源统计--来源/进店人数
	                select Code,Name,isNull(Nums,0) as Nums from mmembersource 
	                left join (
	                        select MemberSourceCode,count(*) as Nums
	                        from tbMemberInfo
	                        where MemberSourceCode!='无' and MemberSourceCode!='' and deletestate=0 
	                        and AddDate 
	                            between '" + startDate.Date.ToString("yyyy-MM-dd") + @"' 
                                and '" + endDate.AddDays(1).ToString("yyyy-MM-dd") + @"'
	                        and shopcode='" + shopCode + @"' 
	                        group by MemberSourceCode
                        )as tm
                        on code = tm.MemberSourceCode
                        and deletestate = '0'
                        where shopcode='" + shopCode + @"'
                )
                jdrs
                on jdrs.Code = cjje.Code ";
            // In cjje, a consumption counts only if it is earlier than days days after the
            // member's first 办 record, or if the member has no 办 record in the shop. For example,
            // days = 30 with a first 办 on day D keeps payments before D+30. Arrears repayments
            // (kind 还欠款) are unioned in, using a window measured from the first repayment. Codes
            // starting with kdxf are excluded. tbMemberCardInfo adds no column and is only
            // filtered by shop, so the shop needs at least one card row for any amount to appear.
            // Columns are Code, Name, Money, jdNums, cjNums.
            return LoadListFroSQL(strSQL);
        }

        /// <summary>
        /// 会员来源统计
        /// </summary>
        /// <param name="startDate"></param>
        /// <param name="endDate"></param>
        /// <param name="shopCode"></param>
        /// <returns></returns>
        public IList NewGetMemberSourceInfo(DateTime startDate,DateTime endDate,string shopCode)
        {
            // Escaped once here. Each alias in each derived table below is filtered by this shop.
            shopCode = EscapeSqlLiteral(shopCode);

            // This query has the same three-part shape, but without a first-card test or day
            // window. cjrs counts distinct members per source with any 办 consumption in the range,
            // and cjje sums only 现金 and 银行卡 payments, including arrears tickets. A voided code is
            // found by trimming the trailing '-' with substring(code,0,len(code)); in SQL Server a
            // start of 0 yields len-1 characters, so 'A12-' (length 4) gives 'A12'. The two right
            // joins keep every jdrs row, and isnull turns missing counts and amounts into 0.
            string strSQL = @"
                select distinct jdrs.Code,jdrs.Name,isnull(cjje.Money,0) as Money
                    ,isnull(cjrs.Nums,0) as cjNums,jdrs.Nums as jdNums 
                from 
                (
	                --顾客来源统计--成交人数
	                select code,name, count(*) as Nums 
                    from
                    (
	                    select distinct a.name,a.code, membercode 
                        from mmembersource a,tbMemberInfo as b,
                            tbConsumptionInformation as c
	                    where a.Code = b.MemberSourceCode 
                            and b.MemberNum = c.MemberCode
	                        and c.AddDate 
                            between '" + startDate.Date.ToString("yyyy-MM-dd") + @"' 
                            and '" + endDate.AddDays(1).ToString("yyyy-MM-dd") + @"' 
                            and b.shopcode='" + shopCode + @"' and a.shopcode='" + shopCode + @"' and c.shopcode='" + shopCode + @"'
	                        and ConsumptionType like '%办%'
	                        and b.DeleteState = '0'
	                        and a.DeleteState = '0'
	                        and c.ConsumptionCode not like '%-'
	                        and c.ConsumptionCode not in 
	                        (
		                        select substring(consumptioncode,0,len(ConsumptionCode)) 
		                        from tbConsumptionInformation 
		                        where shopcode='" + shopCode + @"' and ConsumptionCode like '%-'
	                        )
	                )tmmm
	                group by code,name
                )  cjrs right join
                (
	                --顾客来源统计--成交金额
	                select Code,Name,Sum(Money) as Money 
                    from
                    (
	                    select distinct mM.Code,mM.Name,cI.MemberCode,cF.PayTypeName,
                            cF.Money,cI.ConsumptionCode
	                    from tbConsumptionInformation cI 
                            left join tbConsumptionForPayMatter cF
	                        on cI.ConsumptionCode = cF.ConsumptionCode 
	                        ,tbMemberInfo mI,mmembersource mM
	                    where 
	                        cI.AddDate 
                            between '" + startDate.Date.ToString("yyyy-MM-dd") + @"' 
                            and '" + endDate.AddDays(1).ToString("yyyy-MM-dd") + @"'
                            and cI.shopcode='" + shopCode + @"' and cF.shopcode='" + shopCode + @"' and mI.shopcode='" + shopCode + @"' and mM.shopcode='" + shopCode + @"'
	                        and cF.PayTypeName in ('现金','银行卡') 
	                        and mM.Code = mI.MemberSourceCode
	                        and cI.MemberCode = mI.MemberNum
	                        and cI.MemberCode <> '' 
	                        and mI.deletestate = '0'
	                        and mM.deletestate = '0'
	                        and cI.ConsumptionCode not in  	
			                (
				                select substring(consumptioncode,0,len(ConsumptionCode)) 
				                from tbConsumptionInformation 
				                where shopcode='" + shopCode + @"' and ConsumptionCode like '%-'
			                ) 
	                        and cI.ConsumptionCode not like '%-'
                        union
                        select distinct mM.Code,mM.Name,cI.MemberCode,cF.PayTypeName,
                            cF.Money,cI.ticket
	                    from tbarrearageinfo cI 
                            left join tbConsumptionForPayMatter cF
	                        on cI.ticket = cF.ConsumptionCode 
	                        ,tbMemberInfo mI,mmembersource mM
	                    where 
	                        cI.AddDate 
                            between '" + startDate.Date.ToString("yyyy-MM-dd") + @"' 
                            and '" + endDate.AddDays(1).ToString("yyyy-MM-dd") + @"'
                            and cI.shopcode='" + shopCode + @"' and cF.shopcode='" + shopCode + @"' and mI.shopcode='" + shopCode + @"' and mM.shopcode='" + shopCode + @"'
	                        and cF.PayTypeName in ('现金','银行卡') 
	                        and mM.Code = mI.MemberSourceCode
	                        and cI.MemberCode = mI.MemberNum
	                        and cI.MemberCode <> '' 
	                        and mI.deletestate = '0'
	                        and mM.deletestate = '0'
	                        and cI.ticket not in  	
			                (
				                select substring(ticket,0,len(ticket)) 
				                from tbarrearageinfo 
				                where shopcode='" + shopCode + @"' and ticket like '%-'
			                ) 
	                        and cI.ticket not like '%-'
	                    )tS
	                    group by Code,Name
                )cjje on cjje.Code = cjrs.Code right join 
                (
	                --顾客来源统计--来源/进店人数
	                select Code,Name,isNull(Nums,0) as Nums 
                    from mmembersource left join (
	                    select MemberSourceCode,count(*) as Nums
	                    from tbMemberInfo
	                    where MemberSourceCode!='无' and deletestate=0 
	                    and  AddDate 
                        between '" + startDate.Date.ToString("yyyy-MM-dd") + @"' 
                        and '" + endDate.AddDays(1).ToString("yyyy-MM-dd") + @"' 
	                    and shopcode='" + shopCode + @"' 
	                    group by MemberSourceCode
	                )as tm
	                on code = tm.MemberSourceCode
	                and deletestate = '0'
                where mmembersource.shopcode='" + shopCode + @"'
                )
                jdrs
                on  jdrs.Code = cjje.Code";

            // Columns come back as Code, Name, Money, cjNums, jdNums. cjNums precedes jdNums, the
            // reverse of GetNewCustomerSourceInfoNew, so index-based readers must match the method
            // they call.
            return this.LoadListFroSQL(strSQL);
        }

        /// <summary>
        /// 会员来源统计
        /// </summary>
        /// <param name="startDate"></param>
        /// <param name="endDate"></param>
        /// <param name="shopCode"></param>
        /// <returns></returns>
        public IList NewGetMemberSourceInfoNew(DateTime startDate, DateTime endDate, string shopCode)
        {
            // Escaped before it is placed in the shop filters below.
            shopCode = EscapeSqlLiteral(shopCode);
            // This differs from NewGetMemberSourceInfo in three rules. Voids are matched by
            // appending '-', so X is dropped when X+'-' exists. Pay types add 订金 plus the shop's
            // list from CustomPayTypeDAL. Codes starting with kdxf are excluded, and jdrs also
            // skips members whose source code is empty. The custom list text is inserted right
            // after '订金' inside the IN list, so it has to be empty or begin with a comma for the
            // statement to parse.
            string strSQL = @"
                select distinct jdrs.Code,jdrs.Name,isnull(cjje.Money,0) as Money
                    ,isnull(cjrs.Nums,0) as cjNums,jdrs.Nums as jdNums 
                from 
                (
	                --顾客来源统计--成交人数
	                select code,name, count(*) as Nums 
                    from
                    (
	                    select distinct a.name,a.code, membercode 
                        from mmembersource a,tbMemberInfo as b,
                            tbConsumptionInformation as c
	                    where a.Code = b.MemberSourceCode 
                            and b.MemberNum = c.MemberCode
	                        and c.AddDate 
                            between '" + startDate.Date.ToString("yyyy-MM-dd") + @"' 
                            and '" + endDate.AddDays(1).ToString("yyyy-MM-dd") + @"' 
                            and b.shopcode='" + shopCode + @"' and a.shopcode='" + shopCode + @"' and c.shopcode='" + shopCode + @"'
	                        and ConsumptionType like '%办%'
	                        and b.DeleteState = '0'
	                        and a.DeleteState = '0'
	                        and c.ConsumptionCode not like '%-'
	                        and c.ConsumptionCode+'-' not in 
							  (
      								select ConsumptionCode from tbConsumptionInformation where ConsumptionCode like 
										'%-' AND shopcode='" + shopCode + @"'
							  )
	                )tmmm
	                group by code,name
                )  cjrs right join
                (
	                --顾客来源统计--成交金额
	                select Code,Name,Sum(Money) as Money 
                    from
                    (
	                    select distinct mM.Code,mM.Name,cI.MemberCode,cF.PayTypeName,
                            cF.Money,cI.ConsumptionCode
	                    from tbConsumptionInformation cI 
                            left join tbConsumptionForPayMatter cF
	                        on cI.ConsumptionCode = cF.ConsumptionCode 
	                        ,tbMemberInfo mI,mmembersource mM
	                    where 
	                        cI.AddDate 
                            between '" + startDate.Date.ToString("yyyy-MM-dd") + @"' 
                            and '" + endDate.AddDays(1).ToString("yyyy-MM-dd") + @"'
                            and cI.shopcode='" + shopCode + @"' and cF.shopcode='" + shopCode + @"' and mI.shopcode='" + shopCode + @"' and mM.shopcode='" + shopCode + @"'
	                        and cF.PayTypeName in ('现金','银行卡','订金'" + new DAL.CustomPayTypeDAL().LoadCustomPayTypeByConsumptionName(shopCode) + @") 
	                        and mM.Code = mI.MemberSourceCode
	                        and cI.MemberCode = mI.MemberNum
	                        and cI.MemberCode <> '' 
	                        and mI.deletestate = '0'
	                        and mM.deletestate = '0'
	                        and cI.ConsumptionCode+'-' not in 
							  (
      								select ConsumptionCode from tbConsumptionInformation where ConsumptionCode like 
										'%-' AND shopcode='" + shopCode + @"'
							  )
	                        and cI.ConsumptionCode not like '%-'
                            and cI.ConsumptionCode not like 'kdxf%'
							and cF.ConsumptionCode not like 'kdxf%'
                        union
                        select distinct mM.Code,mM.Name,cI.MemberCode,cF.PayTypeName,
                            cF.Money,cI.ticket
	                    from tbarrearageinfo cI 
                            left join tbConsumptionForPayMatter cF
	                        on cI.ticket = cF.ConsumptionCode 
	                        ,tbMemberInfo mI,mmembersource mM
	                    where 
	                        cI.AddDate 
                            between '" + startDate.Date.ToString("yyyy-MM-dd") + @"' 
                            and '" + endDate.AddDays(1).ToString("yyyy-MM-dd") + @"'
                            and cI.shopcode='" + shopCode + @"' and cF.shopcode='" + shopCode + @"' and mI.shopcode='" + shopCode + @"' and mM.shopcode='" + shopCode + @"'
	                        and cF.PayTypeName in ('现金','银行卡','订金'" + new DAL.CustomPayTypeDAL().LoadCustomPayTypeByConsumptionName(shopCode) + @") 
	                        and mM.Code = mI.MemberSourceCode
	                        and cI.MemberCode = mI.MemberNum
	                        and cI.MemberCode <> '' 
	                        and mI.deletestate = '0'
	                        and mM.deletestate = '0'
	                        and cI.ticket+'-' not in 
							  (
      								select ticket from tbarrearageinfo where ticket like 
										'%-' AND shopcode='" + shopCode + @"'
							  )
	                        and cI.ticket not like '%-'
	                    )tS
	                    group by Code,Name
                )cjje on cjje.Code = cjrs.Code right join 
                (
	                --顾客来源统计--来源/进店人数
	                select Code,Name,isNull(Nums,0) as Nums 
                    from mmembersource left join (
	                    select MemberSourceCode,count(*) as Nums
	                    from tbMemberInfo
	                    where MemberSourceCode!='无' and MemberSourceCode!='' and deletestate=0 
	                    and  AddDate 
                        between '" + startDate.Date.ToString("yyyy-MM-dd") + @"' 
                        and '" + endDate.AddDays(1).ToString("yyyy-MM-dd") + @"' 
	                    and shopcode='" + shopCode + @"' 
	                    group by MemberSourceCode
	                )as tm
	                on code = tm.MemberSourceCode
	                and deletestate = '0'
                where mmembersource.shopcode='" + shopCode + @"'
                )
                jdrs
                on  jdrs.Code = cjje.Code";

            // Column order matches NewGetMemberSourceInfo: Code, Name, Money, cjNums, jdNums.
            return this.LoadListFroSQL(strSQL);
        }


        /// <summary>
        /// 会员供来源员工的业绩统计
        /// </summary>
        /// <param name="startDate"></param>
        /// <param name="endDate"></param>
        /// <param name="shopCode"></param>
        /// <returns></returns>
        public IList NewGetMemberSourceEmployeeInfo(DateTime startDate, DateTime endDate, string shopCode,string membersourcecode)
        {
            // Escaped because it appears in four shopcode filters and the void subquery.
            shopCode = EscapeSqlLiteral(shopCode);
            // Matched against mmembersource.Code, so the report covers exactly one source.
            membersourcecode = EscapeSqlLiteral(membersourcecode);

            // For each EmployeeName in tbConsumptionRoyalty, counts the royalty rows tied to
            // in-range 办 consumptions by members of the given source. There is no distinct, so one
            // consumption carrying two royalty rows for the same employee adds 2. Voids use the
            // substring(code,0,len(code)) trim, the same as NewGetMemberSourceInfo, and rows whose
            // code ends in '-' are excluded.
            string strSQL = @"select EmployeeName,count(EmployeeName) as num
                        from mmembersource a,tbMemberInfo as b,
                            tbConsumptionInformation as c,tbConsumptionRoyalty as d
	                    where a.Code = b.MemberSourceCode 
                            and b.MemberNum = c.MemberCode and c.ConsumptionCode=d.ConsumptionCode
	                        and c.AddDate 
                            between '" + startDate.Date.ToString("yyyy-MM-dd") + @"'  
                            and '" + endDate.AddDays(1).ToString("yyyy-MM-dd") + @"'
                            and b.shopcode='" + shopCode + @"' and a.shopcode='" + shopCode + @"' and c.shopcode='" + shopCode + @"' and d.shopcode='" + shopCode + @"'
	                        and c.ConsumptionType like '%办%'
	                        and b.DeleteState = '0'
	                        and a.DeleteState = '0'
	                        and c.ConsumptionCode not like '%-'
	                        and c.ConsumptionCode not in 
	                        (
		                        select substring(consumptioncode,0,len(ConsumptionCode)) 
		                        from tbConsumptionInformation 
		                        where shopcode='" + shopCode + @"' and ConsumptionCode like '%-'
	                        )
                              and code='"+membersourcecode+@"'
                            group by EmployeeName

                            ";

            // Each row holds EmployeeName and num. An unknown source code or an empty range gives
            // no rows.
            return this.LoadListFroSQL(strSQL);
        }

            /// <summary>
            /// 得到会员
            /// </summary>
            /// <param name="strWhere"></param>
            /// <returns></returns>
            public IList<ExtentMember> GetMemberInfoForChain(string strWhere, string Shopcode, int intSum)
            {

                string strSql = "";
                // The raw Shopcode, not this escaped copy, is compared with "全部" below. Escaping
                // never changes "全部", because it contains no quote.
                string safeShopcode = EscapeSqlLiteral(Shopcode);
                // strWhere goes into eight LIKE '%...%' patterns on Zjm, Name, Mobile and
                // EntityCardCode. Only quotes are doubled, so % and _ typed by the caller still
                // act as wildcards.
                strWhere = EscapeSqlLiteral(strWhere);
                // "全部" drops the shop filter. Instead it requires the member row and its
                // tbMemberData row to share a shop code.
                if (Shopcode != "全部")
                {

                    // Paging works by exclusion. The subquery takes the first intSum SIDs in the
                    // same order, and the outer query returns the next 15. For example, intSum =
                    // 30 yields rows 31 to 45, and intSum = 0 yields the first 15, since top 0
                    // excludes nothing. Only MemberNum sorts descending; SID and adddate ascend.
                    // Both tables are filtered by shop in the page query and in the exclusion
                    // subquery.
                    strSql = "select top 15  c.* from ( select  a.Name,a.Zjm,b.EntityCardCode,a.Mobile,a.Birthday,a.Address,a.Memo,a.MemberNum,a.id,a.SID,a.shopcode,a.adddate from tbMemberInfo a,tbMemberData b where a.MemberNum=b.MemberCode and   (a.Zjm like '%" + strWhere + "%' or a.Name like '%" + strWhere + "%' or a.Mobile like '%" + strWhere + "%' or b.EntityCardCode like '%" + strWhere + "%')  and a.DeleteState=0   and a.shopcode='" + safeShopcode + "' and b.shopcode='" + safeShopcode + "' ) c " +
                               "where c.SID not in (select top " + intSum + " d.SID from tbMemberInfo d,tbMemberData e  where d.MemberNum=e.MemberCode and   (d.Zjm like '%" + strWhere + "%' or d.Name like '%" + strWhere + "%' or d.Mobile like '%" + strWhere + "%' or e.EntityCardCode like '%" + strWhere + "%')  and d.DeleteState=0   and d.shopcode='" + safeShopcode + "' and e.shopcode='" + safeShopcode + "' order by d.SID,d.adddate,d.MemberNum desc ) order by c.SID,c.adddate,c.MemberNum desc";
                }
                else
                {
                    // Same 15-row paging as the shop branch, across all shops, with member and
                    // data rows matched by member number plus shop code.
                    strSql = @"select top 15  c.* from ( select  a.Name,a.Zjm,b.EntityCardCode,a.Mobile,a.Birthday,a.Address,a.Memo,a.MemberNum,a.id,a.SID,a.shopcode,a.adddate from tbMemberInfo a,tbMemberData b where a.MemberNum=b.MemberCode and a.shopcode=b.shopcode and  (a.Zjm like '%" + strWhere + "%' or a.Name like '%" + strWhere + "%' or a.Mobile like '%" + strWhere + "%' or b.EntityCardCode like '%" + strWhere + "%')  and a.DeleteState=0   ) c where c.SID not in (select top " + intSum + " d.SID from tbMemberInfo d,tbMemberData e  where d.MemberNum=e.MemberCode and d.shopcode=e.shopcode and   (d.Zjm like '%" + strWhere + "%' or d.Name like '%" + strWhere + "%' or d.Mobile like '%" + strWhere + "%' or e.EntityCardCode like '%" + strWhere + "%')  and d.DeleteState=0 order by d.SID,d.adddate,d.MemberNum desc   ) order by c.SID,c.adddate,c.MemberNum desc";

                }
                // Each row arrives in the inner select's column order: Name, Zjm, EntityCardCode,
                // Mobile, Birthday, Address, Memo, MemberNum, id, SID, shopcode, adddate.
                IList listMemberInfo = this.LoadListFroSQL(strSql);

                // A new list is created on every call, so an empty result returns an empty list
                // rather than null.
                IList<ExtentMember> memberList = new List<ExtentMember>();
                if (listMemberInfo.Count != 0)
                {
                    // Each element is cast to Object[]. The indices below follow the column order
                    // listed above.
                    foreach (Object[] var in listMemberInfo)
                    {
                        ExtentMember memberInfo = new ExtentMember();
                        // A DBNull column becomes an empty string through ToString. That is why
                        // only Birthday, at index 4, is guarded: DateTime.Parse would throw on an
                        // empty string.
                        memberInfo.Name = var[0].ToString();
                        memberInfo.Zjm = var[1].ToString();
                        memberInfo.EntityCardCode = var[2].ToString();
                        memberInfo.Mobile = var[3].ToString();
                        // Birthday keeps the ExtentMember default when the column is null or
                        // DBNull.
                        if (var[4] != null && var[4] != DBNull.Value) memberInfo.Birthday = DateTime.Parse(var[4].ToString());
                        memberInfo.Address = var[5].ToString();
                        memberInfo.Memo = var[6].ToString();
                        memberInfo.MemberNum = var[7].ToString();
                        // id is parsed as long. A value that is not numeric makes long.Parse
                        // throw, which ends the whole mapping.
                        memberInfo.Id = long.Parse(var[8].ToString());
                        // Index 9 (SID) and index 11 (adddate) are used by the query for paging
                        // and ordering and are not copied to the object.
                        memberInfo.ShopCode = var[10].ToString();

                        // Rows are added in query order, so the list keeps the SID, adddate,
                        // MemberNum ordering.
                        memberList.Add(memberInfo);
                    }

                }
                // Holds at most 15 members, the page size fixed by top 15.
                return memberList;
            }


            /// <summary>
            /// 得到会员条数
            /// </summary>
            /// <param name="strWhere"></param>
            /// <returns></returns>
            public int GetMemberInfoForChainCount(string strWhere, string Shopcode)
            {
                string strSql = "";
                // As in GetMemberInfoForChain, the escaped copy is used only inside the SQL, and
                // the raw value is tested against "全部".
                string safeShopcode = EscapeSqlLiteral(Shopcode);
                // Doubled quotes only; LIKE wildcards in the search text pass through unchanged.
                strWhere = EscapeSqlLiteral(strWhere);
                // The branch choice matches GetMemberInfoForChain, so a count and a page request
                // with the same arguments search the same rows.
                if (Shopcode != "全部")
                {
                    // The filter is equivalent to GetMemberInfoForChain's shop branch, so this
                    // total is the length its pages walk through. For example, a count of 40 means
                    // pages at intSum 0, 15 and 30, with the last page holding 10 rows.
                    strSql = "select count(*) from tbMemberInfo as info,tbMemberData as data where info.MemberNum=data.MemberCode and DeleteState=0 and info.ShopCode=data.ShopCode and (info.Zjm like '%" + strWhere + "%' or info.Name like '%" + strWhere + "%' or info.Mobile like '%" + strWhere + "%' or data.EntityCardCode like '%" + strWhere + "%')  and info.ShopCode='" + safeShopcode + "'";

                }
                else
                {
                    // The all-shops count keeps the shop-code match between member and data rows,
                    // as the all-shops page query does.
                    strSql = "select count(*) from tbMemberInfo as info,tbMemberData as data where info.MemberNum=data.MemberCode and DeleteState=0 and info.ShopCode=data.ShopCode and  (info.Zjm like '%" + strWhere + "%' or info.Name like '%" + strWhere + "%' or info.Mobile like '%" + strWhere + "%' or data.EntityCardCode like '%" + strWhere + "%') " ;
                }
                // count(*) always returns one row, and Convert.ToInt32 turns that scalar into an
                // int.
                return Convert.ToInt32(this.ExecuteSQLForSingle(strSql));
            }

            /// <summary>
            /// 获取集团会员卡号
            /// </summary>
            /// <param name="mobile"></param>
            /// <returns></returns>
             public IList GetEnityCardCodeByMobile(string mobile,string shopCode)
            {

                // Mobile is matched exactly, not with LIKE. Member and data rows are joined on
                // member number and shop. For each undeleted member with that mobile,
                // entitycardcode, name and integal are returned, so a number shared by several
                // members yields several rows. The outer select t1.* only wraps the inner query.
                string strSql =string.Format( "select t1.* from ( "+
									" select t2.entitycardcode,t3.name,t2.integal " +
                                      " from tbmemberinfo t3 inner join tbmemberdata t2 " +
									" on t3.memberNum=t2.membercode  and t2.shopCode=t3.shopCode " +
                                   "  where  t3.mobile='{0}'" +
									 "and t3.deletestate=0 and t3.shopCode='{1}') t1",EscapeSqlLiteral(mobile),EscapeSqlLiteral(shopCode));
                 // Rows come back as returned by LoadListFroSQL, with columns entitycardcode,
                 // name, integal.
                 IList list = LoadListFroSQL(strSql);
                 return list;
            }


             /// <summary>
             /// 微信会员绑定查询
             /// </summary>
             public IList<MemberInfo> GetMemberInfoList()
             {
                 // The shop comes from RunTimeData.Instance.LocalShop.ShopCode rather than a
                 // parameter. The inner join keeps only members that have a tbmemberinfoext row,
                 // and a member with several such rows appears once per row. Delete state is not
                 // part of this filter.
                 string strSql = string.Format("select t1.* from (select t2.* from tbMemberinfo t2 " +
                                                " inner join tbmemberinfoext t3 " +
                                                " on  t2.membernum=t3.membercode " +
                                                " and t2.shopCode=t3.shopCode and t2.shopCode='{0}')t1",EscapeSqlLiteral(RunTimeData.Instance.LocalShop.ShopCode));
                 // "t1" is the same alias as the derived table in the query text.
                 return this.LoadListFroSQL<MemberInfo>(strSql, "t1");
             }


             /// <summary>
             /// 微信会员绑定查询
             /// </summary>
             /// <param name="shopCode"></param>
             public IList<MemberInfo> GetMemberInfoList(string shopCode)
             {

                 // Same query as the parameterless overload, but restricted to the caller's shop
                 // instead of the local shop.
                 string strSql = string.Format("select t1.* from (select t2.* from tbMemberinfo t2 " +
                                                " inner join tbmemberinfoext t3 " +
                                                " on  t2.membernum=t3.membercode " +
                                                " and t2.shopCode=t3.shopCode and t2.shopCode='{0}')t1", EscapeSqlLiteral(shopCode));
                 // The alias argument "t1" again matches the derived table name.
                 return this.LoadListFroSQL<MemberInfo>(strSql, "t1");
             }

            /// <summary>
            /// 加载会员
            /// </summary>
            /// <param name="shopCode"></param>
            /// <param name="memberName"></param>
            /// <param name="serviceEmployeecode"></param>
            /// <returns></returns>
             public IList<MemberInfo> LoadMemberList(string shopCode,string memberName,string serviceEmployeecode)
             {
                 string strJoin = "";
                 // All three strings are escaped before the empty checks. Escaping leaves ""
                 // unchanged, so the checks behave as on the raw input.
                 shopCode = EscapeSqlLiteral(shopCode);
                 memberName = EscapeSqlLiteral(memberName);
                 serviceEmployeecode = EscapeSqlLiteral(serviceEmployeecode);
                 // An empty memberName lists members without a text search. A null memberName
                 // fails this test and takes the search branch, where string.Format writes null as
                 // empty and the patterns become '%%'.
                 if (memberName == "")
                 {
                     // Likewise, a null serviceEmployeecode counts as not empty here.
                     // string.Format then renders it as empty, giving serviceEmployeecode=''.
                     if (serviceEmployeecode != "")
                     {
                         // Undeleted members of the shop served by one employee, with no name
                         // filter.
                         strJoin = string.Format(@"select t1.* from (select * from tbmemberInfo where  shopCode='{0}' and serviceEmployeecode='{2}' and deletestate=0) as t1 "
                                                  , shopCode, memberName, serviceEmployeecode);
                         
                         return this.LoadListFroSQL<MemberInfo>(strJoin, "t1");

                     }
                     else
                     {
                         // All undeleted members of the shop.
                         strJoin = string.Format(@"select t1.* from (select * from tbmemberInfo where  shopCode='{0}' and deletestate=0 ) as t1 "
                                                   , shopCode, serviceEmployeecode);
                         return this.LoadListFroSQL<MemberInfo>(strJoin, "t1");

                     }
                 }
                 else
                 {
                     // The search branches apply the same employee split as the branches above.
                     if (serviceEmployeecode != "")
                     {
                         // memberName is matched as a substring of Mobile, Name or Zjm, restricted
                         // to one serving employee.
                         strJoin = string.Format(@"select t1.* from (select * from tbmemberInfo where (Mobile like '%{1}%'  or Name like '%{1}%' or Zjm like '%{1}%') and shopCode='{0}' and serviceEmployeecode='{2}' and deletestate=0) as t1 "
                                                  , shopCode, memberName, serviceEmployeecode);
                         return this.LoadListFroSQL<MemberInfo>(strJoin, "t1");

                     }
                     else
                     {
                         // Same substring search over Mobile, Name and Zjm, for any employee.
                         strJoin = string.Format(@"select t1.* from (select * from tbmemberInfo where (Mobile like '%{1}%'  or Name like '%{1}%' or Zjm like '%{1}%') and shopCode='{0}' and deletestate=0 ) as t1 "
                                                   , shopCode, memberName, serviceEmployeecode);
                         return this.LoadListFroSQL<MemberInfo>(strJoin, "t1");

                     }
                 }

                 
             }

             /// <summary>
             /// 加载会员
             /// </summary>
             /// <param name="id"></param>
             /// <returns></returns>
             public MemberInfo LoadMemberInfoById(int id)
             {
                 // id is an int formatted straight into the text. Only an undeleted member with
                 // that id can match.
                 string strSql = string.Format("select * from tbmemberinfo where id={0} and deletestate=0", id);
                 // Here the second argument is "tbMemberInfo", because this query reads the table
                 // directly with no t1 derived alias.
                 return this.LoadObjectFromSQL<MemberInfo>(strSql, "tbMemberInfo");

             }
    }
}
