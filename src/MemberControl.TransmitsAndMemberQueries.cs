/*
 * Reads transmit logs and member records through NHibernate and builds SQL Server report queries
 * for one shop, as one part of MemberControl. Most lookups either run an HQL string or bind named
 * parameters, then return the first match or null. QueryMemberList and GetMemberList pair
 * MemberInfo with MemberData into flat ExtentMember rows, copying the same fields. ClearFiveTable
 * deletes one card's rows across five tables, and the two statistics methods return raw rows from
 * LoadListFroSQL. String arguments spliced into quoted literals pass through QuoteSqlValue first,
 * while numbers are appended as digits.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using XManager.Model;
using NHibernate;
using Newtonsoft.Json;

namespace XManager.Logic
{
    public partial class MemberControl : LogicBase
    {
        /// <summary>
        /// 获取未发送到服务器的第一条传送日志
        /// </summary>
        public Transmit tramistlistoftoserver()
        {
            // Keeps transmits whose issuccessful is '0' and whose target shop code is '99999999',
            // ordered by id and then adddate. The result of LoadObjectFromHQL is cast with as, so
            // anything that is not a Transmit comes back as null.
            string hql = "";
            // string.Format gets no arguments here, so the text passes through unchanged; a
            // literal brace added to this query would have to be doubled.
            hql = string.Format("from XManager.Model.Transmit where issuccessful='0' and targetshopcode='99999999' order by id, adddate ");
            return this.LoadObjectFromHQL(hql) as Transmit;
        }

        /// <summary>
        /// 获取未发送到服务器的传送日志列表
        /// </summary>
        public IList<Transmit> GetAllTransmitListToServer()
        {
            // Uses exactly the same filter and ordering as tramistlistoftoserver, but returns the
            // whole list instead of one object.
            string hql = "";
            hql = string.Format("from XManager.Model.Transmit where issuccessful='0' and targetshopcode='99999999' order by id, adddate ");
            return (IList<Transmit>)this.LoadListFromHQL<Transmit>(hql);
        }

        /// <summary>
        /// 取出所有传给本门店的传送日志
        /// </summary>
        public IList<Transmit> GetAllServerTransmitList()
        {
            // Unlike the two methods above, there is no issuccessful condition, so entries already
            // sent and entries still pending both come back. The target is the local shop code
            // read from RunTimeData.Instance.LocalShop.
            string hql = "";
            hql = string.Format("from XManager.Model.Transmit where targetshopcode='" + QuoteSqlValue(RunTimeData.Instance.LocalShop.ShopCode) + "'  order by id,adddate ");
            return (IList<Transmit>)this.LoadListFromHQL<Transmit>(hql);
        }


        /// <summary>
        /// 取出所有传给本门店的作废单失败的传送日志
        /// </summary>
        public IList<BillCancelFail> GetAllServerBillCancelFailList() {
            // Same shape as GetAllServerTransmitList but over BillCancelFail rows; a shop code
            // such as it's is written as it''s, so the literal stays closed.
            string hql = "";
            hql = string.Format("from XManager.Model.BillCancelFail where targetshopcode='" + QuoteSqlValue(RunTimeData.Instance.LocalShop.ShopCode) + "'  order by id,adddate ");
            return (IList<BillCancelFail>)this.LoadListFromHQL<BillCancelFail>(hql);
        }

        /// <summary>
        /// 载入指定会员
        /// </summary>
        /// <param name="memberCode"></param>
        /// <param name="shopcode"></param>
        /// <returns></returns>
        public MemberInfo LoadMemberInfos(string memberCode,string shopcode)
        {
            // Both values are bound as named ANSI string parameters rather than spliced into the
            // text, so no quoting is needed. The session is closed before the result is inspected,
            // so the returned entity is detached from it.
            ISession session = this.OpenSession();
            IList<MemberInfo> memberList = session.CreateQuery("from XManager.Model.MemberInfo where  deletestate=0 and  MemberNum=:memberCode and shopcode=:shopcode")
                .SetAnsiString("memberCode", memberCode).SetAnsiString("shopcode", shopcode).List<MemberInfo>();
            session.Close();
            // Rows whose deletestate is not 0 never match. There is no order by, so if several
            // rows share a member number and shop, the database decides which one comes first.
            if (memberList.Count <= 0)
            {
                return null;
            }
            // 载入会员信息
            return memberList[0];
        }


        /// <summary>
        /// Looks up a non-deleted member by primary key within one shop through LoadListFromHQL.
        /// The long id is formatted by {0} as plain digits and needs no quoting, while the shop
        /// code goes through QuoteSqlValue. The result is null when the id is absent, belongs to
        /// another shop or is soft-deleted.
        /// </summary>
        public MemberInfo NewLoadMemberInfo(long id, string shopcode)
        {
            string hql = string.Format("from XManager.Model.MemberInfo  where  deletestate=0 and  Id={0} and shopcode='{1}'", id, QuoteSqlValue(shopcode));
            IList<MemberInfo> memberInfoList = LoadListFromHQL<MemberInfo>(hql);
            if (memberInfoList.Count <= 0)
            {
                return null;
            }
            // 载入会员信息
            return memberInfoList[0];
        }


        /// <summary>
        /// 载入指定会员
        /// </summary>
        /// <param name="memberCode"></param>
        /// <param name="shopcode"></param>
        /// <returns></returns>
        public MemberData LoadSingeMemberData(string memberCode,string shopCode)
        {
            // Unlike LoadMemberInfos, this query has no deletestate condition, so it matches
            // MemberData on member code and shop alone. The parameters are bound as ANSI strings,
            // and the session closes before the count check.
            ISession session = this.OpenSession();
            IList<MemberData> memberList = session.CreateQuery("from XManager.Model.MemberData where MemberCode=:memberCode and ShopCode=:shopCode")
                .SetAnsiString("memberCode", memberCode).SetAnsiString("shopCode", shopCode).List<MemberData>();
            session.Close();
            if (memberList.Count <= 0)
            {
                return null;
            }
            // 载入会员信息
            return memberList[0];
        }
        /// <summary>
        /// 查询会员列表
        /// </summary>
        /// <param name="Shopcode">门店编码</param>
        /// <param name="HaveMemberCard">是否现有会员卡</param>
        /// <param name="HaveTimesCard">是否有储值卡</param>
        /// <param name="Arrearage">是否欠款</param>
        /// <param name="subscription">是否预约</param>
        /// <param name="Integal">是否有积分</param>
        /// <returns>会员查询信息列表</returns>
        public IList<ExtentMember> QueryMemberList(string Shopcode, bool HaveMemberCard, bool HaveTimesCard, int Arrearage, int subscription, int Integal)
        {
          
            // The session stays open across the query and the mapping loop, and it is closed only
            // after every row has been copied.
            ISession session = this.OpenSession();
            StringBuilder hql = new StringBuilder();
            // With two entities in the from clause and no select clause, HQL returns each match as
            // an object array, holding the MemberInfo first and the MemberData second. Rows pair
            // on member number and on shop code, and the shop is fixed to Shopcode.
            hql.Append("from XManager.Model.MemberInfo as info,XManager.Model.MemberData as data " +
                "where info.MemberNum=data.MemberCode and DeleteState=0 and info.ShopCode=data.ShopCode and info.ShopCode='" + QuoteSqlValue(Shopcode) + "'");
            if (HaveMemberCard)
            {
                // Keeps members who own a MemberCardInfo row whose code begins with 'hyk'; this
                // subquery has no shop condition.
                hql.Append(" and  info.MemberNum  in (select member.MemberCode from XManager.Model.MemberCardInfo  as member where left(member.Code,3)='hyk' )");
            }
            if (HaveTimesCard)
            {
                // Any MemberTimesCard row carrying the member code qualifies, again without a shop
                // condition.
                hql.Append(" and  info.MemberNum  in (select times.MemberCode from XManager.Model.MemberTimesCard as times )");
            }
            // A value of -1 switches a numeric filter off, and any other value becomes a strict
            // lower bound. For example, Arrearage 0 appends "and data.Arrearage>0", keeping only
            // members with a positive value, while 5 would drop a member whose value is exactly 5.
            // The ints are appended as digits, so they need no quoting.
            if (Arrearage != -1)
            {
                hql.Append(" and data.Arrearage>" + Arrearage);
            }
            if (subscription != -1)
            {
                hql.Append(" and data.Subscription>" + subscription);
            }
            if (Integal != -1)
            {
                hql.Append(" and data.Integal>" + Integal);
            }         
            IList aa = session.CreateQuery(hql.ToString()).List();

            IList<ExtentMember> memberList = new List<ExtentMember>();
            // Each row is an object[] with MemberInfo at index 0 and MemberData at index 1,
            // following from-clause order. A member with several matching MemberData rows yields
            // one ExtentMember per row.
            foreach (object[] obj in aa)
            {
                // Every field comes from MemberInfo except EntityCardCode, which comes from
                // MemberData. GetMemberList repeats this copy list, so a field added to
                // ExtentMember has to be copied in both places.
                ExtentMember member = new ExtentMember();
                MemberInfo info = obj[0] as MemberInfo;
                MemberData data = obj[1] as MemberData;
                member.AddDate = info.AddDate;
                member.Address = info.Address;
                member.CheckCode = info.CheckCode;
                member.Birthday = info.Birthday;
                member.DeleteState = info.DeleteState;
                member.EntityCardCode = data.EntityCardCode;
                member.Id = info.Id;
                member.LastModifiedShopCode = info.LastModifiedShopCode;
                member.LastModifiedShopName = info.LastModifiedShopName;
                member.LastModifiedTicks = info.LastModifiedTicks;
                member.LastServerEmployeeName = info.LastServerEmployeeName;
                member.LastServiceEmployeeCode = info.LastServiceEmployeeCode;
                member.LastServiceEmployeeName = info.LastServiceEmployeeName;
                member.Lunar = info.Lunar;
                member.MemberNum = info.MemberNum;
                member.Memo = info.Memo;
                member.Mobile = info.Mobile;
                member.Name = info.Name;
                member.Nickname = info.Nickname;
                member.Phone = info.Phone;
                member.Photo = info.Photo;
                member.PhotoPath = info.PhotoPath;
                member.Sex = info.Sex;
                member.ShopCode = info.ShopCode;
                member.ShopName = info.ShopName;
                member.SID = info.SID;
                member.Solar = info.Solar;
                member.ServiceEmployeeCode = info.ServiceEmployeeCode;
                member.ServiceEmployeeName = info.ServiceEmployeeName;
                member.Unit1 = info.Unit1;
                member.Unit10 = info.Unit10;
                member.Unit2 = info.Unit2;
                member.Unit3 = info.Unit3;
                member.Unit4 = info.Unit4;
                member.Unit5 = info.Unit5;
                member.Unit6 = info.Unit6;
                member.Unit7 = info.Unit7;
                member.Unit8 = info.Unit8;
                member.Unit9 = info.Unit9;
                member.Zjm = info.Zjm;
                memberList.Add(member);
            }
            session.Close();
            return memberList;
        }

        /// <summary>
        /// 拼接list
        /// </summary>
        /// <param name="memberInfoList"></param>
        /// <param name="memberDataList"></param>
        /// <returns></returns>
        public IList<ExtentMember> GetMemberList(IList<MemberInfo> memberInfoList, IList<MemberData> memberDataList)
        {
            // Joins two lists already in memory: for each MemberInfo, the first MemberData with
            // the same member code supplies the entity card code. Infos without a match are
            // dropped, and ShopCode is not compared, so both lists should come from one shop. For
            // example, infos A, B and C with data only for A and C give two rows, A then C, in
            // memberInfoList order.
            IList<ExtentMember> memberList = new List<ExtentMember>();
            foreach (MemberInfo info in memberInfoList)
            {
                foreach (MemberData data in memberDataList)
                {
                    if (info.MemberNum == data.MemberCode)
                    {
                        ExtentMember member = new ExtentMember();
                        member.AddDate = info.AddDate;
                        member.Address = info.Address;
                        member.CheckCode = info.CheckCode;
                        member.Birthday = info.Birthday;
                        member.DeleteState = info.DeleteState;
                        member.EntityCardCode = data.EntityCardCode; 
                        member.Id = info.Id;
                        member.LastModifiedShopCode = info.LastModifiedShopCode;
                        member.LastModifiedShopName = info.LastModifiedShopName;
                        member.LastModifiedTicks = info.LastModifiedTicks;
                        member.LastServerEmployeeName = info.LastServerEmployeeName;
                        member.LastServiceEmployeeCode = info.LastServiceEmployeeCode;
                        member.LastServiceEmployeeName = info.LastServiceEmployeeName;
                        member.Lunar = info.Lunar;
                        member.MemberNum = info.MemberNum;
                        member.Memo = info.Memo;
                        member.Mobile = info.Mobile;
                        member.Name = info.Name;
                        member.Nickname = info.Nickname;
                        member.Phone = info.Phone;
                        member.Photo = info.Photo;
                        member.PhotoPath = info.PhotoPath;
                        member.Sex = info.Sex;
                        member.ShopCode = info.ShopCode;
                        member.ShopName = info.ShopName;
                        member.SID = info.SID;
                        member.Solar = info.Solar;
                        member.ServiceEmployeeCode = info.ServiceEmployeeCode;
                        member.ServiceEmployeeName = info.ServiceEmployeeName;
                        member.Unit1 = info.Unit1;
                        member.Unit10 = info.Unit10;
                        member.Unit2 = info.Unit2;
                        member.Unit3 = info.Unit3;
                        member.Unit4 = info.Unit4;
                        member.Unit5 = info.Unit5;
                        member.Unit6 = info.Unit6;
                        member.Unit7 = info.Unit7;
                        member.Unit8 = info.Unit8;
                        member.Unit9 = info.Unit9;
                        member.Zjm = info.Zjm;
                        memberList.Add(member);
                        // The break keeps only the first match, so a second MemberData with the
                        // same code adds no duplicate row. The scan costs up to infos times data
                        // comparisons.
                        break;
                    }
                }
            }
            return memberList;
        }

        /// <summary>
        /// 清除数据通过门店编号和会员卡编号
        /// </summary>
        /// <param name="shopcode"></param>
        /// <param name="entitycode"></param>
        public void ClearFiveTable(string shopcode, string entitycode)
        {
            // The lookup runs before both parameters are reassigned to their quoted forms, so
            // LoadMemberData receives the raw values as the caller passed them.
            MemberData data = this.LoadMemberData(entitycode, shopcode);
            shopcode = QuoteSqlValue(shopcode);
            entitycode = QuoteSqlValue(entitycode);
            // The tbMemberInfo row is matched by member number, not by entity card code, so it is
            // deleted only when a MemberData row was found with a non-empty member code. The other
            // four deletes run in every case.
            if (data != null && data.MemberCode != "")
            {
                // The member code read from the database is quoted as well, because it is spliced
                // into a literal just like the arguments.
                string delMemberInfo = "delete tbMemberInfo where  shopcode='" + shopcode + "' and membernum='" + QuoteSqlValue(data.MemberCode) + "'";
                this.ExecuteSQLForSingle(delMemberInfo);
            }
           
            // The remaining four tables are each matched by shop code and EntityCardCode, each in
            // its own ExecuteSQLForSingle call. The order is member data, card info, times card,
            // then times card item. Writing delete without from is the T-SQL short form.
            string delMemberData = "delete tbMemberData where   shopcode='" + shopcode + "' and EntityCardCode='" + entitycode + "'";
            this.ExecuteSQLForSingle(delMemberData);

            string delMemberCardInfo = "delete tbMemberCardInfo where   shopcode='" + shopcode + "' and EntityCardCode='" + entitycode + "'";
            this.ExecuteSQLForSingle(delMemberCardInfo);

            string delMemberTimesCard = "delete tbMemberTimesCard where   shopcode='" + shopcode + "' and EntityCardCode='" + entitycode + "'";
            this.ExecuteSQLForSingle(delMemberTimesCard);

            string delMemberTimesCardItem = "delete tbMemberTimesCardItem where   shopcode='" + shopcode + "' and EntityCardCode='" + entitycode + "'";
            this.ExecuteSQLForSingle(delMemberTimesCardItem);
        }

        /// <summary>
        ///  得到消费人数/人次
        /// </summary>
        /// <param name="startDate">开始时间</param>
        /// <param name="endDate">结束时间</param>
        /// <param name="shopCode">门店编号</param>
        /// <returns>消费人数/人次</returns>
        public IList GetConsumMemNumMemberTimes(DateTime startDate, DateTime endDate, string shopCode)
        {
            // The range runs from midnight of startDate to midnight after endDate, so the whole
            // last day is included whatever time endDate carries. BETWEEN is inclusive, so a
            // record stamped exactly at that closing midnight also counts.
            string start = startDate.Date.ToString("yyyy-MM-dd");
            // AddDays(1) keeps the time of day, but the yyyy-MM-dd format drops it: an endDate of
            // day D at 18:30 becomes the bound day D+1 with no time.
            string end = endDate.AddDays(1).ToString("yyyy-MM-dd");
            shopCode = QuoteSqlValue(shopCode);
            // Two single-row subqueries are cross joined into one row, Nums and Times. Nums counts
            // distinct member codes across times-card service records and consumption records, and
            // the union merges members found in both. Times counts distinct pairs of member and
            // day, with Convert style 111 cutting AddDate to its date. A member with two visits on
            // one day and one the next adds 1 to Nums and 2 to Times. Both halves skip codes
            // ending in '-', any code X whose X- exists in the shop, and codes starting 'kdckxf'
            // or 'kdxf'.
            string sql = @"
                --2012-11-22消费人数/人次查询
                select Nums,Times
                from 
                ( 
                select isnull(count(MemberNum),0) as Nums from (
	                --count算出消费人数		
	                select distinct MemberNum
	                from tbMemberTimesCardServiceMatter 
	                where AddDate 
                    between '" + start + @"' and '" + end + @"'
	                and shopcode = '" + shopCode + @"'
	                and TicketNum+'-' not in 
                      (
      		                select TicketNum from tbMemberTimesCardServiceMatter where TicketNum like 
			                '%-' AND shopcode='" + shopCode + @"'
                      )
                    and ticketnum not like '%-'
                    and ticketnum not like 'kdckxf%'
	                union 
	                select MemberCode
	                from tbConsumptionInformation
	                where AddDate 
                    between '" + start + @"' and '" + end + @"'
	                and shopcode = '" + shopCode + @"'
	                and MemberCode <> ''
	                and  ConsumptionCode+'-' not in
                    (
                        select ConsumptionCode from tbConsumptionInformation where ConsumptionCode like 
                        '%-' AND shopcode='" + shopCode + @"'
                    )
	                and ConsumptionCode not like '%-'
                    and ConsumptionCode not like 'kdxf%'
                ) a
                ) mT,
                (
                select isnull(count(MemberNum),0) as Times from (
	                --count算出消费人次
	                --次卡
	                select distinct MemberNum,Convert(varchar(12),AddDate,111) as AddDate
	                from tbMemberTimesCardServiceMatter 
	                where AddDate 
                    between '" + start + @"' and '" + end + @"'
	                and shopcode = '" + shopCode + @"'
	                and TicketNum+'-' not in 
                      (
      		                select TicketNum from tbMemberTimesCardServiceMatter where TicketNum like 
			                '%-' AND shopcode='" + shopCode + @"'
                      )
                    and ticketnum not like '%-'
                    and ticketnum not like 'kdckxf%'
	                union
	                --会员卡
	                select MemberCode,Convert(varchar(12),AddDate,111)
	                from tbConsumptionInformation
	                where AddDate 
                    between '" + start + @"' and '" + end + @"'
	                and shopcode = '" + shopCode + @"'
	                and MemberCode <> ''
	                and ConsumptionCode+'-' not in 
                    (
                        select ConsumptionCode from tbConsumptionInformation where ConsumptionCode like 
                        '%-' AND shopcode='" + shopCode + @"'
                    )
	                and ConsumptionCode not like '%-'
                    and ConsumptionCode not like 'kdxf%'
                )b
                ) cI
            ";
            // The single returned row carries Nums then Times, in whatever shape LoadListFroSQL
            // gives them.
            return LoadListFroSQL(sql);
        }

        /// <summary>
        /// 新客来源统计
        /// </summary>
        /// <param name="startDate">开始时间</param>
        /// <param name="endDate">结束时间</param>
        /// <param name="shopCode">门店</param>
        /// <param name="days">天数</param>
        /// <returns></returns>
        public IList GetNewCustomerSourceInfo(DateTime startDate, DateTime endDate, string shopCode,int days)
        {
            // The shop code is quoted once up front and then spliced into every subquery. The
            // dates are bounded as in GetConsumMemNumMemberTimes, running through the end of
            // endDate's day.
            shopCode = QuoteSqlValue(shopCode);
            // Builds one row per member source of the shop. cjrs counts, per source, members who
            // have a consumption of a type containing 办 in the range and none of that type before
            // startDate. cjje sums cash and bank-card payments per source, and jdrs counts members
            // added in the range whose source is not 无. cjrs drives the query, with cjje left
            // joined on its code, and isnull turns a missing Money or cjNums into 0. Code, Name
            // and jdNums are read from jdrs, which is joined on cjje.Code.
            string sql = @"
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
                            between '"+startDate.Date.ToString("yyyy-MM-dd")+@"' 
                            and '"+endDate.AddDays(1).ToString("yyyy-MM-dd")+@"' 
		                and ConsumptionType like '%办%'
		                and b.DeleteState = '0'
		                and a.DeleteState = '0' 
                        and a.shopcode='"+shopCode+@"' 
                        and b.shopcode='"+shopCode+@"' 
                        and c.shopcode='"+shopCode+@"' 
		                and c.ConsumptionCode not like '%-'
		                and c.ConsumptionCode not in 
		                (
			                select substring(consumptioncode,0,len(ConsumptionCode)) 
			                from tbConsumptionInformation 
			                where shopcode='"+shopCode+@"' and ConsumptionCode like '%-'
		                )
		                and b.MemberNum not in (
			                select distinct MemberCode  
			                from tbConsumptionInformation 
			                where ConsumptionType like '%办%' 
                            and shopcode='"+shopCode+@"' 
			                and AddDate < '"+startDate.Date.ToString("yyyy-MM-dd")+ @"' 
		                )
	                ) as tmmm on tmmm.Code = mm.Code 
                    where mm.shopcode='"+shopCode+@"'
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
                        and cF.PayTypeName in ('现金','银行卡') 
                        and mM.Code = mI.MemberSourceCode
                        and cI.MemberCode = mI.MemberNum
	                    --筛选出有来源，并且来源和客人都没有被删除
                        and cI.MemberCode <> '' 
                        and mI.deletestate = '0'
                        and mM.deletestate = '0'
	                    --筛选出单据未作废
                        and cI.ConsumptionCode not in  	
                        (
                                select substring(consumptioncode,0,len(ConsumptionCode)) 
                                from tbConsumptionInformation 
                                where shopcode='" + shopCode + @"' and ConsumptionCode like '%-'
                        ) 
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
                        and cF.PayTypeName in ('现金','银行卡') 
                        and mM.Code = mI.MemberSourceCode
                        and cI.MemberCode = mI.MemberNum
	                    --筛选出有来源，并且来源和客人都没有被删除
                        and cI.MemberCode <> '' 
                        and mI.deletestate = '0'
                        and mM.deletestate = '0'
	                    --筛选出单据未作废
                        and cI.ticket not in  	
                        (
                                select substring(ticket,0,len(ticket)) 
                                from tbarrearageinfo 
                                where shopcode='" + shopCode + @"' and ticket like '%-'
                        ) 
	                    
	                    
                        and cI.ticket not like '%-'
                )tS on tS.Code = mm.Code 
                where mm.shopcode='"+shopCode+@"'
                group by mm.Code,mm.Name
                --*******************************************************************
                )cjje on cjje.Code = cjrs.Code left join 
                (
                        --新客来源统计--来源/进店人数
	                select Code,Name,isNull(Nums,0) as Nums from mmembersource 
	                left join (
	                        select MemberSourceCode,count(*) as Nums
	                        from tbMemberInfo
	                        where MemberSourceCode!='无' and deletestate=0 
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
            // Voided bills are excluded through substring(code,0,len(code)) of codes ending in
            // '-'. A start of 0 with length len returns the first len-1 characters, so 'A123-'
            // (length 5) becomes 'A123', and bill A123 is left out. A payment counts only before
            // the first 办 consumption date plus days, or when the member has none; with days 30, a
            // payment 29 days later counts and one 31 days later does not. The unioned arrears
            // part applies the same rules, anchored on the member's first 还欠款 record.
            return LoadListFroSQL(sql);
        }

        /// <summary>
        /// 转义查询语句字符串中的单引号
        /// </summary>
        private static string QuoteSqlValue(string value)
        {
            // Doubles every single quote so the value can sit inside a '...' literal: it's becomes
            // it''s. A null value stays null, and once concatenated into a query it reads as an
            // empty string, giving ''.
            return value == null ? null : value.Replace("'", "''");
        }
    }
}
